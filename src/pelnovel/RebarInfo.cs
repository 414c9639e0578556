/*
 * Measures a Tekla Structures reinforcement bar as an ordered list of segments, each holding a
 * length and the points it spans, plus a bend angle and a rotation angle per segment. The
 * constructor wraps the Tekla geometries with and without hooks in the nested RebarGeometry, then
 * runs a fixed pipeline: axis handling for circle groups, angle and length extraction in nested
 * local frames, arc corrections, hook merging, diameter adjustment and rounding, circle or spiral
 * lengths, and a longest-segment scan. GetLengths gives the segment list and both angle lists one
 * entry per segment, and the hook steps remove entries from all three together.
 */
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using Line = Tekla.Structures.Geometry3d.Line;
using LineSegment = Tekla.Structures.Geometry3d.LineSegment;
using Point = Tekla.Structures.Geometry3d.Point;
using Vector = Tekla.Structures.Geometry3d.Vector;


namespace pelnovel
{
    public partial class RebarInfo : List<RebarInfo.Segment>
    {
        /// <summary>
        /// Chooses how lengths are finished. The constructor, UpdatePointsOnHooksDrop and
        /// UpdateCircleLengths test for RealTeklaLength, which adds the bar diameter to the segment
        /// lengths and swaps the circle placeholder segment for the real one.
        /// </summary>
        public enum SummaryType
        {
            RealTeklaLength = 0
        }

        /// <summary>
        /// Decimal places used by GetLengths and CorrectLengthsWithArcs when a segment index has no
        /// matching bending radius. The constructor later rounds every segment to one decimal
        /// anyway.
        /// </summary>
        private const int DECIMALS = 2;

        /// <summary>
        /// Set once by the constructor and read by UpdatePointsOnHooksDrop and UpdateCircleLengths,
        /// so it must be assigned before those run.
        /// </summary>
        private SummaryType summaryType = SummaryType.RealTeklaLength;

        /// <summary>
        /// Bend angle in degrees about the local Y axis for each segment, from GetAngles3D in the
        /// frame left by the previous segment. GetLengths fills it, the hook updaters fold and
        /// remove entries, and UpdateCircleLengths appends one.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<double> bendingYAngles;

        /// <summary>
        /// Wrapped geometry of the bar. UpdatePointsOnHooksDrop may replace it with one built from
        /// the hookless Tekla geometry, and every later step reads whichever instance is current.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RebarGeometry geometry;

        /// <summary>
        /// Recomputed by FindLongestSegment at the end of the constructor and mirrored by Reverse.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int indexOfLongestSegment2D;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int indexOfLongestSegment3D;

        /// <summary>
        /// Copied from the geometry wrapper. UpdateCircleLengths sets it to 0 for circle groups.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double mandrelSize;

        /// <summary>
        /// Raw size text from RebarGeometry.RebarSize. The constructor parses its number for the
        /// diameter corrections.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string nominalDiameter;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Reinforcement parent;

        /// <summary>
        /// Rotation angle in degrees about the local X axis for each segment. It is kept in step
        /// with bendingYAngles by every method that adds or removes entries.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<double> rotationXAngles;

        /// <summary>
        /// Asks Tekla for the geometries with hooks (true) and without hooks (false) and takes the
        /// same index from both. An index out of range throws from the list indexer. An item that
        /// is not a RebarGeometry becomes null through the as cast, and the RebarGeometry wrapper
        /// then throws ArgumentNullException.
        /// </summary>
        public RebarInfo(Reinforcement reinforcement, int geometryIndex,
            SummaryType lengthsType = SummaryType.RealTeklaLength)
            : this(reinforcement,
                reinforcement.GetRebarGeometries(true)[geometryIndex] as Tekla.Structures.Model.RebarGeometry,
                reinforcement.GetRebarGeometries(false)[geometryIndex] as Tekla.Structures.Model.RebarGeometry, lengthsType)
        {
        }

