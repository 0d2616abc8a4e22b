using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Comparers.Equality
{
    /// <summary>
    /// Vectors are equal when they are parallel, in the same or the opposite sense.
    /// </summary>
    public class ParallelVectorEqualityComparer : IEqualityComparer<XYZ>
    {
        private const double Tolerance = 1e-9;

        private const int Digits = 6;

        public bool Equals(XYZ vector1, XYZ vector2)
        {
            return vector1.Normalize().CrossProduct(vector2.Normalize()).GetLength() < Tolerance;
        }

        /// <summary>
        /// Both senses of a direction hash alike: the vector is turned so that its first non-zero
        /// coordinate is positive, then rounded.
        /// </summary>
        public int GetHashCode(XYZ vector)
        {
            XYZ unit = vector.Normalize();
            double first = Math.Abs(Math.Round(unit.X, Digits)) > 0 ? unit.X : Math.Abs(Math.Round(unit.Y, Digits)) > 0 ? unit.Y : unit.Z;
            if (first < 0)
            {
                unit = unit.Negate();
            }

            return (Math.Round(unit.X, Digits) + 0.0).GetHashCode() ^ (Math.Round(unit.Y, Digits) + 0.0).GetHashCode() * 31
                   ^ (Math.Round(unit.Z, Digits) + 0.0).GetHashCode() * 961;
        }
    }
}
