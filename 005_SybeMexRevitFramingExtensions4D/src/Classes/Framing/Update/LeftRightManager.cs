/*
 * Stores the two segment counts given at construction and reports whether exactly one segment
 * exists in total, on either side.
 */
namespace SybeMex.Revit.FramingExtensions4D.Classes.Framing.Update
{
    public class LeftRightManager
    {
        int _leftSegmentsCount = new int();

        int _rightSegmentsCount = new int();

        public LeftRightManager(int leftSegmentsCount, int rightSegmentsCount)
        {
            _leftSegmentsCount = leftSegmentsCount;

            _rightSegmentsCount = rightSegmentsCount;
        }



        /// <summary>
        /// Returns true only for the pairs (1, 0) and (0, 1). Any other pair, such as (1, 1), (2,
        /// 0) or (0, 0), falls through to false.
        /// </summary>
        public bool IsTopOrBottomSegmentSingleOne()
        {
            try
            {
                if(_leftSegmentsCount == 1 && _rightSegmentsCount == 0)
                {
                    return true;
                }

                if (_leftSegmentsCount == 0 && _rightSegmentsCount == 1)
                {
                    return true;
                }
            } catch
            {
                
            }

            return false;
        }
    }
}
