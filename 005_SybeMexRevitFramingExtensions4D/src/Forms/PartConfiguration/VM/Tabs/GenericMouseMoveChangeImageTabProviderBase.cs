/*
 * Tab provider set up entirely through constructor arguments. It assigns all four fields, then
 * builds the default images from them.
 */
namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs
{
    public class GenericMouseMoveChangeImageTabProviderBase : MouseMoveChangeImageTabBase
    {
        public GenericMouseMoveChangeImageTabProviderBase(string tag, string displayName, string baseImagePath, string baseImageName)
        {
            this.TAG = tag;
            this.DisplayName = displayName;
            this.BaseImagePath = baseImagePath;
            this.BaseImageName = baseImageName;
            SetDefaultImages();
        }

    }
}
