/*
 * Settings for one main bar item of a beam, also the base of column main items: position, shape,
 * layout, couplers, count, distances and top and bottom crank dimensions.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using System.Text;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using Ac.Mui;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam
{
    public class MainItemInConfig : ItemInConfig
    {
        
        public HorizontalPosition HorPos;

        public VerticalPosition VerPos;
        
        public BarShape BarShape = BarShape.Straight;
       
        public BarLayoutRule HorLayoutRule;
        public LayoutDirection LayoutDirection = LayoutDirection.Back;

        /// <summary>
        /// Both couplers start as Id "-1" with the localized "None" label, unlike the "Select from
        /// list" label used for bar types.
        /// </summary>
        public PersistModel StartCoupler = new PersistModel() {Id = "-1", Name = Localization.GetString("labelNone", "None")};
        public PersistModel EndCoupler = new PersistModel() {Id = "-1", Name = Localization.GetString("labelNone", "None")};

        public int Count;

        public double HorDist;

        public double VerDist;

        /// <summary>
        /// Among the numeric fields, only L1 and C2 have non-zero defaults.
        /// </summary>
        public double C1;

        public double L1 = 0.656167979;

        public double L2;

        public double C2 = 0.082020997375;

        public double DistFromTop;

        public double CrankTopHorDist;

        public double CrankTopVerDist;

        public double DistFromBot;

        public double CrankBotHorDist;

        public double CrankBotVerDist;
    }
}
