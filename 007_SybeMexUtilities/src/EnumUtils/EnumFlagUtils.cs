using System;
using System.Collections.Generic;
using System.Linq;

namespace SybeMex.Utilities.EnumUtils
{
    public static class EnumFlagUtils
    {
        /// <summary>
        /// The single-bit members that the value holds: Top | Left gives Top and Left; none for 0.
        /// </summary>
        public static IEnumerable<T> GetIndividualFlags<T>(this T value) where T : Enum
        {
            ulong bits = Convert.ToUInt64(value);
            return Enum.GetValues(typeof(T)).Cast<T>().Where(x =>
            {
                ulong flag = Convert.ToUInt64(x);
                return flag != 0 && (flag & (flag - 1)) == 0 && (bits & flag) == flag;
            });
        }

        /// <summary>
        /// Whether the value holds every bit of the flag.
        /// </summary>
        public static bool Has<T>(this T value, T flag) where T : Enum
        {
            ulong bits = Convert.ToUInt64(flag);
            return (Convert.ToUInt64(value) & bits) == bits;
        }
    }
}
