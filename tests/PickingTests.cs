/*
 * Feeds typed picks to DefineInput through standard input, a line with the part ID and then a line
 * "x y z", and checks the inputs it returns. When both lines are read it returns the slab's
 * identifier and the point. When the point line is empty PickPoint throws a FormatException for
 * lack of coordinates, and the test expects no inputs at all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tekla.Structures;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Plugins;
using Xunit;

namespace CS_Hollow_Core_Lifting_Tool_Net_m020.Tests
{
    public class PickingTests
    {
        private readonly Beam slab = Program.ModelSlab(5);

        [Fact]
        public void DefineInputTakesTheTypedPartAndPointWithThePromptFromItsFile()
        {
            // Prompts go to standard output, so it is captured here and restored in finally
            // whatever the pick does.
            TextWriter console = Console.Out;
            StringWriter written = new StringWriter();
            Console.SetOut(written);
            List<PluginBase.InputDefinition> inputs;
            try
            {
                inputs = Pick(slab.Identifier.ID + "\n1000 -337.5 0\n");
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal(2, inputs.Count);
            Assert.Equal(slab.Identifier.ID, ((Identifier)inputs[0].GetInput()).ID);
            Assert.Equal(new Point(1000, -337.5, 0), inputs[1].GetInput());
            Assert.Contains("Pick the lifting point on the slab", written.ToString());
        }

        [Fact]
        public void AnInterruptedPointPickGivesNoInput()
        {
            Assert.Empty(Pick(slab.Identifier.ID + "\n\n"));
        }

        private static List<PluginBase.InputDefinition> Pick(string typed)
        {
            Console.SetIn(new StringReader(typed));
            return new HollowCoreLiftingTool(new PluginData()).DefineInput();
        }
    }
}
