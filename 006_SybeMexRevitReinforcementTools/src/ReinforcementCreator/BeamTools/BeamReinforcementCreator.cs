/*
 * Creates, deletes, edits and regenerates beam rebar in a Revit document, and records which rebar
 * it made in schema data stored on each beam. The constructor captures any preselected beams and
 * rebars, and each public command falls back to an interactive pick when nothing was preselected.
 * Configurations come from two places: a link stored on the beam's family type, which is resolved
 * against the document's configuration repository, or the BeamReinforcementObject already saved on
 * the beam instance. The commands share state through _selectedElement, _beamReinforcementData and
 * _beamReinforcementObject, so each loop sets these before calling the private create, update or
 * delete helpers. Those helpers open SubTransactions, which need a Transaction already open in the
 * caller.
 */
using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamMainReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamStirrupReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamSupportReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.RebarHost.Model;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Revit.ReinforcementTools.View.Beam;
using SybeMex.Common.ValueProviders.Interfaces;
using SybeMex.ElementUtils.PersistanceUtils;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools
{
    /// <summary>
    /// One instance serves one command run, because the preselection is read once in the
    /// constructor and the selection fields are overwritten as the commands loop over beams.
    /// </summary>
    public class BeamReinforcementCreator
    {
        private readonly UIApplication _uiApp;
        private readonly Document _doc;
        
        private Element _selectedElement;
        private List<Element> _selectedElements;

        private Rebar _selectedRebar;
        private List<Rebar> _selectedRebars;
        
        /// <summary>
        /// Reads and writes the per-instance record: the configurations applied to a beam and the
        /// ids of the rebar created from each one.
        /// </summary>
        private IProvider<GeneralElementSchema<BeamReinforcementObject>> _reinforcementSchemaProvider { get; set; } =
            new BeamReinforcementSchemaProvider();
        
        /// <summary>
        /// Reads the link stored on a beam's family type (Symbol), so every instance of the same
        /// type resolves to the same configuration.
        /// </summary>
        private IProvider<GeneralElementSchema<RebarHostAndConfigInfo>> _reinforcementLinkSchemaProvider =
            new BeamLinkPersistanceSchemaProvider();
        
        private BeamReinforcementObject _beamReinforcementObject;
        private BeamReinforcementConfig _beamReinforcementData;
        
        public BeamReinforcementCreator(UIApplication uiApp)
        {
            // These are static counters shared with the rebar tools, so they are reset here to
            // keep warnings from a previous run from cancelling this one.
            MessageGenerator.AcceptAllWarnings = false;
            MessageGenerator.WarningCount = 0;
            
            _uiApp = uiApp;
            _doc = _uiApp.ActiveUIDocument.Document;
            // Preselection is captured only here; the commands prompt the user only when this list
            // is empty.
            _selectedElements = BeamSelectionFilter.GetPreselectedElements(_uiApp);
            // Item1 is the rebar list from the tuple that the filter returns.
            _selectedRebars = RebarSelectionFilter.GetPreselectedRebars(_uiApp).Item1;
        }
        
        public Result CreateBeamReinforcement()
        {
            // An empty preselection triggers an interactive pick; if the user then picks nothing,
            // ElementSelected fails and the command returns Cancelled.
            if (_selectedElements.Count == 0)
            {
                _selectedElements = BeamSelectionFilter.SelectElements(_uiApp);
            }
            
            if(ElementSelected())
            {
                // These flags live across the whole loop: once the user ticks a dialog's
                // verification box, that dialog is not shown again for later beams in this run.
                bool warning = false;
                bool sectionWarning = false;
                bool executeAnyway = true;
                
                // Built once per command, so every beam in the loop resolves its link against the
                // same repository.
                var beamConfigRepository = new BeamReinforcementConfigurationProvider(BeamReinforcementRepository.GetRepository(_doc));

                foreach (Element element in _selectedElements)
                {
                    _selectedElement = element;
                    
                    // The link is read from the type, not the instance, so beams of one type share
                    // it.
                    var beamHost = ((FamilyInstance) _selectedElement).Symbol;
                    
                    RebarHostAndConfigInfo infoFromBeamLink = _reinforcementLinkSchemaProvider.Provide().GetInfo(beamHost);
                    
                    // execute is true when the link's configuration Id is "-1", or when the Id is
                    // not found in the repository. Example: a link with Id "7" that the repository
                    // does not know gives true, and the beam goes to the warning branch.
                    bool execute = infoFromBeamLink is { ConfigInfo: { Configuration: { Id: "-1" } } } ||
                                   infoFromBeamLink != null && beamConfigRepository.GetLinkConfig(infoFromBeamLink.ConfigInfo.Configuration.Id) == null;

                    string beamType = Localization.GetString("labelBeam", "beam");

                    // A missing link, Id "-1", or an unresolved Id all lead to a warning only; no
                    // rebar is made for this beam.
                    if (infoFromBeamLink == null || infoFromBeamLink.ConfigInfo.Configuration.Id == "-1" || execute)
                    {
                        var beamLinkType = Localization.GetString("labelBeamLink", "Beam Link");
                        
                        TaskDialog warningWindow = MessageGenerator.EmptyConfigWarning(beamType, beamLinkType);

                        // After the user ticks the verification box, later beams without a usable
                        // link are skipped silently.
                        if (!warning)
                        {
                            warningWindow.Show();
                        
                            warning = warningWindow.WasVerificationChecked();
                        }
                    }
                    else if(infoFromBeamLink != null)
                    {
                        // This branch is reached only when the link resolved, yet the lookup is
                        // repeated here and checked for null before use.
                        _beamReinforcementData = beamConfigRepository.GetLinkConfig(infoFromBeamLink.ConfigInfo.Configuration.Id);
                        
                        if (_beamReinforcementData != null)
                        {
                            BeamDataCollector beamDataCollector = new BeamDataCollector(_selectedElement);

                            // The beam's type as read by BeamDataCollector must equal the
                            // configuration's BType; otherwise the user is asked whether to go on.
                            bool sameBeamProfile = beamDataCollector.BeamType == _beamReinforcementData.BType;
                       
                            if (!sameBeamProfile)
                            {
                                TaskDialog sectionWarningWindow = MessageGenerator.ElementSectionWarning(beamType);

                                if (!sectionWarning)
                                {
                                    // Yes creates the rebar, No skips this beam, and Cancel stops
                                    // the whole command. Beams handled earlier keep their
                                    // committed subtransactions.
                                    var dialogResult = sectionWarningWindow.Show();

                                    executeAnyway = dialogResult == TaskDialogResult.Yes;
                           
                                    sectionWarning = sectionWarningWindow.WasVerificationChecked();

                                    if (dialogResult == TaskDialogResult.Cancel)
                                    {
                                        return Result.Cancelled;
                                    }
                                }
               
                                // When the section dialog is suppressed, executeAnyway keeps the
                                // last answer, so later mismatched beams follow that same choice.
                                if (executeAnyway)
                                {
                                    // Relies on _selectedElement and _beamReinforcementData being
                                    // set just above for this beam.
                                    CreateRebarAndInfo();
                                }
                            }
                            else
                            {
                                CreateRebarAndInfo();
                            }
                        }
                    }
                }

                // Returns Succeeded even if every beam was skipped by a warning.
                return Result.Succeeded;
            }
            
            return Result.Cancelled;
        }
         
        /// <summary>
        /// Works per beam and has no subtransaction of its own, so rebar removal and clearing the
        /// record happen directly in the caller's transaction.
        /// </summary>
        public Result DeleteBeamReinforcement()
        {
            if (_selectedElements.Count == 0)
            {
                _selectedElements = BeamSelectionFilter.SelectElements(_uiApp);
            }
            
            if(ElementSelected())
            {
                foreach (Element element in _selectedElements)
                {
                    _selectedElement = element;
                    // Rebar goes first, then all stored records on the beam are cleared, so no
                    // saved ids are left pointing at deleted rebar.
                    RebarCreator.DeleteRebarsInHost(_doc, _selectedElement);
                    _reinforcementSchemaProvider.Provide().DeleteAllFrom(_selectedElement);
                }
                
                return Result.Succeeded;
            }
            
            return Result.Cancelled;
        }
        
        /// <summary>
        /// Works on a single rebar: it finds the beam hosting it and the record entry that created
        /// it, lets the user edit that entry's configuration, then regenerates only that entry's
        /// rebar.
        /// </summary>
        public Result ModifyBeamReinforcement()
        {
            // Uses the preselected rebar only when exactly one is selected; zero or several lead
            // to an interactive pick.
            _selectedRebar = _selectedRebars.Count == 1 ? _selectedRebars[0] : RebarSelectionFilter.SelectRebar(_uiApp).Item1;
            
            if (_selectedRebar != null)
            {
                // The host beam becomes the target for the schema lookup and the regeneration. If
                // no rebar was picked, _selectedElement stays null and the command cancels.
                _selectedElement = _uiApp.ActiveUIDocument.Document.GetElement(_selectedRebar.GetHostId());
            }
            
            if(_selectedElement != null)
            {
                _beamReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);
                
                // Looks for the entry whose recorded ids contain this rebar's id. Rebar that is
                // not in any entry gives null, and the command returns Cancelled.
                var beamReinforcementInfo = _beamReinforcementObject?.BeamReinforcementData
                    .Find(x => x.RebarTypeAndIds.Exists(y => y.Key == _selectedRebar.Id.IntegerValue));

                _beamReinforcementData = beamReinforcementInfo?.BeamRebarConfiguration;
                
                if (_beamReinforcementData != null)
                {
                    // The OwnerProperty recorded for this rebar (main bar, stirrup or support) is
                    // passed to the form.
                    var increasingRebarOwnerProperty = beamReinforcementInfo
                        .RebarTypeAndIds.Find(x => x.Key == _selectedRebar.Id.IntegerValue).Value;
                    
                    // The repository wraps the same configuration object that UpdateRebarAndInfo
                    // later reads through _beamReinforcementData. The regenerated rebar therefore
                    // follows whatever state that object has when the form closes.
                    var repository = BeamReinforcementRepositoryModifyInstance.GetRepository(_beamReinforcementData);
                    
                    var dialogResult = BeamReinforcementView.ShowForm(_uiApp,
                        Localization.GetString("labelModifyBeamReinfConfig", "Modify Beam Reinforcement Configuration"),
                        repository, false,
                 true, increasingRebarOwnerProperty);
                    
                   // The form returns a nullable bool; only an explicit true goes on, while false
                   // or null cancel.
                   if (dialogResult.GetValueOrDefault(false))
                    {
                        using (SubTransaction subTransaction = new SubTransaction(_doc))
                        {
                            subTransaction.Start();
                        
                            UpdateRebarAndInfo(beamReinforcementInfo);

                            // A warning raised during regeneration undoes both the deletion and
                            // the new rebar. The counter is reset so later runs start from zero.
                            if (MessageGenerator.WarningCount != 0)
                            {
                                subTransaction.RollBack();
                                MessageGenerator.WarningCount = 0;

                                return Result.Cancelled;
                            }
                        
                            // Saves the whole object, including the entry whose id list
                            // UpdateRebarAndInfo just replaced.
                            _reinforcementSchemaProvider.Provide().SaveInfo(_selectedElement, _beamReinforcementObject);

                            subTransaction.Commit();
                        }

                        return Result.Succeeded;
                    }

                    return Result.Cancelled;
                }
            }

            return Result.Cancelled;
        }
        
        /// <summary>
        /// Regenerates every recorded entry of each selected beam from its stored configuration,
        /// using one subtransaction per beam. Beams with no stored record are skipped.
        /// </summary>
        public Result UpdateBeamReinforcement()
        {
            if (_selectedElements.Count == 0)
            {
                _selectedElements = BeamSelectionFilter.SelectElements(_uiApp);
            }
            
            if(ElementSelected())
            {
                foreach (Element element in _selectedElements)
                {
                    _selectedElement = element;
                    
                    _beamReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);
                    
                    if (_beamReinforcementObject != null)
                    {
                        using (SubTransaction subTransaction = new SubTransaction(_doc))
                        {
                            subTransaction.Start();
                            
                            var beamReinforcementInfoEnum = _beamReinforcementObject.BeamReinforcementData;

                            // Entries with a null configuration are left as they are, ids
                            // included.
                            for (int i = 0; i < beamReinforcementInfoEnum.Count; i++)
                            {
                                _beamReinforcementData = beamReinforcementInfoEnum[i].BeamRebarConfiguration;

                                if (_beamReinforcementData != null)
                                {
                                    UpdateRebarAndInfo(beamReinforcementInfoEnum[i]);
                                }
                            }
                        
                            // A warning rolls back only this beam; the loop goes on with the next
                            // one, and the command still returns Succeeded.
                            if (MessageGenerator.WarningCount != 0)
                            {
                                subTransaction.RollBack();
                                MessageGenerator.WarningCount = 0;
                                continue;
                            }
                        
                            _reinforcementSchemaProvider.Provide().SaveInfo(_selectedElement, _beamReinforcementObject);

                            subTransaction.Commit();
                        }
                    }
                }
                
                return Result.Succeeded;
            }
            
            return Result.Cancelled;
        }
        
        /// <summary>
        /// Like CreateBeamReinforcement, but the beam must already carry a stored record, and
        /// CreateRebarAndInfo(true) removes the tool's earlier rebar and record before building
        /// from the type's link configuration.
        /// </summary>
        public Result UpdateByBeamLinkReinforcement()
        {
            if (_selectedElements.Count == 0)
            {
                _selectedElements = BeamSelectionFilter.SelectElements(_uiApp);
            }
            
            if(ElementSelected())
            {
                bool warning = false;
                
                bool sectionWarning = false;
                
                bool executeAnyway = true;
                
                var beamConfigRepository = new BeamReinforcementConfigurationProvider(BeamReinforcementRepository.GetRepository(_doc));

                foreach (Element element in _selectedElements)
                {
                    _selectedElement = element;
                    
                    // Read before branching, so the else-if can require an existing record and
                    // DeleteRebarAndInfoCreatedByTool can walk its entries.
                    _beamReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);
                    
                    var beamHost = ((FamilyInstance) element).Symbol;
                    
                    RebarHostAndConfigInfo infoFromBeamLink = _reinforcementLinkSchemaProvider.Provide().GetInfo(beamHost);
                    
                    bool execute = infoFromBeamLink is { ConfigInfo: { Configuration: { Id: "-1" } } } ||
                                   infoFromBeamLink != null && beamConfigRepository.GetLinkConfig(infoFromBeamLink.ConfigInfo.Configuration.Id) == null;

                    string beamType = Localization.GetString("labelBeam", "beam");

                    if (infoFromBeamLink == null || infoFromBeamLink.ConfigInfo.Configuration.Id == "-1" || execute)
                    {
                        var beamLinkType = Localization.GetString("labelBeamLink", "Beam Link");
                        
                        TaskDialog warningWindow = MessageGenerator.EmptyConfigWarning(beamType, beamLinkType);

                        if (!warning)
                        {
                            warningWindow.Show();
                        
                            warning = warningWindow.WasVerificationChecked();
                        }
                    }
                    else if(infoFromBeamLink != null && _beamReinforcementObject != null)
                    {
                        _beamReinforcementData = beamConfigRepository.GetLinkConfig(infoFromBeamLink.ConfigInfo.Configuration.Id);
                        
                        if (_beamReinforcementData != null)
                        {
                            BeamDataCollector beamDataCollector = new BeamDataCollector(_selectedElement);

                            bool sameBeamProfile = beamDataCollector.BeamType == _beamReinforcementData.BType;
                       
                            if (!sameBeamProfile)
                            {
                                TaskDialog sectionWarningWindow = MessageGenerator.ElementSectionWarning(beamType);

                                if (!sectionWarning)
                                {
                                    var dialogResult = sectionWarningWindow.Show();

                                    executeAnyway = dialogResult == TaskDialogResult.Yes;
                           
                                    sectionWarning = sectionWarningWindow.WasVerificationChecked();

                                    if (dialogResult == TaskDialogResult.Cancel)
                                    {
                                        return Result.Cancelled;
                                    }
                                }
               
                                if (executeAnyway)
                                {
                                    CreateRebarAndInfo(true);
                                }
                            }
                            else
                            {
                                CreateRebarAndInfo(true);
                            }
                        }
                    }
                }
                
                return Result.Succeeded;
            }
            
            return Result.Cancelled;
        }

        /// <summary>
        /// Each of the three builders returns rebar in groups (a list of lists), built on
        /// _selectedElement, which must already point at the current beam.
        /// </summary>
        private List<List<Rebar>> CreateMainRebar(BeamReinforcementConfig rebarConfig)
        {
            return BeamMainReinforcementTool.CreateMainRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig);
        }

        private List<List<Rebar>> CreateStirrupRebar(BeamReinforcementConfig rebarConfig)
        {
            return BeamStirrupReinforcementTool.CreateStirrupRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig);
        }

        private List<List<Rebar>> CreateSupportRebar(BeamReinforcementConfig rebarConfig)
        {
            return BeamSupportReinforcementTool.CreateSupportRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig);
        }

        /// <summary>
        /// A null or empty selection counts as nothing selected.
        /// </summary>
        private bool ElementSelected()
        {
            if (_selectedElements != null && _selectedElements.Count != 0)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Flattens each group list into rebar ids and tags each id with its OwnerProperty, in the
        /// order main, stirrup, support. Example: main [[r1,r2],[r3]], stirrup [[r4]] and support
        /// [] give four pairs, three BeamMainBar and one BeamStirrup.
        /// </summary>
        private List<RebarKeyAndValue<int, OwnerProperty>> GetCreatedRebarTypeAndIds(List<List<Rebar>>mainRebar, List<List<Rebar>> stirrupRebar, List<List<Rebar>> supportRebar)
        {
            // Ids are stored as Id.IntegerValue, the same form that ModifyBeamReinforcement
            // compares against.
            var onlyMainRebarIds = mainRebar.SelectMany(rebarList => rebarList, (rebarList, rebar) => rebar.Id.IntegerValue).ToList();
            
            var onlyStirrupRebarIds = stirrupRebar.SelectMany(rebarList => rebarList, (rebarList, rebar) => rebar.Id.IntegerValue).ToList();
            
            var onlySupportRebarIds = supportRebar.SelectMany(rebarList => rebarList, (rebarList, rebar) => rebar.Id.IntegerValue).ToList();

            var allRebarTypeAndIds = new List<RebarKeyAndValue<int, OwnerProperty>>();
            
            onlyMainRebarIds.ForEach(x =>
            {
                allRebarTypeAndIds.Add(new RebarKeyAndValue<int, OwnerProperty>
                {
                    Key = x,
                    Value = OwnerProperty.BeamMainBar
                });
            });

            onlyStirrupRebarIds.ForEach(x =>
            {
                allRebarTypeAndIds.Add(new RebarKeyAndValue<int, OwnerProperty>
                {
                    Key = x,
                    Value = OwnerProperty.BeamStirrup
                });
            });
            
            onlySupportRebarIds.ForEach(x =>
            {
                allRebarTypeAndIds.Add(new RebarKeyAndValue<int, OwnerProperty>
                {
                    Key = x,
                    Value = OwnerProperty.BeamSupport
                });
            });

            return allRebarTypeAndIds;
        }
        
        /// <summary>
        /// Builds a new entry from the current _beamReinforcementData and appends it to the record
        /// stored on the beam. Running Create twice on one beam therefore leaves two entries.
        /// </summary>
        private void SaveRebarDataInfo(List<List<Rebar>> mainRebar, List<List<Rebar>> stirrupRebar, List<List<Rebar>> supportRebar)
        {
            List<RebarKeyAndValue<int, OwnerProperty>> allRebarTypeAndId = GetCreatedRebarTypeAndIds(mainRebar, stirrupRebar, supportRebar);
            
            var beamReinforcementInfo = new BeamReinforcementInfo(_beamReinforcementData, allRebarTypeAndId);
            
            // Rereads the stored record rather than using the field, so the new entry is added to
            // whatever is saved on the element. A new object is started when there is none.
            _beamReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);
            
            if (_beamReinforcementObject == null)
            {
                _beamReinforcementObject = new BeamReinforcementObject();
            }
            
            _beamReinforcementObject.AddReinforcementData(beamReinforcementInfo);
            
            _reinforcementSchemaProvider.Provide().SaveInfo(_selectedElement, _beamReinforcementObject);
        }

        /// <summary>
        /// Deletes the recorded rebar only for entries that have a configuration, then clears every
        /// record on the beam, including entries without a configuration. It needs
        /// _beamReinforcementObject to be set and non-null.
        /// </summary>
        private void DeleteRebarAndInfoCreatedByTool()
        {
            var beamReinforcementInfo = _beamReinforcementObject.BeamReinforcementData;

            for (int i = 0; i < beamReinforcementInfo.Count; i++)
            {
                if (beamReinforcementInfo[i].BeamRebarConfiguration != null)
                {
                    var oldRebarTypeAndIds = beamReinforcementInfo[i].RebarTypeAndIds;

                    List<int> oldRebarIds = new List<int>();
                    
                    oldRebarTypeAndIds.ForEach(x => {oldRebarIds.Add(x.Key);});
            
                    RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, oldRebarIds);
                }
            }
                
            _reinforcementSchemaProvider.Provide().DeleteAllFrom(_selectedElement);
        }
        
        /// <summary>
        /// Everything for one beam happens inside one subtransaction, so a rollback also restores
        /// any rebar removed by deleteOld.
        /// </summary>
        private void CreateRebarAndInfo(bool deleteOld = false)
        {
            using (SubTransaction subTransaction = new SubTransaction(_doc))
            {
                subTransaction.Start();
                
                if (deleteOld)
                {
                    DeleteRebarAndInfoCreatedByTool();
                }
                
                var mainRebar = CreateMainRebar(_beamReinforcementData);
                
                var stirrupRebar = CreateStirrupRebar(_beamReinforcementData);
                
                var supportRebar = CreateSupportRebar(_beamReinforcementData);

                // The warning check comes before SaveRebarDataInfo, so a rolled-back attempt
                // leaves no record. The method returns quietly and the caller moves on to the next
                // beam.
                if (MessageGenerator.WarningCount != 0)
                {
                    subTransaction.RollBack();
                    MessageGenerator.WarningCount = 0;

                    return;
                }
                
                SaveRebarDataInfo(mainRebar, stirrupRebar, supportRebar);
                                
                subTransaction.Commit();
            }
        }

        /// <summary>
        /// Has no subtransaction and saves nothing. Callers wrap it, set _beamReinforcementData
        /// first, and save _beamReinforcementObject afterwards. The entry is changed in place.
        /// </summary>
        private void UpdateRebarAndInfo(BeamReinforcementInfo beamReinforcementInfo)
        {
            //Сначала удаляем старые арматуры и их параметры
            var oldRebarTypeAndIds = beamReinforcementInfo.RebarTypeAndIds;

            // Only ids recorded in this entry are deleted, so rebar made by other entries or
            // placed by hand on the same beam stays.
            List<int> oldRebarIds = new List<int>();
                    
            oldRebarTypeAndIds.ForEach(x => {oldRebarIds.Add(x.Key);});
            
            RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, oldRebarIds);
            
            //Теперь создаем новые арматуры
            var mainRebar = CreateMainRebar(_beamReinforcementData);
                
            var stirrupRebar = CreateStirrupRebar(_beamReinforcementData);
                
            var supportRebar = CreateSupportRebar(_beamReinforcementData);
            
            // The new ids are tagged exactly as in SaveRebarDataInfo, so records written by create
            // and by update look the same.
            List<RebarKeyAndValue<int, OwnerProperty>> allRebarTypeAndId = GetCreatedRebarTypeAndIds(mainRebar, stirrupRebar, supportRebar);
            
            // Replaces the entry's old ids with the new ones while keeping its configuration, so
            // later modify or update calls find the regenerated rebar.
            beamReinforcementInfo.RemoveRebarTypeAndIds(beamReinforcementInfo.RebarTypeAndIds);
            beamReinforcementInfo.AddRebarTypeAndIds(allRebarTypeAndId);
        }
    }
}
