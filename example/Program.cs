// The example host: opens a model file through the host stand-in and prints the model's
// elements with their types and geometry.
// Usage: ExampleHost.exe <model.xml>
using System;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ExampleHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: ExampleHost.exe <model.xml>");
                return 2;
            }

            var uiApp = new UIApplication(new Application());
            Document doc = uiApp.OpenAndActivateDocument(args[0]).Document;
            Print(doc);
            return 0;
        }

        private static string Mm(double feet) => Math.Round(feet * ModelFile.MillimetresPerFoot, 1).ToString(CultureInfo.InvariantCulture);

        private static string Mm(XYZ p) => $"({Mm(p.X)}, {Mm(p.Y)}, {Mm(p.Z)})";

        private static string Dir(XYZ v) => string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", v.X, v.Y, v.Z);

        public static void Print(Document doc)
        {
            Console.WriteLine($"Model: {doc.Title}");
            foreach (Element e in new FilteredElementCollector(doc))
            {
                string type = doc.GetElement(e.GetTypeId())?.Name;
                Console.WriteLine($"{e.Id} {e.GetType().Name} \"{e.Name}\"{(type == null ? "" : $" type \"{type}\"")}");
                switch (e)
                {
                    case Level level:
                        Console.WriteLine($"    elevation {Mm(level.Elevation)} mm");
                        break;
                    case WallType wallType:
                        var cs = wallType.GetCompoundStructure();
                        Console.WriteLine($"    width {Mm(wallType.Width)} mm, core layers {cs.GetFirstCoreLayerIndex()}..{cs.GetLastCoreLayerIndex()}");
                        foreach (var layer in cs.GetLayers())
                            Console.WriteLine($"    layer {layer.LayerId}: {layer.Function} {Mm(layer.Width)} mm {doc.GetElement(layer.MaterialId)?.Name}");
                        break;
                    case Wall wall:
                        Curve c = ((LocationCurve)wall.Location).Curve;
                        Console.WriteLine($"    location line {Mm(c.GetEndPoint(0))} -> {Mm(c.GetEndPoint(1))} mm, length {Mm(c.Length)} mm");
                        Console.WriteLine($"    height {Mm(wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble())} mm, " +
                                          $"level \"{doc.GetElement(wall.LevelId)?.Name}\", exterior side {Dir(wall.Orientation)}");
                        break;
                }
            }
        }
    }
}
