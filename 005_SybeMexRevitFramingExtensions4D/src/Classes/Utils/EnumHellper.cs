using System;
using System.ComponentModel;
using System.Linq;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Utils
{
    public static class EnumHellper
    {
        /// <summary>
        /// The member's Description, else its name.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            return value.GetType().GetField(value.ToString())?
                .GetCustomAttributes(typeof(DescriptionAttribute), false)
                .OfType<DescriptionAttribute>()
                .FirstOrDefault()?.Description ?? value.ToString();
        }
    }
}
