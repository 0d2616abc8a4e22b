/*
 * Looks up a localized string. While the global tool type is column reinforcement, a key with the
 * suffix "Column" is tried first, and the plain key is used as its fallback. For example,
 * "labelCover" resolves "labelCoverColumn" first and then "labelCover".
 */
using System.Runtime.CompilerServices;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Services;
using Ac.Mui;

namespace SybeMex.Revit.ReinforcementTools.Converters;

public static class ReinforcementLocalizationUtils
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetString(string key, string defaultValue = "")
    {

        if (GlobalToolHelper.ToolType == ToolType.ColumnReinforcement)
        {
            // A blank default value selects the lookup overload without a default.
            if (string.IsNullOrWhiteSpace(defaultValue))
                return Localization.GetString(key + "Column", Localization.GetString(key));
            else 
                return Localization.GetString(key + "Column", Localization.GetString(key, defaultValue));
        }
        else
        {
            if (string.IsNullOrWhiteSpace(defaultValue))
                return Localization.GetString(key);
            else
                return Localization.GetString(key,defaultValue);
        }
    }
}
