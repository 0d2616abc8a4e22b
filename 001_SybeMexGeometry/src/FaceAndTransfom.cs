using Autodesk.Revit.DB;

namespace SybeMex.Geometry
{
    /// <summary>
    /// A face of an element's geometry together with the transform that places it in the model
    /// (the identity for geometry that is already in model coordinates).
    /// </summary>
    public class FaceAndTransfom
    {
        /// <summary>
        /// A face placed in the model by the transform.
        /// </summary>
        public FaceAndTransfom(Face face, Transform transform)
        {
            Face = face;
            Transform = transform ?? Transform.Identity;
        }

        /// <summary>
        /// The face, in the coordinates of the geometry that holds it.
        /// </summary>
        public Face Face { get; }

        /// <summary>
        /// The transform from the face's coordinates to the model's.
        /// </summary>
        public Transform Transform { get; }

        /// <summary>
        /// The face's unit normal in model coordinates.
        /// </summary>
        public XYZ GetNormal()
        {
            return GeometryUtils.FaceNormal(Face, Transform);
        }
    }
}
