/*
 * Decides, for a Revit transaction, whether to roll back or continue by walking its failure
 * messages. Rollback happens on the first message with three or more attempted resolutions (after
 * a dialog) or with the family "cannot make type" definition.
 */
using System.Collections.Generic;

// Ignore Spelling: Swallower

namespace SybeMex.Revit.Extentions.Forms
{
    public class CantReplaceWarningSwallower : Autodesk.Revit.DB.IFailuresPreprocessor
    {
        public Autodesk.Revit.DB.FailureProcessingResult PreprocessFailures(Autodesk.Revit.DB.FailuresAccessor failuresAccessor)
        {

            IList<Autodesk.Revit.DB.FailureMessageAccessor> lstFailures = failuresAccessor.GetFailureMessages();

            foreach (Autodesk.Revit.DB.FailureMessageAccessor failure in lstFailures)
            {
                // This is checked before the definition id, so a message past three attempts gets
                // the dialog even when it is the "cannot make type" failure.
                if (failuresAccessor.GetAttemptedResolutionTypes(failure).Count >= 3)
                {
                    Autodesk.Revit.UI.TaskDialog.Show(@"Error", @"Cannot resolve failures - transaction will be rolled back.");
                    return (Autodesk.Revit.DB.FailureProcessingResult.ProceedWithRollBack);
                }

                if (failure.GetFailureDefinitionId() == Autodesk.Revit.DB.BuiltInFailures.FamilyFailures.CannotMakeTypeCB)
                {
                    return (Autodesk.Revit.DB.FailureProcessingResult.ProceedWithRollBack);
                }
            }

            // Reached only when no message matched, including when the list is empty.
            return (Autodesk.Revit.DB.FailureProcessingResult.Continue);
        }
    }
}
