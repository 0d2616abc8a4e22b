using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses
{
    public static class StudInfo
    {
        /// <summary>
        /// Whether the framing tools placed the instance: it names the framing it belongs to.
        /// </summary>
        public static bool HasStudInfo(FamilyInstance instance)
        {
            return !string.IsNullOrEmpty(instance.LookupParameter("Framing")?.AsString());
        }
    }
}
