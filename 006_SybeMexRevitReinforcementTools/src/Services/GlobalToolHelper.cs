using System.Collections.Generic;
using SybeMex.ElementExtentions;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;

namespace SybeMex.Revit.ReinforcementTools.Services
{
    /// <summary>
    /// What the running command shares with the tools and windows: which tool it is, its document
    /// and transaction, and the column places already reinforced.
    /// </summary>
    public static class GlobalToolHelper
    {
        public static ToolType ToolType { get; set; }

        public static DocumentContainer DocContainer { get; set; }

        public static List<ColumnCheckPoint> CheckPts { get; set; } = new List<ColumnCheckPoint>();
    }
}
