/*
 * Support bar settings for a beam. BeamSupportBarConfig holds common settings and a list of
 * SupportItemInConfig items, each giving search range, face, shape, length, spacing and covers.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SybeMex.Utilities;
using Ac.Mui;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam
{
    public class BeamSupportBarConfig
    {
        public Common.CommonSettings CommonSettings = new Common.CommonSettings();
        public List<SupportItemInConfig> Items = new List<SupportItemInConfig>();
    }
    public class SupportItemInConfig
    {
        public double MinSearchDist;
        public double ExtendDist;
        public double AnchorageLength;
        public LayoutDirection LayoutDirection;
        public int Count;
        /// <summary>
        /// New items start at the Start face with a U shape, and MaxSearchDist is larger than
        /// BarLength. MinSearchDist, ExtendDist, AnchorageLength and Count start at zero.
        /// </summary>
        public PositionName FacePosition = PositionName.Start;
        public double MaxSearchDist = 6.561679795;
        public BarShape BarShape = BarShape.UShape;
        /// <summary>
        /// Starts as Id "-1" with the localized "Select from list" label, not a real bar type.
        /// </summary>
        public PersistModel RebarBarType = new PersistModel() {Id = "-1", Name = Localization.GetString("labelSelectFromList", "Select from list")};
        public double BarLength = 1.968503937007874;
        public double EndCover = 0.12467191601049868;
        public double Spacing = 0.49212598425;
        public double TopCover = 0.16404199475;
        public double BottomCover = 0.16404199475;
        public double LeftCover = 0.16404199475;
        public double RightCover = 0.16404199475;
    }

}
