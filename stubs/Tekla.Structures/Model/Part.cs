// Stand-in for Tekla Structures' API (Tekla.Structures.Model), a CAD host that is not rebuilt:
// written for this project.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    /// <summary>
    /// A part of the model with its name, profile, material and user properties.
    /// </summary>
    public abstract class Part : ModelObject
    {
        private readonly Dictionary<string, object> userProperties = new Dictionary<string, object>();

        public string Name { get; set; } = string.Empty;

        public Profile Profile { get; set; } = new Profile();

        public Material Material { get; set; } = new Material();

        #region Geometry

        /// <summary>
        /// The solid of the part in the current work plane.
        /// </summary>
        public Solid GetSolid()
        {
            return this.GetSolid(Solid.SolidCreationTypeEnum.NORMAL);
        }

        /// <summary>
        /// The solid of the part in the current work plane.
        /// </summary>
        public abstract Solid GetSolid(Solid.SolidCreationTypeEnum solidCreationType);

        /// <summary>
        /// The coordinate system of the part in the current work plane.
        /// </summary>
        public abstract CoordinateSystem GetCoordinateSystem();

        #endregion

        #region Properties

        public bool GetReportProperty(string name, ref string value)
        {
            return Read(this.GetReportValue(name), ref value);
        }

        public bool GetReportProperty(string name, ref double value)
        {
            return Read(this.GetReportValue(name), ref value);
        }

        public bool GetReportProperty(string name, ref int value)
        {
            return Read(this.GetReportValue(name), ref value);
        }

        public bool GetUserProperty(string name, ref string value)
        {
            return Read(this.GetUserValue(name), ref value);
        }

        public bool GetUserProperty(string name, ref double value)
        {
            return Read(this.GetUserValue(name), ref value);
        }

        public bool GetUserProperty(string name, ref int value)
        {
            return Read(this.GetUserValue(name), ref value);
        }

        public bool SetUserProperty(string name, string value)
        {
            this.userProperties[name] = value;
            return true;
        }

        public bool SetUserProperty(string name, double value)
        {
            this.userProperties[name] = value;
            return true;
        }

        public bool SetUserProperty(string name, int value)
        {
            this.userProperties[name] = value;
            return true;
        }

        /// <summary>
        /// The report property of the name: NAME, PROFILE, MATERIAL from the part, anything else from its user
        /// properties; null when there is none.
        /// </summary>
        internal virtual object GetReportValue(string name)
        {
            switch (name)
            {
                case "NAME":
                    return this.Name;
                case "PROFILE":
                    return this.Profile.ProfileString;
                case "MATERIAL":
                    return this.Material.MaterialString;
                default:
                    return this.GetUserValue(name);
            }
        }

        private object GetUserValue(string name)
        {
            this.userProperties.TryGetValue(name, out object value);
            return value;
        }

        /// <summary>
        /// Hands the found value out when it is of the asked type.
        /// </summary>
        private static bool Read<T>(object found, ref T value)
        {
            if (!(found is T))
            {
                return false;
            }
            value = (T)found;
            return true;
        }

        #endregion
    }

    /// <summary>
    /// A plate: a prism whose top face is the contour (global coordinates), extruded downwards by the thickness
    /// that the profile string names ("PL220" is 220 thick).
    /// </summary>
    public class ContourPlate : Part
    {
        private readonly List<Point> contour = new List<Point>();

        public void AddContourPoint(Point point)
        {
            this.contour.Add(new Point(point));
        }

        #region Geometry

        /// <summary>
        /// The prism in the current work plane: top, bottom and one face per contour edge, each one loop of
        /// vertices. The raw solid is the same shape.
        /// </summary>
        public override Solid GetSolid(Solid.SolidCreationTypeEnum solidCreationType)
        {
            Vector down = this.GetNormal() * -this.GetThickness();
            List<Point> bottom = this.contour.Select(point => point + down).ToList();
            List<List<Point>> faces = new List<List<Point>> { this.contour, Enumerable.Reverse(bottom).ToList() };
            for (int index = 0; index < this.contour.Count; index++)
            {
                int next = (index + 1) % this.contour.Count;
                faces.Add(new List<Point> { this.contour[index], bottom[index], bottom[next], this.contour[next] });
            }
            return new Solid(faces.Select(face => face.Select(Model.ToCurrentPlane).ToList()).ToList());
        }

        /// <summary>
        /// Origin at the first contour point, AxisX towards the second one, AxisY in the contour's plane towards
        /// the inside of the contour; in the current work plane.
        /// </summary>
        public override CoordinateSystem GetCoordinateSystem()
        {
            CoordinateSystem global = this.GetGlobalCoordinateSystem();
            Point origin = Model.ToCurrentPlane(global.Origin);
            return new CoordinateSystem(origin, new Vector(Model.ToCurrentPlane(global.Origin + global.AxisX) - origin),
                new Vector(Model.ToCurrentPlane(global.Origin + global.AxisY) - origin));
        }

        /// <summary>
        /// LENGTH and WIDTH: the contour's extent along the part's AxisX and AxisY; HEIGHT: the thickness.
        /// </summary>
        internal override object GetReportValue(string name)
        {
            CoordinateSystem global = this.GetGlobalCoordinateSystem();
            switch (name)
            {
                case "LENGTH":
                    return this.GetExtent(global.Origin, global.AxisX);
                case "WIDTH":
                    return this.GetExtent(global.Origin, global.AxisY);
                case "HEIGHT":
                    return this.GetThickness();
                default:
                    return base.GetReportValue(name);
            }
        }

        private CoordinateSystem GetGlobalCoordinateSystem()
        {
            Vector axisX = new Vector(this.contour[1] - this.contour[0]).GetNormal();
            return new CoordinateSystem(this.contour[0], axisX, this.GetNormal().Cross(axisX));
        }

        /// <summary>
        /// The unit normal about which the contour runs counter-clockwise (Newell's method).
        /// </summary>
        private Vector GetNormal()
        {
            Vector normal = new Vector(0, 0, 0);
            for (int index = 0; index < this.contour.Count; index++)
            {
                Point current = this.contour[index];
                Point next = this.contour[(index + 1) % this.contour.Count];
                normal.X += (current.Y - next.Y) * (current.Z + next.Z);
                normal.Y += (current.Z - next.Z) * (current.X + next.X);
                normal.Z += (current.X - next.X) * (current.Y + next.Y);
            }
            return normal.GetNormal();
        }

        private double GetThickness()
        {
            Match number = Regex.Match(this.Profile.ProfileString, @"\d+(\.\d+)?");
            return number.Success ? double.Parse(number.Value, CultureInfo.InvariantCulture) : 0;
        }

        private double GetExtent(Point origin, Vector axis)
        {
            List<double> distances = this.contour.Select(point => Vector.Dot(new Vector(point - origin), axis))
                .ToList();
            return distances.Max() - distances.Min();
        }

        #endregion
    }

    public class Profile
    {
        public string ProfileString { get; set; } = string.Empty;
    }

    public class Material
    {
        public string MaterialString { get; set; } = string.Empty;
    }

    /// <summary>
    /// A polygon of points.
    /// </summary>
    public class Polygon
    {
        public ArrayList Points { get; set; } = new ArrayList();
    }
}
