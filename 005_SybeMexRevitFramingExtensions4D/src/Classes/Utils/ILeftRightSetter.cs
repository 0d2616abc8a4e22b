using System;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.Profile;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Utils
{
    /// <summary>
    /// Marks how the ends of two neighbouring pieces of a plate meet where one of them is
    /// perpendicular to the plate.
    /// </summary>
    public interface ILeftRightSetter
    {
        void CurrentIsPerpendicularSetNext<T>(T current, T next) where T : ProfileSegment;

        void NextIsPerpendicularSetCurrent<T>(T current, T next) where T : ProfileSegment;
    }

    /// <summary>
    /// Leaves every end unmarked.
    /// </summary>
    public class EmptyLeftRightSetter : ILeftRightSetter
    {
        public void CurrentIsPerpendicularSetNext<T>(T current, T next) where T : ProfileSegment
        {
        }

        public void NextIsPerpendicularSetCurrent<T>(T current, T next) where T : ProfileSegment
        {
        }
    }

    public static class MitterByParameters
    {
        /// <summary>
        /// Whether a piece rises at a right angle into the frame: up from a bottom plate (90),
        /// down from a top plate (-90), to a thousandth of a degree.
        /// </summary>
        public static bool IsAngle90(double pitch, bool bottom)
        {
            return Math.Abs(pitch - (bottom ? 90 : -90)) < 1e-3;
        }
    }
}
