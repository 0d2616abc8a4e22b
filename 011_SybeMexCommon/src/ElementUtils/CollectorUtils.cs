using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace SybeMex.ElementUtils
{
    public static class CollectorUtils
    {
        /// <summary>
        /// The elements of the document that are of the given class.
        /// </summary>
        public static List<Element> GetElementsOfCategoryClass(Document doc, Type type)
        {
            return new List<Element>(new FilteredElementCollector(doc).OfClass(type).ToElements());
        }

        /// <summary>
        /// Null for a null or unknown id.
        /// </summary>
        public static Element GetElement(Document doc, ElementId id)
        {
            return id == null ? null : doc.GetElement(id);
        }
    }
}
