// Stand-in for Tekla Structures' API (Tekla.Structures.Drawing.Tools), written for this project:
// Tekla Structures is a CAD host that is not rebuilt here.
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Plugins;

namespace Tekla.Structures.Drawing.Tools
{
    /// <summary>
    /// Makes the inputs of a drawing plug-in out of picks and reads them back.
    /// </summary>
    public static class InputDefinitionFactory
    {
        public static DrawingPluginBase.InputDefinition CreateInputDefinition(ViewBase view, DrawingObject drawingObject)
        {
            return new DrawingPluginBase.InputDefinition(view, drawingObject, null);
        }

        public static DrawingPluginBase.InputDefinition CreateInputDefinition(ViewBase view, Point point)
        {
            return new DrawingPluginBase.InputDefinition(view, null, point);
        }

        public static DrawingObject GetDrawingObject(DrawingPluginBase.InputDefinition input)
        {
            return input.PickedObject;
        }

        /// <summary>
        /// A new point at the stored position, as Tekla reads it back from the saved input.
        /// </summary>
        public static Point GetPoint(DrawingPluginBase.InputDefinition input)
        {
            return new Point(input.PickedPoint);
        }
    }
}
