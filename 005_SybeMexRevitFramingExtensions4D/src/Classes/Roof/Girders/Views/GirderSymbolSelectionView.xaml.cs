/*
 * WPF user control code-behind with no logic of its own beyond loading its paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Roof.Girders.Views {
    /// <summary>
    /// Логика взаимодействия для GirderSymbolSelectionView.xaml
    /// </summary>
    public partial class GirderSymbolSelectionView : UserControl {
        public GirderSymbolSelectionView() {
            // This must run in the constructor before any element declared in the XAML is used,
            // since it creates those elements.
            InitializeComponent();
        }
    }
}