        /// <summary>
        /// The step order matters. GetLengths must fill the angle lists before
        /// CorrectLengthsWithArcs reads them. UpdatePoints merges hook segments only after the arc
        /// corrections. The diameter adjustment and rounding come before UpdateCircleLengths
        /// replaces circle segments. FindLongestSegment runs last so its indexes match the final
        /// list.
        /// </summary>
        public RebarInfo(Reinforcement reinforcement,
            Tekla.Structures.Model.RebarGeometry geometryWithHooks, Tekla.Structures.Model.RebarGeometry geometryWithoutHooks,
            SummaryType lengthsType = SummaryType.RealTeklaLength)
        {
            this.summaryType = lengthsType;
            this.parent = reinforcement;
            // The wrapper is built first because the nominal diameter and the mandrel size below
            // are read from it.
            this.geometry = new RebarGeometry(parent, geometryWithHooks, geometryWithoutHooks);
            this.nominalDiameter = this.geometry.RebarSize;
            this.mandrelSize = this.geometry.MandrelSize;
            this.rotationXAngles = new List<double>();
            this.bendingYAngles = new List<double>();
            this.IndexOfLongestSegment2D = 0;
            this.IndexOfLongestSegment3D = 0;

            // A separate list of the hooked shape points. It is passed by ref so
            // UpdatePointsOnHooksDrop can replace it with a two-point axis shape before GetLengths
            // reads it.
            List<Point> originalPoints = this.geometry.Shape.Points.Cast<Point>().ToList();
            List<Point> freshPoints = null;
            Tekla.Structures.Model.RebarGeometry newGeometry = null;
            LineSegment newShapeBasedOnHooks = null;
            bool reversed = false;
            double yAngle = 0;

            double nomDia = 0;
            try
            {
                // Parsed with the invariant culture, so a size such as "12.5" reads as 12.5
                // whatever the machine's culture.
                nomDia = double.Parse(this.nominalDiameter, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                try
                {
                    // When NominalDiameter is like "8 B500A"... world of missing patterns...
                    e.ToString();
                    // RebarGeometry.FirstNumber pulls out the leading number, which is parsed with
                    // the same invariant rules.
                    string digitsOnly = RebarGeometry.FirstNumber(this.nominalDiameter);
                    nomDia = double.Parse(digitsOnly, NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                catch (Exception ee)
                {
                    // The second parse error is wrapped, so callers see one FormatException that
                    // names the unreadable size text.
                    throw new FormatException("Unknown rebar size: " + this.nominalDiameter, ee);
                }
            }

            // Only a CircleRebarGroup with bending radii can change anything here. For every other
            // bar the out values stay null, false and 0, and UpdateCircleLengths returns at once.
            this.UpdatePointsOnHooksDrop(geometryWithoutHooks, ref originalPoints,
                out freshPoints, out newGeometry, out newShapeBasedOnHooks, out reversed, out yAngle);
            // Builds the segments and the angle lists from the (possibly replaced) points.
            // CorrectLengthsWithArcs then needs those angle lists.
            this.GetLengths(originalPoints);
            this.CorrectLengthsWithArcs(geometry, nomDia);
            // Merges hook segments. Indexes shift here, so later steps see fewer segments when
            // hooks were folded.
            this.UpdatePoints(originalPoints);
            // Inner segments gain the full bar diameter and the two end segments only half. For
            // example, with diameter 12 and lengths 100, 200, 100 each becomes 112, 212, 112, and
            // the ends drop back to 106 and 106.
            if (this.summaryType == SummaryType.RealTeklaLength)
            {
                this.ForEach(segment => segment.Length += nomDia);
                // With a single segment, First and Last are the same object, so its net change
                // over these three lines is zero.
                this.First().Length -= nomDia / 2d;
                this.Last().Length -= nomDia / 2d;
            }

            // Rounds every length to one decimal. For example, 106.04 becomes 106.0.
            this.ForEach(segment => segment.Round(1));

            // Runs after rounding, so the circle or spiral length it writes is not rounded.
            this.UpdateCircleLengths(freshPoints, newGeometry, newShapeBasedOnHooks, reversed, yAngle);
            this.FindLongestSegment();
        }

        public List<double> BendingYAngles
        {
            get { return this.bendingYAngles; }
            private set { this.bendingYAngles = value; }
        }

        public RebarGeometry Geometry
        {
            get { return this.geometry; }
            private set { this.geometry = value; }
        }

        /// <summary>
        /// Index oof the longest segment looked only at 2D projection.
        /// </summary>
        public int IndexOfLongestSegment2D
        {
            get { return this.indexOfLongestSegment2D; }
            private set { this.indexOfLongestSegment2D = value; }
        }

        /// <summary>
        /// Index oof the longest segment looked at 3D representation.
        /// </summary>
        public int IndexOfLongestSegment3D
        {
            get { return this.indexOfLongestSegment3D; }
            private set { this.indexOfLongestSegment3D = value; }
        }

        public Segment LongestSegment2D
        {
            // Throws from the list indexer when the list is empty.
            get { return this[this.IndexOfLongestSegment2D]; }
        }

        public Segment LongestSegment3D
        {
            get { return this[this.IndexOfLongestSegment3D]; }
        }

        public double MandrelSize
        {
            get { return this.mandrelSize; }
            private set { this.mandrelSize = value; }
        }

        public string NominalDiameter
        {
            get { return this.nominalDiameter; }
            private set { this.nominalDiameter = value; }
        }

        public Reinforcement Parent
        {
            get { return this.parent; }
            private set { this.parent = value; }
        }

        public List<double> RotationXAngles
        {
            get { return this.rotationXAngles; }
            private set { this.rotationXAngles = value; }
        }

        /// <summary>
        /// Returns the length correction for one end of a straight leg at a bend whose direction
        /// change is angleBetweenPoints radians (0 means straight on). Up to a right angle it uses
        /// diameter/2 / tan((π − a)/2). At π/2 that is tan(π/4) = 1, so diameter 12 gives 6. For
        /// wider turns it subtracts the bend-radius term. For example, a = 2π/3, radius 24 and
        /// diameter 12 give 36 − 30/0.577 ≈ −15.96.
        /// </summary>
        private static double GetArcLenghtBetweenPoints3D(double diameter, double angleBetweenPoints, double bendingRadius = 0)
        {
            if (angleBetweenPoints <= Math.PI / 2)
            {
                return diameter / 2 / Math.Tan((Math.PI - angleBetweenPoints) / 2);
            }
            else
            {
                return bendingRadius + diameter - (bendingRadius + diameter / 2) / Math.Tan((Math.PI - angleBetweenPoints) / 2);
            }
        }

        /// <summary>
        /// Returns one developed length per straight leg of geometry.Shape. Each is the leg's
        /// straight length plus the GetArcLenghtBetweenPoints3D correction at its start bend and at
        /// its end bend. The bending radius list must have an entry for every inner point.
        /// CorrectLengthsWithArcs indexes the result by segment.
        /// </summary>
        private static IList<double> GetArcLengths(RebarGeometry geometry)
        {
            List<double> arcLengths = new List<double>();
            Vector vector1 = null;
            for (int i = 1; i < geometry.Shape.Points.Count; i++)
            {
                Vector vector2 = new Vector((Point)geometry.Shape.Points[i] - (Point)geometry.Shape.Points[i - 1]);
                double lengthVector2 = vector2.GetLength();
                double lengthArc = lengthVector2;
                // The first leg has no previous direction, so it gets no start-bend correction.
                if (vector1 != null)
                {
                    double angle = vector1.GetAngleBetween(vector2);
                    // BendingRadiuses[i - 2] is the radius at point i - 1, the bend between the
                    // previous leg and this one.
                    lengthArc += GetArcLenghtBetweenPoints3D(geometry.Diameter, angle, (double)geometry.BendingRadiuses[i - 2]);
                }

                // The last leg has no next leg, so it gets no end-bend correction.
                // BendingRadiuses[i - 1] is the radius at point i.
                if (i < geometry.Shape.Points.Count - 1)
                {
                    Vector vector3 = new Vector((Point)geometry.Shape.Points[i + 1] - (Point)geometry.Shape.Points[i]);
                    double angle2 = vector2.GetAngleBetween(vector3);
                    lengthArc += GetArcLenghtBetweenPoints3D(geometry.Diameter, angle2, (double)geometry.BendingRadiuses[i - 1]);
                }

                arcLengths.Add(lengthArc);
                vector1 = vector2;
            }

            return arcLengths;
        }

        /// <summary>
        /// Turns a segment direction into two angles in degrees for the current local frame. xAngle
        /// is the tilt of the direction's YZ projection from Z, folded to at most 90 and signed.
        /// yAngle is the angle from X, signed by Z. For example, direction (−1, 0, −1) gives
        /// projection (0, 0, −1) and xAngle 0, while its 135° from X stays 135 after both folds and
        /// turns to −135 because Z is negative.
        /// </summary>
        private static void GetAngles3D(LineSegment lineSegment, ref double xAngle, ref double yAngle)
        {
            Point p1 = lineSegment.Point1;
            Point p2 = lineSegment.Point2;
            Vector crossedZ = new Vector(p2 - p1);
            Vector zV = new Vector(0, 0, 1);
            double rotationTowardsZ2 = 0;
            // Dropping X projects the direction onto the YZ plane. A segment along X alone then
            // gives a zero vector, handled by the first branch with xAngle 0.
            crossedZ.X = 0;
            if (Compare.EQ(crossedZ.Z, 0) && Compare.EQ(crossedZ.Y, 0))
            {
                rotationTowardsZ2 = 0;
            }
            else
            {
                rotationTowardsZ2 = zV.GetAngleBetween(crossedZ) * Constants.RAD_TO_DEG;
                if (Compare.LT(crossedZ.Z, 0))
                {
                    // A downward projection would measure more than 90 from Z. Taking 180 minus it
                    // keeps the magnitude within 0..90.
                    rotationTowardsZ2 = 180 - rotationTowardsZ2;
                }

                // tworzenie płaszczyzny orientacji znaków
                Vector xVYz = zV.Cross(crossedZ);
                // With X zeroed, the cross product with (0, 0, 1) reduces to (−Y, 0, 0). The sign
                // therefore flips exactly when the projected Y is positive.
                if (Compare.LT(xVYz.Z, 0) || Compare.LT(xVYz.Y, 0) || Compare.LT(xVYz.X, 0))
                {
                    rotationTowardsZ2 = -rotationTowardsZ2;
                }
            }

            xAngle = rotationTowardsZ2;

            crossedZ = new Vector(p2 - p1);
            Vector xV = new Vector(1, 0, 0);

            // Any angle from X above 90 is first folded below 90. The X test below then restores
            // 90..180 for directions pointing toward negative X.
            rotationTowardsZ2 = crossedZ.GetAngleBetween(xV) * Constants.RAD_TO_DEG;

            if (Compare.GT(rotationTowardsZ2, 90))
            {
                rotationTowardsZ2 = 180 - rotationTowardsZ2;
            }

            if (Compare.LT(crossedZ.X, 0))
            {
                rotationTowardsZ2 = 180 - rotationTowardsZ2;
            }

            if (Compare.LT(crossedZ.Z, 0))
            {
                rotationTowardsZ2 = -rotationTowardsZ2;
            }

            // A negative yAngle also flips xAngle, so both angles share the sign of the segment's
            // Z component.
            if (Compare.LT(rotationTowardsZ2, 0))
            {
                xAngle = -xAngle;
            }

            yAngle = rotationTowardsZ2;
        }

        /// <summary>
        /// Estimates the axis of a coiled or polygonal bar from its points. It returns the axis
        /// start point, the unit axis direction, a unit vector at right angles to the axis chosen
        /// to point as far up as possible, and the axis length. Every run of three consecutive
        /// points adds a plane normal. The normals decide the direction, and a box around all
        /// points decides position and length. With fewer than three points the loop never runs and
        /// the boxes keep their starting extremes.
        /// </summary>
        private static Tuple<Point, Vector, Vector, double> GetAxisCS(List<Point> polygon)
        {
            Point min1 = new Point(double.MaxValue, double.MaxValue, double.MaxValue);
            Point max1 = new Point(double.MinValue, double.MinValue, double.MinValue);

            Point min2 = new Point(double.MaxValue, double.MaxValue, double.MaxValue);
            Point max2 = new Point(double.MinValue, double.MinValue, double.MinValue);

            Point min3 = new Point(double.MaxValue, double.MaxValue, double.MaxValue);
            Point max3 = new Point(double.MinValue, double.MinValue, double.MinValue);
            // Each pass covers three consecutive points, so every point of the polygon reaches the
            // min1/max1 box around the whole bar.
            for (int index = 0; index < polygon.Count - 2; index++)
            {
                // 1 start position
                min1 = Geo.GetSmallest(polygon[index], min1);
                max1 = Geo.GetBiggest(polygon[index], max1);

                // 2
                min1 = Geo.GetSmallest(polygon[index + 1], min1);
                max1 = Geo.GetBiggest(polygon[index + 1], max1);

                // 3
                min1 = Geo.GetSmallest(polygon[index + 2], min1);
                max1 = Geo.GetBiggest(polygon[index + 2], max1);

                // 11 orthogonal rotation

                Vector vv1 = new Vector(polygon[index + 1] - polygon[index]);
                vv1.Normalize();

                Vector vv2 = new Vector(polygon[index + 1] - polygon[index + 2]);
                vv2.Normalize();

                // vv1 and vv2 both point toward the middle point, so their cross product is the
                // normal of that triple's plane. For a coil these normals lie roughly along the
                // coil axis.
                Vector normal = vv1.Cross(vv2);
                normal.Normalize();

                // The normals are scaled by 100 and by −100 into two separate boxes. The centres
                // of those boxes then give one averaged axis direction.
                min2 = Geo.GetSmallest(normal * 100, min2);
                max2 = Geo.GetBiggest(normal * 100, max2);

                min3 = Geo.GetSmallest(normal * -100, min3);
                max3 = Geo.GetBiggest(normal * -100, max3);
            }

            Point centralPositive = Geo.GetCenterPoint3D(min2, max2);
            Point centralNegative = Geo.GetCenterPoint3D(min3, max3);

            // The axis direction runs from the centre of the positive-normal box to the centre of
            // the negative one.
            Vector normal01 = new Vector(centralNegative - centralPositive);
            normal01.Normalize();

            // The box diagonal only sets a provisional axis long enough to reach past the bar on
            // both sides of the box centre.
            double axisLength = Geo.GetDistanceBeetveenTwoPoints3D(min1, max1);
            Point axisPosition = Geo.GetCenterPoint3D(min1, max1);
            LineSegment axis1 = new LineSegment(axisPosition + normal01 * axisLength,
                axisPosition - normal01 * axisLength);

            /** Start point managers */
            Point firstProjection = Intersect.RayToPlaneIntersection3D(axisPosition + normal01, normal01, normal01,
                polygon.First(), false);
            Point lastProjection = Intersect.RayToPlaneIntersection3D(axisPosition + normal01, normal01, normal01,
                polygon.Last(), false);
            // Each end of the axis is replaced only when Intersect.RayToPlaneIntersection3D
            // returned a point for the first or last bar point. Otherwise the provisional end
            // stays.
            if (firstProjection != null)
            {
                axis1.Point1 = firstProjection;
            }

            if (lastProjection != null)
            {
                axis1.Point2 = lastProjection;
            }

            double lengthAxis = Geo.GetDistanceBeetveenTwoPoints3D(axis1.Point2, axis1.Point1);
            // When the two ends are apart, the direction is rebuilt from them so it points from
            // the first bar point's end to the last one's.
            if (Compare.GT(lengthAxis, 0))
            {
                normal01 = new Vector(axis1.Point2 - axis1.Point1);
                normal01.Normalize();
            }

            // get lineseg2Axis perpendicular vector
            Vector line01XY = new Vector(normal01);
            line01XY.Z = 0;
            line01XY.Normalize();
            // After zeroing Z and normalising, line01XY.Z is 0. The test is therefore true when
            // the axis is horizontal, and then global Z is already at right angles to it.
            bool zIsAllign = Compare.EQ(line01XY.Z, normal01.Z);
            Vector normalStart;
            if (zIsAllign)
            {
                normalStart = new Vector(0, 0, 1);
            }
            else if (Geo.CompareTwoPoints3D(line01XY, new Point(0, 0, 0)))
            {
                // A zero plan projection means a vertical axis, so global −X serves as the
                // perpendicular.
                normalStart = new Vector(-1, 0, 0);
            }
            else
            {
                // For a sloping axis, cr2 is the plan direction made perpendicular to the axis
                // inside the vertical plane through the axis. Of cr2 and its opposite, the one
                // with the higher Z is kept.
                Vector cr1 = normal01.Cross(line01XY);
                cr1.Normalize();
                Vector cr2 = cr1.Cross(normal01);
                cr2.Normalize();
                Vector crs = cr2 * (-1);
                if (Compare.LT(crs.Z, cr2.Z))
                {
                    normalStart = cr2;
                }
                else
                {
                    normalStart = crs;
                }
            }

            // Callers read Item1 as the start, Item2 as the unit direction, Item3 as the upward
            // perpendicular and Item4 as the length.
            return new Tuple<Point, Vector, Vector, double>(axis1.Point1, normal01, normalStart, lengthAxis);
        }

        /// <summary>
        /// Gets the direction angle of the point turned by a right angle from the second point around the first one.
        /// </summary>
        private static double GetPerpendicularDirectionAngle(Point point1, Point point2, bool inRadians = true)
        {
            // Coinciding points in plan return 0 and skip the rotation.
            bool pointsAreEqual = Geo.CompareTwoPoints2D(point1, point2);

            double cos, sin;
            double angle = 0;
            if (pointsAreEqual)
            {
                return 0;
            }

            Point point3 = Geo.GetPointByAngleDistance2D(point1, point2, Math.PI / 2);
            cos = point3.X - point1.X;
            sin = point3.Y - point1.Y;
            // Atan alone only covers −90..90, so the tests below restore the quadrant from the
            // signs of cos and sin. For example, cos 1 and sin −1 give −45, then +180 and −180
            // leave −45, and +360 gives 315.
            angle = Math.Atan(sin / cos) / Math.PI * 180;
            if (cos < 0 || sin < 0)
            {
                angle = angle + 180;
            }

            if (cos > 0 && sin < 0)
            {
                angle = angle - 180;
            }

            if (angle < 0)
            {
                angle = angle + 360;
            }

            angle = angle % 360;
            // With cos 0, sin/cos is ±infinity, so atan is ±90 and the quadrant tests end on 90
            // either way. This check turns a downward result into 270.
            if (Compare.EQ(angle, 90) && Compare.LT(point3.Y, point1.Y))
            {
                angle = angle + 180;
            }

            return angle * (inRadians ? Constants.DEG_TO_RAD : 1);
        }

        /// <summary>
        /// Moves from moveFrom against the vector (axisX, axisY) by distance, scaling by
        /// distance/vectorLength. The result has Z of 0, so it only suits points already expressed
        /// in a plane frame.
        /// </summary>
        private static Point GoToPoint2D(Point moveFrom, double distance, double vectorLength, double axisX, double axisY)
        {
            double ratio = distance / vectorLength;
            return new Point(moveFrom.X - axisX * ratio, moveFrom.Y - axisY * ratio);
        }

        /// <summary>
        /// Builds six points on a fillet of the given radius at the corner pointOriginal between
        /// the legs to pointFirst and pointSecond. The work is done in the plane of the three
        /// points. Callers use items 1 and 2 as the two candidate ends of the arc. Any null
        /// argument throws ArgumentNullException.
        /// </summary>
        private static List<Point> DrawArc(Point pointOriginal, Point pointFirst, Point pointSecond,
            double radius)
        {
            if (pointOriginal == null || pointFirst == null || pointSecond == null)
            {
                throw new ArgumentNullException();
            }

            // The three points are registered with the plane, and Begin gets a coordinate system
            // built from them. The 2D math below reads only X and Y.
            SetPlane plane = new SetPlane(new Model());
            plane.Add(new[] { pointOriginal, pointFirst, pointSecond });
            plane.Begin(Geo.GetCoordinateSystemFromPolygon(new List<Point> { pointFirst, pointOriginal, pointSecond }));

            // Get the angle between the points
            Point vector1 = new Point(pointOriginal - pointFirst);
            Point vector2 = new Point(pointOriginal - pointSecond);

            // Half the difference of the two leg directions. For a right-angled corner that is
            // 45°, tan is 1, and the tangent distance from the corner equals the radius.
            double angle = ((Math.Atan2(vector1.Y, vector1.X) - Math.Atan2(vector2.Y, vector2.X)) / 2);
            double tan = Math.Abs(Math.Tan(angle));
            double cutLength = radius / tan;
            double length = radius;

            /* Calculate the cut length and check if it's less than maximum length */
            double vectLength1 = Geo.GetVectorLength2D(vector1);
            double vectLength2 = Geo.GetVectorLength2D(vector2);
            double minLength = Math.Min(vectLength1, vectLength2);
            // The tangent distance is clamped to the shorter leg and the radius shrinks with it.
            // For example, radius 30 at a right angle with legs 100 and 20 gives cut 20 and radius
            // 20.
            if (cutLength > minLength)
            {
                cutLength = minLength;
                length = minLength * tan;
            }

            // Find the cut points
            Point p1 = GoToPoint2D(pointOriginal, cutLength, vectLength1, vector1.X, vector1.Y);
            // p1 lies on the leg toward pointFirst and p2 on the leg toward pointSecond, each
            // cutLength from the corner, where the arc touches the legs.
            Point p2 = GoToPoint2D(pointOriginal, cutLength, vectLength2, vector2.X, vector2.Y);

            /* Counting the middle of the found points of intersection */
            Point bisector = new Point(pointOriginal.X * 2 - p1.X - p2.X, pointOriginal.Y * 2 - p1.Y - p2.Y);
            // Pointing from the two tangent points back past the corner gives the corner bisector.
            // The arc centre lies on it at the hypotenuse of the cut length and the radius.
            double bisectorLength = Geo.GetVectorLength2D(bisector);
            double centerDistance = Geo.GetVectorLength2D(cutLength, length);

            /* New operating point you have to draw to get the arc */
            Point center = GoToPoint2D(pointOriginal, centerDistance, bisectorLength, bisector.X, bisector.Y);

            /* get angles between "center" and points "p2" & "p1" points */
            double angleMin = Math.Min(GetPerpendicularDirectionAngle(center, p2, false),
                GetPerpendicularDirectionAngle(center, p1, false));

            // Both angles are taken at the centre, each turned a right angle from a tangent point,
            // as in GetPerpendicularDirectionAngle, in degrees.
            double angleMax = Math.Max(GetPerpendicularDirectionAngle(center, p2, false),
                GetPerpendicularDirectionAngle(center, p1, false));

            /* Make an array and count values for generating mark points */
            List<Point> result = new List<Point>();
            // Candidate angles around the centre. The order fixes the indexes: 0 and 3 come from
            // the tangent directions, 1 and 2 are each shifted 90 outward, and 4 and 5 are each
            // shifted 90 inward.
            List<double> angles = new List<double>
            {
                angleMin,
                angleMin - 90,
                angleMax + 90,
                angleMax,
                angleMin + 90,
                angleMax - 90
            };

            // adding points to list
            foreach (double angl in angles)
            {
                // The −π/2 undoes the right-angle turn built into the angles, so each point lies
                // at the radius around the centre.
                double x = center.X + Math.Cos(angl * Math.PI / 180 - Math.PI / 2) * length;
                double y = center.Y + Math.Sin(angl * Math.PI / 180 - Math.PI / 2) * length;
                Point point = new Point(x, y);
                result.Add(point);
            }

            // have problem with arc points.
            // one or two points are not like they should be
            if (Compare.LT(
                Geo.GetDistanceBeetveenTwoPoints2D(result[4], pointOriginal),
                Geo.GetDistanceBeetveenTwoPoints2D(result[1], pointOriginal)))
            {
                // When the inward-shifted point lies nearer the corner, items 4 and 5 replace 1
                // and 2. Callers can then always read 1 and 2.
                result[1] = new Point(result[4]);
                result[2] = new Point(result[5]);
            }

            // The result points are added to the plane before End, as the input points were.
            plane.Add(result);
            plane.End();

            return result;
        }

        /// <summary>
        /// Finds a point on the first leg (original to pointFirst) where the bend toward
        /// pointSecond begins. It uses the bending radius at indexPrevious and the bar diameter
        /// from geometryBackup. If no such point is found it returns pointSecond.
        /// </summary>
        private static Point DrawArcProportionally(Point original, Point pointFirst, Point pointSecond,
            RebarGeometry geometryBackup, int indexPrevious)
        {
            SetPlane plane = new SetPlane(new Model());
            plane.Add(new[] { original, pointFirst, pointSecond });
            plane.Begin(Geo.GetCoordinateSystemFromPolygon(new List<Point> { original, pointFirst, pointSecond }));


            // Get the angle between the points
            double bendingValue = (double)geometryBackup.BendingRadiuses[indexPrevious];
            double diameter = geometryBackup.Diameter;

            List<Point> plane1 = new List<Point>();
            plane1.Add(original);
            plane1.Add(pointFirst);
            plane1.Add(pointSecond);
            // The side of the offset follows the turning direction of the three points, so both
            // offsets land inside the bend.
            double orientationSign = (PolygonOperation.GetPolygonOrientation(plane1) ?  (-1) :  (1));
            double rightAngle = (orientationSign) * (Math.PI / 2);
            // Offset from the corner legs to the bar axis. For example, bending radius 24 and
            // diameter 12 give 30.
            double dataInset = (bendingValue + (diameter / 2));

            // Each leg is moved sideways by dataInset. The two moved lines meet at the bend
            // centre, intersection.Point1.
            Point arc1Ma1 = Geo.GetPointByAngleDistance2D(original, pointFirst,  rightAngle, dataInset);
            Point arc1Ma2 = Geo.GetPointByAngleDistance2D(pointFirst, original,  (-rightAngle), dataInset);

            Point arc2Ma1 = Geo.GetPointByAngleDistance2D(pointFirst, pointSecond,  rightAngle, dataInset);
            Point arc2Ma2 = Geo.GetPointByAngleDistance2D(pointSecond, pointFirst,  (-rightAngle), dataInset);

            Line line1 = new Line(arc1Ma1, arc1Ma2);
            Line line2 = new Line(arc2Ma1, arc2Ma2);
            LineSegment intersection = Intersection.LineToLine(line1, line2);

            List<Point> intersections = new List<Point>();
            // The first leg is intersected with a circle of dataInset around the centre, and the
            // first hit starts the search.
            Intersect.IntersectLineToCircle2D(original, pointFirst, intersection.Point1, dataInset, ref intersections);

            Point important = null;
            if (intersections.Count > 0)
            {
                // find point not to close to 'original'
                // algoritm: find firs intersection, if samller than _some_ value, then, 'move' forward to look for second intersection.
                Point candidate = intersections[0];
                Point target = pointFirst;
                // Halving search between candidate and target. A perpendicular shot from each
                // midpoint is tested against a circle of radius bendingValue + diameter. The
                // search stops when a point is accepted or candidate and target meet.
                while (important == null && Compare.NZ(Geo.GetDistanceBeetveenTwoPoints3D(candidate, target)))
                {
                    Point testPointMedium = Geo.MovePointOnLine(candidate, target, Geo.GetDistanceBeetveenTwoPoints3D(candidate, target) / 2);
                    Point testPointSecond = Geo.GetPointByAngleDistance2D(testPointMedium, target, rightAngle, 1000);

                    Intersect.IntersectLineToCircle2D(testPointMedium, testPointSecond, intersection.Point1,
                        bendingValue + diameter, ref intersections);
                    // One crossing marks the current candidate as the result.
                    if (intersections.Count == 1)
                    {
                        important = candidate;
                    }
                    else if (intersections.Count > 0)
                    {
                        candidate = testPointMedium;
                        // When two or more crossings lie within 5 of each other, the midpoint is
                        // accepted.
                        if (Compare.LE(Geo.GetDistanceBeetveenTwoPoints3D(intersections[0], intersections[intersections.Count - 1]), 5))
                        {
                            important = candidate;
                        }
                    }
                    else
                    {
                        // No crossing pulls the target back to the midpoint and halves the
                        // interval from the other side.
                        target = testPointMedium;
                    }
                }
            }

            // Fallback when nothing was accepted, including when the first circle test gave no
            // hits.
            if (important == null)
            {
                important = pointSecond;
            }
            
            plane.Add(new[] { important });

            plane.End();
            return important;
        }

        /// <summary>
        /// For a CircleRebarGroup with no hooks and uniform spacing, replaces the shape with a
        /// two-point segment along the coil axis. It also replaces the geometry with a hookless one
        /// and reports the axis, the axis tilt yAngle and whether the end points were swapped. In
        /// every other case the out values stay null, false and 0, and shape is left as it is.
        /// </summary>
        private void UpdatePointsOnHooksDrop(Tekla.Structures.Model.RebarGeometry geometryWithoutHooks,
            ref List<Point> shape,
            out List<Point> freshPoints, out Tekla.Structures.Model.RebarGeometry newGeometry, out LineSegment axis1,
            out bool reversed, out double yAngle)
        {
            freshPoints = null;
            newGeometry = null;
            axis1 = null;
            reversed = false;
            yAngle = 0;

            // Only circle groups with at least one bending radius are processed.
            if (!(this.Parent is CircleRebarGroup) || this.Geometry.BendingRadiuses.Count <= 0)
            {
                return;
            }

            CircleRebarGroup group = (CircleRebarGroup)this.Parent;
            bool havingStarHook = group.StartHook.Shape != RebarHookData.RebarHookShapeEnum.NO_HOOK;
            bool havingEndHook = group.EndHook.Shape != RebarHookData.RebarHookShapeEnum.NO_HOOK;
            bool neadsDrop = havingStarHook || havingEndHook;

            // if spacing is not the same, it is unable to solve issue in 3d
            if (group.StirrupType == CircleRebarGroup.CircleRebarGroupStirrupTypeEnum.STIRRUP_TYPE_SPIRAL && !neadsDrop)
            {
                // A spiral with no hooks still counts as needing the drop when its spacings
                // differ. For example, spacings 100, 100, 150 give two distinct values.
                List<double> otherDistances = group.Spacings.Cast<double>().ToList();
                neadsDrop = otherDistances.Distinct().Count() > 1;
            }

            if (!neadsDrop)
            {
                Point zero = new Point(0, 0, 0);
                newGeometry = geometryWithoutHooks;
                // The hookless points feed GetAxisCS. The geometry wrapper is rebuilt from the
                // hookless Tekla geometry for both of its inputs.
                freshPoints = Geo.ConvertPolygon(newGeometry);
                this.Geometry = new RebarGeometry(this.Parent, newGeometry, newGeometry);
                Tuple<Point, Vector, Vector, double> wst = GetAxisCS(freshPoints);
                Vector normal01 = wst.Item3;
                axis1 = new LineSegment(wst.Item1, wst.Item1 + (wst.Item2 * wst.Item4));
                // The axis is flipped when its end lies nearer the global origin than its start.
                // The axis then always starts at the end closer to the origin.
                if (Compare.LT(Geo.GetDistanceBeetveenTwoPoints3D(zero, axis1.Point2),
                    Geo.GetDistanceBeetveenTwoPoints3D(zero, axis1.Point1)))
                {
                    // rotate
                    wst = new Tuple<Point, Vector, Vector, double>(axis1.Point2, wst.Item2 * (-1), wst.Item3, wst.Item4);
                    axis1 = new LineSegment(wst.Item1, wst.Item1 + (wst.Item2 * wst.Item4));
                }

                Point centralToAxis;
                Vector yAxisRotation;
                Point rotatedToAxis;
                // yAngle is the angle between the axis direction and its plan projection, 90 for a
                // vertical axis. It is made negative when the direction points upward.
                if (Compare.NE(wst.Item2.Z, 0))
                {
                    Point aO = new Point(wst.Item2);
                    Point aM = new Point(wst.Item2);
                    aM.Z = 0;
                    if (Geo.CompareTwoPoints3D(aM, zero))
                    {
                        yAngle = 90;
                    }
                    else
                    {
                        yAngle = Geo.GetAngle3D(zero, aO, aM) * Constants.RAD_TO_DEG;
                    }

                    if (Compare.LT(aM.Z, aO.Z))
                    {
                        yAngle *= -1;
                    }
                }

                // Starts one radius away from the axis start, against the upward perpendicular.
                // rotatedToAxis lies one unit further along the axis × perpendicular direction.
                centralToAxis = wst.Item1 - (normal01 * (double)group.RadiusValues[0]);
                yAxisRotation = wst.Item2.Cross(normal01);
                yAxisRotation.Normalize();
                rotatedToAxis = (centralToAxis + yAxisRotation);

                // The point nearer the origin becomes the first shape point, and reversed records
                // the swap. When there is no swap, yAngle changes sign instead.
                if (Compare.LT(Geo.GetDistanceBeetveenTwoPoints3D(zero, rotatedToAxis),
                    Geo.GetDistanceBeetveenTwoPoints3D(zero, centralToAxis)))
                {
                    Point tmp = centralToAxis;
                    centralToAxis = rotatedToAxis;
                    rotatedToAxis = tmp;
                    reversed = true;
                }
                else
                {
                    yAngle *= -1;
                }

                // The two points replace the caller's point list, so GetLengths later sees a
                // single straight segment.
                shape = new List<Point>() { centralToAxis, rotatedToAxis };

                if (this.summaryType != SummaryType.RealTeklaLength)
                {
                    this.Geometry.Shape.Points = new ArrayList() { centralToAxis, rotatedToAxis };
                }
            }
        }

        // Sprawdź czy poprawić punkt początkowy okregu
        private Point UpdateEndHook(List<Point> originalPoints, Tuple<bool, bool> order)
        {
            Point changes = null;
            // Mirror of UpdateStartHook for the last two segments. It runs only when
            // Geometry.UpdatePoints reported an end hook (order.Item2) and more than one segment
            // remains, and it reads points and radii counted from the end. Afterwards the last
            // angle entries absorb the ones before them and the last-but-one segment is removed.
            if (order.Item2 && this.Count > 1)
            {
                SetPlane plane = new SetPlane(new Model());
                plane.Add(originalPoints);
                plane.Begin(Geo.GetCoordinateSystemFromPolygon(originalPoints));

                // A 180-degree hook keeps its segment lengths. Only the merge below applies to it.
                if (Compare.NE(Math.Abs(this.Geometry.EndHook.Angle), 180))
                {
                    List<Point> cuttedOff = new List<Point>()
                    {
                        originalPoints[originalPoints.Count - 3],
                        originalPoints[originalPoints.Count - 2],
                        originalPoints[originalPoints.Count - 1]
                    };

                    Point firstElementRotateHook = originalPoints[originalPoints.Count - 1];
                    Point hideRefPpint = originalPoints[originalPoints.Count - 4];
                    // When the corner at the fourth point from the end is sharper than π/2
                    // radians, the reference point moves onto the leg toward the third point from
                    // the end. It is taken from the fillet that DrawArc builds with the
                    // last-but-one bending radius.
                    if (originalPoints.Count - 5 >= 0 && Compare.LT(Geo.GetAngle3D(hideRefPpint,
                            originalPoints[originalPoints.Count - 5], originalPoints[originalPoints.Count - 3]), Constants.PI / 2))
                    {
                        LineSegment lineBendings =
                            new LineSegment(originalPoints[originalPoints.Count - 3], hideRefPpint);
                        double radius = (double)this.Geometry.BendingRadiuses[this.Geometry.BendingRadiuses.Count - 2];
                        List<Point> points4 = DrawArc(hideRefPpint,
                            originalPoints[originalPoints.Count - 3],
                            originalPoints[originalPoints.Count - 5], radius);
                        Point pori1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(points4[1], lineBendings, true);
                        Point pori2 = Geo.GetClosestPointBetweenPointAndLineSegment3D(points4[2], lineBendings, true);

                        hideRefPpint = (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(pori1, points4[1]),
                                                      Geo.GetDistanceBeetveenTwoPoints3D(pori2, points4[2])))
                            ? (pori1)
                            : (pori2);
                    }

                    // switched points
                    Line hookLine = new Line(firstElementRotateHook, originalPoints[originalPoints.Count - 2]);
                    Line legLine = new Line(originalPoints[originalPoints.Count - 3], hideRefPpint);

                    // Point1 is where the hook line meets the leg line, the sharp corner that both
                    // replaced lengths are measured to.
                    LineSegment lu = Intersection.LineToLine(hookLine, legLine);
                    DrawArcProportionally(firstElementRotateHook, lu.Point1, hideRefPpint, this.Geometry,
                        this.Geometry.BendingRadiuses.Count - 1);

                    // Hooks bent by more than 90 degrees are measured to the ends of a fillet of
                    // hook radius plus half the diameter at that corner. Smaller hooks are
                    // measured to the sharp corner.
                    if (Compare.GT(Math.Abs(this.Geometry.EndHook.Angle), 90))
                    {
                        double offLine2 = this.Geometry.EndHook.Radius + this.Geometry.Diameter / 2;
                        List<Point> pointTwo = DrawArc(lu.Point1, firstElementRotateHook, hideRefPpint, offLine2);

                        // FIND OUT WICH OF THOSE TWO POINTS IS GOOD  
                        Point p1A1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(pointTwo[1], lu.Point1,
                            firstElementRotateHook, true);
                        Point p1A2 = Geo.GetClosestPointBetweenPointAndLineSegment3D(pointTwo[2], lu.Point1,
                            firstElementRotateHook, true);

                        Point p2A1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(pointTwo[1], lu.Point1,
                            hideRefPpint, true);
                        Point p2A2 = Geo.GetClosestPointBetweenPointAndLineSegment3D(pointTwo[2], lu.Point1,
                            hideRefPpint, true);

                        Segment segment1;
                        if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(p1A1, pointTwo[1]), Geo.GetDistanceBeetveenTwoPoints3D(p1A2, pointTwo[2])))
                        {
                            segment1 = new Segment(
                                Geo.GetDistanceBeetveenTwoPoints3D(firstElementRotateHook, p1A1),
                                 cuttedOff.ToArray());
                        }
                        else
                        {
                            segment1 = new Segment(
                                Geo.GetDistanceBeetveenTwoPoints3D(firstElementRotateHook, p1A2),
                                 cuttedOff.ToArray());
                        }


                        Segment segment2;
                        if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(p2A1, pointTwo[1]), Geo.GetDistanceBeetveenTwoPoints3D(p2A2, pointTwo[2])))
                        {
                            segment2 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(hideRefPpint, p2A1), cuttedOff.ToArray());
                        }
                        else
                        {
                            segment2 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(hideRefPpint, p2A2), cuttedOff.ToArray());
                        }

