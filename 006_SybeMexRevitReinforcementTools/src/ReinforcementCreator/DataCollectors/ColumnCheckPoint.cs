using SybeMex.Revit.ReinforcementTools.Enums;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors
{
    /// <summary>
    /// A place on a column where main bars were already put, with the offsets they were put at.
    /// </summary>
    public class ColumnCheckPoint
    {
        public PositionName Pos { get; set; }

        public double MidPtZ { get; set; }

        public double HorOffset { get; set; }

        public double VerOffset { get; set; }

        public double SideOffset { get; set; }
    }
}
