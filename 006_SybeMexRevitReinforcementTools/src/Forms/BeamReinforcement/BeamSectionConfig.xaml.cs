using System.Windows.Controls;

namespace SybeMex.Revit.ReinforcementTools.Forms.BeamReinforcement
{
    /// <summary>
    /// The beam section shapes a configuration list can be narrowed to, one button each.
    /// </summary>
    public partial class BeamSectionConfig : UserControl
    {
        public BeamSectionConfig()
        {
            InitializeComponent();
        }
    }
}
