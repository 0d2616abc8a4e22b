using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SybeMex.ElementUtils
{
    public static class ElementExtensions
    {
        /// <summary>
        /// The element's type; null for an element without one.
        /// </summary>
        public static Element GetObjectType(this Element element) => element.Document.GetElement(element.GetTypeId());

        public static void MoveElement(this Element element, XYZ translation) =>
            ElementTransformUtils.MoveElement(element.Document, element.Id, translation);

        public static bool IsElementOfCategory(this Element element, BuiltInCategory category) =>
            element?.Category != null && element.Category.Id.IntegerValue == (int)category;

        /// <summary>
        /// The family instances hosted by the element; with includeNested, also those hosted by them.
        /// </summary>
        public static IEnumerable<Element> GetHostedElements(this Element element, bool includeNested = true)
        {
            var hosted = new FilteredElementCollector(element.Document).OfClass(typeof(FamilyInstance))
                .Cast<FamilyInstance>().Where(x => x.Host?.Id == element.Id).ToList<Element>();
            return includeNested ? hosted.Concat(hosted.SelectMany(x => x.GetHostedElements(true))).ToList() : hosted;
        }

        public static Level Level(this Element element) => element.Document.GetElement(element.LevelId) as Level;

        /// <summary>
        /// The curve of a line-based element; null for any other.
        /// </summary>
        public static Curve GetLocationCurveCurve(this Element element) => (element.Location as LocationCurve)?.Curve;

        /// <summary>
        /// The point of a point-based element; null for any other.
        /// </summary>
        public static XYZ GetLocationPointPoint(this Element element) => (element.Location as LocationPoint)?.Point;
    }

    public static class DocumentUtils
    {
        /// <summary>
        /// Deletes the element from its document; a null or already deleted element is left alone.
        /// </summary>
        public static void DeleteElement(Element element)
        {
            if (element != null && element.IsValidObject)
            {
                element.Document.Delete(element.Id);
            }
        }
    }
}
