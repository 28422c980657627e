/*
 * Builds the dialog in code. Each AddField call puts a label and its control on a new 28-pixel row
 * and registers the control with structuresExtender under an attribute name. The rows counter they
 * share places every later row, then the buttons and the client height. The buttons must be added
 * after all fields, because they take the row counted so far.
 */
using System;
using System.Windows.Forms;
using Tekla.Structures.Dialog;

namespace CS_Hollow_Core_Lifting_Tool_Net_m020
{
    /// <summary>
    /// The plugin's dialog: one labelled field per PluginData attribute, bound by its StructuresField
    /// name. OK and Apply store the values, OK then closes, Cancel closes without storing.
    /// </summary>
    public class MainForm : PluginFormBase
    {
        /// <summary>
        /// Number of field rows laid out so far: AddField places its row at rows * 28 and then
        /// increments it, while AddButton only reads it.
        /// </summary>
        private int rows;

        public MainForm()
        {
            Text = "Hollow core lifting tool";
            AddField("Lifter component", "LifterComponent", new TextBox());
            AddField("Lifter properties file", "LifterProperties", new TextBox());
            AddField("Lifter rotation", "LifterRotation", new TextBox());
            AddField("Lifter angle", "LifterAngle", new TextBox());
            // Codes 0 to 5, as GetUpDirection documents.
            AddField("Lifter up direction", "LifterUpDirection", Choice("+Y", "-Y", "+Z", "-Z", "+X", "-X"));
            AddField("Lifter offset dx", "LifterOffsetDx", new TextBox());
            AddField("Lifter offset dy", "LifterOffsetDy", new TextBox());
            AddField("Lifter offset dz", "LifterOffsetDz", new TextBox());
            AddField("Location", "Location", Choice("Webs", "Cores"));
            AddField("Cut type", "CutType", Choice("Cut", "Cut to slab edge"));
            AddField("Length", "Length", new TextBox());
            AddField("Filling material", "FillingMaterial", new TextBox());

            // All three buttons share the row after the last field, 110 pixels apart by column.
            // ClientSize adds 40 to the field rows, so 12 fields give 40 + 12 * 28 = 376 pixels,
            // which leaves room for that button row at 346.
            AddButton("OK", 0, delegate { Apply(); Close(); });
            AddButton("Apply", 1, delegate { Apply(); });
            AddButton("Cancel", 2, delegate { Close(); });
            ClientSize = new System.Drawing.Size(340, 40 + rows * 28);
        }

        /// <summary>
        /// A list-only box preselected on its first item, so Apply always has an index to store.
        /// The items' order sets the stored code; for example, "Cores" stores 1.
        /// </summary>
        private static ComboBox Choice(params string[] items)
        {
            ComboBox comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            comboBox.Items.AddRange(items);
            comboBox.SelectedIndex = 0;
            return comboBox;
        }

        private void AddField(string label, string attributeName, Control control)
        {
            // The label sits 3 pixels below its control's top so its text lines up with the
            // 24-pixel-high box.
            Controls.Add(new Label { Text = label, Left = 10, Top = 13 + rows * 28, Width = 150 });
            control.SetBounds(170, 10 + rows * 28, 160, 24);
            Controls.Add(control);
            // Without this registration Apply skips the control. The name must match a
            // StructuresField name in PluginData for the value to be read back.
            structuresExtender.SetAttributeName(control, attributeName);
            rows++;
        }

        private void AddButton(string text, int column, EventHandler click)
        {
            Button button = new Button { Text = text, Left = 10 + column * 110, Top = 10 + rows * 28, Width = 100 };
            button.Click += click;
            Controls.Add(button);
        }
    }
}
