// Stand-in for the host CAD program's geometry API (Tekla.Structures.Geometry3d), which can't be
// had here: plain vector math for the members the plug-in calls.
using System;

namespace Tekla.Structures.Geometry3d
{
    public class Point
    {
        public double X, Y, Z;

        public Point() { }

        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point(Point point) : this(point.X, point.Y, point.Z) { }

        public void Translate(double x, double y, double z)
        {
            X += x;
            Y += y;
            Z += z;
        }

        public override bool Equals(object obj)
        {
            Point other = obj as Point;
            return other != null && other.X == X && other.Y == Y && other.Z == Z;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        }
    }

    public class Vector : Point
    {
        public Vector() { }

        public Vector(double x, double y, double z) : base(x, y, z) { }

        public Vector(Point point) : base(point) { }

        /// <summary>
        /// Scales the vector to the given length, which may be negative; a zero vector stays zero.
        /// </summary>
        public double Normalize(double length)
        {
            double current = Length();
            if (current == 0)
                return 0;
            X *= length / current;
            Y *= length / current;
            Z *= length / current;
            return length;
        }

        internal double Length()
        {
            return Math.Sqrt(Dot(this, this));
        }

        internal static Vector Between(Point from, Point to)
        {
            return new Vector(to.X - from.X, to.Y - from.Y, to.Z - from.Z);
        }

        internal static double Dot(Point a, Point b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        internal static Vector Cross(Point a, Point b)
        {
            return new Vector(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }
    }

    public class LineSegment
    {
        public Point Point1 { get; set; }
        public Point Point2 { get; set; }

        public LineSegment(Point point1, Point point2)
        {
            Point1 = point1;
            Point2 = point2;
        }

        public double Length()
        {
            return Vector.Between(Point1, Point2).Length();
        }
    }

    public class CoordinateSystem
    {
        public Point Origin { get; set; }
        public Vector AxisX { get; set; }
        public Vector AxisY { get; set; }

        public CoordinateSystem() : this(new Point(), new Vector(1, 0, 0), new Vector(0, 1, 0)) { }

        public CoordinateSystem(Point origin, Vector axisX, Vector axisY)
        {
            Origin = origin;
            AxisX = axisX;
            AxisY = axisY;
        }
    }

    /// <summary>
    /// An affine map: a 3 by 3 rotation, whose rows are given, and a translation.
    /// </summary>
    public class Matrix
    {
        private readonly Point[] rows;
        private readonly Point translation;

        internal Matrix(Point[] rows, Point translation)
        {
            this.rows = rows;
            this.translation = translation;
        }

        public Point Transform(Point point)
        {
            Point rotated = Rotate(point);
            rotated.Translate(translation.X, translation.Y, translation.Z);
            return rotated;
        }

        internal Vector Rotate(Point vector)
        {
            return new Vector(Vector.Dot(rows[0], vector), Vector.Dot(rows[1], vector), Vector.Dot(rows[2], vector));
        }
    }

    public static class MatrixFactory
    {
        /// <summary>
        /// Maps global points into the coordinate system.
        /// </summary>
        public static Matrix ToCoordinateSystem(CoordinateSystem system)
        {
            Vector[] axes = UnitAxes(system);
            Point origin = system.Origin;
            return new Matrix(axes, new Point(-Vector.Dot(axes[0], origin), -Vector.Dot(axes[1], origin), -Vector.Dot(axes[2], origin)));
        }

        /// <summary>
        /// Maps points of the coordinate system into global ones.
        /// </summary>
        internal static Matrix FromCoordinateSystem(CoordinateSystem system)
        {
            Vector[] axes = UnitAxes(system);
            Vector x = axes[0], y = axes[1], z = axes[2];
            // The axes stand in the columns.
            Point[] rows = { new Point(x.X, y.X, z.X), new Point(x.Y, y.Y, z.Y), new Point(x.Z, y.Z, z.Z) };
            return new Matrix(rows, new Point(system.Origin));
        }

        /// <summary>
        /// X along AxisX, Z square to AxisX and AxisY, Y square to both, each one long.
        /// </summary>
        private static Vector[] UnitAxes(CoordinateSystem system)
        {
            Vector x = new Vector(system.AxisX);
            Vector z = Vector.Cross(system.AxisX, system.AxisY);
            x.Normalize(1);
            z.Normalize(1);
            return new[] { x, Vector.Cross(z, x), z };
        }
    }

    public static class Distance
    {
        public static double PointToLineSegment(Point point, LineSegment segment)
        {
            Vector along = Vector.Between(segment.Point1, segment.Point2);
            double squared = Vector.Dot(along, along);
            double t = squared == 0 ? 0 : Math.Max(0, Math.Min(1, Vector.Dot(Vector.Between(segment.Point1, point), along) / squared));
            Point nearest = new Point(segment.Point1);
            nearest.Translate(t * along.X, t * along.Y, t * along.Z);
            return Vector.Between(nearest, point).Length();
        }
    }
}
