/*
 * Serves as the view model for one compound-structure layer row. It is XML-serialised, and the
 * members marked XmlIgnore are kept only for the UI session. Init fills its material, read-only
 * flags and frame material from a Revit document and a layer. The reinforcement configuration is
 * tracked by name and GUID, and OnConfigurationNameChanged records whether the user picked the
 * localized "None" item. FindInType finds the layer in a host type that matches this row using
 * LayerComparer.IsEqual.
 */
using Ac.Mui;
using SybeMex.CompoundStructureExtensions.Classes;
using SybeMex.CompoundStructureExtensions.Utilities;
using SybeMex.ElementExtentions;
using SybeMex.ElementUtils;
using SybeMex.Revit.FramingExtensions4D.Frame.Layers;
using SybeMex.Revit.FramingExtensions4D.NewFolder;
using SybeMex.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid
{
    public class HostObjectLayerConfigVM : HostObjectLayerVm, INotifyPropertyChanged
    {
        public static bool LinkFrameHostFormIsActive = false;

        [XmlIgnore]
        public CompoundStructureLayerInfo TmpLayerInfo;

        [XmlIgnore]
        public Action<string> opPropertyCahnged;

        [XmlIgnore]
        public Action<string, string> beforeConfigurationNameChange;

        /// <summary>
        /// Set by OnConfigurationNameChanged. It is true only while the latest chosen name is the
        /// localized "None" item.
        /// </summary>
        [XmlIgnore]
        public bool ConfigurationWasSetToNoneByUserInUiSession = false;

        public PersistableMaterial FrameMaterial { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsMaterialReadOnly { get; set; }
        public FramingConfigurationLinkWithLayer ConfigurationLinkWithLayer { get; set; }

        [XmlIgnore]
        public bool IsReinforcementConfigurationEnabled
        {
            get
            {
                // Reads TmpLayerInfo, so it needs Init to have run first. Finish1, Finish2 and
                // Structure layers return false, and every other function returns true.
                if (TmpLayerInfo.Layer.Function == MaterialFunctionAssignment.Finish1
                    || TmpLayerInfo.Layer.Function == MaterialFunctionAssignment.Finish2
                    || TmpLayerInfo.Layer.Function == MaterialFunctionAssignment.Structure)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// The default name is the localized "None" item, paired with GUID "-1".
        /// OnConfigurationNameChanged compares names against the same localized string.
        /// </summary>
        public string ConfigurationName { get; set; } = Localization.GetString("ListItemNone", "-- None --");
        public string ConfigurationGUID { get; set; } = "-1";

        [XmlIgnore]
        public bool IsRowVisible { get; set; } = true;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to rebuild persisted rows.
        /// </summary>
        public HostObjectLayerConfigVM()
        {
        }

        public HostObjectLayerConfigVM(Document doc, CompoundStructureLayerInfo csl, double width) : base(csl, CollectorUtils.GetElement(doc, csl.Layer.MaterialId) as Material)
        {
            Init(doc, csl);
        }

        public void Init(Document doc, CompoundStructureLayerInfo csl,
            List<PersistableMaterial> allProjectMaterials = null)
        {
            // Any exception is swallowed, so the object can be left partly initialised.
            try
            {
                TmpLayerInfo = csl;

                IsInCoreBoundary = csl.IsInCoreBoundary;

                // This is null when the layer's material id does not resolve to a Material
                // element.
                Material revitMaterial = CollectorUtils.GetElement(doc, csl.Layer.MaterialId) as Material;

                string byCategory = "by Category";
                // "by Category" is shown unless a real Revit material is found.
                this.Material = byCategory;

                if (revitMaterial != null)
                {
                    IsReadOnly = false;
                    this.Material = revitMaterial.Name;
                    PersistedMaterial = new PersistableMaterial(revitMaterial);
                }
                else if (CompoundStructureLayerInfo.IsDummyCurtainWallLayerMaterialId(csl.Layer.MaterialId)
                    || CompoundStructureLayerInfo.IsDummyExternalLayersMaterialId(csl.Layer.MaterialId))
                {
                    PersistableMaterial symboliccalMaterial = new PersistableMaterial();
                    symboliccalMaterial.Id = csl.Layer.MaterialId.IntegerValue;
                    PersistedMaterial = symboliccalMaterial;
                }
                else
                {
                    IsReadOnly = true;
                }

                // Membrane layers become read-only unless their id is one of the dummy ids. This
                // overrides the false set above for a real material.
                if (!CompoundStructureLayerInfo.IsDummyCurtainWallLayerMaterialId(csl.Layer.MaterialId)
                    && !CompoundStructureLayerInfo.IsDummyExternalLayersMaterialId(csl.Layer.MaterialId)
                    && csl.Layer.Function == MaterialFunctionAssignment.Membrane)
                {
                    IsReadOnly = true;
                }

                // A FrameMaterial that is already present, for example restored by
                // deserialisation, is refreshed against the document. Otherwise a new one is
                // created.
                if (FrameMaterial == null)
                {
                    if (revitMaterial != null)
                    {
                        FrameMaterial = new PersistableMaterial(revitMaterial);
                    }
                    else
                    {
                        FrameMaterial = new PersistableMaterial(doc);
                        FrameMaterial.Name = byCategory;
                    }
                }
                else
                {
                    FrameMaterial.FillMaterialInfo(doc, allProjectMaterials);
                }

                // A resolved Revit material replaces FrameMaterial, including one refreshed just
                // above.
                if (revitMaterial != null)
                {
                    FrameMaterial = new PersistableMaterial(revitMaterial);
                }

                // Runs after the material fields are set.
                base.Init(csl, revitMaterial);
                InitThickness(doc, csl);
            }
            catch
            {
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local first means the null check and the call use the same
            // handler list.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public void OnConfigurationNameChanged(string oldName, string newName)
        {
            ConfigurationWasSetToNoneByUserInUiSession =
                newName == Localization.GetString("ListItemNone", "-- None --");
        }

        /// <summary>
        /// Collects all layers of the type and delegates to the list overload. Any exception yields
        /// null.
        /// </summary>
        public CompoundStructureLayerInfo FindInType(HostObjAttributes frameHostType,
            int explicitLayerNumberToFind = -1)
        {
            try
            {
                var layers = HostObjectProfileUtilities.GetAllLayers(frameHostType);
                return FindInType(layers, frameHostType.Document, explicitLayerNumberToFind);
            }
            catch
            {

            }

            return null;
        }

        public CompoundStructureLayerInfo FindInType(List<CompoundStructureLayerInfo> layers,
            Document doc,
            int explicitLayerNumberToFind = -1)
        {
            try
            {
                if (layers != null)
                {
                    // Returns the first layer that LayerComparer.IsEqual matches. It returns null
                    // for a null list, when nothing matches, or on an exception.
                    foreach (var csl in layers)
                    {
                        if (LayerComparer.IsEqual(doc, this, csl))
                        {
                            return csl;
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }
    }
}
