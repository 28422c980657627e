/*
 * Drives the plug-in's dialog through its buttons and checks what it keeps in AppliedValues: Apply
 * stores every field under the attribute name its PluginData field declares and leaves the form
 * open, OK stores and then disposes the form, and Cancel disposes it with nothing stored.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tekla.Structures.Plugins;
using Xunit;

namespace CS_Hollow_Core_Lifting_Tool_Net_m020.Tests
{
    public class DialogTests
    {
        [Fact]
        public void ApplyStoresEveryFieldUnderItsNameAndOkCloses()
        {
            MainForm form = new MainForm();
            // Showing the form first lets PerformClick raise Click, which it does only for a
            // button that can be selected.
            form.Show();
            foreach (TextBox textBox in form.Controls.OfType<TextBox>())
                textBox.Text = "12.5";
            foreach (ComboBox comboBox in form.Controls.OfType<ComboBox>())
                comboBox.SelectedIndex = 1;

            Click(form, "Apply");

            var names = typeof(PluginData).GetFields().Select(f => f.GetCustomAttribute<StructuresFieldAttribute>().AttributeName);
            Assert.Equal(names.OrderBy(n => n), form.AppliedValues.Keys.OrderBy(n => n));
            Assert.Equal("12.5", form.AppliedValues["Length"]);
            // The second combo entry is stored as its index, "1".
            Assert.Equal("1", form.AppliedValues["CutType"]);
            Assert.False(form.IsDisposed);

            // The first text box is expected to hold the lifter component's name.
            form.Controls.OfType<TextBox>().First().Text = "Lifter";
            Click(form, "OK");
            Assert.Equal("Lifter", form.AppliedValues["LifterComponent"]);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void CancelClosesWithoutStoring()
        {
            MainForm form = new MainForm();
            form.Show();
            form.Controls.OfType<TextBox>().First().Text = "Lifter";

            Click(form, "Cancel");

            Assert.Empty(form.AppliedValues);
            Assert.True(form.IsDisposed);
        }

        private static void Click(Form form, string button)
        {
            form.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
        }
    }
}
