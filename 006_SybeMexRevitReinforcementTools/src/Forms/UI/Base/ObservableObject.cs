using SybeMex.Revit.WPFStyles.Base;

namespace SybeMex.Revit.ReinforcementTools.Forms.UI.Base
{
    /// <summary>
    /// The base of the window-side objects that tell bound views of their changes.
    /// </summary>
    public abstract class ObservableObject : BindableBase
    {
    }
}
