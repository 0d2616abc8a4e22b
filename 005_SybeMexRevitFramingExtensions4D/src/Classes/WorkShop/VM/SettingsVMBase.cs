using SybeMex.Revit.WPFStyles.Base;

namespace SybeMex.Revit.FramingExtensions4D.Classes.WorkShop.VM
{
    /// <summary>
    /// A group of workshop settings that tells bound views of its changes.
    /// </summary>
    public class SettingsVMBase : BindableBase
    {
    }
}
