/*
 * Renames a Revit view to a prefixed name, optionally retrying with numbered variants, and reports
 * whether the view ends up with exactly the requested name, logging failures to the assembly error
 * report.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using SybeMex.Geometry;
using SybeMex.Repository;
using SybeMex.ElementExtentions;
using SybeMex.ElementUtils;
using SybeMex.Revit.Extentions;
using SybeMex.Revit.FramingExtensions4D.Forms.AssemblyErrorReport;
using SybeMex.Revit.FramingExtensions4D.Resources.ML;

namespace SybeMex.Revit.FramingExtensions4D.Classes.WorkShop
{
    public class ViewConfigItem
    {
        #region Methods

        /// <summary>
        /// Returns true when the view is null or the combined prefix and name are blank, since
        /// nothing is attempted; otherwise true only if the view's name afterward equals prefix
        /// plus name.
        /// </summary>
        public bool SetViewName(View view, string name, string viewNamePrefix = "",
            bool tryToSetOtherNameIfFailedToSetPassedOne = false, bool addErrorsToLog = true)
        {
            try
            {
                if (view != null && !string.IsNullOrWhiteSpace(viewNamePrefix + name))
                {
                    if (tryToSetOtherNameIfFailedToSetPassedOne)
                    {
                        var tempName = name;
                        // Attempts are name, then name1 through name4: a failed try at pass i sets
                        // tempName to name plus i for the next pass, and the first success breaks
                        // out.
                        for (var i = 1; i <= 5; i++)
                        {
                            try
                            {
                                view.SetViewName(viewNamePrefix + tempName);
                                break;
                            }
                            catch
                            {
                                tempName = name + i;
                            }
                        }
                    }
                    else
                    {
                        view.SetViewName(viewNamePrefix + name);
                    }

                    if (view.GetViewName() != viewNamePrefix + name)
                    {
                        if (addErrorsToLog)
                            AssemblyErrorLoger.Log(
                                ReportItemType.SettingAssemblyViewNameFailed,
                                view,
                                string.Format(SmartAssembliesML.GetString(SmartAssemblies
                                    .warnSettingAssemblyViewNameFailed), viewNamePrefix + name));
                        return false;
                    }
                }
            }
            catch
            {
                // Any exception, including one from the unguarded rename, lands here and returns
                // false, logging only when addErrorsToLog is set.
                if (addErrorsToLog)
                    AssemblyErrorLoger.Log(
                        ReportItemType.SettingAssemblyViewNameFailed,
                        view,
                        string.Format(SmartAssembliesML.GetString(SmartAssemblies
                            .warnSettingAssemblyViewNameFailed), viewNamePrefix + name));
                return false;
            }

            return true;
        }

        #endregion
    }
}
