using System.Collections.Generic;
using SybeMex.Common.Model;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors
{
    /// <summary>
    /// The family types that column corbels can be, by corbel category.
    /// </summary>
    public static class ElementTypesCollector
    {
        public static List<DisplayModel> ModelConnectCorbelTypes { get; set; }
        public static List<DisplayModel> ModelFramingCorbelTypes { get; set; }
        public static List<DisplayModel> ModelGenericCorbelTypes { get; set; }
    }
}
