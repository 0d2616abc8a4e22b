using System.Linq;
using Autodesk.Revit.DB;

namespace SybeMex.ElementUtils
{
    public static class HostObjectUtilities
    {
        /// <summary>
        /// The host object that a part was made from; any other element is its own host.
        /// </summary>
        public static Element GetParentHostObject(this Element element)
        {
            if (element is Part part && part.GetSourceElementIds().Select(x => element.Document.GetElement(x)).FirstOrDefault(x => x != null) is Element source)
            {
                return source.GetParentHostObject();
            }

            return element;
        }
    }
}
