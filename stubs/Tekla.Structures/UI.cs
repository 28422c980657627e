// Stand-in for the host CAD program's user interface API (Tekla.Structures.Model.UI and
// Tekla.Structures.Model.Operations), which can't be had here: picks are typed on standard input,
// and prompts and drawn text are written to standard output.
using System;
using System.Globalization;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model.UI
{
    public class Picker
    {
        public enum PickObjectEnum { PICK_ONE_PART }

        /// <summary>
        /// Reads a line with the picked part's ID; anything else throws, as an interrupted pick does.
        /// </summary>
        public ModelObject PickObject(PickObjectEnum type)
        {
            Part part = new Model().SelectModelObject(new Identifier(int.Parse(Console.ReadLine(), CultureInfo.InvariantCulture))) as Part;
            if (part == null)
                throw new ArgumentException("No part has that ID.");
            return part;
        }

        /// <summary>
        /// Writes the prompt, then reads a line "x y z" in the current plane; anything else throws.
        /// </summary>
        public Point PickPoint(string prompt)
        {
            Console.WriteLine(prompt);
            string[] coordinates = Console.ReadLine().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (coordinates.Length != 3)
                throw new FormatException("A point is typed as x y z.");
            return new Point(double.Parse(coordinates[0], CultureInfo.InvariantCulture), double.Parse(coordinates[1], CultureInfo.InvariantCulture), double.Parse(coordinates[2], CultureInfo.InvariantCulture));
        }
    }

    public class Color
    {
        public Color(double red, double green, double blue) { }
    }

    public class GraphicsDrawer
    {
        public bool DrawText(Point location, string text, Color color)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} at {1} {2} {3}", text, location.X, location.Y, location.Z));
            return true;
        }
    }
}

namespace Tekla.Structures.Model.Operations
{
    public static class Operation
    {
        public static bool DisplayPrompt(string message)
        {
            Console.WriteLine(message);
            return true;
        }
    }
}
