/*
 * Settings for one stirrup item of a beam, reused unchanged for column stirrups: shape, layout
 * type, segment lengths and steps, U-shape length, offset and hook types.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using Ac.Mui;
using System.Text;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam
{
    public class StirrupItemInConfig : ItemInConfig
    {
        public BarShape BarShape;
        public BarLayoutType LayoutType;
        public int FirstBar;
        public int SecondBar;
        public double TopExtension;
        public double L1;
        public double L2 = 1.0;
        public double L3;
        /// <summary>
        /// The three step values share one default, while L1 and L3 start at zero and L2 at 1.0.
        /// </summary>
        public double StepL1 = 0.6561679790026247;
        public double StepL2 = 0.6561679790026247;
        public double StepL3 = 0.6561679790026247;
        public double UShapeLength = 0.8202099738;
        public double Offset;
        public PersistModel StartHookType = new PersistModel() { Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook") };
        public PersistModel EndHookType = new PersistModel() { Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook") };
        public bool Centered;
    }
}
