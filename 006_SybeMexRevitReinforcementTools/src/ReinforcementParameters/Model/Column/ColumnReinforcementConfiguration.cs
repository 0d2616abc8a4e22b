/*
 * Holds column corbel and stirrup settings and the corbel bar item. Corbel settings keep a list of
 * corbel types, each with its own items, while stirrup items reuse the beam stirrup item as is.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using Ac.Mui;
using System.Collections.Generic;
using System.Text;
using SybeMex.Utilities;
using Autodesk.Revit.DB.Architecture;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column
{
    public class ColumnCorbelBarConfig
    {
        public Common.CommonSettings CommonSettings = new Common.CommonSettings();
        public List<ColumnCorbelTypeConfig> Types = new List<ColumnCorbelTypeConfig>();
    }
    public class ColumnStirrupBarConfig
    {
        public Common.CommonSettings CommonSettings = new Common.CommonSettings();
        public List<ColumnStirrupItemInConfig> Items = new List<ColumnStirrupItemInConfig>();
    }
    public class ColumnCorbelItemInConfig  : ItemInConfig
    {
        public int Count;
        public double Spacing;
        /// <summary>
        /// Both hooks start as Id "-1" with the localized "No Hook" label.
        /// </summary>
        public PersistModel StartHookType = new PersistModel() { Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook") };
        public PersistModel EndHookType = new PersistModel() { Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook") };
        /// <summary>
        /// All four offsets and both lengths share one default, while Count and Spacing start at
        /// zero.
        /// </summary>
        public double FOffset = 0.082020997375;
        public double BOffset = 0.082020997375;
        public double LOffset = 0.082020997375;
        public double ROffset = 0.082020997375;
        public double L1 = 0.082020997375;
        public double L2 = 0.082020997375;
    }
    public class ColumnStirrupItemInConfig : Beam.StirrupItemInConfig
    {
    }
}
