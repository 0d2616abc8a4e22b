using System.Windows;
using System.Windows.Controls;

namespace SybeMex.CommonControls.UI.GetValueViews
{
    /// <summary>
    /// Asks the user for one text value; the caller sets the title, the label and the first text.
    /// </summary>
    public partial class GetValue : Window
    {
        private readonly bool _allowEmpty;

        /// <summary>
        /// Without allowEmpty, OK stays off while the text is blank.
        /// </summary>
        public GetValue(bool allowEmpty)
        {
            _allowEmpty = allowEmpty;
            InitializeComponent();
            OnTextChanged(null, null);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            buttonOk.IsEnabled = _allowEmpty || !string.IsNullOrWhiteSpace(tbValue.Text);
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
