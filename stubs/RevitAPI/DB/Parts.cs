// Stand-in for the host's parts: a wall divided into one part per compound-structure layer, each its slice of the body.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Part : Element
    {
        private Part() { Category = Category.Of(BuiltInCategory.OST_Parts); }

        internal ElementId SourceId { get; private set; }
        internal int LayerIndex { get; private set; }

        /// <summary>The element the part was divided from.</summary>
        public ICollection<ElementId> GetSourceElementIds() => new List<ElementId> { SourceId };

        internal override bool DependsOn(ElementId id) => id == SourceId;

        /// <summary>
        /// The wall's body between the two faces of the layer: layers run from the exterior side
        /// (the wall's Orientation) to the interior side. Every face refers to the part.
        /// </summary>
        internal override IEnumerable<GeometryObject> BuildGeometry(Options options)
        {
            if (!(Document.GetElement(SourceId) is Wall wall) || !(wall.Location is LocationCurve lc)) yield break;
            Solid body = wall.get_Geometry(new Options()).OfType<Solid>().FirstOrDefault();
            CompoundStructure cs = wall.WallType?.GetCompoundStructure();
            if (body == null || cs == null) yield break;
            XYZ o = wall.Orientation;
            XYZ exterior = lc.Curve.GetEndPoint(0) + o * (wall.Width / 2);
            double from = cs.GetOffsetForLayer(LayerIndex), to = from + cs.GetLayerWidth(LayerIndex);
            if (from > 0) body = BooleanOperationsUtils.CutWithHalfSpace(body, Plane.CreateByNormalAndOrigin(o.Negate(), exterior - o * from));
            if (to < wall.Width && body != null) body = BooleanOperationsUtils.CutWithHalfSpace(body, Plane.CreateByNormalAndOrigin(o, exterior - o * to));
            if (body == null) yield break;
            int index = 0;
            foreach (PlanarFace face in body.PlanarFaces)
                face.Reference = new Reference(Id) { Point = face.Origin, Geometry = face, FaceIndex = index++ };
            yield return body;
        }

        internal static Part Of(Wall wall, int layerIndex, CompoundStructureLayer layer)
        {
            var part = new Part { SourceId = wall.Id, LayerIndex = layerIndex, LevelId = wall.LevelId, Name = $"{wall.Name} layer {layerIndex}" };
            part.AddParameter("Material", StorageType.ElementId, layer.MaterialId, BuiltInParameter.INVALID, true);
            part.AddParameter("Thickness", StorageType.Double, layer.Width, BuiltInParameter.INVALID, true);
            return part;
        }
    }

    public static class PartUtils
    {
        /// <summary>True when every element is a wall with layers of some width that has no parts yet.</summary>
        public static bool AreElementsValidForCreateParts(Document document, ICollection<ElementId> elementIds) =>
            elementIds.Count > 0 && elementIds.All(id => document.GetElement(id) is Wall wall
                && (wall.WallType?.GetCompoundStructure()?.GetLayers().Any(l => l.Width > 0) ?? false)
                && !HasAssociatedParts(document, id));

        /// <summary>One part per layer of some width, in layer order.</summary>
        public static void CreateParts(Document document, ICollection<ElementId> elementIds)
        {
            if (!AreElementsValidForCreateParts(document, elementIds)) throw new Exceptions.ArgumentException("The elements cannot be divided into parts.");
            foreach (Wall wall in elementIds.Select(document.GetElement).Cast<Wall>())
            {
                IList<CompoundStructureLayer> layers = wall.WallType.GetCompoundStructure().GetLayers();
                for (int i = 0; i < layers.Count; i++)
                    if (layers[i].Width > 0) document.AddElement(Part.Of(wall, i, layers[i]));
            }
        }

        public static bool HasAssociatedParts(Document document, ElementId elementId) =>
            document.AllElements.OfType<Part>().Any(p => p.SourceId == elementId);

        /// <summary>The parts divided from the element; parts are not divided further here, so the flags change nothing.</summary>
        public static ICollection<ElementId> GetAssociatedParts(Document document, ElementId elementId, bool includePartsWithAssociatedParts, bool includeAllChildren) =>
            document.AllElements.OfType<Part>().Where(p => p.SourceId == elementId).OrderBy(p => p.LayerIndex).Select(p => p.Id).ToList();
    }

    /// <summary>A sweep along walls; the stand-in's models hold none.</summary>
    public class WallSweep : Element
    {
        internal List<ElementId> HostIds { get; } = new List<ElementId>();
        public IList<ElementId> GetHostIds() => HostIds.ToList();
    }
}
