using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.FramingExtensions4D.Forms.MarkupExtensions;
using System;
using Translations = Ac.Mui.Localization;

namespace SybeMex.Revit.ReinforcementTools.Converters;

/// <summary>
/// Horizontal labels for the same enum: Start and End read as start and end.
/// </summary>
public class HorFabricAlignmentEnumConverter : LocalizedEnum
{
    public HorFabricAlignmentEnumConverter() : base(typeof(FabricSheetAlignment))
    {
    }

    public override string GetMultilanguageString(object enumValue)
    {
        // A name that is not in FabricSheetAlignment throws from Enum.Parse, since there is no
        // catch.
        if (enumValue == null) return string.Empty;

        var layerSideName = (FabricSheetAlignment)Enum.Parse(typeof(FabricSheetAlignment), enumValue.ToString());
        switch (layerSideName)
        {
            case FabricSheetAlignment.Start:
                return Translations.GetString("labelFromStart", "From start");
            case FabricSheetAlignment.End:
                return Translations.GetString("labelFromEnd", "From end");
            case FabricSheetAlignment.Both:
                return Translations.GetString("labelFromBoth", "From both");
            case FabricSheetAlignment.None:
                return Translations.GetString("labelNone", "None");
        }
        // Reached only for a value that is not one of the four cases.
        return string.Empty;
    }
}
