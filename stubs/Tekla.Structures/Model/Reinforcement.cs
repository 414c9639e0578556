// Stand-in for Tekla Structures' API (Tekla.Structures.Model), a CAD host that is not rebuilt:
// written for this project.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    /// <summary>
    /// Reinforcing bars: the stand-in keeps the bars that it was given.
    /// </summary>
    public abstract class Reinforcement : ModelObject
    {
        /// <summary>
        /// Stand-in only: the bars, in global coordinates.
        /// </summary>
        public List<RebarGeometry> Geometries { get; } = new List<RebarGeometry>();

        /// <summary>
        /// Copies of the bars (Model.RebarGeometry) in the current work plane. The stand-in keeps the bars as given,
        /// so withHooks changes nothing.
        /// </summary>
        public ArrayList GetRebarGeometries(bool withHooks)
        {
            ArrayList geometries = new ArrayList();
            foreach (RebarGeometry geometry in this.Geometries)
            {
                ArrayList points = new ArrayList(geometry.Shape.Points.Cast<Point>().Select(Model.ToCurrentPlane)
                    .ToList());
                geometries.Add(new RebarGeometry(new PolyLine(points), geometry.Diameter,
                    new ArrayList(geometry.BendingRadiuses)));
            }
            return geometries;
        }
    }

    public class SingleRebar : Reinforcement
    {
        public string Size { get; set; } = string.Empty;

        public RebarHookData StartHook { get; set; } = new RebarHookData();

        public RebarHookData EndHook { get; set; } = new RebarHookData();
    }

    public class RebarGroup : Reinforcement
    {
        public string Size { get; set; } = string.Empty;

        public RebarHookData StartHook { get; set; } = new RebarHookData();

        public RebarHookData EndHook { get; set; } = new RebarHookData();
    }

    public class RebarMesh : Reinforcement
    {
        public enum RebarMeshCrossBarLocationEnum
        {
            LOCATION_ABOVE,
            LOCATION_BELOW
        }

        public string LongitudinalSize { get; set; } = string.Empty;

        public string CrossSize { get; set; } = string.Empty;

        public RebarHookData StartHook { get; set; } = new RebarHookData();

        public RebarHookData EndHook { get; set; } = new RebarHookData();

        public double LeftOverhangCross { get; set; }

        public RebarMeshCrossBarLocationEnum CrossBarLocation { get; set; }

        /// <summary>
        /// Distances between the cross bars (boxed doubles).
        /// </summary>
        public ArrayList CrossDistances { get; set; } = new ArrayList();

        /// <summary>
        /// Distances between the longitudinal bars (boxed doubles).
        /// </summary>
        public ArrayList LongitudinalDistances { get; set; } = new ArrayList();
    }

    public class CircleRebarGroup : Reinforcement
    {
        public enum CircleRebarGroupStirrupTypeEnum
        {
            STIRRUP_TYPE_POLYGONAL,
            STIRRUP_TYPE_SPIRAL
        }

        public string Size { get; set; } = string.Empty;

        public RebarHookData StartHook { get; set; } = new RebarHookData();

        public RebarHookData EndHook { get; set; } = new RebarHookData();

        public CircleRebarGroupStirrupTypeEnum StirrupType { get; set; }

        /// <summary>
        /// Spacings between the stirrups (boxed doubles).
        /// </summary>
        public ArrayList Spacings { get; set; } = new ArrayList();

        /// <summary>
        /// Radii of the stirrups (boxed doubles).
        /// </summary>
        public ArrayList RadiusValues { get; set; } = new ArrayList();

        public double StartPointOffsetValue { get; set; }

        public double EndPointOffsetValue { get; set; }
    }

    /// <summary>
    /// The geometry of one bar: its shape, diameter and bending radiuses (boxed doubles).
    /// </summary>
    public class RebarGeometry
    {
        public RebarGeometry(PolyLine shape, double diameter, ArrayList bendingRadiuses)
        {
            this.Shape = shape;
            this.Diameter = diameter;
            this.BendingRadiuses = bendingRadiuses;
        }

        public PolyLine Shape { get; set; }

        public double Diameter { get; set; }

        public ArrayList BendingRadiuses { get; set; }
    }

    /// <summary>
    /// The hook at one end of a bar; no hook by default.
    /// </summary>
    public class RebarHookData
    {
        public enum RebarHookShapeEnum
        {
            NO_HOOK,
            HOOK_90_DEGREES,
            HOOK_135_DEGREES,
            HOOK_180_DEGREES,
            CUSTOM_HOOK
        }

        public RebarHookShapeEnum Shape { get; set; }

        public double Angle { get; set; }

        public double Radius { get; set; }
    }
}
