using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Utils
{
    public static class FramingParameterUtils
    {
        /// <summary>
        /// Writes the text into the element's parameter of that name; an element without such a
        /// writable text parameter is left as it is. False when nothing was written.
        /// </summary>
        public static bool SetParameterValue(Element element, string parameterName, string value)
        {
            Parameter parameter = element?.LookupParameter(parameterName);
            if (parameter == null || parameter.IsReadOnly || parameter.StorageType != StorageType.String)
            {
                return false;
            }

            return parameter.Set(value ?? "");
        }
    }
}
