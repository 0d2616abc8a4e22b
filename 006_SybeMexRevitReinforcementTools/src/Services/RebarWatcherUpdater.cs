/*
 * Revit dynamic model updater that listens for new elements in a document and passes every added
 * Rebar to RebarCreator.CommonTools.RebarCreator.SetPrefferedConstraintToHostFacePlaneEdge.
 * RegisterUpdater builds an instance, registers it as optional and adds its triggers;
 * UnregisterUpdater removes it again. Both build a new instance only to get the updater id, which
 * comes from a fixed GUID.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace SybeMex.Revit.ReinforcementTools.Services
{
    /// <summary>
    /// The id fields are static, so every constructor call overwrites them; the GUID never changes,
    /// so the resulting UpdaterId is the same each time.
    /// </summary>
    public class RebarWatcherUpdater : IUpdater
    {
        static AddInId _appId;
        static UpdaterId _updaterId;

        public RebarWatcherUpdater(AddInId id)
        {
            _appId = id;
            _updaterId = new UpdaterId(_appId, new Guid("FBF7AAD1-8506-4855-AA5D-25AE4D067290"));
        }

        /// <summary>
        /// Called by Revit inside the transaction that triggered it. Execute reads only added
        /// element ids, so a call from the detail-level parameter trigger alone finds no new rebar
        /// and changes nothing.
        /// </summary>
        public void Execute(UpdaterData data)
        {
            var doc = data.GetDocument();

            var addElements = GetAddedElements(data, doc);

            List<Rebar> rebars = new List<Rebar>();
            foreach (var addEl in addElements)
            {
                // A null from the element lookup fails the is check and is skipped.
                if (addEl is Rebar)
                {
                    rebars.Add(addEl as Rebar);
                }
            }

            if (rebars.Count != 0)
            {
                ReinforcementCreator.CommonTools.RebarCreator.SetPrefferedConstraintToHostFacePlaneEdge(rebars);
            }
        }
        public string GetAdditionalInformation()
        {
            return "PELRELIA Rebar Updater. Changes constraints of copied rebar.";
        }
        /// <summary>
        /// Sets where this updater runs in Revit's ordering of updaters within a transaction.
        /// </summary>
        public ChangePriority GetChangePriority()
        {
            return ChangePriority.GridsLevelsReferencePlanes;
        }
        public UpdaterId GetUpdaterId()
        {
            return _updaterId;
        }
        public string GetUpdaterName()
        {
            return "PELRELIA Rebar Updater";
        }
        static List<Element> GetAddedElements(UpdaterData data, Document doc) // *** processes element addition
        {
            List<Element> elements = new List<Element>();

            foreach (var addElId in data.GetAddedElementIds())
            {
                elements.Add(SybeMex.ElementUtils.CollectorUtils.GetElement(doc, addElId));
            }

            return elements;
        }

        /// <summary>
        /// Registration happens only once per id, so loading the add-in again neither registers
        /// twice nor adds duplicate triggers. With isOptional true, Revit opens documents without
        /// complaint when this updater is not present.
        /// </summary>
        public static void RegisterUpdater(AddInId addInId)
        {
            IUpdater updater = new RebarWatcherUpdater(addInId);

            //check if the updater is already registered, e.g. as a result of the add-in being loaded previously
            if (!UpdaterRegistry.IsUpdaterRegistered(updater.GetUpdaterId()))
            {
                UpdaterRegistry.RegisterUpdater(updater, true);

                // Excluding only InvalidElementId leaves every real element matching the filter,
                // so the triggers fire for all element types.
                ExclusionFilter excF = new ExclusionFilter(new List<ElementId>() { ElementId.InvalidElementId });
                UpdaterRegistry.AddTrigger(updater.GetUpdaterId(), excF, Element.GetChangeTypeElementAddition());

                // ElementId built from a built-in parameter, used so the trigger fires on changes
                // to the view detail level parameter.
                ElementId elementId = new ElementId(BuiltInParameter.VIEW_DETAIL_LEVEL);
                UpdaterRegistry.AddTrigger(updater.GetUpdaterId(), excF, Element.GetChangeTypeParameter(elementId));
            }
        }

        public static void UnregisterUpdater(AddInId addInId)
        {
            IUpdater updater = new RebarWatcherUpdater(addInId);

            //check if the updater is registered, in order for the external command to work correctly
            if (UpdaterRegistry.IsUpdaterRegistered(updater.GetUpdaterId()))
            {
                UpdaterRegistry.UnregisterUpdater(updater.GetUpdaterId());
            }
        }
    }
}
