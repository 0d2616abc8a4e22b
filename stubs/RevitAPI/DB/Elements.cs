// Stand-in for the host's element model (Autodesk.Revit.DB): ids, elements, parameters and
// categories, held in memory by the stand-in's Document.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>, IComparable<ElementId>
    {
        public ElementId(int id) { IntegerValue = id; }
        public ElementId(BuiltInCategory category) { IntegerValue = (int)category; }
        public ElementId(BuiltInParameter parameter) { IntegerValue = (int)parameter; }

        public int IntegerValue { get; }
        public static ElementId InvalidElementId => new ElementId(-1);

        public bool Equals(ElementId other) => other is object && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public int CompareTo(ElementId other) => IntegerValue.CompareTo(other.IntegerValue);
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
        public override string ToString() => IntegerValue.ToString();
    }

    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Doors = -2000023,
        OST_Windows = -2000014,
        OST_Levels = -2000240,
        OST_Materials = -2000700,
        OST_Views = -2000279,
        OST_Dimensions = -2000260,
        OST_MEPSpaces = -2003600,
        OST_GenericModel = -2000151,
        OST_StructuralFraming = -2001320,
        OST_StructuralColumns = -2001330,
        OST_StructConnections = -2009030,
        OST_Parts = -2000269,
        OST_Rebar = -2009000,
        OST_RebarShape = -2009001,
        OST_FabricAreas = -2009003,
        OST_FabricReinforcement = -2009004,
        OST_FamilyTag_Rebars = -2009010,
        OST_FamilyTag_FabricSheets = -2009011,
        OST_FamilyTag_Beams = -2005130,
        OST_Coupler = -2009012,
        OST_DivisionProfiles = -2000467,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        ALL_MODEL_MARK = -1001203,
        WALL_USER_HEIGHT_PARAM = -1001006,
        WALL_BASE_OFFSET = -1001105,
        WALL_BASE_CONSTRAINT = -1001107,
        WALL_ATTR_WIDTH_PARAM = -1001000,
        CURVE_ELEM_LENGTH = -1004005,
        INSTANCE_LENGTH_PARAM = -1001375,
        LEVEL_ELEV = -1007000,
        CLEAR_COVER_EXTERIOR = -1012006,
        CLEAR_COVER_INTERIOR = -1012007,
        CLEAR_COVER_OTHER = -1012008,
        VIEW_DETAIL_LEVEL = -1005109,
        REBAR_NUMBER_FROM = -1018305,
        FAMILY_TOP_LEVEL_OFFSET_PARAM = -1001708,
        FAMILY_STRUCTURAL_USAGE_PARAM = -1001601,
        STRUCTURAL_FRAMING_USAGE = -1001613,
        COLUMN_LOCATION_MARK = -1001611,
    }

    public class Category
    {
        private static readonly Dictionary<BuiltInCategory, Category> Known = new Dictionary<BuiltInCategory, Category>();

        private Category(BuiltInCategory category)
        {
            BuiltInCategory = category;
            Id = new ElementId(category);
            // The name is the enum name without its OST_ prefix, not the localized display name
            // that Revit gives a category.
            Name = category.ToString().Replace("OST_", "");
        }

        public ElementId Id { get; }
        public string Name { get; }
        public BuiltInCategory BuiltInCategory { get; }

        internal static Category Of(BuiltInCategory category)
        {
            lock (Known)
            {
                if (!Known.TryGetValue(category, out var c)) Known[category] = c = new Category(category);
                return c;
            }
        }
    }

    public enum StorageType { Integer, Double, String, ElementId }

    public class Definition
    {
        internal Definition(string name) { Name = name; }
        public string Name { get; }
    }

    public class Parameter
    {
        private object _value;

        internal Parameter(Element element, string name, StorageType storageType, object value,
            BuiltInParameter builtIn = BuiltInParameter.INVALID, bool readOnly = false)
        {
            Element = element;
            Definition = new Definition(name);
            StorageType = storageType;
            _value = value;
            BuiltInParameter = builtIn;
            IsReadOnly = readOnly;
        }

        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly { get; internal set; }
        internal BuiltInParameter BuiltInParameter { get; }
        /// <summary>
        /// Parameters added without a built-in value all get id -1 here; in Revit a shared or
        /// project parameter has the id of its parameter element.
        /// </summary>
        public ElementId Id => new ElementId((int)BuiltInParameter);

        public double AsDouble() => _value is double d ? d : _value is int i ? i : 0;
        public int AsInteger() => _value is int i ? i : 0;
        public string AsString() => _value as string;
        public ElementId AsElementId() => _value as ElementId ?? ElementId.InvalidElementId;

        /// <summary>
        /// Only string and element-id values can be set; Revit also has overloads for double and
        /// integer values, which this stub does not offer.
        /// </summary>
        public bool Set(string value) => Assign(StorageType.String, value);
        public bool Set(ElementId value) => Assign(StorageType.ElementId, value);

        private bool Assign(StorageType type, object value)
        {
            if (IsReadOnly) throw new System.InvalidOperationException($"The parameter {Definition.Name} is read-only.");
            if (type != StorageType) throw new System.InvalidOperationException($"The parameter {Definition.Name} does not store {type}.");
            SetInternal(value);
            return true;
        }

        internal void SetInternal(object value)
        {
            object old = _value;
            Element.Document.Modify(() => _value = old);
            _value = value;
            Element.Document.NoteModified(Element.Id, Id);
        }
    }

    public partial class Element
    {
        private static int _uniqueCounter;
        private readonly List<Parameter> _parameters = new List<Parameter>();
        private readonly Dictionary<Guid, Entity> _entities = new Dictionary<Guid, Entity>();
        private ElementId _typeId = ElementId.InvalidElementId;

        public Document Document { get; internal set; }
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        /// <summary>
        /// The suffix counts elements created in this process, whereas Revit's unique id ends with
        /// the element's own id in hex.
        /// </summary>
        public string UniqueId { get; } = Guid.NewGuid().ToString() + "-" + (++_uniqueCounter).ToString("x8");
        public virtual string Name { get; set; } = "";
        public Category Category { get; internal set; }
        public virtual Location Location { get; internal set; }
        public ElementId LevelId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;
        public bool IsValidObject => Document != null && Document.GetElement(Id) == this;

        public ElementId GetTypeId() => _typeId;

        internal void SetTypeId(ElementId typeId)
        {
            ElementId old = _typeId;
            Document?.Modify(() => _typeId = old);
            _typeId = typeId;
        }

        /// <summary>
        /// Only parameters added with AddParameter and a built-in value are found; Revit elements
        /// carry their built-in parameters without any such step.
        /// </summary>
        public Parameter get_Parameter(BuiltInParameter parameter) =>
            _parameters.FirstOrDefault(p => p.BuiltInParameter == parameter && parameter != BuiltInParameter.INVALID);

        public Parameter LookupParameter(string name) => _parameters.FirstOrDefault(p => p.Definition.Name == name);

        /// <summary>Adds a parameter to this element (the stand-in's way of giving elements their data).</summary>
        public Parameter AddParameter(string name, StorageType type, object value,
            BuiltInParameter builtIn = BuiltInParameter.INVALID, bool readOnly = false)
        {
            var p = new Parameter(this, name, type, value, builtIn, readOnly);
            _parameters.Add(p);
            return p;
        }

        #region Extensible storage

        public Entity GetEntity(Schema schema) =>
            _entities.TryGetValue(schema.GUID, out var e) ? e.Copy() : new Entity();

        public void SetEntity(Entity entity)
        {
            if (!entity.IsValid()) throw new Exceptions.ArgumentException("The entity is not valid.");
            Guid key = entity.SchemaGUID;
            _entities.TryGetValue(key, out var old);
            Document.Modify(() => { if (old == null) _entities.Remove(key); else _entities[key] = old; });
            _entities[key] = entity.Copy();
        }

        public bool DeleteEntity(Schema schema)
        {
            if (!_entities.TryGetValue(schema.GUID, out var old)) return false;
            Document.Modify(() => _entities[schema.GUID] = old);
            _entities.Remove(schema.GUID);
            return true;
        }

        #endregion
    }

    public class ElementType : Element
    {
        public string FamilyName { get; internal set; } = "";

        /// <summary>The type's preview picture; the stand-in's types have none.</summary>
        public System.Drawing.Bitmap GetPreviewImage(System.Drawing.Size size) => null;
    }

    public abstract class Location { }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point, double rotation = 0) { Point = point; Rotation = rotation; }
        /// <summary>
        /// Point and Rotation cannot be set here; in Revit, setting Point moves the element.
        /// </summary>
        public XYZ Point { get; }
        public double Rotation { get; }
    }

    public class LocationCurve : Location
    {
        public LocationCurve(Curve curve) { Curve = curve; }
        public Curve Curve { get; }
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
    }

    public class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint) { MinimumPoint = minimumPoint; MaximumPoint = maximumPoint; }
        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }
        public bool Contains(XYZ p, double tolerance) =>
            p.X >= MinimumPoint.X - tolerance && p.Y >= MinimumPoint.Y - tolerance && p.Z >= MinimumPoint.Z - tolerance &&
            p.X <= MaximumPoint.X + tolerance && p.Y <= MaximumPoint.Y + tolerance && p.Z <= MaximumPoint.Z + tolerance;
    }
}
