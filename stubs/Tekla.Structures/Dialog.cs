// Stand-in for the host CAD program's dialog API (Tekla.Structures.Dialog), which can't be had
// here: a Windows Forms form whose bound controls' values Apply stores by attribute name.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Tekla.Structures.Dialog
{
    public class PluginFormBase : Form
    {
        protected readonly StructuresExtender structuresExtender = new StructuresExtender();

        /// <summary>
        /// The values stored by Apply, by attribute name, where the host reads them.
        /// </summary>
        public Dictionary<string, string> AppliedValues { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Stores each bound control's value: a combo box its selected index, any other its text.
        /// </summary>
        public void Apply()
        {
            foreach (KeyValuePair<Control, string> binding in structuresExtender.Bindings)
            {
                ComboBox comboBox = binding.Key as ComboBox;
                AppliedValues[binding.Value] = comboBox != null ? comboBox.SelectedIndex.ToString() : binding.Key.Text;
            }
        }
    }

    public class StructuresExtender
    {
        internal readonly Dictionary<Control, string> Bindings = new Dictionary<Control, string>();

        public void SetAttributeName(Control control, string attributeName)
        {
            Bindings[control] = attributeName;
        }
    }
}
