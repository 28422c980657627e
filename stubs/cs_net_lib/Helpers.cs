// Stand-in for the maker's shared library cs_net_lib, which can't be had here: localized texts,
// the lifting device's settings and a point sorter, as the plug-in calls them.
using System;
using System.Collections.Generic;
using System.IO;
using Tekla.Structures.Geometry3d;

namespace cs_net_lib
{
    /// <summary>
    /// Reads the texts of name.txt, lines "key=text", from the running program's folder.
    /// </summary>
    public class CSLocalization
    {
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public CSLocalization(string name)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".txt");
            if (!File.Exists(file))
                return;
            foreach (string line in File.ReadAllLines(file))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                    texts[line.Substring(0, split)] = line.Substring(split + 1);
            }
        }

        /// <summary>
        /// The text for the key, or the key itself where there is none.
        /// </summary>
        public string GetText(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }
    }

    public class LiftingDevice
    {
        public string deviceName;
        public string attrFileName;
        public int upDirection;
        public int rotation;
        public double rotationValue;
        public double offsetX;
        public double offsetY;
        public double offsetZ;
        public int atDepth;
        public double atDepthValue;
        public int onPlane;
        public double onPlaneValue;

        public LiftingDevice(string deviceName, string attrFileName)
        {
            this.deviceName = deviceName;
            this.attrFileName = attrFileName;
        }

        /// <summary>
        /// A vector 1000 long by upDirection: 0 plus y, 1 minus y, 2 plus z, 3 minus z, 4 plus x,
        /// 5 minus x, any other plus y.
        /// </summary>
        public Vector GetUpDirection(Vector x, Vector y, Vector z)
        {
            int code = upDirection >= 0 && upDirection <= 5 ? upDirection : 0;
            Vector axis = new Vector(new[] { y, z, x }[code / 2]);
            axis.Normalize(code % 2 == 0 ? 1000 : -1000);
            return axis;
        }
    }

    /// <summary>
    /// Orders points by their "X", "Y" or "Z".
    /// </summary>
    public class PointSorter : IComparer<Point>
    {
        private readonly string axis;

        public PointSorter(string axis)
        {
            this.axis = axis;
        }

        public int Compare(Point a, Point b)
        {
            return Coordinate(a).CompareTo(Coordinate(b));
        }

        private double Coordinate(Point point)
        {
            return axis == "X" ? point.X : axis == "Y" ? point.Y : point.Z;
        }
    }
}
