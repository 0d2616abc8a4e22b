/*
 * Limits a Revit pick to faces whose normal passes VectorUtils.IsVectorsEqualAnySide against the
 * direction given at construction, screening references rather than elements.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

using SybeMex.Geometry;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Selection.Filters.NonFrameElements
{
	public class LocationLineBasedElementFaceByDirection : ISelectionFilter
	{
		private readonly XYZ _directionAnySide;
		private Document _doc;

		public LocationLineBasedElementFaceByDirection(Document doc, XYZ directionAnySide)
		{
			_doc = doc;
			_directionAnySide = directionAnySide;
		}

		public bool AllowElement(Element elem)
		{
			// Every element passes, so the choice rests on AllowReference.
			return true;
		}

		public bool AllowReference(Reference reference, XYZ position)
		{
			FaceAndTransfom f = GetFaceFromReference(reference);
			// A reference with no resolved face is refused.
			if (f is null) return false;

			XYZ faceNormal = f.GetNormal();
			if (VectorUtils.IsVectorsEqualAnySide(faceNormal, _directionAnySide))
				return true;

			return false;
		}

		public FaceAndTransfom GetFaceFromReference(Reference r)
		{
			return FaceUtils.GetFaceFromReference(r, _doc);
		}
	}
}
