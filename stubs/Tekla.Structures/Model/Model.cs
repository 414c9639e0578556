// Stand-in for Tekla Structures' API (Tekla.Structures.Model), a CAD host that is not rebuilt:
// written for this project.
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    /// <summary>
    /// The open model. Tekla Structures runs once: every instance reaches the same in-memory model.
    /// </summary>
    public class Model
    {
        #region Shared state

        /// <summary>
        /// The inserted objects by their identifier number.
        /// </summary>
        internal static readonly Dictionary<int, ModelObject> Objects = new Dictionary<int, ModelObject>();

        /// <summary>
        /// The last identifier number given out.
        /// </summary>
        internal static int LastIdentifier;

        /// <summary>
        /// The current work plane: every geometry that the model hands out is in its coordinates.
        /// </summary>
        internal static TransformationPlane CurrentPlane = new TransformationPlane();

        /// <summary>
        /// The global point in the coordinates of the current work plane.
        /// </summary>
        internal static Point ToCurrentPlane(Point globalPoint)
        {
            return CurrentPlane.TransformationMatrixToLocal.Transform(globalPoint);
        }

        #endregion

        /// <summary>
        /// The inserted object of the identifier, or null.
        /// </summary>
        public ModelObject SelectModelObject(Identifier identifier)
        {
            Objects.TryGetValue(identifier.ID, out ModelObject modelObject);
            return modelObject;
        }

        public WorkPlaneHandler GetWorkPlaneHandler()
        {
            return new WorkPlaneHandler();
        }
    }

    /// <summary>
    /// An object of the model.
    /// </summary>
    public abstract class ModelObject
    {
        public Identifier Identifier { get; set; } = new Identifier();

        /// <summary>
        /// Gives the object a new identifier and puts it in the model.
        /// </summary>
        public virtual bool Insert()
        {
            this.Identifier = new Identifier(++Model.LastIdentifier);
            Model.Objects[this.Identifier.ID] = this;
            return true;
        }

        /// <summary>
        /// Takes the object out of the model.
        /// </summary>
        public bool Delete()
        {
            return Model.Objects.Remove(this.Identifier.ID);
        }
    }

    /// <summary>
    /// Keeps the current work plane of the model.
    /// </summary>
    public class WorkPlaneHandler
    {
        public TransformationPlane GetCurrentTransformationPlane()
        {
            return Model.CurrentPlane;
        }

        public bool SetCurrentTransformationPlane(TransformationPlane plane)
        {
            Model.CurrentPlane = plane;
            return true;
        }
    }

    /// <summary>
    /// A work plane: a coordinate system given in global coordinates.
    /// </summary>
    public class TransformationPlane
    {
        /// <summary>
        /// The global plane.
        /// </summary>
        public TransformationPlane() : this(new CoordinateSystem())
        {
        }

        /// <summary>
        /// The plane of the coordinate system, which is given in global coordinates.
        /// </summary>
        public TransformationPlane(CoordinateSystem coordinateSystem)
        {
            this.TransformationMatrixToGlobal = MatrixFactory.FromCoordinateSystem(coordinateSystem);
            this.TransformationMatrixToLocal = MatrixFactory.ToCoordinateSystem(coordinateSystem);
        }

        /// <summary>
        /// From the plane's coordinates to global ones.
        /// </summary>
        public Matrix TransformationMatrixToGlobal { get; }

        /// <summary>
        /// From global coordinates to the plane's ones.
        /// </summary>
        public Matrix TransformationMatrixToLocal { get; }
    }
}
