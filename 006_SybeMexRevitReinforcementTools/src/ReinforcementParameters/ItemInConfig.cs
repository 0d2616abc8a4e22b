using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.Enums;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters
{
    /// <summary>
    /// One row of bars of a configuration: its position, bar type and end offsets.
    /// </summary>
    public class ItemInConfig
    {
        public RowPosition RowPos;
        public PersistModel RebarBarType = new PersistModel { Id = "-1", Name = Localization.GetString("labelSelectFromList", "Select from list") };
        public double StartOffset;
        public double EndOffset;
    }
}
