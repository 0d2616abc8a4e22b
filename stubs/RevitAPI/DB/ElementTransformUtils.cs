// Stand-in for the host's element moves (Autodesk.Revit.DB.ElementTransformUtils).
namespace Autodesk.Revit.DB
{
    public static class ElementTransformUtils
    {
        /// <summary>Moves a point- or line-based element by the translation; the move is undoable.</summary>
        public static void MoveElement(Document document, ElementId elementId, XYZ translation)
        {
            // An id that names no element fails here with a null dereference, where Revit raises
            // an argument exception.
            Element element = document.GetElement(elementId);
            Location old = element.Location;
            Transform move = Transform.CreateTranslation(translation);
            switch (old)
            {
                case LocationCurve lc:
                    Curve moved = lc.Curve.CreateTransformed(move);
                    moved.Reference = lc.Curve.Reference;
                    element.Location = new LocationCurve(moved);
                    break;
                case LocationPoint lp:
                    element.Location = new LocationPoint(move.OfPoint(lp.Point), lp.Rotation);
                    break;
                default:
                    return;
            }
            document.Modify(() => element.Location = old);
        }
    }
}
