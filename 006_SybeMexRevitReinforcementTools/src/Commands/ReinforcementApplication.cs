using Autodesk.Revit.UI;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.Commands
{
    /// <summary>
    /// What the reinforcement tools do when the host starts and shuts down: the rebar watcher is
    /// registered for the session.
    /// </summary>
    public class ReinforcementApplication : IExternalApplication
    {
        public Result OnStartup(UIControlledApplication application)
        {
            RebarWatcherUpdater.RegisterUpdater(application.ActiveAddInId);
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            RebarWatcherUpdater.UnregisterUpdater(application.ActiveAddInId);
            return Result.Succeeded;
        }
    }
}
