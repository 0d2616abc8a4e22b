using Autodesk.Revit.DB;

namespace SybeMex.CompoundStructureExtensions.Classes
{
    /// <summary>
    /// One layer of a host's compound structure, with where it lies in the host.
    /// </summary>
    public class CompoundStructureLayerInfo
    {
        /// <summary>
        /// The material id that a curtain wall's only layer is given, as it has no real layer.
        /// </summary>
        public const int DummyCurtainWallLayerMaterialId = -2;

        /// <summary>
        /// The material id of a layer made up for a host's outer finishes that have no material.
        /// </summary>
        public const int DummyExternalLayersMaterialId = -3;

        public CompoundStructureLayer Layer { get; set; }

        /// <summary>
        /// The layer's index in the compound structure, from the exterior side.
        /// </summary>
        public int LayerIndexByLayer { get; set; }

        /// <summary>
        /// The host's location line moved to the middle of the layer; null for a type.
        /// </summary>
        public Curve CenterCurve { get; set; }

        public bool IsExteriorFromCore { get; set; }

        public bool IsInCoreBoundary { get; set; }

        public string GetMaterialName(Document doc) => doc.GetElement(Layer.MaterialId)?.Name;

        public static bool IsDummyCurtainWallLayerMaterialId(ElementId id) => id?.IntegerValue == DummyCurtainWallLayerMaterialId;

        public static bool IsDummyExternalLayersMaterialId(ElementId id) => id?.IntegerValue == DummyExternalLayersMaterialId;
    }
}
