/*
 * WPF user control code-behind that adds no logic of its own beyond building the visual tree
 * declared in its paired XAML markup.
 */
using System.Windows.Controls;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Roof.Girders.Views {
  /// <summary>
  /// Логика взаимодействия для GirderInsertPositionView.xaml
  /// </summary>
  public partial class GirderInsertPositionView : UserControl {


    public GirderInsertPositionView() {
      InitializeComponent();
    }
  }
}
