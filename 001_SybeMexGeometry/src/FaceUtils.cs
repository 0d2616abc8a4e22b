using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SybeMex.Geometry
{
    /// <summary>
    /// Faces: their normals, and finding an element's faces by direction or by reference.
    /// </summary>
    public static class FaceUtils
    {
        /// <summary>
        /// The face that the reference points to, with the transform of the geometry instance that
        /// holds it (the identity for the element's own geometry); null when the reference is not
        /// to a face of its element.
        /// </summary>
        public static FaceAndTransfom GetFaceFromReference(Reference reference, Document doc)
        {
            Element element = reference == null || doc == null ? null : doc.GetElement(reference);
            if (element == null)
                return null;

            // A face is known by its reference's stable form, which stays the same for every
            // reading of the element's geometry.
            string wanted = reference.ConvertToStableRepresentation(doc);
            GeometryElement geometry = element.get_Geometry(new Options { ComputeReferences = true });

            return FindFaceByReference(geometry, Transform.Identity, wanted, doc);
        }

        private static FaceAndTransfom FindFaceByReference(GeometryElement geometry, Transform transform,
            string wanted, Document doc)
        {
            foreach (GeometryObject geometryObject in geometry)
            {
                if (geometryObject is Solid solid)
                {
                    foreach (Face face in solid.Faces)
                        if (face.Reference != null && face.Reference.ConvertToStableRepresentation(doc) == wanted)
                            return new FaceAndTransfom(face, transform);
                }
                else if (geometryObject is GeometryInstance instance)
                {
                    FaceAndTransfom found = FindFaceByReference(instance.GetSymbolGeometry(),
                        transform.Multiply(instance.Transform), wanted, doc);
                    if (found != null)
                        return found;
                }
            }

            return null;
        }

        /// <summary>
        /// The faces whose normal, placed by the transform, points the given way; an empty list
        /// when none does.
        /// </summary>
        public static List<Face> FindFacesByDirection(XYZ direction, Transform transform, List<Face> faces)
        {
            return faces.Where(face => GeometryUtils.FaceNormal(face, transform).IsVectorsEqual(direction)).ToList();
        }

        /// <summary>
        /// The face's unit normal: the plane's normal for a planar face, otherwise the normal at
        /// the middle of its parameter box.
        /// </summary>
        public static XYZ GetNormal(this Face face)
        {
            return GeometryUtils.FaceNormal(face);
        }

        /// <summary>
        /// A face whose normal, placed by the transform, is the given normal: the largest such face
        /// when biggest is set, otherwise the first; null when there is none.
        /// </summary>
        public static Face GetFace(this List<Face> faces, Transform transform, XYZ normal, bool biggest = false)
        {
            List<Face> found = FindFacesByDirection(normal, transform, faces);
            return biggest ? found.OrderByDescending(face => face.Area).FirstOrDefault() : found.FirstOrDefault();
        }

        /// <summary>
        /// The largest face of the element's solids (in model coordinates) whose normal is the
        /// direction; with includeInstances the solids inside its geometry instances count too.
        /// Null when no face points that way.
        /// </summary>
        public static Face GetBiggestFaceByDirection(this Element element, XYZ direction, bool includeInstances)
        {
            List<Face> faces = element.GetSolids(includeInstances).SelectMany(solid => solid.Faces.Cast<Face>()).ToList();
            return faces.GetFace(Transform.Identity, direction, true);
        }
    }
}
