/*
 * A two-value choice, Fixed or Variable, each tied to a localization key whose second argument is
 * the English caption.
 */
using SybeMex.Revit.WPFStyles.Attributes;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid
{
    public enum FramingConfigurationLinkWithLayer
    {
        [LocalizationKey("globalCaptionFixed","Fixed")]
        Fixed = 0,
        [LocalizationKey("globalCaptionVariable","Variable")]
        Variable = 1
    }
}
