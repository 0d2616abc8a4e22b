/*
 * Holds one kind of bar's choices as public fields. Both hook types and the bar type start as
 * placeholder entries with Id "-1" and a localized label, the style starts as standard, and both
 * hook orientations start as left.
 */
using Ac.Mui;
using Autodesk.Revit.DB.Structure;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common
{
    /// <summary>
    /// The bar type, style and hooks of one kind of bar.
    /// </summary>
    public class RebarBarSettings
    {
        public PersistModel RebarBarType = new PersistModel { Id = "-1", Name = Localization.GetString("labelSelectFromList", "Select from list") };
        public RebarStyle RebarStyle = RebarStyle.Standard;
        public PersistModel RebarStartHookType = new PersistModel { Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook") };
        public PersistModel RebarEndHookType = new PersistModel { Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook") };
        public RebarHookOrientation RebarStartHookOrientation = RebarHookOrientation.Left;
        public RebarHookOrientation RebarEndHookOrientation = RebarHookOrientation.Left;
        /// <summary>
        /// Both hook rotations start at zero, the default for a double.
        /// </summary>
        public double HookRotationAtStart;
        public double HookRotationAtEnd;
    }
}
