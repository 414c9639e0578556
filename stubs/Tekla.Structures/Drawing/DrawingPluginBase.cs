// Stand-in for Tekla Structures' API (Tekla.Structures.Plugins), written for this project:
// Tekla Structures is a CAD host that is not rebuilt here.
using System;
using System.Collections.Generic;
using Tekla.Structures.Drawing;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Plugins
{
    /// <summary>
    /// Base of a drawing plug-in: DefineInput asks the user for the input, Run draws from it.
    /// </summary>
    public abstract class DrawingPluginBase
    {
        #region InputDefinition

        /// <summary>
        /// One input of the plug-in: a picked object or point and the view it was picked in.
        /// </summary>
        public class InputDefinition
        {
            internal InputDefinition(ViewBase pickedView, DrawingObject pickedObject, Point pickedPoint)
            {
                PickedView = pickedView;
                PickedObject = pickedObject;
                PickedPoint = pickedPoint;
            }

            internal ViewBase PickedView { get; }

            internal DrawingObject PickedObject { get; }

            internal Point PickedPoint { get; }
        }

        #endregion InputDefinition
        #region Methods

        public abstract List<InputDefinition> DefineInput();

        public abstract bool Run(List<InputDefinition> input);

        /// <summary>
        /// True for the value Tekla gives a plug-in field that the dialog left unset.
        /// </summary>
        protected static bool IsDefaultValue(int value)
        {
            return value == int.MinValue;
        }

        protected static bool IsDefaultValue(double value)
        {
            return value == -2147483648.0;
        }

        protected static bool IsDefaultValue(string value)
        {
            return value == string.Empty;
        }

        #endregion Methods
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PluginAttribute : Attribute
    {
        public PluginAttribute(string name)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PluginUserInterfaceAttribute : Attribute
    {
        public PluginUserInterfaceAttribute(string description)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class StructuresFieldAttribute : Attribute
    {
        public StructuresFieldAttribute(string attributeName)
        {
        }
    }
}
