using Autodesk.Revit.DB;

namespace SybeMex.ElementUtils
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Renames the view; throws when another view has the name.
        /// </summary>
        public static void SetViewName(this View view, string name)
        {
            view.Name = name;
        }

        public static string GetViewName(this View view)
        {
            return view.Name;
        }
    }
}
