namespace SybeMex.Revit.FramingExtensions4D.FrameHost.HostObjAttributes
{
    /// <summary>
    /// The base of what a window shows of a host type (wall, floor or roof type).
    /// </summary>
    public class HostObjAttributesInfoBase
    {
        public HostObjAttributesInfoBase()
        {
        }

        public HostObjAttributesInfoBase(Autodesk.Revit.DB.HostObjAttributes hostType)
        {
        }
    }
}
