// Stand-in for Tekla Structures' API (Tekla.Structures.Drawing), written for this project:
// Tekla Structures is a CAD host that is not rebuilt here.
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Drawing
{
    /// <summary>
    /// An object of a drawing view: Insert puts it into its view, Delete takes it out again.
    /// </summary>
    public abstract class DrawingObject
    {
        internal DrawingObject(View parentView)
        {
            ParentView = parentView;
        }

        internal View ParentView { get; }

        public virtual bool Insert()
        {
            ParentView.InsertedObjects.Add(this);
            return true;
        }

        public virtual bool Delete()
        {
            return ParentView.InsertedObjects.Remove(this);
        }
    }

    public class ViewBase : DrawingObject
    {
        public ViewBase()
            : base(null)
        {
        }

        /// <summary>
        /// True when the other view is this same view; false for null.
        /// </summary>
        public bool IsEqual(ViewBase other)
        {
            return ReferenceEquals(this, other);
        }
    }

    /// <summary>
    /// A view of a drawing: shows the model from its display coordinate system at its scale and keeps what is inserted into it.
    /// </summary>
    public class View : ViewBase
    {
        internal readonly List<DrawingObject> InsertedObjects = new List<DrawingObject>();

        public View(Drawing drawing, CoordinateSystem displayCoordinateSystem, double scale)
        {
            DisplayCoordinateSystem = displayCoordinateSystem;
            Attributes = new ViewAttributes { Scale = scale };
            drawing.Views.Add(this);
        }

        public CoordinateSystem DisplayCoordinateSystem { get; }

        public ViewAttributes Attributes { get; }

        /// <summary>
        /// Stand-in only: the objects inserted into the view and not deleted, in order.
        /// </summary>
        public List<DrawingObject> GetAllObjects()
        {
            return new List<DrawingObject>(InsertedObjects);
        }
    }

    public class ViewAttributes
    {
        public double Scale { get; set; }
    }

    /// <summary>
    /// A model part as shown in a view.
    /// </summary>
    public class Part : DrawingObject
    {
        public Part(View view, Identifier modelIdentifier)
            : base(view)
        {
            ModelIdentifier = modelIdentifier;
        }

        public Identifier ModelIdentifier { get; }

        public ViewBase GetView()
        {
            return ParentView;
        }
    }
}
