// Stand-in for the host CAD program's model API (Tekla.Structures.Model), which can't be had here:
// one in-memory model shared by every Model, as every instance talks to the one running host.
// Points handed to or read from it are in the current work plane; the store keeps global ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class Model
    {
        internal static readonly Dictionary<int, ModelObject> Objects = new Dictionary<int, ModelObject>();
        internal static TransformationPlane Plane = new TransformationPlane();
        private static int lastId;

        public WorkPlaneHandler GetWorkPlaneHandler()
        {
            return new WorkPlaneHandler();
        }

        public ModelObjectSelector GetModelObjectSelector()
        {
            return new ModelObjectSelector();
        }

        public ModelObject SelectModelObject(Identifier identifier)
        {
            ModelObject found;
            if (identifier == null || !Objects.TryGetValue(identifier.ID, out found))
                return null;
            found.Select();
            return found;
        }

        /// <summary>
        /// Always reports success, unlike Tekla Structures, where Insert returns false when the
        /// object can't be created. Every call takes the next ID, counting up from 1 across all
        /// Model instances.
        /// </summary>
        internal static bool Store(ModelObject modelObject)
        {
            modelObject.Identifier = new Identifier(++lastId);
            Objects[lastId] = modelObject;
            return true;
        }
    }

    public class WorkPlaneHandler
    {
        public TransformationPlane GetCurrentTransformationPlane()
        {
            return Model.Plane;
        }

        public bool SetCurrentTransformationPlane(TransformationPlane plane)
        {
            Model.Plane = plane;
            return true;
        }
    }

    public class TransformationPlane
    {
        internal readonly Matrix ToLocal, ToGlobal;

        public TransformationPlane() : this(new CoordinateSystem()) { }

        public TransformationPlane(CoordinateSystem system)
        {
            ToLocal = MatrixFactory.ToCoordinateSystem(system);
            ToGlobal = MatrixFactory.FromCoordinateSystem(system);
        }
    }

    public class ModelObjectSelector
    {
        public ModelObjectEnumerator GetAllObjects()
        {
            return new ModelObjectEnumerator(Model.Objects.Values.OrderBy(o => o.Identifier.ID));
        }
    }

    public class ModelObjectEnumerator
    {
        private readonly List<ModelObject> objects;
        private int index = -1;

        internal ModelObjectEnumerator(IEnumerable<ModelObject> objects)
        {
            this.objects = new List<ModelObject>(objects);
        }

        /// <summary>
        /// The object as read in the current work plane.
        /// </summary>
        public ModelObject Current
        {
            get
            {
                objects[index].Select();
                return objects[index];
            }
        }

        public bool MoveNext()
        {
            return ++index < objects.Count;
        }
    }

    public abstract class ModelObject
    {
        public Identifier Identifier { get; set; } = new Identifier();

        public virtual bool Insert()
        {
            return Model.Store(this);
        }

        /// <summary>
        /// Only checks that the ID is stored and applies no changed property, unlike Tekla
        /// Structures, whose Modify writes the object's new values into the model. A Beam moved
        /// after Insert keeps its old box here.
        /// </summary>
        public virtual bool Modify()
        {
            return Model.Objects.ContainsKey(Identifier.ID);
        }

        /// <summary>
        /// Only checks that the ID is stored, whereas Tekla Structures reads the object's
        /// properties back from the model.
        /// </summary>
        public virtual bool Select()
        {
            return Model.Objects.ContainsKey(Identifier.ID);
        }

        /// <summary>
        /// Removes only this object: a component's child beams stay in the store, whereas Tekla
        /// Structures deletes the objects a component created along with it.
        /// </summary>
        public bool Delete()
        {
            return Model.Objects.Remove(Identifier.ID);
        }

        public virtual ModelObjectEnumerator GetChildren()
        {
            return new ModelObjectEnumerator(new ModelObject[0]);
        }
    }

    public class Profile
    {
        public string ProfileString { get; set; } = "";
    }

    public class Material
    {
        public string MaterialString { get; set; } = "";
    }

    public class Position
    {
        public enum PlaneEnum { MIDDLE, LEFT, RIGHT }
        public enum DepthEnum { MIDDLE, FRONT, BEHIND }

        public PlaneEnum Plane { get; set; }
        public DepthEnum Depth { get; set; }
    }

    public abstract class Part : ModelObject
    {
        internal Box Box;
        internal readonly List<Box> Cuts = new List<Box>();
        private Assembly assembly;

        public Profile Profile { get; set; } = new Profile();
        public Material Material { get; set; } = new Material();
        public Position Position { get; set; } = new Position();
        public string Class { get; set; } = "";

        /// <summary>
        /// The part's box less every cut made on it.
        /// </summary>
        public Solid GetSolid()
        {
            return new Solid(Box, Cuts);
        }

        /// <summary>
        /// Gives a new Assembly that is never inserted, keeps ID 0 and does not hold the part,
        /// while Tekla Structures returns the assembly the part belongs to.
        /// </summary>
        public Assembly GetAssembly()
        {
            return assembly ?? (assembly = new Assembly());
        }
    }

    public class Beam : Part
    {
        private Point globalStart, globalEnd;
        private Vector heightAxis;

        public Point StartPoint { get; set; } = new Point();
        public Point EndPoint { get; set; } = new Point();

        /// <summary>
        /// Axis x runs start to end, the profile's first number lies along h, the current plane's Z
        /// axis made square to x, and its second along x cross h; Position shifts them off the line.
        /// </summary>
        public override bool Insert()
        {
            globalStart = Model.Plane.ToGlobal.Transform(StartPoint);
            globalEnd = Model.Plane.ToGlobal.Transform(EndPoint);
            Vector length = Vector.Between(globalStart, globalEnd);
            Vector x = new Vector(length);
            x.Normalize(1);
            heightAxis = Model.Plane.ToGlobal.Rotate(new Vector(0, 0, 1));
            double along = Vector.Dot(heightAxis, x);
            heightAxis.Translate(-along * x.X, -along * x.Y, -along * x.Z);
            heightAxis.Normalize(1);
            Vector widthAxis = Vector.Cross(x, heightAxis);

            // Only a profile written as two numbers joined by * gets a size here, and any other
            // string gives 0. Tekla Structures also takes profiles named in its catalog.
            string[] sizes = Profile.ProfileString.Split('*');
            double height = Size(sizes, 0), width = Size(sizes, 1);
            double heightStart = Position.Depth == Position.DepthEnum.MIDDLE ? -height / 2 : Position.Depth == Position.DepthEnum.FRONT ? 0 : -height;
            double widthStart = Position.Plane == Position.PlaneEnum.MIDDLE ? -width / 2 : Position.Plane == Position.PlaneEnum.RIGHT ? 0 : -width;

            Point corner = new Point(globalStart);
            corner.Translate(heightStart * heightAxis.X + widthStart * widthAxis.X, heightStart * heightAxis.Y + widthStart * widthAxis.Y, heightStart * heightAxis.Z + widthStart * widthAxis.Z);
            Vector heightEdge = new Vector(heightAxis), widthEdge = new Vector(widthAxis);
            heightEdge.Normalize(height);
            widthEdge.Normalize(width);
            Box = new Box(corner, new[] { length, heightEdge, widthEdge });
            return base.Insert();
        }

        /// <summary>
        /// Reads the start and end points again in the current plane.
        /// </summary>
        public override bool Select()
        {
            if (!base.Select())
                return false;
            StartPoint = Model.Plane.ToLocal.Transform(globalStart);
            EndPoint = Model.Plane.ToLocal.Transform(globalEnd);
            return true;
        }

        /// <summary>
        /// Origin at the start point, AxisX towards the end, AxisY along the profile's height.
        /// </summary>
        public CoordinateSystem GetCoordinateSystem()
        {
            Matrix toLocal = Model.Plane.ToLocal;
            return new CoordinateSystem(toLocal.Transform(globalStart), toLocal.Rotate(Vector.Between(globalStart, globalEnd)), toLocal.Rotate(heightAxis));
        }

        private static double Size(string[] sizes, int index)
        {
            double size;
            return index < sizes.Length && double.TryParse(sizes[index], NumberStyles.Float, CultureInfo.InvariantCulture, out size) ? size : 0;
        }
    }

    public class BooleanPart : ModelObject
    {
        private Box operative;

        public ModelObject Father { get; set; }

        /// <summary>
        /// Keeps the part's box, so the part may be deleted once the cut is inserted.
        /// </summary>
        public bool SetOperativePart(Part part)
        {
            operative = part.Box;
            return operative != null;
        }

        public override bool Insert()
        {
            Part father = Father as Part;
            if (father == null || operative == null)
                return false;
            father.Cuts.Add(operative);
            return base.Insert();
        }
    }

    public class Assembly : ModelObject
    {
        private readonly ArrayList secondaries = new ArrayList();

        public bool Add(ModelObject modelObject)
        {
            secondaries.Add(modelObject);
            return true;
        }

        /// <summary>
        /// Always true and changes nothing, whereas in Tekla Structures Modify saves the
        /// secondaries added to the assembly.
        /// </summary>
        public override bool Modify()
        {
            return true;
        }

        public ArrayList GetSecondaries()
        {
            return new ArrayList(secondaries);
        }
    }

    public class ComponentInput
    {
        internal readonly List<Point> Points = new List<Point>();

        public bool AddOneInputPosition(Point point)
        {
            Points.Add(new Point(point));
            return true;
        }
    }

    public class Component : ModelObject
    {
        private readonly Dictionary<string, object> attributes = new Dictionary<string, object>();
        private readonly List<ModelObject> children = new List<ModelObject>();
        private ComponentInput input;

        public string Name { get; set; }

        /// <summary>
        /// Ignores the file and always returns true, unlike Tekla Structures, which loads the
        /// component's attributes from the named file and reports whether that worked.
        /// </summary>
        public bool LoadAttributesFromFile(string fileName)
        {
            return true;
        }

        public bool SetComponentInput(ComponentInput componentInput)
        {
            input = componentInput;
            return true;
        }

        /// <summary>
        /// Values are kept only for GetAttribute and Insert never uses them, while Tekla Structures
        /// passes them to the component it models.
        /// </summary>
        public void SetAttribute(string name, int value)
        {
            attributes[name] = value;
        }

        public void SetAttribute(string name, double value)
        {
            attributes[name] = value;
        }

        public bool GetAttribute(string name, ref int value)
        {
            return Read(name, ref value);
        }

        public bool GetAttribute(string name, ref double value)
        {
            return Read(name, ref value);
        }

        /// <summary>
        /// Standing in for what the host's component would model, it gives the component one child
        /// beam from its first input point to its second.
        /// </summary>
        public override bool Insert()
        {
            if (string.IsNullOrEmpty(Name) || input == null || input.Points.Count < 2)
                return false;
            Beam child = new Beam { StartPoint = input.Points[0], EndPoint = input.Points[1] };
            child.Insert();
            children.Add(child);
            return base.Insert();
        }

        public override ModelObjectEnumerator GetChildren()
        {
            return new ModelObjectEnumerator(children);
        }

        private bool Read<T>(string name, ref T value)
        {
            object stored;
            if (!attributes.TryGetValue(name, out stored) || !(stored is T))
                return false;
            value = (T)stored;
            return true;
        }
    }

    /// <summary>
    /// A box from a corner along three edges square to each other.
    /// </summary>
    internal class Box
    {
        private readonly Point corner;
        private readonly Vector[] edges;

        internal Box(Point corner, Vector[] edges)
        {
            this.corner = corner;
            this.edges = edges;
        }

        internal IEnumerable<Point> Corners()
        {
            for (int i = 0; i < 8; i++)
            {
                Point point = new Point(corner);
                for (int edge = 0; edge < 3; edge++)
                    if ((i >> edge & 1) == 1)
                        point.Translate(edges[edge].X, edges[edge].Y, edges[edge].Z);
                yield return point;
            }
        }

        /// <summary>
        /// The part of the line from start to end that lies in the box, as its first and last
        /// parameter (0 at start, 1 at end), or null where the line misses it.
        /// </summary>
        internal double[] Span(Point start, Point end)
        {
            double first = double.NegativeInfinity, last = double.PositiveInfinity;
            Vector line = Vector.Between(start, end), offset = Vector.Between(corner, start);
            foreach (Vector edge in edges)
            {
                double squared = Vector.Dot(edge, edge);
                if (squared == 0)
                    return null;
                double at = Vector.Dot(offset, edge) / squared, rate = Vector.Dot(line, edge) / squared;
                if (rate == 0)
                {
                    if (at < 0 || at > 1)
                        return null;
                    continue;
                }
                first = Math.Max(first, Math.Min(-at / rate, (1 - at) / rate));
                last = Math.Min(last, Math.Max(-at / rate, (1 - at) / rate));
            }
            return first < last ? new[] { first, last } : null;
        }
    }

    public class Solid
    {
        private readonly Box box;
        private readonly List<Box> cuts;

        internal Solid(Box box, List<Box> cuts)
        {
            this.box = box;
            this.cuts = cuts;
        }

        public Point MinimumPoint
        {
            get { return Bound(Math.Min); }
        }

        public Point MaximumPoint
        {
            get { return Bound(Math.Max); }
        }

        /// <summary>
        /// The points where the segment enters or leaves material, in order from point1 to point2.
        /// </summary>
        public ArrayList Intersect(Point point1, Point point2)
        {
            Point start = Model.Plane.ToGlobal.Transform(point1), end = Model.Plane.ToGlobal.Transform(point2);
            List<double[]> material = new List<double[]>();
            double[] inBox = box.Span(start, end);
            if (inBox != null)
                material.Add(inBox);
            foreach (Box cut in cuts)
            {
                double[] removed = cut.Span(start, end);
                if (removed == null)
                    continue;
                // Each span is replaced by what is left of it, so the spans stay in order along the line.
                List<double[]> left = new List<double[]>();
                foreach (double[] span in material)
                {
                    if (removed[1] <= span[0] || removed[0] >= span[1])
                    {
                        left.Add(span);
                        continue;
                    }
                    if (removed[0] > span[0])
                        left.Add(new[] { span[0], removed[0] });
                    if (removed[1] < span[1])
                        left.Add(new[] { removed[1], span[1] });
                }
                material = left;
            }

            ArrayList points = new ArrayList();
            Vector line = Vector.Between(point1, point2);
            foreach (double t in material.SelectMany(span => span))
                if (t > 0 && t < 1)
                    points.Add(new Point(point1.X + t * line.X, point1.Y + t * line.Y, point1.Z + t * line.Z));
            return points;
        }

        private Point Bound(Func<double, double, double> pick)
        {
            Point bound = null;
            foreach (Point corner in box.Corners())
            {
                Point p = Model.Plane.ToLocal.Transform(corner);
                bound = bound == null ? p : new Point(pick(bound.X, p.X), pick(bound.Y, p.Y), pick(bound.Z, p.Z));
            }
            return bound;
        }
    }
}
