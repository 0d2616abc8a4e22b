using System.ComponentModel;
using Ac.Mui;

namespace SybeMex.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm
{
    /// <summary>
    /// An enum member's caption, looked up by its localization key on each read.
    /// </summary>
    public class LocalizedAttribute : DescriptionAttribute
    {
        private readonly string _defaultText;

        public LocalizedAttribute(string key, string defaultText)
            : base(key)
        {
            _defaultText = defaultText;
        }

        public override string Description => Localization.GetString(DescriptionValue, _defaultText);
    }
}
