using System.Windows.Controls;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WallLink.Controls
{
    /// <summary>
    /// Shows the family and type name of the host type in its data context.
    /// </summary>
    public partial class WallTypeInfo : UserControl
    {
        public WallTypeInfo()
        {
            InitializeComponent();
        }
    }
}
