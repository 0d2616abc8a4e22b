using Autodesk.Revit.DB;
using SybeMex.Utilities;

namespace SybeMex.Geometry
{
    /// <summary>
    /// What the geometry helpers share: the tolerances they compare with and the normal and size
    /// of a face.
    /// </summary>
    public static class GeometryUtils
    {
        /// <summary>
        /// Distance under which two points are one point, in feet (far below a millimetre).
        /// </summary>
        internal const double PointTolerance = DoubleUtilities.Tolerance;

        /// <summary>
        /// Distance between two unit vectors under which they are one direction.
        /// </summary>
        internal const double DirectionTolerance = 1e-6;

        /// <summary>
        /// The normal of a face: the plane's normal for a planar face, otherwise the normal at the
        /// middle of the face's parameter box.
        /// </summary>
        internal static XYZ FaceNormal(Face face)
        {
            if (face is PlanarFace planarFace)
                return planarFace.FaceNormal.Normalize();

            BoundingBoxUV box = face.GetBoundingBox();
            UV middle = new UV((box.Min.U + box.Max.U) / 2, (box.Min.V + box.Max.V) / 2);
            return face.ComputeNormal(middle).Normalize();
        }

        /// <summary>
        /// The normal of a face as the transform places it in the model.
        /// </summary>
        internal static XYZ FaceNormal(Face face, Transform transform)
        {
            XYZ normal = FaceNormal(face);
            return transform == null ? normal : transform.OfVector(normal).Normalize();
        }
    }
}
