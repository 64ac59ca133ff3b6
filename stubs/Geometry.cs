// Stand-in for IntelliCAD's Teigha.Geometry (not the real library): only the members TeldaNo MultiPlot calls.
using System;

namespace Teigha.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        /// <summary>
        /// Z is left out here, while Teigha's Point3d prints all three coordinates.
        /// </summary>
        public override string ToString() => "(" + X + "," + Y + ")";
    }

    public struct Vector2d
    {
        public Vector2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
        public double Length => Math.Sqrt((X * X) + (Y * Y));
    }
}
