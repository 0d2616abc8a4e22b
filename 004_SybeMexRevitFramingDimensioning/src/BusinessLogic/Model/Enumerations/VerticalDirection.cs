/*
 * Bottom or top; Bottom is the default value, being zero.
 */
namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Model.Enumerations
{
    public enum VerticalDirection
    {
        Bottom,
        Top
    }
}
