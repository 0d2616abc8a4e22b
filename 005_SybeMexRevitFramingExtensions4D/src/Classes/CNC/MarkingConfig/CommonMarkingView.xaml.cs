/*
 * Code-behind for a WPF user control that adds no logic and only loads its markup.
 */
using System.Windows.Controls;

namespace SybeMex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig
{
    /// <summary>
    /// Interaction logic for CommonMarkingView.xaml
    /// </summary>
    public partial class CommonMarkingView : UserControl
    {
        public CommonMarkingView()
        {
            // Loads the content declared in the paired XAML, without which the control stays
            // empty.
            InitializeComponent();
        }
    }
}
