// Stand-in for the host's circular arc curve (Autodesk.Revit.DB.Arc).
using System;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// A circular arc: the point at parameter t (an angle in radians) is
    /// Center + Radius * (cos t * XDirection + sin t * YDirection), so the arc runs counterclockwise
    /// about Normal = XDirection x YDirection from its start angle to its end angle. An unbound arc
    /// is the whole circle.
    /// </summary>
    public class Arc : Curve
    {
        private Arc(XYZ center, double radius, XYZ xDirection, XYZ yDirection)
        {
            Center = center;
            Radius = radius;
            XDirection = xDirection;
            YDirection = yDirection;
            Normal = xDirection.CrossProduct(yDirection).Normalize();
        }

        public XYZ Center { get; }
        public double Radius { get; }
        public XYZ Normal { get; }
        public XYZ XDirection { get; }
        public XYZ YDirection { get; }

        public override bool IsCyclic => true;
        protected override double Period => 2 * Math.PI;

        /// <summary>The arc from end0 through pointOnArc to end1; its normal makes that run counterclockwise.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            XYZ a = pointOnArc - end0, b = end1 - pointOnArc;
            XYZ n = a.CrossProduct(b);
            if (end0.DistanceTo(end1) < Line.ShortCurveTolerance || a.GetLength() < Line.ShortCurveTolerance
                || b.GetLength() < Line.ShortCurveTolerance)
                throw new Exceptions.ArgumentsInconsistentException("The points are too close to define an arc.");
            if (n.GetLength() < XYZ.Tolerance * a.GetLength() * b.GetLength() + 1e-12)
                throw new Exceptions.ArgumentsInconsistentException("The points are collinear and do not define an arc.");
            n = n.Normalize();
            // The centre is where the perpendicular bisectors of end0-pointOnArc and end0-end1 meet in the plane.
            XYZ u = pointOnArc - end0, v = end1 - end0;
            double uu = u.DotProduct(u), vv = v.DotProduct(v), uv = u.DotProduct(v);
            double d = 2 * (uu * vv - uv * uv);
            double s = vv * (uu - uv) / d, t = uu * (vv - uv) / d;
            XYZ center = end0 + u * s + v * t;
            double radius = center.DistanceTo(end0);
            XYZ x = (end0 - center).Normalize();
            XYZ y = n.CrossProduct(x);
            var arc = new Arc(center, radius, x, y) { start = 0 };
            arc.end = arc.AngleOf(end1);
            return arc;
        }

        public static Arc Create(Plane plane, double radius, double startAngle, double endAngle) =>
            Create(plane.Origin, radius, startAngle, endAngle, plane.XVec, plane.YVec);

        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            if (radius <= 0 || double.IsNaN(radius)) throw new Exceptions.ArgumentException("The radius must be positive.");
            if (!(endAngle > startAngle)) throw new Exceptions.ArgumentException("The end angle must be greater than the start angle.");
            if (endAngle - startAngle > 2 * Math.PI + XYZ.Tolerance) throw new Exceptions.ArgumentException("The arc turns more than once.");
            if ((endAngle - startAngle) * radius < Line.ShortCurveTolerance)
                throw new Exceptions.ArgumentsInconsistentException("Curve length is too small for the host's tolerance.");
            if (!xAxis.IsUnitLength() || !yAxis.IsUnitLength() || Math.Abs(xAxis.DotProduct(yAxis)) > 1e-9)
                throw new Exceptions.ArgumentException("The axes must be unit length and perpendicular.");
            return new Arc(center, radius, xAxis, yAxis) { start = startAngle, end = endAngle };
        }

        /// <summary>The angle of a point about the centre, in [start, start + 2 pi).</summary>
        private double AngleOf(XYZ point)
        {
            XYZ d = point - Center;
            double a = Math.Atan2(d.DotProduct(YDirection), d.DotProduct(XDirection));
            double turn = 2 * Math.PI;
            a = start + ((a - start) % turn + turn) % turn;
            return a >= start + turn ? a - turn : a;
        }

        /// <summary>
        /// The parameter of a point of the circle when the arc holds it, within a small angle of
        /// its ends; false when the point lies on the rest of the circle.
        /// </summary>
        internal bool TryParameter(XYZ point, out double parameter)
        {
            parameter = AngleOf(point);
            if (!IsBound) return true;
            double tol = 1e-9 + 1e-7 / Radius;
            if (parameter <= end + tol) return true;
            if (parameter >= start + 2 * Math.PI - tol) { parameter -= 2 * Math.PI; return true; }
            return false;
        }

        internal XYZ PointAt(double parameter) => At(parameter);

        protected override XYZ At(double parameter) =>
            Center + (XDirection * Math.Cos(parameter) + YDirection * Math.Sin(parameter)) * Radius;

        protected override double Scale => Radius;

        protected override double ParameterOf(XYZ point)
        {
            double a = AngleOf(point);
            // A point past the end is nearer the start when it is closer to it going round.
            if (IsBound && a > end && a - end > start + 2 * Math.PI - a) a -= 2 * Math.PI;
            return a;
        }

        protected override double ClampToBounds(double p) => Math.Max(start, Math.Min(end, p));

        protected override Curve Copy() => new Arc(Center, Radius, XDirection, YDirection)
        {
            start = start, end = end, IsBound = IsBound, Reference = Reference
        };

        protected override Curve Reversed()
        {
            // The reversed arc turns about the opposite normal: mirror the frame's Y axis.
            return new Arc(Center, Radius, XDirection, YDirection.Negate()) { start = -end, end = -start };
        }

        protected override int Segments => Math.Max(1, (int)Math.Ceiling((end - start) / (Math.PI / 36) - 1e-9));

        public override Curve CreateTransformed(Transform transform)
        {
            XYZ x = transform.OfVector(XDirection), y = transform.OfVector(YDirection);
            double s = x.GetLength();
            return new Arc(transform.OfPoint(Center), Radius * s, x / s, y / y.GetLength())
            {
                start = start, end = end, IsBound = IsBound
            };
        }
    }
}
