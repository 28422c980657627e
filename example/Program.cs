// The host's part, standing in for the CAD program that loads the plug-in: it models a hollow-core
// slab, opens the plug-in's dialog, fills PluginData from the applied values, takes the picks typed
// on standard input, runs the plug-in and lists the model's objects.
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using CS_Hollow_Core_Lifting_Tool_Net_m020;
using Tekla.Structures.Dialog;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Plugins;

public static class Program
{
    [STAThread]
    public static void Main()
    {
        Beam slab = ModelSlab(5);
        Console.WriteLine("Slab ID: " + slab.Identifier.ID);

        Type tool = typeof(HollowCoreLiftingTool);
        string dialog = tool.GetCustomAttribute<PluginUserInterfaceAttribute>().Description;
        PluginFormBase form = (PluginFormBase)Activator.CreateInstance(tool.Assembly.GetType(dialog));
        Application.Run(form);

        HollowCoreLiftingTool plugin = new HollowCoreLiftingTool(ReadData(form));
        Console.WriteLine("Type the slab's ID, then the lifting point as x y z.");
        plugin.Run(plugin.DefineInput());

        for (ModelObjectEnumerator objects = new Model().GetModelObjectSelector().GetAllObjects(); objects.MoveNext();)
        {
            ModelObject modelObject = objects.Current;
            Beam beam = modelObject as Beam;
            Console.WriteLine(modelObject.GetType().Name + " " + modelObject.Identifier.ID + (beam == null ? "" : string.Format(CultureInfo.InvariantCulture,
                " from {0:0.##} {1:0.##} {2:0.##} to {3:0.##} {4:0.##} {5:0.##}, profile {6}, material {7}", beam.StartPoint.X, beam.StartPoint.Y, beam.StartPoint.Z,
                beam.EndPoint.X, beam.EndPoint.Y, beam.EndPoint.Z, beam.Profile.ProfileString, beam.Material.MaterialString)));
        }
    }

    /// <summary>
    /// A slab 6000 long along global X, 200 deep and 1200 wide, with the given number of cores, 150
    /// wide and 120 high, cut through its length with equal webs between them.
    /// </summary>
    public static Beam ModelSlab(int cores)
    {
        Beam slab = new Beam { StartPoint = new Point(0, 0, 0), EndPoint = new Point(6000, 0, 0) };
        slab.Profile.ProfileString = "200*1200";
        slab.Material.MaterialString = "C50/60";
        slab.Insert();
        double web = (1200 - 150 * cores) / (cores + 1.0);
        for (int i = 0; i < cores; i++)
        {
            double y = -600 + web + 75 + i * (web + 150);
            Beam core = new Beam { StartPoint = new Point(-10, y, 0), EndPoint = new Point(6010, y, 0) };
            core.Profile.ProfileString = "120*150";
            core.Insert();
            BooleanPart cut = new BooleanPart { Father = slab };
            cut.SetOperativePart(core);
            cut.Insert();
            core.Delete();
        }
        return slab;
    }

    /// <summary>
    /// Fills the fields by their StructuresField names; a value missing or not parsing leaves the
    /// host's unset value.
    /// </summary>
    private static PluginData ReadData(PluginFormBase form)
    {
        PluginData data = new PluginData();
        foreach (FieldInfo field in typeof(PluginData).GetFields())
        {
            string text;
            form.AppliedValues.TryGetValue(field.GetCustomAttribute<StructuresFieldAttribute>().AttributeName, out text);
            int whole;
            double number;
            if (field.FieldType == typeof(string))
                field.SetValue(data, text ?? "");
            else if (field.FieldType == typeof(int))
                field.SetValue(data, int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole) ? whole : int.MinValue);
            else
                field.SetValue(data, double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : int.MinValue);
        }
        return data;
    }
}
