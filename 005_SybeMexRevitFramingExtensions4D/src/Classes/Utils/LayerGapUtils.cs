/*
 * Merges layer gaps into one gap that spans their outermost edges along the given width direction,
 * by sorting every gap's edge points along that direction and using the first and last as the
 * extremes.
 */
using System.Linq;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using SybeMex.Geometry.Comparers;
using SybeMex.Geometry;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Utils
{
    public static class LayerGapUtils
    {
        /// <summary>
        /// Скомбинировать все разрывы по направлению ширины
        /// </summary>
        /// <param name="gaps">Список разрывов</param>
        /// <param name="gapWidthDirection">Направление ширины</param>
        public static LayerGap CombineGaps(List<LayerGap> gaps, XYZ gapWidthDirection)
        {
            LayerGap resultGap = null;

            // Any exception is swallowed, so the caller gets null if it occurs before the new gap
            // is created.
            try
            {
                // A null or empty list returns null.
                if (gaps != null && gaps.Count > 0)
                {
                    var pointList = new List<XYZ>();
                    gaps.ForEach(g =>
                    {
                        // Each gap adds its two edges, midpoint plus and minus half its width
                        // along the direction.
                        pointList.Add(g.MidPoint + gapWidthDirection * g.Width / 2);
                        pointList.Add(g.MidPoint + gapWidthDirection.Negate() * g.Width / 2);
                    });

                    //Упорядочивание элементов по направлению
                    pointList.Sort(new XYZ_ByDirectionComparer(gapWidthDirection));

                    //Среднее между точками
                    var midPoint = PointUtils.GetMiddlePoint(pointList.FirstOrDefault(), pointList.LastOrDefault());

                    // Example: gaps centred at x=0 and x=5, each 2 wide along X, give edges -1, 1,
                    // 4 and 6, so the midpoint is 2.5 and the width is 7.
                    resultGap = new LayerGap();
                    resultGap.MidPoint = midPoint;
                    // Width is the span between the outer edges.
                    resultGap.Width = pointList.First().DistanceTo(pointList.Last());
                }
            }
            catch
            {

            }
            return resultGap;
        }
    }
}
