using System.Windows.Controls;

namespace SybeMex.Revit.ReinforcementTools.Forms.BeamReinforcement.BeamLink
{
    /// <summary>
    /// Chooses the configuration of the link in its data context, out of the configurations that
    /// the window's view model offers.
    /// </summary>
    public partial class BeamReinfConfig : UserControl
    {
        public BeamReinfConfig()
        {
            InitializeComponent();
        }
    }
}
