using SybeMex.Revit.WPFStyles.Base;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies.BaseUI
{
    /// <summary>
    /// A model that tells bound views of its changed properties.
    /// </summary>
    public class ObservableObject : BindableBase
    {
    }
}
