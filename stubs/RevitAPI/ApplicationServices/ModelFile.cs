// The stand-in's own model file: a plain XML file, the input that a user gives in place of a
// host model. Lengths are in millimetres, points are "x y" or "x y z". The reader builds the
// elements of a Document from it. Elements:
//   <Level Name Elevation/>   <Material Name/>   <View Name Type Level Active/>   <DimensionType Name/>
//   <WallType Name Kind> <Layer Function Width Material Core/>... </WallType>   (Kind: Basic or Curtain)
//   <Wall Name Type Level Start End Height BaseOffset Flipped Mark ExteriorCover InteriorCover OtherCover/>
//     (the exterior is on the left of the line from Start to End, on the right when Flipped;
//      where two walls' ends meet at an angle, the later one runs through the corner and the
//      earlier one stops at its face)
//   <FamilySymbol Family Name Category Section StructuralMaterial/>   <FamilyInstance Type="Family:Name" Point Host Level/>
//   <FamilyInstance Type Start End Level/> (framing along a line)   <FamilyInstance Type Point Level TopLevel/> (a column)
//   <Space Name Min Max/>
//   <RebarBarType Name Diameter StandardBend StirrupBend/>   <RebarHookType Name Style/>
//   <RebarCoverType Name Distance/>   <EndTreatmentType Name/>   <RebarShape Name Style Segments/>
//   <FabricWireType Name Diameter/>   <FabricAreaType Name/>
//   <FabricSheetType Name MajorWire MinorWire Width Length/>
// A FamilyInstance hosted in a wall, with a Width and a Height (its own or its type's), cuts an
// opening through the wall, centred at its Point, from its Sill Height up (a notch where it
// reaches past the wall's top).
// Any element may hold <Parameter Name Value Type="String|Integer|Length"/> children.
// A wall's three covers name rebar cover types given before it; one not given is the first cover
// type given before the wall, or none. A rebar shape fits bars of its style with Segments curves
// (any number when not given). Rebar couplers are family symbols of Category="Coupler".
// A StructuralFraming or StructuralColumns type may carry a Section (Rectangle, L, InvertedT, Round)
// sized by its Length parameters (see FamilySymbol.Section); its instances are that section swept
// from Start to End, or from their point on Level up to TopLevel. A Corbel type's instance hosted
// by a column stands out of the column face nearest its Point, the middle of its top at the face.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using DB = Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public static class ModelFile
    {
        public const double MillimetresPerFoot = 304.8;

        public static Document Read(Application application, string path)
        {
            XElement root = XDocument.Load(path).Root;
            var document = new Document(application)
            {
                Title = (string)root.Attribute("Title") ?? System.IO.Path.GetFileNameWithoutExtension(path)
            };
            var reader = new Reader(document);
            document.Load(() =>
            {
                foreach (XElement x in root.Elements()) reader.Add(x);
            });
            return document;
        }

        public static double Length(string millimetres) => double.Parse(millimetres, CultureInfo.InvariantCulture) / MillimetresPerFoot;

        public static XYZ Point(string text)
        {
            double[] v = text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Length).ToArray();
            return new XYZ(v[0], v[1], v.Length > 2 ? v[2] : 0);
        }

        private class Reader
        {
            private readonly Document _doc;

            public Reader(Document document) { _doc = document; }

            private T Named<T>(string name) where T : Element =>
                _doc.AllElements.OfType<T>().FirstOrDefault(e => e.Name == name)
                ?? throw new FormatException($"The model has no {typeof(T).Name} named '{name}'.");

            private Level LevelOf(XElement x) => x.Attribute("Level") == null
                ? _doc.AllElements.OfType<Level>().FirstOrDefault()
                : Named<Level>((string)x.Attribute("Level"));

            public void Add(XElement x)
            {
                Element e;
                switch (x.Name.LocalName)
                {
                    case "Level":
                        var level = new Level { Elevation = Length((string)x.Attribute("Elevation") ?? "0") };
                        level.AddParameter("Elevation", StorageType.Double, level.Elevation, BuiltInParameter.LEVEL_ELEV);
                        e = Put(level, x, BuiltInCategory.OST_Levels);
                        break;
                    case "Material":
                        e = Put(new Material(), x, BuiltInCategory.OST_Materials);
                        break;
                    case "DimensionType":
                        e = Put(new DimensionType(), x, BuiltInCategory.OST_Dimensions);
                        break;
                    case "View":
                        var type = (ViewType)Enum.Parse(typeof(ViewType), (string)x.Attribute("Type") ?? "FloorPlan");
                        View view = type == ViewType.ThreeD ? new View3D { ViewDirection = new XYZ(-1, 1, -1).Normalize() } :
                            type == ViewType.FloorPlan ? new ViewPlan() : new View();
                        view.ViewType = type;
                        e = Put(view, x, BuiltInCategory.OST_Views);
                        if ((bool?)x.Attribute("Active") == true || _doc.ActiveView == null) _doc.ActiveView = view;
                        break;
                    case "WallType":
                        e = Put(WallTypeOf(x), x, BuiltInCategory.OST_Walls);
                        break;
                    case "Wall":
                        e = Put(WallOf(x), x, BuiltInCategory.OST_Walls);
                        break;
                    case "FamilySymbol":
                        var category = (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_" + ((string)x.Attribute("Category") ?? "GenericModel"));
                        string familyName = (string)x.Attribute("Family");
                        var family = _doc.AllElements.OfType<Family>().FirstOrDefault(f => f.Name == familyName)
                                     ?? _doc.AddElement(new Family { Name = familyName, Category = Category.Of(category) });
                        e = Put(new FamilySymbol { Family = family, FamilyName = familyName, Section = (string)x.Attribute("Section"),
                            StructuralMaterial = (StructuralMaterialType)Enum.Parse(typeof(StructuralMaterialType), (string)x.Attribute("StructuralMaterial") ?? "Undefined") }, x, category);
                        break;
                    case "FamilyInstance":
                        string[] names = ((string)x.Attribute("Type")).Split(':');
                        var symbol = _doc.AllElements.OfType<FamilySymbol>().First(s => s.FamilyName == names[0] && s.Name == names[1]);
                        var instance = new FamilyInstance
                        {
                            Location = x.Attribute("Start") != null ? new LocationCurve(Line.CreateBound(Point((string)x.Attribute("Start")), Point((string)x.Attribute("End"))))
                                : (Location)new LocationPoint(Point((string)x.Attribute("Point"))),
                            Host = x.Attribute("Host") == null ? null : Named<Element>((string)x.Attribute("Host")),
                            LevelId = LevelOf(x)?.Id ?? ElementId.InvalidElementId
                        };
                        e = Put(instance, x, symbol.Category.BuiltInCategory);
                        instance.SetTypeId(symbol.Id);
                        if (instance.Location is LocationCurve framing)
                        {
                            XYZ along = ((Line)framing.Curve).Direction;
                            instance.HandOrientation = along;
                            instance.FacingOrientation = XYZ.BasisZ.CrossProduct(along).Normalize();
                        }
                        instance.PlaceOnHost();
                        if (x.Attribute("TopLevel") != null)
                        {
                            Level bottom = LevelOf(x), top = Named<Level>((string)x.Attribute("TopLevel"));
                            XYZ p = ((LocationPoint)instance.Location).Point;
                            instance.Location = new LocationPoint(new XYZ(p.X, p.Y, bottom.Elevation));
                            instance.AddParameter("Top Offset", StorageType.Double, 0.0, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);
                            instance.AddParameter("Length", StorageType.Double, top.Elevation - bottom.Elevation, BuiltInParameter.INSTANCE_LENGTH_PARAM, true);
                            instance.AddParameter("Column Location Mark", StorageType.String, "", BuiltInParameter.COLUMN_LOCATION_MARK, true);
                        }
                        break;
                    case "Space":
                        var space = new DB.Mechanical.Space
                        {
                            Box = new Outline(Point((string)x.Attribute("Min")), Point((string)x.Attribute("Max")))
                        };
                        e = Put(space, x, BuiltInCategory.OST_MEPSpaces);
                        break;
                    case "RebarBarType":
                        double diameter = Length((string)x.Attribute("Diameter"));
                        e = Put(new RebarBarType
                        {
                            BarModelDiameter = diameter,
                            StandardBendDiameter = x.Attribute("StandardBend") == null ? 4 * diameter : Length((string)x.Attribute("StandardBend")),
                            StirrupTieBendDiameter = x.Attribute("StirrupBend") == null ? 4 * diameter : Length((string)x.Attribute("StirrupBend"))
                        }, x, BuiltInCategory.OST_Rebar);
                        break;
                    case "RebarHookType":
                        e = Put(new RebarHookType
                        {
                            Style = (RebarStyle)Enum.Parse(typeof(RebarStyle), (string)x.Attribute("Style") ?? "Standard")
                        }, x, BuiltInCategory.OST_Rebar);
                        break;
                    case "RebarCoverType":
                        e = Put(new RebarCoverType { CoverDistance = Length((string)x.Attribute("Distance")) }, x, BuiltInCategory.INVALID);
                        break;
                    case "EndTreatmentType":
                        e = Put(new EndTreatmentType(), x, BuiltInCategory.INVALID);
                        break;
                    case "RebarShape":
                        e = Put(new RebarShape
                        {
                            RebarStyle = (RebarStyle)Enum.Parse(typeof(RebarStyle), (string)x.Attribute("Style") ?? "Standard"),
                            Segments = (int?)x.Attribute("Segments")
                        }, x, BuiltInCategory.OST_RebarShape);
                        break;
                    case "FabricWireType":
                        e = Put(new FabricWireType { WireDiameter = Length((string)x.Attribute("Diameter")) }, x, BuiltInCategory.INVALID);
                        break;
                    case "FabricAreaType":
                        e = Put(new FabricAreaType(), x, BuiltInCategory.OST_FabricAreas);
                        break;
                    case "FabricSheetType":
                        e = Put(new FabricSheetType
                        {
                            MajorDirectionWireType = Named<FabricWireType>((string)x.Attribute("MajorWire")).Id,
                            MinorDirectionWireType = Named<FabricWireType>((string)x.Attribute("MinorWire")).Id,
                            OverallWidth = Length((string)x.Attribute("Width")),
                            OverallLength = Length((string)x.Attribute("Length"))
                        }, x, BuiltInCategory.OST_FabricReinforcement);
                        break;
                    default:
                        throw new FormatException($"Unknown model element <{x.Name}>.");
                }
                foreach (XElement p in x.Elements("Parameter")) AddParameter(e, p);
            }

            private T Put<T>(T element, XElement x, BuiltInCategory category) where T : Element
            {
                element.Name = (string)x.Attribute("Name") ?? element.Name;
                element.Category = category == BuiltInCategory.INVALID ? null : Category.Of(category);
                return _doc.AddElement(element);
            }

            private static void AddParameter(Element e, XElement p)
            {
                string name = (string)p.Attribute("Name"), value = (string)p.Attribute("Value");
                switch ((string)p.Attribute("Type") ?? "String")
                {
                    case "Integer": e.AddParameter(name, StorageType.Integer, int.Parse(value, CultureInfo.InvariantCulture)); break;
                    case "Length": e.AddParameter(name, StorageType.Double, Length(value)); break;
                    default: e.AddParameter(name, StorageType.String, value); break;
                }
            }

            private WallType WallTypeOf(XElement x)
            {
                var layers = x.Elements("Layer").Select(l => new CompoundStructureLayer(
                    Length((string)l.Attribute("Width")),
                    (MaterialFunctionAssignment)Enum.Parse(typeof(MaterialFunctionAssignment), (string)l.Attribute("Function") ?? "Structure"),
                    l.Attribute("Material") == null ? ElementId.InvalidElementId : Named<Material>((string)l.Attribute("Material")).Id)).ToList();
                var core = x.Elements("Layer").Select((l, i) => (bool?)l.Attribute("Core") == true ? i : -1).Where(i => i >= 0).ToList();
                if (core.Count == 0) core = layers.Select((l, i) => l.Function == MaterialFunctionAssignment.Structure ? i : -1).Where(i => i >= 0).ToList();
                var wallType = new WallType
                {
                    Kind = (WallKind)Enum.Parse(typeof(WallKind), (string)x.Attribute("Kind") ?? "Basic"),
                    Structure = new CompoundStructure(layers, core.DefaultIfEmpty(0).Min(), core.DefaultIfEmpty(layers.Count - 1).Max()),
                    FamilyName = "Basic Wall"
                };
                wallType.AddParameter("Width", StorageType.Double, wallType.Width, BuiltInParameter.WALL_ATTR_WIDTH_PARAM, true);
                return wallType;
            }

            private Wall WallOf(XElement x)
            {
                Level level = LevelOf(x);
                double baseOffset = Length((string)x.Attribute("BaseOffset") ?? "0");
                XYZ z = new XYZ(0, 0, level.Elevation + baseOffset);
                XYZ start = Point((string)x.Attribute("Start")), end = Point((string)x.Attribute("End"));
                var line = Line.CreateBound(new XYZ(start.X, start.Y, 0) + z, new XYZ(end.X, end.Y, 0) + z);
                var wall = new Wall
                {
                    Location = new LocationCurve(line),
                    LevelId = level.Id,
                    Flipped = (bool?)x.Attribute("Flipped") == true
                };
                wall.SetTypeId(Named<WallType>((string)x.Attribute("Type")).Id);
                wall.AddParameter("Unconnected Height", StorageType.Double, Length((string)x.Attribute("Height")), BuiltInParameter.WALL_USER_HEIGHT_PARAM);
                wall.AddParameter("Base Constraint", StorageType.ElementId, level.Id, BuiltInParameter.WALL_BASE_CONSTRAINT);
                wall.AddParameter("Base Offset", StorageType.Double, baseOffset, BuiltInParameter.WALL_BASE_OFFSET);
                wall.AddParameter("Length", StorageType.Double, line.Length, BuiltInParameter.CURVE_ELEM_LENGTH, true);
                wall.AddParameter("Mark", StorageType.String, (string)x.Attribute("Mark") ?? "", BuiltInParameter.ALL_MODEL_MARK);
                ElementId firstCover = _doc.AllElements.OfType<RebarCoverType>().FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
                foreach (var (name, parameter) in new[] { ("Exterior", BuiltInParameter.CLEAR_COVER_EXTERIOR), ("Interior", BuiltInParameter.CLEAR_COVER_INTERIOR), ("Other", BuiltInParameter.CLEAR_COVER_OTHER) })
                {
                    string cover = (string)x.Attribute(name + "Cover");
                    wall.AddParameter($"{name} Cover", StorageType.ElementId, cover == null ? firstCover : Named<RebarCoverType>(cover).Id, parameter);
                }
                return wall;
            }
        }
    }
}
