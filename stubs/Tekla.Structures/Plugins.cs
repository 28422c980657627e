// Stand-in for the host CAD program's plug-in API (Tekla.Structures and Tekla.Structures.Plugins),
// which can't be had here: the attributes keep their arguments, and the host's unset values are
// int.MinValue for int and double fields and "" for strings.
using System;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures
{
    public class Identifier
    {
        public int ID { get; set; }

        public Identifier() { }

        public Identifier(int id)
        {
            ID = id;
        }
    }
}

namespace Tekla.Structures.Plugins
{
    public enum InputObjectDependency { DEPENDENT }

    public class PluginAttribute : Attribute
    {
        public string Name { get; private set; }

        public PluginAttribute(string name)
        {
            Name = name;
        }
    }

    public class PluginUserInterfaceAttribute : Attribute
    {
        /// <summary>
        /// The full name of the dialog class the host opens.
        /// </summary>
        public string Description { get; private set; }

        public PluginUserInterfaceAttribute(string description)
        {
            Description = description;
        }
    }

    public class InputObjectDependencyAttribute : Attribute
    {
        public InputObjectDependency Type { get; private set; }

        public InputObjectDependencyAttribute(InputObjectDependency type)
        {
            Type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class StructuresFieldAttribute : Attribute
    {
        /// <summary>
        /// The name the host stores the field's value under.
        /// </summary>
        public string AttributeName { get; private set; }

        public StructuresFieldAttribute(string attributeName)
        {
            AttributeName = attributeName;
        }
    }

    public abstract class PluginBase
    {
        public class InputDefinition
        {
            private readonly object input;

            public InputDefinition(Identifier identifier)
            {
                input = identifier;
            }

            public InputDefinition(Point point)
            {
                input = point;
            }

            public object GetInput()
            {
                return input;
            }
        }

        public abstract List<InputDefinition> DefineInput();

        public abstract bool Run(List<InputDefinition> Input);

        protected static bool IsDefaultValue(int value)
        {
            return value == int.MinValue;
        }

        protected static bool IsDefaultValue(double value)
        {
            return value == int.MinValue;
        }

        protected static bool IsDefaultValue(string value)
        {
            return value == "";
        }
    }
}
