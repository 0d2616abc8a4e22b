using Autodesk.Revit.DB;
using SybeMex.CompoundStructureExtensions.Classes;

namespace SybeMex.Revit.FramingExtensions4D.NewFolder
{
    /// <summary>
    /// One layer of a host type as a window lists it: its number, material and thickness.
    /// </summary>
    public class HostObjectLayerVm
    {
        public HostObjectLayerVm()
        {
        }

        public HostObjectLayerVm(CompoundStructureLayerInfo csl, Material material)
        {
            Init(csl, material);
        }

        /// <summary>
        /// The layer's index from the exterior side.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// The material's name as shown.
        /// </summary>
        public string Material { get; set; } = "";

        public PersistableMaterial PersistedMaterial { get; set; } = new PersistableMaterial();

        public bool IsExteriorFromCore { get; set; }

        public bool IsInCoreBoundary { get; set; }

        public double Thickness { get; set; }

        public void Init(CompoundStructureLayerInfo csl, Material material)
        {
            Number = csl.LayerIndexByLayer;
            IsExteriorFromCore = csl.IsExteriorFromCore;
            IsInCoreBoundary = csl.IsInCoreBoundary;
            if (material != null)
            {
                Material = material.Name;
                PersistedMaterial = new PersistableMaterial(material);
            }
        }

        public void InitThickness(Document doc, CompoundStructureLayerInfo csl)
        {
            Thickness = csl.Layer.Width;
        }
    }
}
