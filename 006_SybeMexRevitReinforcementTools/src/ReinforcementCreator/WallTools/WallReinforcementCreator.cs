/*
 * Runs wall reinforcement commands in the active Revit document. It finds the walls to work on,
 * where a selected Part stands for its parent host, and builds rebar and fabric areas for each
 * wall layer. It records which element ids it made, so it can later delete, regenerate or modify
 * them from that record. Two stores are used: a layer-to-configuration link saved on the WallType,
 * and a WallReinforcementObject saved on each wall that lists created ids and their owners per
 * configuration. Creation runs seven tools in a fixed order inside a SubTransaction, which is
 * rolled back when MessageGenerator counts warnings. Instance fields carry the current wall, layer
 * and configuration between helpers, so callers must set them first.
 */
using Ac.Mui;
using SybeMex.Common.ValueProviders.Interfaces;
using SybeMex.ElementUtils;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Revit.ReinforcementTools.BuisnessLogic.Rebars;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ExternalEventHandlers;
using SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Models;
using SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.ViewModel;
using SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Views;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.AdditionalReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.Connections;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.FabricSheet;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallDiagonalReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallEdgeReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallMainReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallUOStirrupsReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.RebarHost.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Revit.ReinforcementTools.View.Wall;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using Prism.Events;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools
{
    public class WallReinforcementCreator
    {
        readonly UIApplication _uiApp;
        readonly Document _doc;
        /// <summary>
        /// The host currently being processed; loops overwrite it for each selected element, and a
        /// Part is replaced by its parent host before any helper reads it.
        /// </summary>
        Element _selectedElement;
        /// <summary>
        /// Filled from the preselection in the constructor, or from an interactive pick when that
        /// was empty; once replaced it stays for the life of this instance.
        /// </summary>
        List<Element> _selectedElements;
        Rebar _selectedRebar;
        List<Rebar> _selectedRebars;
        FabricArea _selectedFabricArea;
        List<FabricArea> _selectedFabricAreas;
        /// <summary>
        /// The layer entry being processed; the Create* helpers and SaveRebarDataInfo read it, so
        /// it must match _wallReinforcementData when they run.
        /// </summary>
        HostObjectLayerConfigVM _layerInfo;
        /// <summary>
        /// These three flags are static, so they are shared by every instance: each toggle command
        /// flips its flag, and consecutive calls alternate between on and off whichever instance
        /// runs them.
        /// </summary>
        static bool _reinforcementSolidState;
        static bool _selectedReinforcementSolidState;
        static bool _reinforcementSolidbyHostState;
        /// <summary>
        /// Static view model reused by SelectHideIsolate; after the first call it keeps pointing to
        /// the creator and event objects it was built with.
        /// </summary>
        public static SelectHideIsolateVM viewModel;
        WallReinforcementObject _wallReinforcementObject;
        /// <summary>
        /// The configuration being applied; the create helpers and SetWallModelCovers read it
        /// rather than taking it as an argument.
        /// </summary>
        WallReinforcementConfiguration _wallReinforcementData;

        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Reads and writes the per-wall record of created reinforcement (configurations plus
        /// created ids and owners) stored on the host element.
        /// </summary>
        IProvider<GeneralElementSchema<WallReinforcementObject>> _reinforcementPersistanceSchemaProvider { get; set; } = new ReinforcementPersistanceSchemaProvider();
        /// <summary>
        /// Reads the per-WallType record that links each layer to a configuration GUID; creation
        /// and link updates look it up by the wall's type.
        /// </summary>
        private IProvider<GeneralElementSchema<HostObjectAttrbutesAndLayerInfo>> _reinforcementLinkPersistanceSchemaProvider = new ReinforcementLinkPersistanceSchemaProvider();

        public WallReinforcementCreator(UIApplication uiApp)
        {
            // MessageGenerator keeps static state shared across commands, so warning counting is
            // reset here; the sub-transaction code below rolls back whenever WarningCount is
            // non-zero.
            MessageGenerator.AcceptAllWarnings = false;
            MessageGenerator.WarningCount = 0;
            _uiApp = uiApp;
            _doc = _uiApp.ActiveUIDocument.Document;
            _selectedElements = WallOrPartSelectionFilter.GetPreselectedElements(_uiApp);
            // Item1 holds the preselected rebars and Item2 the preselected fabric areas;
            // ModifyWallReinforcement takes the first of either before it prompts.
            _selectedRebars = RebarSelectionFilter.GetPreselectedRebars(_uiApp).Item1;
            _selectedFabricAreas = RebarSelectionFilter.GetPreselectedRebars(_uiApp).Item2;
        }

        /// <summary>
        /// Builds reinforcement for each selected wall from the configurations linked to its
        /// WallType. Walls without a usable link get a warning dialog, and non-hosts get a
        /// different one. Returns Failed as soon as one wall's creation fails; walls handled before
        /// that keep their committed sub-transactions.
        /// </summary>
        public Result CreateWallReinforcement()
        {
            // With no preselection the user is asked to pick walls or parts; an empty pick then
            // makes ElementSelected false and the command fails.
            if (_selectedElements.Count == 0)
            {
                _selectedElements = WallOrPartSelectionFilter.SelectElements(_uiApp);
            }
            if (ElementSelected())
            {
                var stopCheck = false;
                var stopCheckRebar = false;
                var type = Localization.GetString("labelWall", "wall");
                var link = Localization.GetString("labelWallLink", "Wall Link");
                var taskDialogEmptyConfig = MessageGenerator.EmptyConfigWarning(type, link);
                var taskDialogNotValidHost = MessageGenerator.NotValidRebarHost();
                // One provider serves the whole loop; it resolves layer ConfigurationGUID values
                // to configurations held in the document's repository.
                var configProvider = new WallReinforcementConfigurationProvider(WallReinforcementRepository.GetRepository(_doc));

                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    if (element is Part part)
                    {
                        _selectedElement = HostObjectUtilities.GetParentHostObject(element);
                    }
                    if (IsValidRebarHost())
                    {
                        var existningelementType = _selectedElement.GetObjectType() as WallType;
                        var rebarConfig = _reinforcementLinkPersistanceSchemaProvider.Provide().GetInfo(existningelementType);
                        // True when no link record exists, or when any layer has a GUID other than
                        // "-1" that the provider cannot resolve. Example: GUIDs ["-1", "x"] with
                        // "x" missing gives true, so the wall is skipped; with "x" resolvable it
                        // gives false.
                        var notConfigured = rebarConfig != null ? (rebarConfig.LayerInfo.Any(x => x.ConfigurationGUID != "-1" && configProvider.GetLinkConfig(x.ConfigurationGUID) == null)) : true;
                        // A wall is skipped when it has no link record, when every layer's GUID is
                        // "-1", or when some GUID cannot be resolved.
                        if (rebarConfig == null || rebarConfig.LayerInfo.All(x => x.ConfigurationGUID == "-1") || notConfigured)
                        {
                            if (stopCheck)
                            {
                                continue;
                            }
                            else
                            {
                                taskDialogEmptyConfig.Show();
                                // Ticking the dialog's verification box sets stopCheck, so later
                                // unconfigured walls in this run are skipped without showing the
                                // dialog again.
                                stopCheck = taskDialogEmptyConfig.WasVerificationChecked();
                                continue;
                            }
                        }
                        else
                        {
                            if (rebarConfig != null)
                            {
                                // CreateRebarAndInfo returns false only when one of the generator
                                // tools returns null; a rollback caused by warnings still returns
                                // true, so the loop goes on.
                                if (!CreateRebarAndInfo(rebarConfig, configProvider))
                                {
                                    return Result.Failed;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!stopCheckRebar)
                        {
                            taskDialogNotValidHost.Show();
                            // Same suppression pattern for the not-a-valid-host dialog; non-hosts
                            // are skipped whether or not it is shown.
                            stopCheckRebar = taskDialogNotValidHost.WasVerificationChecked();
                        }
                    }
                }
                return Result.Succeeded;
            }
            return Result.Failed;
        }

        /// <summary>
        /// Applies the flipped shared flag to every rebar the getter returns for the view, so
        /// running it twice in a row restores the previous solid state.
        /// </summary>
        public Result SetReinforcementSolid()
        {
            _reinforcementSolidState = !_reinforcementSolidState;
            return RebarsUpdater.SetReinforcementSolid(_doc, RebarsGetter.GetAllRebarsInView(_doc), _reinforcementSolidState);
        }

        /// <summary>
        /// Same toggle, but for the rebars currently selected in the view, using its own shared
        /// flag.
        /// </summary>
        public Result CreateSelectedReinforcementSolid()
        {
            _selectedReinforcementSolidState = !_selectedReinforcementSolidState;
            return RebarsUpdater.SetReinforcementSolid(_doc, RebarsGetter.GetSelectedRebarsInView(_uiApp), _selectedReinforcementSolidState);
        }
        /// <summary>
        /// Same toggle for rebars that the getter finds by host, using a third shared flag.
        /// </summary>
        public Result CreateReinforcementSolidbyHost()
        {
            _reinforcementSolidbyHostState = !_reinforcementSolidbyHostState;
            return RebarsUpdater.SetReinforcementSolid(_doc, RebarsGetter.GetRebarsInViewByHost(_uiApp), _reinforcementSolidbyHostState);
        }

        /// <summary>
        /// The four actions below share one filter step, GetSelectedRebarsByFilter with the model
        /// and mode from the select/hide/isolate UI, and differ only in the updater call.
        /// </summary>
        public Result SetReinforcementSelected(SelectHideIsolateModel selectHideIsolateModel, RebarSelectBy rebarSelectBy)
        {
            return RebarsUpdater.SetReinforcementSelected(_doc, RebarsGetter.GetSelectedRebarsByFilter(_uiApp, _doc, selectHideIsolateModel, rebarSelectBy));
        }

        public Result HideReinforcements(SelectHideIsolateModel selectHideIsolateModel, RebarSelectBy rebarSelectBy)
        {
            return RebarsUpdater.HideReinforcements(_doc, RebarsGetter.GetSelectedRebarsByFilter(_uiApp, _doc, selectHideIsolateModel, rebarSelectBy));
        }

        public Result HideTemporaryReinforcements(SelectHideIsolateModel selectHideIsolateModel, RebarSelectBy rebarSelectBy)
        {
            return RebarsUpdater.HideTemporaryReinforcements(_doc, RebarsGetter.GetSelectedRebarsByFilter(_uiApp, _doc, selectHideIsolateModel, rebarSelectBy));
        }

        public Result IsolateTemporaryReinforcements(SelectHideIsolateModel selectHideIsolateModel, RebarSelectBy rebarSelectBy)
        {
            return RebarsUpdater.IsolateTemporaryReinforcements(_doc, RebarsGetter.GetSelectedRebarsByFilter(_uiApp, _doc, selectHideIsolateModel, rebarSelectBy));
        }
        /// <summary>
        /// Removes every rebar hosted by each selected wall, not only those the tool made, and then
        /// erases the stored reinforcement record from the wall.
        /// </summary>
        public Result DeleteWallReinforcement()
        {
            if (_selectedElements.Count == 0)
            {
                _selectedElements = WallOrPartSelectionFilter.SelectElements(_uiApp);
            }
            if (ElementSelected())
            {
                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    if (element is Part part)
                    {
                        _selectedElement = HostObjectUtilities.GetParentHostObject(element);
                    }
                    RebarCreator.DeleteRebarsInHost(_doc, _selectedElement);

                    _reinforcementPersistanceSchemaProvider.Provide().DeleteAllFrom(_selectedElement);
                }
                return Result.Succeeded;
            }
            return Result.Failed;
        }

        /// <summary>
        /// Deletes only the reinforcement recorded on each wall, plus that record; walls with no
        /// record are left as they are.
        /// </summary>
        public Result DeleteRebarMadeByWallReinforcement()
        {
            if (_selectedElements.Count == 0)
            {
                _selectedElements = WallOrPartSelectionFilter.SelectElements(_uiApp);
            }
            if (ElementSelected())
            {
                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    if (element is Part part)
                    {
                        _selectedElement = HostObjectUtilities.GetParentHostObject(element);
                    }

                    _wallReinforcementObject = _reinforcementPersistanceSchemaProvider.Provide().GetInfo(_selectedElement);

                    if (_wallReinforcementObject != null)
                    {
                        DeleteRebarAndInfoCreatedByTool();
                    }
                }
                return Result.Succeeded;
            }
            return Result.Failed;
        }

        /// <summary>
        /// Edits the configuration behind one rebar or fabric area and regenerates that
        /// configuration's reinforcement. The target comes from the preselection, where the first
        /// rebar wins over the first fabric area, or else from a prompt.
        /// </summary>
        public Result ModifyWallReinforcement()
        {
            if (_selectedRebars.Count > 0)
            {
                _selectedRebar = _selectedRebars[0];
            }
            else if (_selectedFabricAreas.Count > 0)
            {
                _selectedFabricArea = _selectedFabricAreas[0];
            }
            else
            {

                var (rebar, fabric) = RebarSelectionFilter.SelectRebar(_uiApp);
                if (rebar != null)
                {
                    _selectedRebar = rebar;
                }
                // When the prompt returns both kinds, the fabric area is assigned last, so its
                // host overrides the rebar's host below.
                if (fabric != null)
                {
                    _selectedFabricArea = fabric;
                }
            }

            if (_selectedRebar != null)
            {
                _selectedElement = _uiApp.ActiveUIDocument.Document.GetElement(_selectedRebar.GetHostId());
            }
            if (_selectedFabricArea != null)
            {
                _selectedElement = _uiApp.ActiveUIDocument.Document.GetElement(_selectedFabricArea.HostId);
            }

            if (_selectedElement != null)
            {
                _wallReinforcementObject = _reinforcementPersistanceSchemaProvider.Provide().GetInfo(_selectedElement);

                // Finds the stored entry whose recorded ids contain the rebar's id. When
                // _selectedRebar is null the comparison is against a null int?, which is always
                // false, so no entry matches by accident.
                var rebarConfig = _wallReinforcementObject?.WallReinforcementData.Find(x => x.RebarTypeAndIds.Exists(y => y.Key == _selectedRebar?.Id.IntegerValue));

                if (rebarConfig == null)
                {
                    // Falls back to matching the fabric area's id in the same recorded pairs.
                    rebarConfig = _wallReinforcementObject?.WallReinforcementData.Find(x => x.RebarTypeAndIds.Exists(y => y.Key == _selectedFabricArea?.Id.IntegerValue));
                }
                if(rebarConfig == null)
                {
                    // Last fallback: the plain RebarIds list of each entry, checked against the
                    // rebar id only.
                    rebarConfig = _wallReinforcementObject?.WallReinforcementData.Find(x => x.RebarIds.Exists(y => y == _selectedRebar?.Id.IntegerValue));
                }
                // No matching record means the element was not made by this tool, or its record is
                // gone, so the user is told it cannot be modified.
                if (rebarConfig == null)
                {
                    MessageGenerator.ShowCantModifyRebar();
                    return Result.Failed;
                }
                _wallReinforcementData = rebarConfig?.WallReinforcementConfiguration;
                _layerInfo = rebarConfig?.LayerInfo;
                if (_wallReinforcementData != null)
                {
                    // The owner recorded for the picked id is passed to the form, which receives
                    // it with the configuration.
                    var rebarType = rebarConfig.RebarTypeAndIds.Find(x => x.Key == _selectedRebar?.Id.IntegerValue || x.Key == _selectedFabricArea?.Id.IntegerValue).Value;
                    var configRepo = WallReinforcementRepositoryModifyInstance.GetRepository(_wallReinforcementData);
                    // The form works on a repository built from the stored configuration; only a
                    // true result continues to regeneration.
                    if (WallReinforcementView.ShowForm(_uiApp, Localization.GetString("labelModifyWallReinfConfig", "Modify Wall Reinforcement Configuration"), configRepo, false, true, rebarType) == true)
                    {
                        using (var t1 = new SubTransaction(_doc))
                        {
                            t1.Start();
                            // UpdateRebarAndInfo replaces the id list inside rebarConfig, which is
                            // an entry of _wallReinforcementObject, so the SaveInfo below persists
                            // the new ids.
                            UpdateRebarAndInfo(rebarConfig);
                            if (MessageGenerator.WarningCount != 0)
                            {
                                // Any warning raised during regeneration undoes the whole edit;
                                // control then reaches the final return Failed.
                                t1.RollBack();
                                MessageGenerator.WarningCount = 0;
                            }
                            else
                            {
                                // Moves the wall by 1e-7 along its Orientation and then back by
                                // the same vector, so its net position is unchanged; this pair
                                // also follows every successful regeneration in this class.
                                _selectedElement.MoveElement((_selectedElement as Wall).Orientation * 0.0000001);
                                _selectedElement.MoveElement(((_selectedElement as Wall).Orientation.Negate()) * 0.0000001);
                                _reinforcementPersistanceSchemaProvider.Provide().SaveInfo(_selectedElement, _wallReinforcementObject);
                                t1.Commit();
                                return Result.Succeeded;
                            }
                        }
                    }
                    else
                    {
                        return Result.Failed;
                    }
                }
            }
            return Result.Failed;
        }

        /// <summary>
        /// Regenerates every stored configuration on each selected wall from its own saved
        /// settings, not from the type link. Each wall has its own sub-transaction, so a wall with
        /// warnings is rolled back alone.
        /// </summary>
        public Result UpdateWallReinforcement()
        {
            if (_selectedElements.Count == 0)
            {
                _selectedElements = WallOrPartSelectionFilter.SelectElements(_uiApp);
            }
            if (ElementSelected())
            {
                var stopCheck = false;
                var taskDialog = MessageGenerator.RebarWillNotUpdate();
                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    if (element is Part part)
                    {
                        _selectedElement = HostObjectUtilities.GetParentHostObject(element);
                    }
                    _wallReinforcementObject = _reinforcementPersistanceSchemaProvider.Provide().GetInfo(_selectedElement);
                    if (_wallReinforcementObject != null)
                    {

                        // Warns that hosted rebars not recorded by the tool will not be updated;
                        // the update goes on either way, and ticking the box stops later warnings.
                        if (WallHasRebarNotFromTool() && !stopCheck)
                        {
                            taskDialog.Show();
                            stopCheck = taskDialog.WasVerificationChecked();
                        }
                        using (var t1 = new SubTransaction(_doc))
                        {
                            t1.Start();
                            var rebarConfiguration = _wallReinforcementObject.WallReinforcementData;
                            for (var i = 0; i < rebarConfiguration.Count; i++)
                            {
                                _wallReinforcementData = rebarConfiguration[i].WallReinforcementConfiguration;
                                // Stored configurations are passed through CovertFromOldConfig
                                // with true before reuse.
                                ConfigurationUtilities.CovertFromOldConfig(_wallReinforcementData, true);
                                _layerInfo = rebarConfiguration[i].LayerInfo;
                                if (_wallReinforcementData != null)
                                {
                                    UpdateRebarAndInfo(rebarConfiguration[i]);
                                }
                            }
                            // Warnings from any configuration on this wall undo all of the wall's
                            // regenerations and skip its save; the next wall still runs.
                            if (MessageGenerator.WarningCount != 0)
                            {
                                t1.RollBack();
                                MessageGenerator.WarningCount = 0;
                                continue;
                            }
                            _selectedElement.MoveElement((_selectedElement as Wall).Orientation * 0.0000001);
                            _selectedElement.MoveElement(((_selectedElement as Wall).Orientation.Negate()) * 0.0000001);
                            _reinforcementPersistanceSchemaProvider.Provide().SaveInfo(_selectedElement, _wallReinforcementObject);
                            t1.Commit();
                        }
                    }
                }

                return Result.Succeeded;
            }
            return Result.Failed;
        }

        /// <summary>
        /// Rebuilds walls that already carry a stored record from the configurations now linked to
        /// their WallType, deleting the earlier tool-made reinforcement first. Walls without a
        /// stored record are passed over silently.
        /// </summary>
        public Result UpdateByWallLinkReinforcement()
        {
            if (_selectedElements.Count == 0)
            {
                _selectedElements = WallOrPartSelectionFilter.SelectElements(_uiApp);
            }
            if (ElementSelected())
            {
                var stopCheck = false;
                var stopCheckRebar = false;
                var type = Localization.GetString("labelWall", "wall");
                var link = Localization.GetString("labelWallLink", "Wall Link");
                var taskDialogEmptyConfig = MessageGenerator.EmptyConfigWarning(type, link);
                var taskDialog = MessageGenerator.RebarWillNotUpdate();
                var configProvider = new WallReinforcementConfigurationProvider(WallReinforcementRepository.GetRepository(_doc));
                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    if (element is Part part)
                    {
                        _selectedElement = HostObjectUtilities.GetParentHostObject(element);
                    }
                    _wallReinforcementObject = _reinforcementPersistanceSchemaProvider.Provide().GetInfo(_selectedElement);
                    var existningelementType = _selectedElement.GetObjectType() as WallType;
                    var rebarConfig = _reinforcementLinkPersistanceSchemaProvider.Provide().GetInfo(existningelementType);
                    var notConfigured = rebarConfig != null ? (rebarConfig.LayerInfo.Any(x => x.ConfigurationGUID != "-1" && configProvider.GetLinkConfig(x.ConfigurationGUID) == null)) : true;
                    // The same three unconfigured cases as in CreateWallReinforcement, but each
                    // counts only when the wall already has a stored record.
                    if ((rebarConfig == null && _wallReinforcementObject != null) || (rebarConfig != null && rebarConfig.LayerInfo.All(x => x.ConfigurationGUID == "-1") && _wallReinforcementObject != null) || (notConfigured && _wallReinforcementObject != null))
                    {
                        if(!stopCheck)
                        {
                        taskDialogEmptyConfig.Show();
                        stopCheck = taskDialogEmptyConfig.WasVerificationChecked();
                        }
                    }
                    else if (rebarConfig != null && _wallReinforcementObject != null)
                    {
                        {
                            if (WallHasRebarNotFromTool() && !stopCheckRebar)
                            {
                                taskDialog.Show();
                                stopCheckRebar = taskDialog.WasVerificationChecked();
                            }
                            // deleteOld makes CreateRebarAndInfo delete the recorded rebars and
                            // clear the wall's record inside its own sub-transaction before it
                            // recreates them, so a rollback there restores both.
                            if (!CreateRebarAndInfo(rebarConfig, configProvider, true))
                            {
                                return Result.Failed;
                            }
                        }
                    }
                }
                return Result.Succeeded;
            }
            return Result.Failed;
        }

        /// <summary>
        /// Creates the shared view model on the first call only; later calls reuse it with the
        /// creator and event from that first call and show the view instance that GetInstance
        /// returns.
        /// </summary>
        public Result SelectHideIsolate(ExternalEvent externalEvent, IExternalEventHandler externalEventHandler)
        {
            if (viewModel == null)
            {
                viewModel = new SelectHideIsolateVM()
                {
                    WallReinforcementCreator = this,
                    ExternalEvent = externalEvent,
                    ExternalEventHandler = externalEventHandler as SelectHideIsolateHandler
                };
            }
            SelectHideIsolateView selectHideIsolateView = SelectHideIsolateView.GetInstance(externalEvent, externalEventHandler as SelectHideIsolateHandler, viewModel);
            selectHideIsolateView.Show();

            return Result.Succeeded;
        }
        public Result TestCommand()
        {
            return DeleteRebarMadeByWallReinforcement();
        }

        /// <summary>
        /// The seven helpers below each call one generator with the current _selectedElement and
        /// _layerInfo. A null result is treated as failure by CreateRebarAndInfo, and the owners
        /// are read afterwards from that generator's static property.
        /// </summary>
        List<List<Rebar>> CreateMainRebar(WallReinforcementConfiguration rebarConfig)
        {
            return WallMainReinforcementTool.CreateMainRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig.WallMainBars, _layerInfo, rebarConfig.CommonSettings, rebarConfig.WallConnections);
        }

        List<List<Rebar>> CreateEdgeStraightRebar(WallReinforcementConfiguration rebarConfig)
        {
            return WallEdgeReinforcementTool.CreateStraightEdgeRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig.WallEdgeBars, _layerInfo, rebarConfig.CommonSettings);
        }

        List<List<Rebar>> CreateDiagonalRebar(WallReinforcementConfiguration rebarConfig)
        {
            return WallDiagonalReinforcementTool.CreateDiagonalRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig.WallDiagBars, _layerInfo, rebarConfig.CommonSettings);
        }

        List<List<Rebar>> CreateUOStirrupRebar(WallReinforcementConfiguration rebarConfig)
        {
            // U/O stirrups also receive the main-bar settings, unlike the other generators.
            return WallUOStirrupReinforcementTool.CreateUOStirrupRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig.WallUStirrups, rebarConfig.WallMainBars, _layerInfo, rebarConfig.CommonSettings);
        }

        List<List<Rebar>> CreateConnectionRebar(WallReinforcementConfiguration rebarConfig)
        {
            return WallConnectionReinforcementTool.CreateRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig.WallConnections, _layerInfo, rebarConfig.CommonSettings);
        }

        List<List<Rebar>> CreateAdditionalRebar(WallReinforcementConfiguration rebarConfig)
        {
            return WallAdditionalReinforcementTool.CreateRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig.WallAdditionalBars, _layerInfo, rebarConfig.CommonSettings);
        }

        List<FabricArea> CreateFabricArea(WallReinforcementConfiguration rebarConfig)
        {
            return WallFabricSheetReinforcementTool.CreateRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig.WallFabricSheets, _layerInfo, rebarConfig.CommonSettings);
        }

        bool ElementSelected()
        {
            if (_selectedElements != null && _selectedElements.Count != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Flattens both nested lists and pairs them by index. Example: rebars [[10, 11], [12]]
        /// with owners [[A, B], [C]] gives (10, A), (11, B), (12, C). The owners must flatten to at
        /// least as many items as the rebars, or indexing throws; extra owners are ignored.
        /// </summary>
        List<RebarKeyAndValue<int, OwnerProperty>> GetCreatedRebarTypeAndIds(List<List<Rebar>> rebars, List<List<OwnerProperty>> owners)
        {
            var flattenIdsRebars = rebars.SelectMany(rebarList => rebarList, (rebarList, rebar) => rebar.Id.IntegerValue).ToList();
            var flattenIdsRebarsType = owners.SelectMany(ownerList => ownerList, (ownerList, owner) => owner).ToList();
            var keyValuePair = new List<RebarKeyAndValue<int, OwnerProperty>>();

            for (var i = 0; i < flattenIdsRebars.Count; i++)
            {
                keyValuePair.Add(new RebarKeyAndValue<int, OwnerProperty>()
                {
                    Key = flattenIdsRebars[i],
                    Value = flattenIdsRebarsType[i],
                });
            }
            return keyValuePair;
        }

        /// <summary>
        /// Pairs each fabric area id with the owner at the same index; owners needs at least as
        /// many items as fabricAreas.
        /// </summary>
        List<RebarKeyAndValue<int, OwnerProperty>> GetCreatedFabricAreaAndIds(List<FabricArea> fabricAreas, List<OwnerProperty> owners)
        {
            var keyValuePair = new List<RebarKeyAndValue<int, OwnerProperty>>();

            for (var i = 0; i < fabricAreas.Count; i++)
            {
                keyValuePair.Add(new RebarKeyAndValue<int, OwnerProperty>()
                {
                    Key = fabricAreas[i].Id.IntegerValue,
                    Value = owners[i],
                });
            }
            return keyValuePair;
        }

        /// <summary>
        /// Concatenates the id-owner pairs in a fixed order: main, edge, diagonal, stirrup,
        /// connection, additional, then fabric areas.
        /// </summary>
        List<RebarKeyAndValue<int, OwnerProperty>> GetAllCreatedRebarTypeAndIds(
            List<List<Rebar>> mainRebars, List<List<Rebar>> edgeRebars, List<List<Rebar>> diagonalRebars,
            List<List<Rebar>> stirrupRebars, List<List<Rebar>> connectionRebars, List<List<Rebar>> additionalRebar, List<FabricArea> fabricAreas,
            List<List<OwnerProperty>> mainOwners, List<List<OwnerProperty>> edgeOwners, List<List<OwnerProperty>> diagonalOwners,
            List<List<OwnerProperty>> stirrupOwners, List<List<OwnerProperty>> connectionOwners, List<List<OwnerProperty>> additionalOwners, List<OwnerProperty> fabricAreasOwners)
        {
            var fullCreatedRebarIds = new List<RebarKeyAndValue<int, OwnerProperty>>();

            fullCreatedRebarIds.AddRange(GetCreatedRebarTypeAndIds(mainRebars, mainOwners));
            fullCreatedRebarIds.AddRange(GetCreatedRebarTypeAndIds(edgeRebars, edgeOwners));
            fullCreatedRebarIds.AddRange(GetCreatedRebarTypeAndIds(diagonalRebars, diagonalOwners));
            fullCreatedRebarIds.AddRange(GetCreatedRebarTypeAndIds(stirrupRebars, stirrupOwners));
            fullCreatedRebarIds.AddRange(GetCreatedRebarTypeAndIds(connectionRebars, connectionOwners));
            fullCreatedRebarIds.AddRange(GetCreatedRebarTypeAndIds(additionalRebar, additionalOwners));
            fullCreatedRebarIds.AddRange(GetCreatedFabricAreaAndIds(fabricAreas, fabricAreasOwners));


            return fullCreatedRebarIds;
        }

        /// <summary>
        /// Adds one WallReinforcementInfo for the current configuration and layer to the wall's
        /// record and saves it at once.
        /// </summary>
        void SaveRebarDataInfo(List<List<Rebar>> mainRebars, List<List<Rebar>> edgeRebars,
            List<List<Rebar>> diagonalRebars, List<List<Rebar>> stirrupRebars, List<List<Rebar>> connectionRebars, List<List<Rebar>> additionalRebar, List<FabricArea> fabricAreas,
            List<List<OwnerProperty>> mainOwners, List<List<OwnerProperty>> edgeOwners, List<List<OwnerProperty>> diagonalOwners,
            List<List<OwnerProperty>> stirrupOwners, List<List<OwnerProperty>> connectionOwners, List<List<OwnerProperty>> additionalOwners, List<OwnerProperty> fabricAreasOwners)
        {
            var rebarIds = GetAllCreatedRebarTypeAndIds(mainRebars, edgeRebars, diagonalRebars, stirrupRebars, connectionRebars, additionalRebar, fabricAreas, mainOwners, edgeOwners, diagonalOwners, stirrupOwners, connectionOwners, additionalOwners, fabricAreasOwners);
            var rebarData = new WallReinforcementInfo(_wallReinforcementData, rebarIds, _layerInfo);

            // The record is read again from the element rather than taken from the field, so
            // entries saved for earlier layers in the same loop are kept and new ones are
            // appended.
            _wallReinforcementObject = _reinforcementPersistanceSchemaProvider.Provide().GetInfo(_selectedElement);

            if (_wallReinforcementObject == null)
            {
                _wallReinforcementObject = new WallReinforcementObject();
            }

            _wallReinforcementObject.AddReinforcementData(rebarData);
            _reinforcementPersistanceSchemaProvider.Provide().SaveInfo(_selectedElement, _wallReinforcementObject);
        }

        /// <summary>
        /// Deletes both the paired ids and the plain RebarIds of every entry whose configuration is
        /// present. It then erases the whole stored record, including entries whose configuration
        /// was null, whose elements are not deleted.
        /// </summary>
        void DeleteRebarAndInfoCreatedByTool()
        {
            var instances = _wallReinforcementObject.WallReinforcementData;
            for (var i = 0; i < instances.Count; i++)
            {
                if (instances[i].WallReinforcementConfiguration != null)
                {
                    var reinforcementTypeAndIds = instances[i].RebarTypeAndIds;
                    var oldRebarIds = new List<int>();
                    reinforcementTypeAndIds.ForEach(x => oldRebarIds.Add(x.Key));
                    RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, oldRebarIds);
                    var rebarIds = instances[i].RebarIds;
                    RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, rebarIds);
                }
            }
            _reinforcementPersistanceSchemaProvider.Provide().DeleteAllFrom(_selectedElement);
        }

        /// <summary>
        /// Builds reinforcement for every linked layer inside one SubTransaction, which needs an
        /// open outer transaction on _doc. Returns false after a rollback when a generator returns
        /// null; otherwise returns true, whether the work was committed or rolled back because of
        /// warnings.
        /// </summary>
        bool CreateRebarAndInfo(HostObjectAttrbutesAndLayerInfo existningType, WallReinforcementConfigurationProvider configProvider, bool deleteOld = false)
        {
            using (var t1 = new SubTransaction(_doc))
            {
                t1.Start();
                if (deleteOld)
                {
                    DeleteRebarAndInfoCreatedByTool();
                }
                MessageGenerator.OffsetWaringCount = 0;
                foreach (var rebarType in existningType.LayerInfo)
                {
                    // Layers whose GUID does not resolve give a null configuration and are skipped
                    // without creating anything.
                    _wallReinforcementData = configProvider.GetLinkConfig(rebarType.ConfigurationGUID);
                    _layerInfo = rebarType;
                    if (_wallReinforcementData != null)
                    {
                        if (_wallReinforcementData.CommonSettings.UseModelCovers)
                        {
                            // Writes the configured cover types onto the wall before the
                            // generators run, so they see the new covers.
                            SetWallModelCovers();
                        }
                        var createdMainRebars = CreateMainRebar(_wallReinforcementData);
                        if (createdMainRebars == null) { t1.RollBack(); return false; }
                        // Owners are read right after their own create call so that each rebar
                        // list is paired with the owner list of the same run.
                        var mainRebarsOwner = WallMainReinforcementTool.RebarOwners;

                        var createdEdgeStraightRebars = CreateEdgeStraightRebar(_wallReinforcementData);
                        if (createdEdgeStraightRebars == null) { t1.RollBack(); return false; }
                        var edgeRebarsOwners = WallEdgeReinforcementTool.RebarOwners;

                        var createdDiagonalRebars = CreateDiagonalRebar(_wallReinforcementData);
                        if (createdDiagonalRebars == null) { t1.RollBack(); return false; }
                        var diagonalRebarsOwner = WallDiagonalReinforcementTool.RebarOwners;

                        var createdUOStirrupRebars = CreateUOStirrupRebar(_wallReinforcementData);
                        if (createdUOStirrupRebars == null) { t1.RollBack(); return false; }
                        var uoStirrupRebarOwners = WallUOStirrupReinforcementTool.RebarOwners;

                        var createdConnectionRebars = CreateConnectionRebar(_wallReinforcementData);
                        if (createdConnectionRebars == null) { t1.RollBack(); return false; }
                        var connectionRebarRebarOwners = WallConnectionReinforcementTool.RebarOwners;

                        var createdAdditionalRebars = CreateAdditionalRebar(_wallReinforcementData);
                        if (createdAdditionalRebars == null) { t1.RollBack(); return false; }
                        var additionalRebarRebarOwners = WallAdditionalReinforcementTool.RebarOwners;

                        var createdFabricAreas = CreateFabricArea(_wallReinforcementData);
                        if (createdFabricAreas == null) { t1.RollBack(); return false; }
                        var fabricOwners = WallFabricSheetReinforcementTool.FabricOwners;

                        // A record entry is written only when at least one category produced
                        // something; a layer that yields nothing leaves no entry.
                        if (createdMainRebars.Count != 0 || createdEdgeStraightRebars.Count != 0 || createdDiagonalRebars.Count != 0 || createdUOStirrupRebars.Count != 0 || createdConnectionRebars.Count != 0 || createdAdditionalRebars.Count != 0 || createdFabricAreas.Count != 0)
                        {
                            SaveRebarDataInfo(createdMainRebars, createdEdgeStraightRebars, createdDiagonalRebars, createdUOStirrupRebars, createdConnectionRebars, createdAdditionalRebars, createdFabricAreas,
                                mainRebarsOwner, edgeRebarsOwners, diagonalRebarsOwner, uoStirrupRebarOwners, connectionRebarRebarOwners, additionalRebarRebarOwners, fabricOwners);
                        }
                    }
                }

                if (MessageGenerator.WarningCount != 0)
                {
                    if (t1.HasStarted())
                    {
                        t1.RollBack();
                    }
                    MessageGenerator.WarningCount = 0;
                    return true;
                }
                // Same zero-net nudge as elsewhere, done just before the commit.
                _selectedElement.MoveElement((_selectedElement as Wall).Orientation * 0.0000001);
                _selectedElement.MoveElement(((_selectedElement as Wall).Orientation.Negate()) * 0.0000001);
                t1.Commit();
                return true;
            }
        }

        /// <summary>
        /// Regenerates one stored entry in place. Its recorded elements are deleted, covers are
        /// reapplied when configured, all seven generators run again, and the entry's paired ids
        /// are replaced by the new ones. Unlike CreateRebarAndInfo, null results are not checked
        /// here, and committing is left to the caller.
        /// </summary>
        void UpdateRebarAndInfo(WallReinforcementInfo wallReinforcementInfo)
        {
            var reinforcementTypeAndIds = wallReinforcementInfo.RebarTypeAndIds;
            var oldRebarIds = new List<int>();

            // Keys are copied into a separate list before deletion, because RebarTypeAndIds itself
            // is replaced at the end.
            reinforcementTypeAndIds.ForEach(x => oldRebarIds.Add(x.Key));
            var rebarIds = wallReinforcementInfo.RebarIds;
            RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, rebarIds);
            MessageGenerator.OffsetWaringCount = 0;
            if (_wallReinforcementData.CommonSettings.UseModelCovers)
            {
                SetWallModelCovers();
            }
            RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, oldRebarIds);
            var createdMainRebars = CreateMainRebar(_wallReinforcementData);
            var mainRebarsOwner = WallMainReinforcementTool.RebarOwners;

            var createdEdgeStraightRebars = CreateEdgeStraightRebar(_wallReinforcementData);
            var edgeRebarsOwners = WallEdgeReinforcementTool.RebarOwners;

            var createdDiagonalRebars = CreateDiagonalRebar(_wallReinforcementData);
            var diagonalRebarsOwner = WallDiagonalReinforcementTool.RebarOwners;

            var createdUOStirrupRebars = CreateUOStirrupRebar(_wallReinforcementData);
            var uoStirrupRebarOwners = WallUOStirrupReinforcementTool.RebarOwners;

            var createdConnectionRebars = CreateConnectionRebar(_wallReinforcementData);
            var connectionRebarRebarOwners = WallConnectionReinforcementTool.RebarOwners;

            var createdAdditionalRebars = CreateAdditionalRebar(_wallReinforcementData);
            var additionalRebarRebarOwners = WallAdditionalReinforcementTool.RebarOwners;

            var createdFabricAreas = CreateFabricArea(_wallReinforcementData);
            var fabricOwners = WallFabricSheetReinforcementTool.FabricOwners;

            var fullCreatedRebarIds = GetAllCreatedRebarTypeAndIds(createdMainRebars, createdEdgeStraightRebars, createdDiagonalRebars, createdUOStirrupRebars, createdConnectionRebars, createdAdditionalRebars, createdFabricAreas,
                                mainRebarsOwner, edgeRebarsOwners, diagonalRebarsOwner, uoStirrupRebarOwners, connectionRebarRebarOwners, additionalRebarRebarOwners, fabricOwners);
            // Removes the old pairs and then adds the new ones; the entry's configuration and
            // layer stay as they were.
            wallReinforcementInfo.RemoveRebarTypeAndIds(wallReinforcementInfo.RebarTypeAndIds);
            wallReinforcementInfo.AddRebarTypeAndIds(fullCreatedRebarIds);

        }

        /// <summary>
        /// Returns false when the element has no rebar host data, as well as when that data says it
        /// is not a valid host.
        /// </summary>
        public bool IsValidRebarHost()
        {
            return RebarHostData.GetRebarHostData(_selectedElement)?.IsValidHost()??false;
        }

        /// <summary>
        /// Returns true when the wall hosts any rebar whose id is in neither RebarIds nor the
        /// paired keys of a stored entry with a configuration. Example: hosted 101, 102, 103 with
        /// recorded 101, 102 gives true.
        /// </summary>
        bool WallHasRebarNotFromTool()
        {
            var instances = _wallReinforcementObject.WallReinforcementData;
            var oldRebarIds = new List<int>();
            var rebars = RebarHostData.GetRebarHostData(_selectedElement).GetRebarsInHost() as List<Rebar>;

            for (var i = 0; i < instances.Count; i++)
            {
                if (instances[i].WallReinforcementConfiguration != null)
                {
                    var reinforcementTypeAndIds = instances[i].RebarTypeAndIds;
                    oldRebarIds.AddRange(instances[i].RebarIds);
                    reinforcementTypeAndIds.ForEach(x => oldRebarIds.Add(x.Key));
                }
            }
            foreach (var rebar in rebars)
            {
                if (!oldRebarIds.Exists(x => x == rebar.Id.IntegerValue))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Looks up the three cover types named in the common settings and assigns them to the
        /// wall's exterior, interior and other clear-cover parameters. Any exception is swallowed,
        /// so a failure part way leaves the parameters set before it in place.
        /// </summary>
        private void SetWallModelCovers()
        {
            try
            {
                var exteriorCover = RebarCreator.GetRebarCoverType(_doc, _wallReinforcementData.CommonSettings.ExteriorCover);
                var interiorCover = RebarCreator.GetRebarCoverType(_doc, _wallReinforcementData.CommonSettings.InteriorCover);
                var otherCover = RebarCreator.GetRebarCoverType(_doc, _wallReinforcementData.CommonSettings.OtherCover);

                _selectedElement.get_Parameter(BuiltInParameter.CLEAR_COVER_EXTERIOR).Set(exteriorCover?.Id);
                _selectedElement.get_Parameter(BuiltInParameter.CLEAR_COVER_INTERIOR).Set(interiorCover?.Id);
                _selectedElement.get_Parameter(BuiltInParameter.CLEAR_COVER_OTHER).Set(otherCover?.Id);
            }
            catch { }
        }
    }    
}
