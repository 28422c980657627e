/*
 * Runs the whole tool on a slab and a pick while the licence check refuses permission. It expects
 * Run still to return true, the model to hold as many objects as before and the very same work
 * plane object to be current again.
 */
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Plugins;
using Xunit;

// The host's model and work plane are shared by every test, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CS_Hollow_Core_Lifting_Tool_Net_m020.Tests
{
    public class RunTests
    {
        [Fact]
        public void RunWithoutLicenceModelsNothingAndPutsTheWorkPlaneBack()
        {
            Beam slab = Program.ModelSlab(5);
            Model model = new Model();
            // The plane is kept as an object so Assert.Same can tell that this one was put back,
            // not merely an equal one.
            TransformationPlane plane = model.GetWorkPlaneHandler().GetCurrentTransformationPlane();
            int before = ModellingTests.Objects(model).Count();
            PluginData data = new PluginData { lifterComponent = "Lifter", length = 100 };
            var input = new List<PluginBase.InputDefinition> { new PluginBase.InputDefinition(slab.Identifier), new PluginBase.InputDefinition(new Point(1000, -337.5, 0)) };

            Assert.True(new HollowCoreLiftingTool(data).Run(input));

            Assert.Equal(before, ModellingTests.Objects(model).Count());
            Assert.Same(plane, model.GetWorkPlaneHandler().GetCurrentTransformationPlane());
        }
    }
}
