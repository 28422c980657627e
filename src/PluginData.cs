/*
 * Holds the plugin's input values as public fields, each tied by a StructuresField attribute to a
 * named attribute that Tekla Structures fills in for the plugin.
 */
namespace CS_Hollow_Core_Lifting_Tool_Net_m020
{
    using System.Windows.Forms;
    using Tekla.Structures.Plugins;
    using Tekla.Structures.Model;
    using Tekla.Structures.Model.UI;
    using Tekla.Structures.Geometry3d;

    public class PluginData
    {
        /// <summary>
        /// The binding uses the string key, not the field name, so the key must match the attribute
        /// name the plugin's input defines.
        /// </summary>
        [StructuresField("LifterComponent")]
        public string lifterComponent;

        [StructuresField("LifterRotation")]
        public int lifterRotation;

        [StructuresField("LifterAngle")]
        public double lifterAngle;

        [StructuresField("LifterUpDirection")]
        public int lifterUpDirection;

        [StructuresField("LifterOffsetDx")]
        public double lifterOffsetDx;

        [StructuresField("LifterOffsetDy")]
        public double lifterOffsetDy;

        [StructuresField("LifterOffsetDz")]
        public double lifterOffsetDz;

        [StructuresField("LifterProperties")]
        public string lifterProperties;

        [StructuresField("Location")]
        public int location;

        [StructuresField("CutType")]
        public int cutType;

        [StructuresField("Length")]
        public double length;

        /// <summary>
        /// No field has an initializer, so strings stay null and numbers zero until a value is
        /// bound.
        /// </summary>
        [StructuresField("FillingMaterial")]
        public string fillingMaterial;
    }
}
