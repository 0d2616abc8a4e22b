/*
 * Code-behind for a WPF user control with no state or behaviour beyond loading its markup.
 */
using System.Windows.Controls;

namespace SybeMex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig
{
    /// <summary>
    /// Interaction logic for MarkingByParametersView.xaml
    /// </summary>
    public partial class MarkingByParametersView : UserControl
    {
        public MarkingByParametersView()
        {
            // Builds the elements defined in the matching XAML file, so named controls exist after
            // construction.
            InitializeComponent();
        }
    }
}
