using SybeMex.Revit.UnitUtilities.QuantityTypes;

namespace SybeMex.Revit.UnitUtilities.Converters.Model
{
    public static class ModelUnitsConverter
    {
        public const double MillimetresPerFoot = 304.8;

        /// <summary>
        /// The length in the model's internal unit, feet.
        /// </summary>
        public static double ToModelUnits(this Length length) => length.Millimetres / MillimetresPerFoot;
    }
}
