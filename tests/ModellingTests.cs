/*
 * Calls the tool's modelling steps through reflection and measures what they leave in the model:
 * web and core positions in the slab's section, where a cut goes for a pick, how the lifter
 * component is placed and signed, what the closing weld cuts and fills, and which defaults replace
 * unset fields. xUnit builds a new instance for each test, so data and tool start afresh. Section
 * and Cut model a new slab and make its plane the work plane, and Dispose sets a default plane
 * after every test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using cs_net_lib;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Xunit;
using Assembly = Tekla.Structures.Model.Assembly;

namespace CS_Hollow_Core_Lifting_Tool_Net_m020.Tests
{
    /// <summary>
    /// The steps behind the licence check, called in Run's order on a slab modelled by the example
    /// host: 6000 long, local Y through its 200 depth, local Z across its 1200 width, five cores 150
    /// wide with webs 75 wide between them.
    /// </summary>
    public class ModellingTests : IDisposable
    {
        private readonly Model model = new Model();
        private readonly PluginData data = new PluginData { lifterComponent = "Lifter", lifterProperties = "standard", fillingMaterial = "" };
        private readonly HollowCoreLiftingTool tool;
        private Beam slab;
        private List<LineSegment> cores = new List<LineSegment>();

        public ModellingTests()
        {
            tool = new HollowCoreLiftingTool(data);
        }

        public void Dispose()
        {
            model.GetWorkPlaneHandler().SetCurrentTransformationPlane(new TransformationPlane());
        }

        [Fact]
        public void SectionGivesWebCentresCoresAndCoreCentres()
        {
            IList<Point> webs = Section(5);

            // Cores sit 225 apart, so the outer webs are at ±562.5, midway between the ±600 faces
            // and the outer core sides at ±525, and the inner webs lie midway between neighbouring
            // cores, e.g. -337.5 between -375 and -300.
            Assert.Equal(new[] { -562.5, -337.5, -112.5, 112.5, 337.5, 562.5 }, webs.Select(p => Math.Round(p.Z, 6)));
            // Each core is a segment between its two sides, listed from -Z upward.
            Assert.Equal(new[] { -525.0, -375, -300, -150, -75, 75, 150, 300, 375, 525 }, cores.SelectMany(c => new[] { c.Point1.Z, c.Point2.Z }).Select(z => Math.Round(z, 6)));
            // Midpoints of neighbouring web centres are the core centres, e.g. (-562.5 + -337.5) /
            // 2 = -450.
            Assert.Equal(new[] { -450.0, -225, 0, 225, 450 }, ((IList<Point>)Call("GetMiddlePoints", webs)).Select(p => Math.Round(p.Z, 6)));
        }

        [Fact]
        public void SectionWithoutCoresGivesNoPoints()
        {
            Assert.Empty(Section(0));
            Assert.Empty(cores);
        }

        /// <summary>
        /// Location 0 chooses among web centres and 1 among core centres. The cut spans from start
        /// down to start minus width: the middle core gives 75 down to -75, its own sides, and the
        /// end core with cutType 1 gives 600 down to 375, from its side out to the slab's edge.
        /// </summary>
        [Theory]
        [InlineData(0, 0, -560, -562.5, 375, -375)] // outer web, with the core beside it
        [InlineData(0, 0, -110, -112.5, 375, 75)] // inner web, with the core on each side
        [InlineData(0, 1, -340, -337.5, 450, -150)] // web next to the outer one, carried to the edge
        [InlineData(1, 0, 10, 0, 150, 75)] // middle core
        [InlineData(1, 1, 440, 450, 225, 600)] // end core, carried to the edge
        public void CutIsPlacedAtTheNearestWebOrCore(int location, int cutType, double pickZ, double z, double width, double start)
        {
            data.location = location;
            data.cutType = cutType;

            double[] cut = Cut(pickZ);

            Assert.Equal(new[] { z, width, start }, cut.Select(v => Math.Round(v, 6)));
        }

        [Theory]
        [InlineData(5000, -337.5, -1, 1)]
        [InlineData(1000, 337.5, 1, -1)]
        public void LifterIsPlacedAtThePointMirroredByQuadrant(double x, double z, int xSign, int zSign)
        {
            Section(5);
            data.lifterRotation = 2;
            data.lifterAngle = 15;
            data.lifterOffsetDx = 10;
            data.lifterOffsetDy = 20;
            data.lifterOffsetDz = 30;
            // Its onPlane and atDepth values are set on the returned lifter itself and must come
            // out signed in the component's attributes.
            LiftingDevice lifter = (LiftingDevice)Call("GetProperLifter");
            lifter.onPlaneValue = 4;
            lifter.atDepthValue = 6;

            // In the first row X 5000 lies beyond half the 6000 length, so dx and onPlane flip
            // (xSign -1). Z -337.5 lies below the centre, so dy, atDepth, the angle and the
            // child's direction stay positive: start (4990, 130, -317.5), end Z 682.5. In both
            // rows dz adds 30 to Y.
            Assert.True((bool)Call("SetupLifterPosition", new Point(x, 100, z), lifter, 6000.0, slab.GetAssembly()));

            Component component = Objects(model).OfType<Component>().Last();
            ModelObjectEnumerator children = component.GetChildren();
            Assert.True(children.MoveNext());
            Beam child = (Beam)children.Current;
            Assert.Equal(new Point(x + 10 * xSign, 130, z + 20 * zSign), child.StartPoint);
            Assert.Equal(new Point(x + 10 * xSign, 130, z + 20 * zSign + 1000 * zSign), child.EndPoint);
            Assert.Equal(15.0 * zSign, Attribute(component, "rotateAngle"));
            Assert.Equal(4.0 * xSign, Attribute(component, "onPlaneOffset"));
            Assert.Equal(6.0 * zSign, Attribute(component, "atDepthOffset"));
            int rotation = 0;
            Assert.True(component.GetAttribute("rotation", ref rotation));
            Assert.Equal(2, rotation);
            // The lifter's assembly must be attached as a secondary of the slab's assembly.
            Assert.Contains(child.GetAssembly(), slab.GetAssembly().GetSecondaries().ToArray());
        }

        [Fact]
        public void NoComponentNameGivesNoLifter()
        {
            data.lifterComponent = "";

            Assert.Null(Call("GetProperLifter"));
        }

        [Theory]
        [InlineData("", "C50/60")]
        [InlineData("C30/37", "C30/37")]
        public void ClosingWeldCutsThroughTheSlabAndFillsTheCut(string fillingMaterial, string material)
        {
            data.fillingMaterial = fillingMaterial;
            double[] cut = Cut(-110);
            Assembly assembly = slab.GetAssembly();

            // The cut at web -112.5 is 375 wide down from 75 and 100 long around X 1000.
            Call("CreateClosingWeld", new Point(1000, 100, cut[0]), 100.0, cut[1], slab, cut[2], assembly);

            Solid solid = slab.GetSolid();
            // Lines just under the top face meet the slab only outside -300 to 75 across and 950
            // to 1050 along. A vertical line at the web centre meets no solid, so the cut goes
            // through the full depth.
            Assert.Equal(new[] { -600.0, -300, 75, 600 }, Hits(solid.Intersect(new Point(1000, 90, -1000), new Point(1000, 90, 1000)), p => p.Z));
            Assert.Equal(new[] { 0.0, 950, 1050, 6000 }, Hits(solid.Intersect(new Point(-1000, 90, -112.5), new Point(7000, 90, -112.5)), p => p.X));
            Assert.Empty(solid.Intersect(new Point(1000, -1000, -112.5), new Point(1000, 1000, -112.5)));
            Beam filler = assembly.GetSecondaries().OfType<Beam>().Single();
            Assert.Equal(material, filler.Material.MaterialString);
            // The filler fills exactly that gap through the 200 depth, and with no filling
            // material set it gets C50/60.
            Assert.Equal(new[] { 950.0, 1050, -100, 100, -300, 75 }, Hits(new ArrayList { filler.GetSolid().MinimumPoint, filler.GetSolid().MaximumPoint }, p => p.X, p => p.Y, p => p.Z));
        }

        [Fact]
        public void DefaultValuesFillUnsetAttributesAndKeepSetOnes()
        {
            // int.MinValue marks a field as unset, while dz 30 and cutType 1 are set values that
            // must survive.
            data.lifterAngle = data.lifterOffsetDx = data.lifterOffsetDy = data.length = int.MinValue;
            data.location = int.MinValue;
            data.lifterOffsetDz = 30;
            data.cutType = 1;

            Call("DefaultValues");

            Assert.Equal(new[] { 0.0, 0, 0, 30, 100 }, new[] { data.lifterAngle, data.lifterOffsetDx, data.lifterOffsetDy, data.lifterOffsetDz, data.length });
            Assert.Equal(0, data.location);
            Assert.Equal(1, data.cutType);
        }

        /// <summary>
        /// Models the slab, sets its plane as the work plane and finds its web centres and cores.
        /// </summary>
        private IList<Point> Section(int coreCount)
        {
            slab = Program.ModelSlab(coreCount);
            model.GetWorkPlaneHandler().SetCurrentTransformationPlane(new TransformationPlane(slab.GetCoordinateSystem()));
            return (IList<Point>)Call("GetWebCentres", slab, cores);
        }

        /// <summary>
        /// The candidate Z nearest a pick on the top face at X 1000, and the cut's width and start.
        /// </summary>
        private double[] Cut(double pickZ)
        {
            IList<Point> webs = Section(5);
            // MethodBase.Invoke copies ref and out results back into args, so GetZValue's fourth
            // and sixth arguments return the cut's width and start.
            object[] args = { new Point(1000, 100, pickZ), data.location == 0 ? webs : Call("GetMiddlePoints", webs), cores, 0.0, slab, 0.0 };
            double z = (double)Call("GetZValue", args);
            return new[] { z, (double)args[3], (double)args[5] };
        }

        private object Call(string step, params object[] args)
        {
            return typeof(HollowCoreLiftingTool).GetMethod(step, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(tool, args);
        }

        internal static IEnumerable<ModelObject> Objects(Model model)
        {
            for (ModelObjectEnumerator objects = model.GetModelObjectSelector().GetAllObjects(); objects.MoveNext();)
                yield return objects.Current;
        }

        private static double Attribute(Component component, string name)
        {
            double value = 0;
            Assert.True(component.GetAttribute(name, ref value));
            return value;
        }

        /// <summary>
        /// Values are grouped by coordinate first (all X, then all Y, then all Z), each rounded to
        /// six places.
        /// </summary>
        private static IEnumerable<double> Hits(ArrayList points, params Func<Point, double>[] coordinates)
        {
            return coordinates.SelectMany(c => points.Cast<Point>().Select(p => Math.Round(c(p), 6)));
        }
    }
}
