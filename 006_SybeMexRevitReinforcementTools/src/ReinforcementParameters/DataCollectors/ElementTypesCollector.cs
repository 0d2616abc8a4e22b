using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SybeMex.Common.Model;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors
{
    /// <summary>
    /// Element types and elements that the tools look up: the family types that column corbels can
    /// be, by corbel category, and the wall sweeps.
    /// </summary>
    public static class ElementTypesCollector
    {
        public static List<WallSweep> GetWallSweeps(Document doc) =>
            new FilteredElementCollector(doc).OfClass(typeof(WallSweep)).Cast<WallSweep>().ToList();

        public static List<DisplayModel> ModelConnectCorbelTypes { get; set; }
        public static List<DisplayModel> ModelFramingCorbelTypes { get; set; }
        public static List<DisplayModel> ModelGenericCorbelTypes { get; set; }
    }
}
