/*
 * Compares Revit lines by their Direction vectors alone, handing both equality and hashing to one
 * vector comparer.
 */
using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;

namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Comparers.Equality
{
    /// <summary>
    /// Парралельные линии по направлению, без учета начала координат
    /// </summary>
    public class ParallelLinesDirectionEqualityComparer : IEqualityComparer<Line>
    {
        #region Methods

        #region Public

        public ParallelLinesDirectionEqualityComparer()
        {
            // Without this call the field stays null and every comparison throws.
            Initialize();
        }

        public void Initialize()
        {
            _parallelVectorEqualityComparer = new ParallelVectorEqualityComparer();
        }

        /// <summary>
        /// A null line throws here, since Direction is read directly.
        /// </summary>
        public bool Equals(Line line1, Line line2)
        {
            return _parallelVectorEqualityComparer.Equals(line1.Direction, line2.Direction);
        }

        /// <summary>
        /// Hashing the same Direction keeps hashes consistent with Equals.
        /// </summary>
        public int GetHashCode(Line line)
        {
            return _parallelVectorEqualityComparer.GetHashCode(line.Direction);
        }

        #endregion Public

        #endregion Methods

        #region  Fields and properties

        /// <summary>
        /// Set only by Initialize.
        /// </summary>
        private IEqualityComparer<XYZ> _parallelVectorEqualityComparer;

        #endregion  Fields and properties
    }
}
