/*
 * Lets Revit lines serve as keys in hashed collections, leaving equality to LineUtils and hashing
 * each line from the text of its two endpoints.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
namespace SybeMex.Geometry
{
    public class LineComparer : IEqualityComparer<Line>
    {
        public bool Equals(Line x, Line y)
        {
            return LineUtils.AreLinesEqual(x, y);
        }

        public int GetHashCode(Line obj)
        {
            int result;
            try
            {
                XYZ endPoint = CurveUtils.GetEndPoint(obj, 0);
                // Endpoint order matters, so the same endpoints swapped usually hash differently.
                string s = endPoint.ToString() + CurveUtils.GetEndPoint(obj, 1).ToString();
                result = s.GetHashCode();
            }
            catch
            {
                // If reading an endpoint throws, the line's own hash is used instead.
                result = obj.GetHashCode();
            }
            return result;
        }
    }
}
