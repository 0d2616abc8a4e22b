/*
 * Column main bar settings: common settings, a list of column main items and three flags. Each
 * item extends the beam main item with offsets, anchorage, a bar number and rotation.
 */
using System.Collections.Generic;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using Ac.Mui;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column
{
    public class ColumnMainBarConfig
    {
        public Common.CommonSettings CommonSettings = new Common.CommonSettings();
        public List<ColumnMainItemInConfig> Items = new List<ColumnMainItemInConfig>();
        public bool UseRatioForCrank;
        public bool RotateCornerBars45;
        public bool MeasureFromBarEnd;
    }
    public class ColumnMainItemInConfig : Beam.MainItemInConfig
    {
        public double SidesOffset;
        public double AnchorTop;
        public double AdditionalOffset;
        public int RebarNr;
        /// <summary>
        /// This L1 hides the inherited MainItemInConfig.L1 and starts at zero, so code that uses
        /// the base type reads the other field.
        /// </summary>
        public double L1;
        public double Rotate;
    }
}
