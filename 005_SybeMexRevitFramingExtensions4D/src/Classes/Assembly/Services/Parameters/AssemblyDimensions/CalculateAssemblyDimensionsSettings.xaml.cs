/*
 * WPF user control whose only code loads its XAML-defined settings layout.
 */
using System.Windows.Controls;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Assembly.Services.Parameters.AssemblyDimensions {
	/// <summary>Interaction logic for CalculateAssemblyDimensionsSettings.xaml</summary>
	public partial class CalculateAssemblyDimensionsSettings : UserControl {
		public CalculateAssemblyDimensionsSettings() {
			// Builds the XAML-defined elements; without this call the control shows nothing.
			this.InitializeComponent();
		}
	}
}
