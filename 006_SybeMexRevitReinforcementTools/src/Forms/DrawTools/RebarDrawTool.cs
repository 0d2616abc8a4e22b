using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;

namespace SybeMex.Revit.ReinforcementTools.Forms.DrawTools
{
    /// <summary>
    /// Draws a wall section with the bars of a list of bar rows: the exterior face on the left, the
    /// interior face on the right, one band per row from the top. A row draws its bars at its covers:
    /// two bars at both faces, one bar at the face of its layer side or in the middle; a row with no
    /// bar draws an empty band.
    /// </summary>
    public class RebarDrawTool
    {
        private const double Margin = 10;
        private const double BandHeight = 30;
        private const double BarRadius = 4;

        private readonly Canvas _canvas;

        public RebarDrawTool(Canvas canvas)
        {
            _canvas = canvas;
        }

        /// <summary>
        /// Clears the canvas and draws the rows in their order.
        /// </summary>
        public void CustomJoinChanged(List<BarItemInConfigBaseVM> items)
        {
            _canvas.Children.Clear();
            double width = (double.IsNaN(_canvas.ActualWidth) || _canvas.ActualWidth < 4 * Margin ? 200 : _canvas.ActualWidth) - 2 * Margin;
            double height = items.Count * BandHeight;
            _canvas.Height = height + 2 * Margin;

            _canvas.Children.Add(Place(new Rectangle { Width = width, Height = height, Stroke = Brushes.Gray, Fill = Brushes.WhiteSmoke }, Margin, Margin));

            // The covers of all rows share one scale, so the faces are where the largest covers
            // put them with room to spare.
            double depth = 0;
            foreach (var item in items)
            {
                depth = System.Math.Max(depth, item.ExteriorCover + item.InteriorCover);
            }

            double scale = depth > 0 ? width / (2 * depth) : 0;
            for (int i = 0; i < items.Count; i++)
            {
                double y = Margin + (i + 0.5) * BandHeight;
                foreach (double x in BarPositions(items[i], width, scale))
                {
                    _canvas.Children.Add(Place(new Ellipse { Width = 2 * BarRadius, Height = 2 * BarRadius, Fill = Brushes.DarkRed }, Margin + x - BarRadius, y - BarRadius));
                }

                _canvas.Children.Add(Place(new TextBlock { Text = (i + 1).ToString(), FontSize = 10 }, Margin + width / 2 - 3, y - 7));
            }
        }

        private static IEnumerable<double> BarPositions(BarItemInConfigBaseVM item, double width, double scale)
        {
            double exterior = item.ExteriorCover * scale;
            double interior = width - item.InteriorCover * scale;
            if (item.Count >= 2)
            {
                return new[] { exterior, interior };
            }

            if (item.Count == 1)
            {
                return new[] { item.LayerSide == LayerSideName.Internal ? interior : item.LayerSide == LayerSideName.Center ? width / 2 : exterior };
            }

            return new double[0];
        }

        private static UIElement Place(UIElement element, double left, double top)
        {
            Canvas.SetLeft(element, left);
            Canvas.SetTop(element, top);
            return element;
        }
    }
}
