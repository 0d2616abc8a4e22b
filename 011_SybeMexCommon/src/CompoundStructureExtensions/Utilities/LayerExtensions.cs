using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SybeMex.CompoundStructureExtensions.Classes;
using SybeMex.Geometry;

namespace SybeMex.CompoundStructureExtensions.Utilities
{
    public static class LayerExtensions
    {
        /// <summary>
        /// The element's compound-structure layers, as HostObjectProfileUtilities.GetAllLayers gives
        /// them.
        /// </summary>
        public static List<CompoundStructureLayerInfo> GetAllLayersOfElement(this Element element) =>
            HostObjectProfileUtilities.GetAllLayers(element);

        /// <summary>
        /// Each layer with the parts that lie in it: a part belongs to the layer whose slab, across
        /// the host, holds the centroid of its body. The slab's sides are the planes through the
        /// layer's centre curve that contain the given up direction. Layers without a centre curve
        /// get no parts; layers with none are left out.
        /// </summary>
        public static List<Tuple<CompoundStructureLayerInfo, List<Part>>> BindLayersWithParts(
            this List<CompoundStructureLayerInfo> layers, List<Part> parts, XYZ upDirection)
        {
            var centroids = parts.Select(x => (part: x, centroid: x.GetSolids(false)
                .Select(s => s.ComputeCentroid()).FirstOrDefault())).Where(x => x.centroid != null).ToList();
            var result = new List<Tuple<CompoundStructureLayerInfo, List<Part>>>();
            foreach (CompoundStructureLayerInfo layer in layers.Where(x => x.CenterCurve != null))
            {
                XYZ along = (layer.CenterCurve.GetEndPoint(1) - layer.CenterCurve.GetEndPoint(0)).Normalize();
                XYZ across = along.CrossProduct(upDirection).Normalize();
                XYZ origin = layer.CenterCurve.GetEndPoint(0);
                var inLayer = centroids.Where(x => Math.Abs((x.centroid - origin).DotProduct(across)) <= layer.Layer.Width / 2)
                    .Select(x => x.part).ToList();
                if (inLayer.Count > 0)
                {
                    result.Add(Tuple.Create(layer, inLayer));
                }
            }

            return result;
        }
    }
}
