/*
 * WPF user control that lists a MarkConfig's studs mark parameters in a data grid declared in its
 * XAML.
 */
using System.Windows.Controls;
using SybeMex.Revit.FramingExtensions4D.Classes.Mark;

namespace SybeMex.Revit.FramingExtensions4D.Forms
{
    /// <summary>
    /// Interaction logic for ElementMarkControl.xaml
    /// </summary>
    public partial class ElementMarkControl : UserControl
    {
        public ElementMarkControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Chains to the parameterless constructor first, so dataGrid1 exists before its
        /// ItemsSource is assigned.
        /// </summary>
        public ElementMarkControl(MarkConfig markConf) : this()
        {
            dataGrid1.ItemsSource = markConf.StudsMarkParameters;
        }
    }
}
