using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SybeMex.ElementExtentions;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.Commands
{
    /// <summary>
    /// What every command of the tools does around its job: it tells the tools which tool runs and
    /// on which document, and runs the job in one transaction that is kept when the job succeeds.
    /// </summary>
    internal static class ToolCommand
    {
        /// <summary>
        /// With needsShapes, the job runs only when the document has rebar shapes; otherwise the
        /// user may load them after the command ends.
        /// </summary>
        public static Result Run(ExternalCommandData commandData, ToolType tool, string name, Func<Result> job, bool needsShapes = false)
        {
            UIApplication uiApp = commandData.Application;
            GlobalToolHelper.ToolType = tool;
            DocumentContainer container = GlobalToolHelper.DocContainer = new DocumentContainer(uiApp);
            if (needsShapes && !OptionProvider.IsRebarShapeFamilyLoaded(uiApp.ActiveUIDocument.Document))
            {
                if (MessageGenerator.ShowFamilyWarning() == TaskDialogResult.Yes)
                {
                    MessageGenerator.PromptToLoadShapes(uiApp);
                }

                return Result.Cancelled;
            }

            container.StartTransaction(name, null, null);
            Result result = Result.Failed;
            try
            {
                result = job();
            }
            finally
            {
                // The job may have committed and restarted the container's transaction: the last
                // one is the one to end. A job that throws leaves nothing behind.
                if (container.Transaction.HasStarted())
                {
                    if (result == Result.Succeeded)
                    {
                        container.CommitTransaction(false, false);
                    }
                    else
                    {
                        container.Transaction.RollBack();
                    }
                }
            }

            return result;
        }
    }
}
