/*
 * Defines the string keys for split-related settings as public static fields, most of them holding
 * the same text as their field names.
 */
namespace SybeMex.Revit.FramingExtensions4D.Classes.Split
{
    /// <summary>
    /// These are static fields rather than const, so a value can be reassigned at run time, and
    /// every reader of the field then sees the new key.
    /// </summary>
    public static class SettingsConstants
    {
        public static string PlateNumber = "PlateNumber";

        public static string PlateRowNumber = "PlateRowNumber";
        /// <summary>
        /// The stored text is "TJoinerUID", with one n, unlike the field name, so any match by text
        /// has to use that spelling.
        /// </summary>
        public static string TJoinnerUID = "TJoinerUID";
        public static string SplitBottom = "SplitBottom";
        public static string SplitTop = "SplitTop";
        public static string SplitingStudUID = "SplitingStudUID";

        /// <summary>
        /// From here on, each key's text equals its field name, except HeaderBracesInfo.
        /// </summary>
        public static string SplitReasonIsAutoPlateSplitWithFreeDistance = "SplitReasonIsAutoPlateSplitWithFreeDistance";
        public static string AutoPlateSplitWithFreeDistanceSplitPoint = "AutoPlateSplitWithFreeDistanceSplitPoint";
        public static string IsSplitOnSlopedFrameByVerticallElement = "IsSplitOnSlopedFrameByVerticallElement";
        public static string StartSplitInfo = "StartSplitInfo";
        public static string EndSplitInfo = "EndSplitInfo";
        public static string SimpleTSplitEndInfo = "SimpleTSplitEndInfo";
        public static string SimpleTSplitStartInfo = "SimpleTSplitStartInfo";
        public static string StartGapInLayerSplitInfo = "StartGapInLayerSplitInfo";
        public static string EndGapInLayerSplitInfo = "EndGapInLayerSplitInfo";
        public static string SettingsFromTJoinInstance = "SettingsFromTJoinInstance";
        /// <summary>
        /// The value is "DiagonalBracesHeader", not the field name, so comparisons by text must use
        /// that string.
        /// </summary>
        public static string HeaderBracesInfo = "DiagonalBracesHeader";
        public static string IndexOfNoggingsInNoggingManager = "IndexOfNoggingsInNoggingManager";
        public static string NoggingNumber = "NoggingNumber";
        public static string SplitReasonIsTJoinWithGap = "SplitReasonIsTJoinWithGap";

        /// <summary>
        /// Обозначает что сплит произошел с Левого конца стены
        /// </summary>
        public static string SplitIsFromLeftWallEnd = "SplitIsFromLeftWallEnd";
        public static string SplitFromFrameEndSettings = "SplitFromFrameEndSettings";

        public static string SplitFromAutoSplitPlateSettings = "SplitFromAutoSplitPlateSettings";
        public static string SplitReasonIsAutoPlateSplit = "SplitReasonIsAutoPlateSplit";
        public static string SplitReasonIsAutoNoggingSplit = "SplitReasonIsAutoNoggingSplit";
    }
}
