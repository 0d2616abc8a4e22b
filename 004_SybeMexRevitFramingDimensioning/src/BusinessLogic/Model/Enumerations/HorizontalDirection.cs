/*
 * Left or right; Left is the default value, being zero.
 */
namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Model.Enumerations
{
    public enum HorizontalDirection
    {
        Left,
        Right
    }
}
