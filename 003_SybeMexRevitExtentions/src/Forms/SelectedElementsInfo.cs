/*
 * Holds a mutable snapshot of one Revit element: its id, insertion point and host element, plus
 * optional facing and hand orientation vectors and a rotation value, with no logic of its own.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;

namespace SybeMex.Revit.Extentions.Forms
{
    public class SelectedElementsInfo
    {
        ElementId _id;
        XYZ _insertionPoint;
        Element _host;
        XYZ _facingOrientation;
        XYZ _handOrientation;
        double _rotation;

        public XYZ HandOrientation { get => _handOrientation; set => _handOrientation = value; }
        public XYZ FacingOrientation { get => _facingOrientation; set => _facingOrientation = value; }
        public double Rotation { get => _rotation; set => _rotation = value; }
        public Element Host { get => _host; set => _host = value; }

        /// <summary>
        /// Leaves the facing and hand orientation vectors null and the rotation at 0, so callers
        /// must check them before use.
        /// </summary>
        public SelectedElementsInfo(ElementId id, XYZ insertionPoint, Element host)
        {
            _id = id;
            _insertionPoint = insertionPoint;
            _host = host;
        }

        /// <summary>
        /// Facing comes before rotation here, and hand orientation comes last. Both vectors are
        /// XYZ, so the compiler cannot catch swapped arguments.
        /// </summary>
        public SelectedElementsInfo(ElementId id, XYZ insertionPoint, Element host, XYZ facing, double rotation, XYZ handOrientation)
        {
            _id = id;
            _insertionPoint = insertionPoint;
            _host = host;
            _facingOrientation = facing;
            _rotation = rotation;
            _handOrientation = handOrientation;
        }

        public XYZ InsertionPoint { get => _insertionPoint; set => _insertionPoint = value; }
        public ElementId Id { get => _id; set => _id = value; }
    }
}
