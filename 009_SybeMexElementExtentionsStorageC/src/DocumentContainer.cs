using Autodesk.Revit.UI;

namespace SybeMex.ElementExtentions
{
    /// <summary>
    /// The application and the document that a tool works on.
    /// </summary>
    public class DocumentContainer
    {
        public DocumentContainer(UIApplication uiApp)
        {
            UiApp = uiApp;
        }

        public UIApplication UiApp { get; }

        public UIDocument UiDoc => UiApp.ActiveUIDocument;
    }
}
