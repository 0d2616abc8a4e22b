/*
 * Chooses how profile segments meeting at a perpendicular join get their end and T-connection
 * flags. The factory returns either StandartLeftRightSetter, which flags one segment from the
 * other segment's pitch, or an EmptyLeftRightSetter.
 */
using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Utils {
    public static class LeftRightSetterFactory {
        public static ILeftRightSetter Create( 
            bool bottom,
            bool rotateBySlope, 
            XYZ bottomToTopDirection, 
            bool miter, 
            bool isertRidges, 
            bool applyMitterOffToWallToolMitterTopBottomPlates) {
            // && binds tighter than ||, so ridge insertion alone picks the standard setter;
            // otherwise it needs miter off and the plate option on. For example, (ridges false,
            // miter false, option true) gives standard, and miter true gives empty.
            if ( isertRidges || !miter && applyMitterOffToWallToolMitterTopBottomPlates ) {
                return new StandartLeftRightSetter( bottom, rotateBySlope, bottomToTopDirection );
            }

            return new EmptyLeftRightSetter();
        }
    }

    public class StandartLeftRightSetter : ILeftRightSetter {
        private readonly bool _bottom;
        private readonly bool _rotateBySlope;
        private readonly XYZ _bottomToTopDirection;
        /// <summary>
        /// Fixed at true, so both methods below always set a flag.
        /// </summary>
        private readonly bool setLeftRightInPerpendicularJoins = true;

        public StandartLeftRightSetter(bool bottom, bool rotateBySlope, XYZ bottomToTopDirection) {
            _bottom = bottom;
            _rotateBySlope = rotateBySlope;
            _bottomToTopDirection = bottomToTopDirection;
        }

        public void CurrentIsPerpendicularSetNext<T>(T current, T next) where T : Classes.DataClasses.Profile.ProfileSegment {
            if ( setLeftRightInPerpendicularJoins ) {
                // If the current segment's pitch counts as 90 degrees (judged with _bottom), next
                // becomes end-left; otherwise next starts a T connection.
                if ( MitterByParameters.IsAngle90( current.GetRealPitch( _rotateBySlope, _bottomToTopDirection ),
                    _bottom ) ) {
                    next.IsEndLeft = true;
                } else {
                    next.IsTConnectionStart = true;
                }
            }
        }

        public void NextIsPerpendicularSetCurrent<T>(T current, T next) where T : Classes.DataClasses.Profile.ProfileSegment {
            if ( setLeftRightInPerpendicularJoins ) {
                // The test here is on next's pitch and is inverted: a pitch that is not 90 degrees
                // marks current end-right, while 90 degrees marks current as a T-connection end.
                if ( !MitterByParameters.IsAngle90( next.GetRealPitch( _rotateBySlope, _bottomToTopDirection ),
                    _bottom ) ) {
                    current.IsEndRight = true;
                } else {
                    current.IsTConnectionEnd = true;
                }
            }
        }
    }
}