                        var lastIndex = this.Count - 1;
                        var lastButOne = this.Count - 2;
                        // Both new segments carry the three cut-off hook points, so the merge
                        // below keeps those points.
                        this[lastIndex] = segment1;
                        this[lastButOne] = segment2;
                    }
                    else
                    {
                        this[this.Count - 1] = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(firstElementRotateHook, lu.Point1),
                            cuttedOff.ToArray());
                        this[this.Count - 2] = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(hideRefPpint, lu.Point1),
                            cuttedOff.ToArray());
                    }

                    // The returned point is copied, so later changes to it do not reach
                    // DrawArcProportionally's own point objects.
                    changes = new Point(DrawArcProportionally(hideRefPpint, lu.Point1, firstElementRotateHook,
                        this.Geometry, this.Geometry.BendingRadiuses.Count - 1));
                }
                
                if (changes != null)
                {
                    plane.Add(new[] { changes });
                }

                plane.End();


                // I have just created OF OF ARC point based on ADJUSTED TO HOOK WELD arc.
                // now I need to update the YANGLE TO ADJAPT TO THAT 
                this.BendingYAngles[this.BendingYAngles.Count - 1] +=
                    this.BendingYAngles[this.BendingYAngles.Count - 2];
                this.RotationXAngles[this.RotationXAngles.Count - 1] +=
                    this.RotationXAngles[this.RotationXAngles.Count - 2];

                if (!this[this.Count - 1].Contains(this[this.Count - 2].First()))
                {
                    this[this.Count - 1].Insert(0, this[this.Count - 2].First());
                }

                // The segment and both angle lists lose the same index, so the lists keep matching
                // indexes.
                this.RemoveAt(this.Count - 2);
                this.BendingYAngles.RemoveAt(this.BendingYAngles.Count - 2);
                this.RotationXAngles.RemoveAt(this.RotationXAngles.Count - 2);
            }

            return changes;
        }

        /// <summary>
        /// Runs when Geometry.UpdatePoints reported that the start hook lost a bending radius
        /// (order.Item1) and more than one segment exists. For hooks not at 180 degrees it rebuilds
        /// the first two lengths around the corner where the hook line (points 0 to 1) meets the
        /// leg line (point 2 to refPoint). It then folds angle entry 1 into entry 2 and removes
        /// segment 1. It returns a point from DrawArcProportionally near that corner, or null for a
        /// 180-degree hook.
        /// </summary>
        private Point UpdateStartHook(List<Point> originalPoints, Tuple<bool, bool> order)
        {
            Point result = null;
            if (order.Item1 && this.Count > 1)
            {
                SetPlane plane = new SetPlane(new Model());
                plane.Add(originalPoints);
                plane.Begin(Geo.GetCoordinateSystemFromPolygon(originalPoints));
                if (Compare.NE(Math.Abs(this.Geometry.StartHook.Angle), 180))
                {
                    List<Point> positionsCuttedOff = new List<Point> { originalPoints[0], originalPoints[1], originalPoints[2] };
                    Point firstElementRotateHook = originalPoints[0];
                    Point refPoint = originalPoints[3];
                    // With more than four points and a corner at point 3 sharper than π/2 radians,
                    // refPoint moves from point 3 to a point on leg 2 to 3 taken from the fillet
                    // of radius BendingRadiuses[2]. That index refers to the list after UpdateHook
                    // has removed an entry.
                    if (originalPoints.Count > 4 &&
                        Compare.LT(Geo.GetAngle3D(refPoint, originalPoints[4], originalPoints[2]), Constants.PI / 2))
                    {
                        LineSegment lineBendings = new LineSegment(originalPoints[2], refPoint);
                        double radius = (double)this.Geometry.BendingRadiuses[2];
                        List<Point> points4 = DrawArc(refPoint, originalPoints[2],
                            originalPoints[4], radius);
                        Point pori1 =
                            Geo.GetClosestPointBetweenPointAndLineSegment3D(points4[1], lineBendings, true);
                        Point pori2 =
                            Geo.GetClosestPointBetweenPointAndLineSegment3D(points4[2], lineBendings, true);

                        refPoint =
                            (Compare.GT(
                                Geo.GetDistanceBeetveenTwoPoints3D(pori1, points4[1]),
                                Geo.GetDistanceBeetveenTwoPoints3D(pori2, points4[2])))
                                ? (pori1)
                                : (pori2);
                    }

                    // switched poins
                    Line hookLine = new Line(firstElementRotateHook, originalPoints[1]);
                    Line legLine = new Line(originalPoints[2], refPoint);

                    // Point1 of the returned segment is the sharp corner where the extended hook
                    // and leg lines meet. Both new lengths are measured from it or from its
                    // fillet.
                    LineSegment lu = Intersection.LineToLine(hookLine, legLine);
                    DrawArcProportionally(firstElementRotateHook, lu.Point1, refPoint, this.Geometry,
                        0);


                    // For hooks over 90 degrees, each leg is measured from its far end to the arc
                    // point DrawArc gives on that leg, using the hook radius plus half the
                    // diameter. The candidate whose projection lies farther from its arc point is
                    // kept.
                    if (Compare.GT(Math.Abs(this.Geometry.StartHook.Angle), 90))
                    {
                        double offLine2 = this.Geometry.StartHook.Radius + this.Geometry.Diameter / 2;
                        List<Point> pointTwo = DrawArc(lu.Point1, firstElementRotateHook, refPoint, offLine2);

                        // FIND OUT WICH OF THOSE TWO POINTS IS GOOD  
                        Point p1A1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(pointTwo[1], lu.Point1,
                            firstElementRotateHook, true);
                        Point p1A2 = Geo.GetClosestPointBetweenPointAndLineSegment3D(pointTwo[2], lu.Point1,
                            firstElementRotateHook, true);

                        Point p2A1 =
                            Geo.GetClosestPointBetweenPointAndLineSegment3D(pointTwo[1], lu.Point1, refPoint, true);
                        Point p2A2 =
                            Geo.GetClosestPointBetweenPointAndLineSegment3D(pointTwo[2], lu.Point1, refPoint, true);

                        Segment segment1;
                        if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(p1A1, pointTwo[1]),
                            Geo.GetDistanceBeetveenTwoPoints3D(p1A2, pointTwo[2])))
                        {
                            segment1 = new Segment(
                                Geo.GetDistanceBeetveenTwoPoints3D(firstElementRotateHook, p1A1),
                                positionsCuttedOff.ToArray());
                        }
                        else
                        {
                            segment1 = new Segment(
                                Geo.GetDistanceBeetveenTwoPoints3D(firstElementRotateHook, p1A2),
                                positionsCuttedOff.ToArray());
                        }

                        Segment segment2;
                        if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(p2A1, pointTwo[1]),
                            Geo.GetDistanceBeetveenTwoPoints3D(p2A2, pointTwo[2])))
                        {
                            segment2 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(refPoint, p2A1),
                                positionsCuttedOff.ToArray());
                        }
                        else
                        {
                            segment2 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(refPoint, p2A2),
                                positionsCuttedOff.ToArray());
                        }

                        this[0] = segment1;
                        this[1] = segment2;
                    }
                    else
                    {
                        // do not update here [2] & [3]
                        // sometimes will cause many working issues
                        this[0] = new Segment(
                            Geo.GetDistanceBeetveenTwoPoints3D(firstElementRotateHook, lu.Point1),
                            positionsCuttedOff.ToArray());
                        this[1] = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(refPoint, lu.Point1),
                            positionsCuttedOff.ToArray());
                    }

                    // Copied so the returned start point is a separate instance.
                    result = new Point(DrawArcProportionally(refPoint, lu.Point1, firstElementRotateHook,
                        this.Geometry, 0));
                }

                if (result != null)
                {
                    plane.Add(new[] { result });
                }

                plane.End();


                // I have just created OF OF ARC point based on ADJUSTED TO HOOK WELD arc.
                // now I need to update the YANGLE TO ADJAPT TO THAT
                this.BendingYAngles[2] += this.BendingYAngles[1];
                this.RotationXAngles[2] += this.RotationXAngles[1];
                // The end point of segment 1 is appended to segment 0 only if missing, so segment
                // 0 ends where the remaining leg begins.
                if (!this[0].Contains(this[1].Last()))
                {
                    this[0].Add(this[1].Last());
                }

                this.RemoveAt(1);
                this.BendingYAngles.RemoveAt(1);
                this.RotationXAngles.RemoveAt(1);
            }

            return result;
        }

        /// <summary>
        /// Corrects the segment lengths with the arc lengths of the bends.
        /// </summary>
        /// <param name="geometry">shape data got from teklstructures model</param>
        private void CorrectLengthsWithArcs(RebarGeometry geometry, double diameter)
        {
            List<double> arcLengths = (List<double>)GetArcLengths(geometry);
            List<double> newlength = new List<double>();

            List<Point> points = geometry.Shape.Points.Cast<Point>().ToList();
            SetPlane plane = new SetPlane(new Model());
            plane.Add(points);
            plane.Begin(Geo.GetCoordinateSystemFromPolygon(points));
            for (int c = 1; c < points.Count; c++)
            {
                Point p1 = new Point(points[c - 1]);
                Point p2 = new Point(points[c]);

                // move p1 forward
                Vector direction = new Vector(p2 - p1);
                direction.Normalize();

                // When no angle exists at index c (the last leg), the first entry is used. The
                // tests using it then fail anyway on c + 1 < points.Count.
                double bendFrom = this.BendingYAngles.Count > c
                    ? this.BendingYAngles[c]
                    : this.BendingYAngles[0];

                double bendBefor = this.BendingYAngles.Count > c - 1
                    ? this.BendingYAngles[c - 1]
                    : this.BendingYAngles[0];

                // A bend wider than 90 degrees at p2 moves p2 to an end of the fillet of radius
                // bending radius plus half the diameter. The arc point whose projection on the leg
                // lies farther from it is chosen.
                if (c + 1 < points.Count && Compare.GT(Math.Abs(bendFrom), 90))
                {
                    Point p3 = new Point(points[c + 1]);
                    double arcRadius = (double)geometry.BendingRadiuses[c - 1] + geometry.Diameter / 2;
                    List<Point> pointsArc = DrawArc(p2, p1, p3, arcRadius);
                    Point p1A1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(pointsArc[1], p1, p2, true);
                    Point p2A1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(pointsArc[2], p1, p2, true);

                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(p1A1, pointsArc[1]),
                        Geo.GetDistanceBeetveenTwoPoints3D(p2A1, pointsArc[2])))
                    {
                        p2 = p1A1;
                    }
                    else
                    {
                        p2 = p2A1;
                    }
                }

                // For a bend between 0 and 90 degrees, p2 moves forward by diameter/2 / tan of
                // half the corner angle. For example, legs meeting at 120° give a half angle of
                // 60°, so diameter 12 shifts 6 / 1.732 ≈ 3.46. A right angle gives exactly 6.
                if (c + 1 < points.Count && Compare.LT(Math.Abs(bendFrom), 90) && Compare.GT(Math.Abs(bendFrom), 0))
                {
                    Point p3 = new Point(points[c + 1]);
                    Vector toNext = new Vector(p3 - p2);
                    toNext.Normalize();
                    Vector toPrevious = new Vector(p1 - p2);
                    toPrevious.Normalize();
                    Vector bisector = new Vector(toNext + toPrevious);
                    bisector.Normalize();
                    double halfAngle = Geo.GetAngle3D(p2, p2 + toPrevious, p2 + bisector);
                    double shift = diameter / 2 / Math.Tan(halfAngle);
                    p2 += direction * shift;
                }
                else if (c < points.Count - 1)
                {
                    p2 += direction * (diameter / 2);
                }

                // The start of the leg gets the same treatment, using the bend before it,
                // BendingYAngles[c - 1], and the radius at index c - 2.
                if (c > 1 && Compare.GT(Math.Abs(bendBefor), 90) && (c - 2 >= 0))
                {
                    Point p3 = new Point(points[c - 2]);
                    double arcRadius = (double)geometry.BendingRadiuses[c - 2] + geometry.Diameter / 2;
                    List<Point> pointsArc = DrawArc(p1, p2, p3, arcRadius);
                    Point p1A1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(pointsArc[1], p2, p1, true);
                    Point p2A1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(pointsArc[2], p2, p1, true);


                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(p1A1, pointsArc[1]),
                        Geo.GetDistanceBeetveenTwoPoints3D(p2A1, pointsArc[2])))
                    {
                        p1 = p1A1;
                    }
                    else
                    {
                        p1 = p2A1;
                    }
                }

                if (c > 1 && Compare.LT(Math.Abs(bendBefor), 90) && Compare.GT(Math.Abs(bendBefor), 0))
                {
                    Point p3 = new Point(points[c - 2]);
                    Vector toPrevious = new Vector(p3 - p1);
                    toPrevious.Normalize();
                    Vector toNext = new Vector(p2 - p1);
                    toNext.Normalize();
                    Vector bisector = new Vector(toPrevious + toNext);
                    bisector.Normalize();
                    double halfAngle = Geo.GetAngle3D(p1, p1 + toNext, p1 + bisector);
                    double shift = diameter / 2 / Math.Tan(halfAngle);
                    p1 -= direction * shift;
                }
                else if (c != 1)
                {
                    p1 -= direction * (diameter / 2);
                }

                double value = Tekla.Structures.Geometry3d.Distance.PointToPoint(p1, p2);
                // Lengths whose index has a bending radius stay unrounded. The others are rounded
                // to DECIMALS.
                if (geometry.BendingRadiuses != null && geometry.BendingRadiuses.Count > c - 1)
                {
                    newlength.Add(value);
                }
                else
                {
                    newlength.Add(Math.Round(value, DECIMALS));
                }
            }

            plane.End();
            // Each segment becomes segment + (arc − straight). The + operator returns a new
            // Segment with the same points, which replaces the old one in the list.
            for (int f = 0; f < Count; f++)
            {
                this[f] = this[f] + (arcLengths[f] - newlength[f]);
            }
        }


        /// <summary>
        /// Finds difference between teklastructures main shape and teklastructures parameters list.
        /// Determines whether to drop some difference shape - teklastructures or mine.
        /// </summary>
        private void UpdatePoints(List<Point> originalPoints)
        {
            Tuple<bool, bool> order = this.Geometry.UpdatePoints();
            Point startChange = UpdateStartHook(originalPoints, order);
            Point endChange = UpdateEndHook(originalPoints, order);

            // When both hooks returned points and exactly three segments remain, the middle length
            // becomes the straight distance between those two points.
            if (Count - 2 == 1 && startChange != null && endChange != null)
            {
                this[1].Length = Geo.GetDistanceBeetveenTwoPoints3D(startChange, endChange);
            }
        }

        /// <summary>
        /// Main summary function.
        /// Gets RotationXAngles, BendingYAngles & Lengths of the segments.
        /// </summary>
        private void GetLengths(List<Point> originalPoints)
        {
            SetPlane plane = new SetPlane(new Model());
            plane.Add(originalPoints);

            Vector vector = new Vector(originalPoints[1] - originalPoints[0]);
            vector.Z = 0;
            // Plan angle of the first segment from global X, in degrees. A vertical first segment
            // has no plan length and gives 0.
            double angle = Compare.ZR(vector.GetLength()) ? 0 : vector.GetAngleBetween(new Vector(1, 0, 0)) * Constants.RAD_TO_DEG;

            // The first frame sits at the first point, turned about Z by minus that plan angle.
            // The vector length of 1000 only fixes the rotation axis.
            Matrix matrix = MatrixFactory.Rotate(-(angle * Constants.DEG_TO_RAD), new Vector(0, 0, 1000));
            Point pp = matrix.Transform(new Point(0, 0, 0) + new Vector(0, 1000, 0));
            Point px = matrix.Transform(new Point(0, 0, 0) + new Vector(1000, 0, 0));

            Vector subA = new Vector(pp - new Point(0, 0, 0));
            Vector subB = new Vector(px - new Point(0, 0, 0));

            plane.Begin(new CoordinateSystem(originalPoints[0], subB, subA));

            double xAngle = 0;
            double yAngle = 0;

            IndexOfLongestSegment2D = 0;
            IndexOfLongestSegment3D = 0;

            GetAngles3D(new LineSegment(originalPoints[0], originalPoints[1]), ref xAngle,
                ref yAngle);
            this.RotationXAngles.Add(xAngle);
            this.BendingYAngles.Add(yAngle);

            for (int i1 = 1; i1 < originalPoints.Count - 1; i1++)
            {
                Point ptA = originalPoints[i1];
                Point ptB = originalPoints[i1 + 1];

                // Kąt i-tej wyginanej siatki
                matrix = MatrixFactory.Rotate(-(RotationXAngles[i1 - 1] * Constants.DEG_TO_RAD),
                    new Vector(1000, 0, 0));
                pp = matrix.Transform(new Point(0, 0, 0) + new Vector(0, 1000, 0));
                subA = new Vector(pp - new Point(0, 0, 0));

                plane.Begin(new CoordinateSystem(ptA, new Vector(1000, 0, 0), subA));

                // Obrót siatki o i-ty kąt obrotu [X,0,0] -> [X,Y,0]
                matrix = MatrixFactory.Rotate(BendingYAngles[i1 - 1] * Constants.DEG_TO_RAD,
                    new Vector(0, 1000, 0));
                px = matrix.Transform(new Point(0, 0, 0) + new Vector(1000, 0, 0));
                subB = new Vector(px - new Point(0, 0, 0));

                plane.Begin(new CoordinateSystem(ptA, subB, new Vector(0, 1000, 0)));

                // Obracany jest układ współrzędnych nie punkt [ptB]
                GetAngles3D(new LineSegment(ptA, ptB), ref xAngle, ref yAngle);
                BendingYAngles.Add(yAngle);
                RotationXAngles.Add(xAngle);
            }

            // Closes the nested frames. The loop calls End count × 2 − 2 times.
            for (int i1 = 0; i1 < originalPoints.Count * 2 - 2; i1++)
            {
                plane.End();
            }

            if (originalPoints.Count > 2)
            {
                // 3Dimensions get lengths od method
                SetPlane setPlane = new SetPlane(new Model());
                setPlane.Add(originalPoints);
                setPlane.Begin(Geo.GetCoordinateSystemFromPolygon(originalPoints));

                Segment longestSegment = new Segment();
                double longest2D = double.MinValue;

                for (int i = 1; i < originalPoints.Count; i++)
                {
                    Point pA = new Point(originalPoints[i - 1]);
                    Point pB = new Point(originalPoints[i]);

                    double length3D;
                    double length2D;


                    // bendingYAngles[i] belongs to the segment that starts at pB. A magnitude over
                    // 90 moves pB back to the end of the fillet there, using bending radius plus
                    // half the diameter.
                    if (i + 1 < originalPoints.Count && Compare.GT(Math.Abs(bendingYAngles[i]), 90))
                    {
                        Point pC = new Point(originalPoints[i + 1]);
                        double arcRadius = (double)this.Geometry.BendingRadiuses[i - 1] + this.Geometry.Diameter / 2;
                        List<Point> pointsArc = DrawArc(pB, pA, pC, arcRadius);
                        Point p1 =
                            Geo.GetClosestPointBetweenPointAndLineSegment3D(pointsArc[1], pA, pB, true);
                        Point p2 =
                            Geo.GetClosestPointBetweenPointAndLineSegment3D(pointsArc[2], pA, pB, true);


                        if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(p1, pointsArc[1]),
                            Geo.GetDistanceBeetveenTwoPoints3D(p2, pointsArc[2])))
                        {
                            pB = p1;
                        }
                        else
                        {
                            pB = p2;
                        }
                    }

                    // The same wide-bend test at pA uses the previous segment's angle and the
                    // radius at index i - 2.
                    if (i > 1 && Compare.GT(Math.Abs(bendingYAngles[i - 1]), 90) && (i - 2 >= 0))
                    {
                        // ramie 2 ==> punkt C na drugą stronę
                        Point pC = new Point(originalPoints[i - 2]);
                        double arcRadius = (double)this.Geometry.BendingRadiuses[i - 2] + this.Geometry.Diameter / 2;
                        List<Point> pointsArc = DrawArc(pA, pB, pC, arcRadius);
                        Point p1 =
                            Geo.GetClosestPointBetweenPointAndLineSegment3D(pointsArc[1], pB, pA, true);
                        Point p2 =
                            Geo.GetClosestPointBetweenPointAndLineSegment3D(pointsArc[2], pB, pA, true);


                        if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(p1, pointsArc[1]),
                            Geo.GetDistanceBeetveenTwoPoints3D(p2, pointsArc[2])))
                        {
                            pA = p1;
                        }
                        else
                        {
                            pA = p2;
                        }
                    }


                    length3D = Tekla.Structures.Geometry3d.Distance.PointToPoint(pA, pB);
                    length2D = Geo.GetDistanceBeetveenTwoPoints2D(pA, pB);

                    if (this.Geometry.BendingRadiuses != null && this.Geometry.BendingRadiuses.Count > i - 1)
                    {
                        // Each segment keeps the two original corner points, not the moved ones,
                        // so MainPoint1 and MainPoint2 still report corners.
                        this.Add(new Segment(length3D, originalPoints[i - 1], originalPoints[i]));
                    }
                    else
                    {
                        this.Add(new Segment(Math.Round(length3D, DECIMALS), originalPoints[i - 1],
                            originalPoints[i]));
                    }

                    // The index here is the point index i. FindLongestSegment recomputes both
                    // longest indexes at the end of the constructor.
                    if (this[this.Count - 1] > longestSegment)
                    {
                        longestSegment = this[this.Count - 1];
                        IndexOfLongestSegment3D = i;
                    }

                    if (Compare.GT(length2D, longest2D))
                    {
                        longest2D = length2D;
                        IndexOfLongestSegment2D = i;
                    }
                }

                setPlane.End();
                return;
            }

            this.Add(new Segment(
                Tekla.Structures.Geometry3d.Distance.PointToPoint(originalPoints[0], originalPoints[1]), originalPoints[0],
                originalPoints[1]));
        }

        /// <summary>
        /// Scans the final segments. The 3D winner is the largest Length, and the 2D winner is the
        /// largest plan distance between MainPoint1 and MainPoint2. Strict comparisons keep the
        /// first of equal lengths.
        /// </summary>
        private void FindLongestSegment()
        {
            double longest2D = double.MinValue;
            double longest3D = double.MinValue;

            for (int i = 0; i < this.Count; i++)
            {
                double distance2D = Geo.GetDistanceBeetveenTwoPoints2D(this[i].MainPoint1, this[i].MainPoint2);
                if (Compare.GT(this[i].Length, longest3D))
                {
                    longest3D = this[i].Length;
                    IndexOfLongestSegment3D = i;
                }

                if (Compare.GT(distance2D, longest2D))
                {
                    longest2D = distance2D;
                    IndexOfLongestSegment2D = i;
                }
            }
        }

        /// <summary>
        /// For a circle group handled by UpdatePointsOnHooksDrop, writes the real coil length and
        /// appends its rotation and bend angles. With any null input it returns without changes.
        /// With the two-point shape, the list holds a single segment here, which is replaced first
        /// by an empty placeholder.
        /// </summary>
        private void UpdateCircleLengths(List<Point> freshPoints, Tekla.Structures.Model.RebarGeometry newGeometry,
            LineSegment axis1, bool reversed, double yAngle)
        {
            if (freshPoints == null || newGeometry == null)
            {
                return;
            }

            CircleRebarGroup group = (CircleRebarGroup)this.Parent;
            Point zero = new Point(0, 0, 0);
            this.MandrelSize = 0;
            this[0] = new Segment();
            // Only the first radius value is used.
            double radius = group.RadiusValues.Cast<double>().ToList()[0];
            Point radiusPoint = new Point(radius, 0, 0);
            double bendingAngle = 0;
            double rotationAngle = 0;
            double circumference = 2 * Math.PI * radius;
            double length = 0;
            // A polygonal stirrup is one turn less the start and end offsets. For example, radius
            // 100 gives circumference 628.3, and offsets of 50 and 50 leave 528.3 and a bend of
            // about 302.7°.
            if (group.StirrupType == CircleRebarGroup.CircleRebarGroupStirrupTypeEnum.STIRRUP_TYPE_POLYGONAL)
            {
                length = circumference - group.StartPointOffsetValue - group.EndPointOffsetValue;
                bendingAngle = 360 * (length / circumference);
                // A full turn or more gets a rotation equal to the angle whose tangent is
                // diameter/radius. For example, diameter 12 on radius 100 gives about 6.84°.
                if (Compare.GE(bendingAngle, 360))
                {
                    Point diameterPoint = new Point(radius, newGeometry.Diameter, 0);
                    rotationAngle = Geo.GetAngle3D(zero, radiusPoint, diameterPoint) * Constants.RAD_TO_DEG;
                }
            }
            else
            {
                // A spiral is circumference × (axis length / first spacing). For example, axis
                // 1000, spacing 100 and radius 200 give 10 turns, about 12566 long, a rotation of
                // asin(0.5) = 30° and a bend of 3600°.
                double spacing = (double)group.Spacings[0];
                double turns = Geo.GetDistanceBeetveenTwoPoints3D(axis1.Point1, axis1.Point2) / spacing;
                length = circumference * turns;
                double ratio = spacing / radius;
                rotationAngle = Math.Asin(ratio) * Constants.RAD_TO_DEG;
                // A ratio above 1 makes Asin return NaN, so the rotation becomes 90. When spacing
                // exceeds radius, the length is also scaled by that ratio.
                if (double.IsNaN(rotationAngle))
                {
                    rotationAngle = 90;
                    if (Compare.GT(spacing, radius))
                    {
                        length *= ratio;
                    }
                }

                bendingAngle = 360 * (length / circumference);
            }

            if (!reversed)
            {
                rotationAngle *= -1;
            }

            // The first rotation entry takes the axis tilt from UpdatePointsOnHooksDrop. The new
            // entries describe the coil itself.
            this.RotationXAngles[0] = yAngle;
            this.RotationXAngles.Add(rotationAngle);
            this.BendingYAngles.Add(bendingAngle);
            if (this.summaryType == SummaryType.RealTeklaLength)
            {
                // The real-length segment carries all geometry points and replaces the placeholder
                // at index 0.
                this.Add(new Segment(length, this.Geometry.ToArray()));
                this.RemoveAt(0);
            }
            else
            {
                this.Add(new Segment(radius, this.Geometry.ToArray()));
            }
        }

        /// <summary>
        /// Reverse vals and lengths objects
        /// </summary>
        public virtual void Reverse()
        {
            // Hides List.Reverse instead of overriding it, so a call through a
            // List<RebarInfo.Segment> reference reverses only the segments. The mirrored indexes
            // follow count − 1 − index. For example, index 0 of 4 becomes 3.
            base.Reverse();

            this.IndexOfLongestSegment2D = this.Count - 1 - this.IndexOfLongestSegment2D;
            this.IndexOfLongestSegment3D = this.Count - 1 - this.IndexOfLongestSegment3D;

            this.RotationXAngles.Reverse();
            this.BendingYAngles.Reverse();

            // The geometry wrapper reverses its points and swaps its hooks, and each segment
            // reverses its own points, so all stay in step with the new order.
            this.Geometry.Reverse();

            this.ForEach(segment => segment.Reverse());
        }

        /// <summary>
        /// A segment stores its points and a length that is set separately, so the length may
        /// differ from the distance between the points.
        /// </summary>
        [DebuggerDisplay("{Length}, Count = {Count}")]
        public class Segment : List<Point>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private double length = 0;

            public Segment()
            {
                this.Length = 0;
            }

            public Segment(double length)
                : this()
            {
                this.Length = length;
            }

            public Segment(double length, params Point[] points)
                : this()
            {
                this.Length = length;
                this.AddRange(points);
            }

            public double Length
            {
                get { return this.length; }
                set { this.length = value; }
            }

            public Point MainPoint1
            {
                get { return this.ReturnMainPoints(true); }
            }

            public Point MainPoint2
            {
                get { return this.ReturnMainPoints(false); }
            }

            /// <summary>
            /// Both + overloads return a new Segment with segment1's points. The points of segment2
            /// are not carried over. A null operand throws ArgumentNullException.
            /// </summary>
            public static Segment operator +(Segment segment1, Segment segment2)
            {
                if (segment1 == null || segment2 == null)
                {
                    throw new ArgumentNullException();
                }

                return new Segment(segment1.Length + segment2.Length, segment1.ToArray());
            }

            public static Segment operator +(Segment segment1, double addedLength)
            {
                if (segment1 == null)
                {
                    throw new ArgumentNullException();
                }

                return new Segment(segment1.Length + addedLength, segment1.ToArray());
            }

            /// <summary>
            /// Both comparisons use the tolerant Compare helpers on Length. Any null operand gives
            /// false for both &lt; and &gt;.
            /// </summary>
            public static bool operator <(Segment segment1, Segment segment2)
            {
                if (segment1 == null || segment2 == null)
                {
                    return false;
                }

                return Compare.LT(segment1.Length, segment2.Length);
            }

            public static bool operator >(Segment segment1, Segment segment2)
            {
                if (segment1 == null || segment2 == null)
                {
                    return false;
                }

                return Compare.GT(segment1.Length, segment2.Length);
            }

            /// <summary>
            /// True when the lengths are equal within tolerance and the directions between the main
            /// points are parallel or opposite (0 or 180 degrees). Different lengths return false
            /// before any direction is computed. A null argument throws.
            /// </summary>
            public bool AreSimilar(Segment other)
            {
                if (other == null)
                {
                    throw new ArgumentNullException();
                }

                bool lengthAreEqual = Compare.EQ(this.Length, other.Length);

                bool angleAreEqual;
                if (lengthAreEqual)
                {
                    Vector v0 = Geo.GetVectorLineSegment(this.MainPoint1, this.MainPoint2);
                    Vector v1 = Geo.GetVectorLineSegment(other.MainPoint1, other.MainPoint2);

                    double angle = v0.GetAngleBetween(v1) * Constants.RAD_TO_DEG;
                    if (Compare.ZR(angle) || Compare.EQ(angle, 180) || Compare.EQ(angle, 360) || Compare.EQ(angle, -180) ||
                        Compare.EQ(angle, -360))
                    {
                        angleAreEqual = true;
                    }
                    else
                    {
                        angleAreEqual = Compare.EQ(angle, -180) || Compare.EQ(angle, -360);
                    }
                }
                else
                {
                    return false;
                }

                return angleAreEqual;
            }

            /// <summary>
            /// Rounds only the stored length. The points stay as they are.
            /// </summary>
            public void Round(int digits)
            {
                this.Length = Math.Round(this.Length, digits);
            }

            /// <summary>
            /// Returns an end of the longest span between consecutive points: the first end when
            /// initPoint is true, otherwise the second. An empty segment gives null, and equal
            /// spans keep the earliest.
            /// </summary>
            private Point ReturnMainPoints(bool initPoint)
            {
                if (this.Count == 0)
                {
                    return null;
                }

                int index = 0;
                {
                    double longest = 0;
                    for (int i = 0; i < this.Count - 1; i++)
                    {
                        double distance = Geo.GetDistanceBeetveenTwoPoints3D(this[i], this[i + 1]);
                        if (Compare.GT(distance, longest))
                        {
                            index = i;

                            longest = distance;
                        }
                    }
                }

                return initPoint ? this[index] : this[index + 1];
            }
        }

        public partial class RebarGeometry : List<Point>
        {
            /// <summary>
            /// The nested RebarGeometry wraps one Tekla geometry as a list of its shape points,
            /// with hooks, radii and sizes. bendingRadiuses is the Tekla list itself, so the
            /// removals in UpdateHook change that list.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private ArrayList bendingRadiuses;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private double diameter;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private RebarHookData endHook;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private double mandrelSize;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string rebarSize;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private PolyLine shape;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private RebarHookData startHook;

            /// <summary>
            /// Takes diameter, radii and shape from the hooked geometry and hooks from the
            /// reinforcement type. It then clears each hook whose end point is identical in the
            /// hookless geometry. Any null argument throws ArgumentNullException.
            /// </summary>
            public RebarGeometry(Reinforcement reinforcement, Tekla.Structures.Model.RebarGeometry rebarGeometry,
                Tekla.Structures.Model.RebarGeometry rebarGeometryNoHooks)
            {
                if (reinforcement == null || rebarGeometry == null || rebarGeometryNoHooks == null)
                {
                    throw new ArgumentNullException();
                }

                this.Diameter = rebarGeometry.Diameter;
                this.BendingRadiuses = rebarGeometry.BendingRadiuses;
                this.Shape = rebarGeometry.Shape;

                this.StartHook = new RebarHookData();
                this.StartHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
                this.EndHook = new RebarHookData();
                this.EndHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
                // The mandrel size is twice the bending radius only when all radii are equal, for
                // example radii 24, 24 give 48. With no radii it is 0, and with unequal radii it
                // keeps its default.
                if (this.BendingRadiuses.Count > 0)
                {
                    bool bendingsAreEqual = true;
                    for (var i = 1; (i < this.BendingRadiuses.Count) && bendingsAreEqual; i++)
                    {
                        if (Compare.NE((double)this.BendingRadiuses[i - 1], (double)this.BendingRadiuses[i]))
                        {
                            bendingsAreEqual = false;
                        }
                    }

                    if (bendingsAreEqual)
                    {
                        this.MandrelSize = (double)this.BendingRadiuses[0] * 2;
                    }
                }
                else
                {
                    this.MandrelSize = 0;
                }

                // Types not listed keep the NO_HOOK hooks created above.
                if (reinforcement is SingleRebar)
                {
                    SingleRebar singleRebar = reinforcement as SingleRebar;
                    this.StartHook = singleRebar.StartHook;
                    this.EndHook = singleRebar.EndHook;
                }
                else if (reinforcement is RebarGroup)
                {
                    RebarGroup rebarGroup = reinforcement as RebarGroup;
                    this.StartHook = rebarGroup.StartHook;
                    this.EndHook = rebarGroup.EndHook;
                }
                else if (reinforcement is RebarMesh)
                {
                    RebarMesh rebarMesh = reinforcement as RebarMesh;
                    this.StartHook = rebarMesh.StartHook;
                    this.EndHook = rebarMesh.EndHook;
                }
                else if (reinforcement is CircleRebarGroup)
                {
                    CircleRebarGroup circleRebarGroup = reinforcement as CircleRebarGroup;
                    this.StartHook = circleRebarGroup.StartHook;
                    this.EndHook = circleRebarGroup.EndHook;
                }

                {
                    List<Point> points = Geo.ConvertPolygon(rebarGeometryNoHooks);
                    List<Point> shape2 = Geo.ConvertPolygon(this.Shape);
                    // A start point shared by both geometries means there is no start hook,
                    // whatever the reinforcement's hook data says. The end is tested the same way.
                    if (Geo.CompareTwoPoints3D(points.First(), shape2.First()))
                    {
                        this.StartHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
                    }

                    if (Geo.CompareTwoPoints3D(points.Last(), shape2.Last()))
                    {
                        this.EndHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
                    }
                }

                this.ReadRebarSize(reinforcement);
                // The shape points are copied in order, so the list starts out in the same order
                // as Shape.Points.
                this.AddRange(this.Shape.Points.ToArray().Cast<Point>().ToList());
            }

            public ArrayList BendingRadiuses
            {
                get { return this.bendingRadiuses; }
                private set { this.bendingRadiuses = value; }
            }

            public double Diameter
            {
                get { return this.diameter; }
                private set { this.diameter = value; }
            }

            public RebarHookData EndHook
            {
                get { return this.endHook; }
                private set { this.endHook = value; }
            }

            public double MandrelSize
            {
                get { return this.mandrelSize; }
                private set { this.mandrelSize = value; }
            }

            public string RebarSize
            {
                get { return this.rebarSize; }
                private set { this.rebarSize = value; }
            }

            public PolyLine Shape
            {
                get { return this.shape; }
                private set { this.shape = value; }
            }

            public RebarHookData StartHook
            {
                get { return this.startHook; }
                private set { this.startHook = value; }
            }

            /// <summary>
            /// Reverses the list, the shape points and the hooks together, so StartHook keeps
            /// describing the first point.
            /// </summary>
            public virtual void Reverse()
            {
                base.Reverse();

                this.Shape.Points.Reverse();
                var tmp = this.StartHook;
                this.StartHook = this.EndHook;
                this.EndHook = tmp;
            }

            /// <summary>
            /// Runs UpdateHook for the start, then reverses radii and points so the same code
            /// handles the end, and reverses them back. The tuple reports whether a radius was
            /// removed at the start (Item1) and at the end (Item2).
            /// </summary>
            public Tuple<bool, bool> UpdatePoints()
            {
                bool start = this.UpdateHook(this.StartHook);

                this.BendingRadiuses.Reverse();
                this.Shape.Points.Reverse();
                bool end = this.UpdateHook(this.EndHook);
                this.BendingRadiuses.Reverse();
                this.Shape.Points.Reverse();

                return new Tuple<bool, bool>(start, end);
            }

            /// <summary>
            /// Removes bending radius 1, the second from the current start, when the hook exists,
            /// the shape has more than three points and the hook angle magnitude is above 90 and at
            /// most 180. Returns whether it removed one.
            /// </summary>
            private bool UpdateHook(RebarHookData activeHook)
            {
                bool radiusRemoved = false;
                if (activeHook.Shape != RebarHookData.RebarHookShapeEnum.NO_HOOK)
                {
                    int countOriginalPoints = this.Shape.Points.Count;
                    if (countOriginalPoints > 3)
                    {
                        if ((Compare.GE(activeHook.Angle, -180) && Compare.LT(activeHook.Angle, -90)) ||
                            (Compare.GT(activeHook.Angle, 90) && Compare.LE(activeHook.Angle, 180)))
                        {
                            radiusRemoved = true;
                            this.BendingRadiuses.RemoveAt(1);
                        }
                    }
                }

                return radiusRemoved;
            }
        }
    }
}
