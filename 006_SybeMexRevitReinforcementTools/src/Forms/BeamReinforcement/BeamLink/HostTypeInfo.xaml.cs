using System.Windows.Controls;

namespace SybeMex.Revit.ReinforcementTools.Forms.BeamReinforcement.BeamLink
{
    /// <summary>
    /// Shows the family and type name of the beam or column type in its data context.
    /// </summary>
    public partial class HostTypeInfo : UserControl
    {
        public HostTypeInfo()
        {
            InitializeComponent();
        }
    }
}
