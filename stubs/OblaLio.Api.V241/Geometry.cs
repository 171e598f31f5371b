// Stand-in for the CAD host's geometry types (OblaLio.Api.V241.Geometry): plain 3D and sheet (UV)
// geometry, only the members the add-in and the host stand-in use.
using System;

namespace OblaLio.Api.V241.Geometry
{
    public static class Accuracy
    {
        internal const double LinearResolution = 1e-8;

        public static int CompareLengths(double a, double b)
        {
            return Math.Abs(a - b) <= LinearResolution ? 0 : a.CompareTo(b);
        }

        public static bool LengthIsPositive(double d)
        {
            return d > LinearResolution;
        }
    }

    public class Point
    {
        internal readonly double X, Y, Z;

        internal Point(double x, double y, double z)
        {
            X = x; Y = y; Z = z;
        }

        internal static Point Create(double x, double y, double z)
        {
            return new Point(x, y, z);
        }

        internal Point Offset(Direction d, double length)
        {
            return new Point(X + d.X * length, Y + d.Y * length, Z + d.Z * length);
        }

        internal double Along(Direction d)
        {
            return X * d.X + Y * d.Y + Z * d.Z;
        }
    }

    /// <summary>A unit vector.</summary>
    public class Direction
    {
        internal readonly double X, Y, Z;

        internal Direction(double x, double y, double z)
        {
            double length = Math.Sqrt(x * x + y * y + z * z);
            X = x / length; Y = y / length; Z = z / length;
        }

        internal static readonly Direction DirX = new Direction(1, 0, 0), DirY = new Direction(0, 1, 0), DirZ = new Direction(0, 0, 1);

        public static Direction operator -(Direction d)
        {
            return new Direction(-d.X, -d.Y, -d.Z);
        }

        internal double Dot(Direction d)
        {
            return X * d.X + Y * d.Y + Z * d.Z;
        }

        internal Direction Cross(Direction d)
        {
            return new Direction(Y * d.Z - Z * d.Y, Z * d.X - X * d.Z, X * d.Y - Y * d.X);
        }
    }

    public class Frame
    {
        internal Frame(Point origin, Direction dirX, Direction dirY, Direction dirZ)
        {
            Origin = origin; DirX = dirX; DirY = dirY; DirZ = dirZ;
        }

        public Point Origin { get; private set; }
        internal Direction DirX { get; private set; }
        internal Direction DirY { get; private set; }
        public Direction DirZ { get; private set; }

        public static Frame Create(Point origin, Direction dirZ)
        {
            Direction helper = Math.Abs(dirZ.Z) < 0.9 ? Direction.DirZ : Direction.DirY;
            Direction dirX = helper.Cross(dirZ);
            return new Frame(origin, dirX, dirZ.Cross(dirX), dirZ);
        }
    }

    public class Plane
    {
        Plane(Frame frame)
        {
            Frame = frame;
        }

        public Frame Frame { get; private set; }

        public static Plane Create(Frame frame)
        {
            return new Plane(frame);
        }

        public bool TryIntersectLine(Line line, out Point point)
        {
            double along = line.Direction.Dot(Frame.DirZ);
            point = null;
            if (Math.Abs(along) < Accuracy.LinearResolution)
                return false;
            double t = (Frame.Origin.Along(Frame.DirZ) - line.Origin.Along(Frame.DirZ)) / along;
            point = line.Origin.Offset(line.Direction, t);
            return true;
        }
    }

    public class Line
    {
        internal Line(Point origin, Direction direction)
        {
            Origin = origin; Direction = direction;
        }

        internal Point Origin { get; private set; }
        internal Direction Direction { get; private set; }
    }

    /// <summary>A rotation followed by a uniform scale, as a view projection.</summary>
    public class Matrix
    {
        // rows: the model directions that become the view's U, V and depth axes
        internal readonly Direction U, V, W;
        internal readonly double Scale;

        internal Matrix(Direction u, Direction v, Direction w, double scale)
        {
            U = u; V = v; W = w; Scale = scale;
        }

        internal static Matrix LookingAt(Frame frame, double scale)
        {
            return new Matrix(frame.DirX, frame.DirY, frame.DirZ, scale);
        }

        public Matrix Rotation
        {
            get { return new Matrix(U, V, W, 1); }
        }

        internal PointUV Project(Point p)
        {
            return PointUV.Create(p.Along(U) * Scale, p.Along(V) * Scale);
        }
    }

    public class PointUV
    {
        PointUV(double u, double v)
        {
            U = u; V = v;
        }

        public double U { get; private set; }
        public double V { get; private set; }

        public static PointUV Create(double u, double v)
        {
            return new PointUV(u, v);
        }
    }

    public class VectorUV
    {
        VectorUV(double u, double v)
        {
            U = u; V = v;
        }

        internal double U { get; private set; }
        internal double V { get; private set; }

        public static VectorUV Create(double u, double v)
        {
            return new VectorUV(u, v);
        }
    }

    public class Interval
    {
        internal Interval(double start, double end)
        {
            Start = start; End = end;
        }

        internal double Start { get; private set; }
        internal double End { get; private set; }
        public double Span { get { return End - Start; } }
    }

    public class BoxUV
    {
        BoxUV(Interval u, Interval v)
        {
            RangeU = u; RangeV = v;
        }

        public static BoxUV Empty { get { return new BoxUV(new Interval(0, 0), new Interval(0, 0)); } }

        internal static BoxUV Create(PointUV center, double spanU, double spanV)
        {
            return new BoxUV(new Interval(center.U - spanU / 2, center.U + spanU / 2), new Interval(center.V - spanV / 2, center.V + spanV / 2));
        }

        public Interval RangeU { get; private set; }
        public Interval RangeV { get; private set; }
        public PointUV Center { get { return PointUV.Create((RangeU.Start + RangeU.End) / 2, (RangeV.Start + RangeV.End) / 2); } }
    }

    public class Circle
    {
        Circle(Frame frame, double radius)
        {
            Frame = frame; Radius = radius;
        }

        public Frame Frame { get; private set; }
        public double Radius { get; private set; }

        public static Circle Create(Frame frame, double radius)
        {
            return new Circle(frame, radius);
        }
    }

    public class CurveSegment
    {
        CurveSegment(Circle geometry)
        {
            Geometry = geometry;
        }

        public Circle Geometry { get; private set; }

        public T GetGeometry<T>() where T : class
        {
            return Geometry as T;
        }

        public static CurveSegment Create(Circle circle)
        {
            return new CurveSegment(circle);
        }
    }
}
