/*
 * Gives localized labels for FabricSheetAlignment when sheets run vertically. Start reads as from
 * bottom and End as from top, while Both and None keep their usual wording. Each label has an
 * English fallback.
 */
using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.FramingExtensions4D.Forms.MarkupExtensions;
using System;
using Translations = Ac.Mui.Localization;

namespace SybeMex.Revit.ReinforcementTools.Converters;


public class VerFabricAlignmentEnumConverter : LocalizedEnum
{
    public VerFabricAlignmentEnumConverter() : base(typeof(FabricSheetAlignment))
    {
    }

    public override string GetMultilanguageString(object enumValue)
    {
        if (enumValue == null) return string.Empty;

        // The value's text is parsed, so both the enum and its name string are accepted, and an
        // unknown name throws.
        var layerSideName = (FabricSheetAlignment)Enum.Parse(typeof(FabricSheetAlignment), enumValue.ToString());
        switch (layerSideName)
        {
            case FabricSheetAlignment.Start:
                return Translations.GetString("labelFromBottom", "From bottom");
            case FabricSheetAlignment.End:
                return Translations.GetString("labelFromTop", "From top");
            case FabricSheetAlignment.Both:
                return Translations.GetString("labelFromBoth", "From both");
            case FabricSheetAlignment.None:
                return Translations.GetString("labelNone", "None");
        }
        // Values outside the four cases show an empty label.
        return string.Empty;
    }
}
