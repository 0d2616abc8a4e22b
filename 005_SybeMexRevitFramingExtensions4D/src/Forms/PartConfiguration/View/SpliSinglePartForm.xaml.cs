using System.Windows;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View
{
    /// <summary>
    /// The small window that stays open while the user picks a part to split: the direction in
    /// which horizontal sheets are laid, and a button that ends the picking.
    /// </summary>
    public partial class SpliSinglePartForm : Window
    {
        public SpliSinglePartForm()
        {
            InitializeComponent();
        }
    }
}
