/*
 * Revit external event handler that selects, hides or isolates wall reinforcement. The caller
 * fills in the parameters object and the WallReinforcementCreator field, then raises the event.
 * Execute reads those fields when Revit runs the handler. The chosen action runs inside one
 * transaction on the active document. The transaction is committed on success, and on any
 * exception it is rolled back and the exception is swallowed.
 */
using System.Linq;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Exception = System.Exception;

namespace SybeMex.Revit.ReinforcementTools.ExternalEventHandlers;

public class SelectHideIsolateHandler : IExternalEventHandler
{
    /// <summary>
    /// The parameters are read at execution time, not when the event is raised, so changes made
    /// between raising and execution take effect.
    /// </summary>
    public SelectHideIsolateHandlerParameters selectHideIsolateEventParameters = new SelectHideIsolateHandlerParameters();
    public WallReinforcementCreator? WallReinforcementCreator;

    public void Execute(UIApplication uiApp)
    {
        RebarAction action = selectHideIsolateEventParameters.RebarAction;
        var selectBy =selectHideIsolateEventParameters.RebarSelectBy;
        // If the creator or the model is missing, the handler returns early without opening a
        // transaction.
        if (WallReinforcementCreator == null || selectHideIsolateEventParameters.SelectHideIsolateModel == null)
        {
            return;
        }

        // Unless the scope is the current selection, selecting by type, shape or rebar number does
        // nothing and the handler returns.
        if (selectHideIsolateEventParameters.SelectHideIsolateModel.SelectRebars !=
            SelectRebars.SelectedRebars)
        {
            if (new[]
                {
                    RebarSelectBy.ByType,
                    RebarSelectBy.ByShape,
                    RebarSelectBy.ByRebarNumber
                }.ToList()
                .Contains(selectBy))
            {
                return;
            }
        }

        // The document can only be changed inside this transaction.
        var transaction = new
            Transaction(uiApp.ActiveUIDocument.Document);
        transaction.Start("SelectHideIsolateHandler");
        try
        {
            // An action other than the three handled here commits an empty transaction.
            switch (action)
            {
                case RebarAction.Select:
                    WallReinforcementCreator.
                        SetReinforcementSelected(selectHideIsolateEventParameters.SelectHideIsolateModel,
                            selectBy);
                    break;
                case RebarAction.Hide:
                    // Temporary decides between a view-temporary hide and a persistent hide.
                    if (selectHideIsolateEventParameters.SelectHideIsolateModel.Temporary)
                    {
                        WallReinforcementCreator.HideTemporaryReinforcements(
                            selectHideIsolateEventParameters.SelectHideIsolateModel,
                            selectBy);
                    }
                    else
                    {
                        WallReinforcementCreator.HideReinforcements(selectHideIsolateEventParameters.
                            SelectHideIsolateModel, selectBy);
                    }
                    break;
                case RebarAction.Isolate:
                    WallReinforcementCreator.IsolateTemporaryReinforcements(
                        selectHideIsolateEventParameters.SelectHideIsolateModel,selectBy);
                    break;
            }

            transaction.Commit();
        }
        catch (Exception)
        {
            // The rollback undoes any partial change, and no error is reported.
            transaction.RollBack();
        }
    }

    public string GetName()
    {
        // Revit uses this identifier to name the handler.
        return "selectHideIsolateHandler";
    }
}
