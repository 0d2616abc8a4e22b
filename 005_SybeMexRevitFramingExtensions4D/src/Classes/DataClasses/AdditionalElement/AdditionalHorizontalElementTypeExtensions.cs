/*
 * Lets callers ask whether an additional horizontal element type marks an externally added
 * element.
 */
namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.AdditionalElement {
    public static class AdditionalHorizontalElementTypeExtensions {
        public static bool IsExternal(this AdditionalHorizontalElementType enu) {
            // Any other enum value yields false.
            return enu == AdditionalHorizontalElementType.AddedAsExternalElement;
        }

    }
}
