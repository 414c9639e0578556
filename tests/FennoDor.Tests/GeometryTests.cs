using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using pelnovel;
using Tekla.Structures;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Xunit;

namespace FennoDor.Tests
{
    /// <summary>
    /// The library's geometry: cut angles of panels, unfolded bars, bar bending data and debug graphics, then the
    /// rules they rest on (work planes, tolerant comparison, rounded paths, intersections).
    /// </summary>
    public class GeometryTests
    {
        /// <summary>
        /// Diameter of every L bar and every straight longitudinal bar; half of it is added to the
        /// bending radius to reach the bar's axis.
        /// </summary>
        private const double BarDiameter = 10;
        /// <summary>
        /// The radius given to every interior point of a bar built by Bar.
        /// </summary>
        private const double BendingRadius = 40;

        /// <summary>
        /// An L bar of legs 1000 and 500 with one 90° bend: legs minus the two tangents plus the arc of the
        /// bar's axis (radius = bending radius + half the diameter).
        /// </summary>
        private static readonly double DevelopedLength = 1500 - 2 * (BendingRadius + BarDiameter / 2)
            + (BendingRadius + BarDiameter / 2) * Math.PI / 2;

        /// <summary>
        /// Angle in degrees of a panel end leaning 500 in X over the 1200 width, about 67.38°; its
        /// supplement is about 112.62°.
        /// </summary>
        private static readonly double InclineAngle = Math.Atan2(1200, 500) * 180 / Math.PI;

        /// <summary>
        /// Handed to Unfold and SetPlane; each test gets a new one, because xUnit builds a new
        /// class instance per test.
        /// </summary>
        private readonly Model model = new Model();

        public GeometryTests()
        {
            // Runs before each test, so objects inserted or drawn by an earlier test are gone.
            StandIn.Reset();
        }

        /// <summary>
        /// Takes the contour as X,Y pairs at a fixed Z of 3000; an odd count of numbers throws
        /// IndexOutOfRangeException on the last pair.
        /// </summary>
        private static ContourPlate InsertPanel(params double[] contourXY)
        {
            ContourPlate panel = new ContourPlate { Name = "PANEL" };
            panel.Profile.ProfileString = "PL220";
            for (int index = 0; index < contourXY.Length; index += 2)
            {
                panel.AddContourPoint(new Point(contourXY[index], contourXY[index + 1], 3000));
            }
            panel.Insert();
            return panel;
        }

        /// <summary>
        /// Takes the points as X,Y,Z triples and gives every interior point the same bending
        /// radius. Fewer than two points make the repeat count negative, so Enumerable.Repeat
        /// throws. Two points give a straight bar with no radii.
        /// </summary>
        private static RebarGeometry Bar(double diameter, params double[] coordinates)
        {
            ArrayList points = new ArrayList();
            for (int index = 0; index < coordinates.Length; index += 3)
            {
                points.Add(new Point(coordinates[index], coordinates[index + 1], coordinates[index + 2]));
            }
            // The cast boxes each radius, so the ArrayList holds doubles as objects, one per bend.
            ArrayList bendingRadiuses = new ArrayList(Enumerable.Repeat((object)BendingRadius, points.Count - 2).ToList());
            return new RebarGeometry(new PolyLine(points), diameter, bendingRadiuses);
        }

        private static RebarGeometry LBar(double y)
        {
            // Legs of 1000 along X and 500 up Z in the plane Y = y, with one 90° bend at (1000, y,
            // 0).
            return Bar(BarDiameter, 0, y, 0, 1000, y, 0, 1000, y, 500);
        }

        private static double Length(LineSegment line)
        {
            return Distance.PointToPoint(line.Point1, line.Point2);
        }

        /// <summary>
        /// Fixed order: start saws 0–3, start bevels 4–7, end saws 8–11, end bevels 12–15. The
        /// inclined-end test indexes into this order.
        /// </summary>
        private static double[] AllAngles(CutAngles angles)
        {
            return new[]
            {
                angles.StartTopSaw1, angles.StartTopSaw2, angles.StartBottomSaw1, angles.StartBottomSaw2,
                angles.StartTopBevel1, angles.StartTopBevel2, angles.StartBottomBevel1, angles.StartBottomBevel2,
                angles.EndTopSaw1, angles.EndTopSaw2, angles.EndBottomSaw1, angles.EndBottomSaw2,
                angles.EndTopBevel1, angles.EndTopBevel2, angles.EndBottomBevel1, angles.EndBottomBevel2
            };
        }

        #region CutAngles

        [Fact]
        public void APanelWithSquareEndsHasOnlyRightCutAngles()
        {
            CutAngles angles = new CutAngles();

            angles.GetAllPartCutAngles(InsertPanel(0, 0, 6000, 0, 6000, 1200, 0, 1200));

            // A rectangle 6000 by 1200 has no leaning edge, so all sixteen angles must be 90 to
            // six decimals.
            Assert.All(AllAngles(angles), angle => Assert.Equal(90, angle, 6));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnInclinedEndTakesTheInclineAsItsBevelAndTheRestStaysRight(bool inclinedAtEnd)
        {
            CutAngles angles = new CutAngles();

            // Only the last edge leans: at the end it runs from (6000,0) to (6500,1200); at the
            // start it runs from (500,1200) to (0,0).
            angles.GetAllPartCutAngles(inclinedAtEnd
                ? InsertPanel(0, 0, 6000, 0, 6500, 1200, 0, 1200)
                : InsertPanel(0, 0, 6000, 0, 6000, 1200, 500, 1200));

            double[] all = AllAngles(angles);
            // 12 is EndTopBevel1 and 4 is StartTopBevel1 in AllAngles.
            int firstInclinedBevel = inclinedAtEnd ? 12 : 4;
            // For an end lean, the top bevels are about 67.38 and the bottom bevels about 112.62.
            // For a start lean, the two are swapped.
            double topBevel = inclinedAtEnd ? InclineAngle : 180 - InclineAngle;
            Assert.Equal(new[] { topBevel, topBevel, 180 - topBevel, 180 - topBevel }, all.Skip(firstInclinedBevel).Take(4),
                new DoubleComparer(6));
            Assert.All(all.Take(firstInclinedBevel).Concat(all.Skip(firstInclinedBevel + 4)), angle => Assert.Equal(90, angle, 6));
        }

        #endregion

        #region Unfold

        [Fact]
        public void ABentSingleBarUnfoldsToItsDevelopedLength()
        {
            SingleRebar bar = new SingleRebar { Size = "10" };
            bar.Geometries.Add(LBar(0));
            bar.Insert();

            List<LineSegment> lines = Unfold.RebarAuto(new List<Reinforcement> { bar }, false, model);

            // 1500 − 2·45 + 45·π/2 ≈ 1480.686, to three decimals.
            Assert.Equal(DevelopedLength, Length(lines.Single()), 3);
        }

        [Fact]
        public void AGroupUnfoldsEveryBarSideBySide()
        {
            RebarGroup group = new RebarGroup { Size = "10" };
            group.Geometries.Add(LBar(0));
            group.Geometries.Add(LBar(200));
            group.Insert();

            List<LineSegment> lines = Unfold.RebarAuto(new List<Reinforcement> { group }, false, model);

            Assert.Equal(2, lines.Count);
            Assert.All(lines, line => Assert.Equal(DevelopedLength, Length(line), 3));
            // The bars were 200 apart in Y, and the unfolded lines must keep that spacing.
            Assert.Equal(200, Geo.GetDistanceBetweenTwoLineSegments3D(lines[0].Point1, lines[0].Point2,
                lines[1].Point1, lines[1].Point2, false), 6);
        }

        [Fact]
        public void AMeshUnfoldsItsBentBarsAndSetsTheCrossBarsAtTheirDistancesOnTop()
        {
            RebarMesh mesh = new RebarMesh { LongitudinalSize = "10", CrossSize = "8", LeftOverhangCross = 50 };
            mesh.Geometries.Add(LBar(0));
            mesh.Geometries.Add(LBar(200));
            foreach (double x in new double[] { 100, 400, 700 })
            {
                // Straight cross bars along Y at Z 9, which is half of 10 plus half of 8, so they
                // lie against the horizontal legs.
                mesh.Geometries.Add(Bar(8, x, -50, 9, x, 250, 9));
            }
            foreach (double z in new double[] { 200, 400 })
            {
                // Cross bars at X 1009 lie against the upright legs at heights 200 and 400.
                mesh.Geometries.Add(Bar(8, 1009, -50, z, 1009, 250, z));
            }
            // Distance along the unfolded bar where the upright leg's straight part starts: 955 of
            // straight leg plus the 70.686 arc, about 1025.686. A bar at height z then sits at
            // 1025.686 + z − 45.
            double bentLegStart = 1000 - (BendingRadius + BarDiameter / 2) + (BendingRadius + BarDiameter / 2) * Math.PI / 2;
            // Gaps between consecutive cross bars: 100→400→700, then 700 to bentLegStart+155
            // (about 480.686), then 200 up the leg.
            mesh.CrossDistances = new ArrayList { 300.0, 300.0, bentLegStart + 155 - 700, 200.0 };
            mesh.LongitudinalDistances = new ArrayList { 200.0 };
            mesh.Insert();

            List<LineSegment> lines = Unfold.RebarAuto(new List<Reinforcement> { mesh }, false, model);

            // Unfolded longitudinal bars run along X, so a line whose two ends share an X is taken
            // as a cross bar.
            List<LineSegment> crossBars = lines.Where(line => Compare.EQ(line.Point1.X, line.Point2.X)).OrderBy(line => line.Point1.X).ToList();
            Assert.Equal(new[] { DevelopedLength, DevelopedLength }, lines.Except(crossBars).Select(Length).ToArray(),
                new DoubleComparer(3));
            // The first three keep their X, and the two on the upright leg move to 1180.686 and
            // 1380.686.
            Assert.Equal(new[] { 100, 400, 700, bentLegStart + 155, bentLegStart + 355 }, crossBars.Select(line => line.Point1.X).ToArray(),
                new DoubleComparer(3));
            Assert.All(crossBars, line =>
            {
                // Each cross bar is expected to start at Y −50 and span 300, reaching Y 250. Its Z
                // is −9, its offset of 9 with the sign turned.
                Assert.Equal(-50, line.Point1.Y, 6);
                Assert.Equal(300, Length(line), 6);
                Assert.Equal(-9, line.Point1.Z, 6);
            });
        }

        #endregion

        #region RebarInfo

        [Fact]
        public void AStraightBarIsOneSegmentOfItsLength()
        {
            SingleRebar bar = new SingleRebar { Size = "10" };
            bar.Geometries.Add(Bar(BarDiameter, 0, 0, 0, 2000, 0, 0));
            bar.Insert();

            RebarInfo info = new RebarInfo(bar, 0);

            Assert.Equal("10", info.NominalDiameter);
            Assert.Equal(2000, info.Single().Length);
            // With no bend there is no mandrel, so the size is 0.
            Assert.Equal(0, info.MandrelSize);
        }

        [Fact]
        public void ABarWithTwoRightBendsGivesOuterSegmentLengthsBendingAnglesAndTheLongestSegment()
        {
            SingleRebar bar = new SingleRebar { Size = "10" };
            bar.Geometries.Add(Bar(BarDiameter, 0, 500, 0, 0, 0, 0, 2000, 0, 0, 2000, 500, 0));
            bar.Insert();

            RebarInfo info = new RebarInfo(bar, 0);

            // Outer dimensions add half the diameter at each bent end: 500+5, 2000+5+5, 500+5.
            Assert.Equal(new[] { 505.0, 2010.0, 505.0 }, info.Select(segment => segment.Length).ToArray());
            // The first entry is skipped and signs are dropped; only the two bends, each 90° in
            // magnitude, are compared.
            Assert.Equal(new[] { 90.0, 90.0 }, info.BendingYAngles.Skip(1).Select(angle => Math.Round(Math.Abs(angle), 6)).ToArray());
            Assert.Equal(1, info.IndexOfLongestSegment3D);
            Assert.Equal(2010, info.LongestSegment3D.Length);
            // The mandrel size is twice the bending radius: 80.
            Assert.Equal(2 * BendingRadius, info.MandrelSize);
        }

        [Fact]
        public void ABarWhoseFirstLegStandsUpGivesItsOuterSegmentLengths()
        {
            SingleRebar bar = new SingleRebar { Size = "10" };
            bar.Geometries.Add(Bar(BarDiameter, 0, 0, 1000, 0, 0, 0, 2000, 0, 0));
            bar.Insert();

            // With the first leg vertical, the outer lengths are still 1000+5 and 2000+5.
            Assert.Equal(new[] { 1005.0, 2005.0 }, new RebarInfo(bar, 0).Select(segment => segment.Length).ToArray());
        }

        [Fact]
        public void ASizeWithAGradeTakesTheDiameterFromItsFirstNumberAndASizeWithNoNumberIsRefused()
        {
            // Each call inserts a fresh bar with one 45° bend and returns its segment lengths, so
            // the sizes can be compared on equal geometry.
            Func<string, double[]> lengthsOfABentBar = size =>
            {
                SingleRebar bar = new SingleRebar { Size = size };
                bar.Geometries.Add(Bar(BarDiameter, 0, 0, 0, 1000, 0, 0, 2000, 1000, 0));
                bar.Insert();
                return new RebarInfo(bar, 0).Select(segment => segment.Length).ToArray();
            };

            // The grade after the number changes no length.
            Assert.Equal(lengthsOfABentBar("10"), lengthsOfABentBar("10 B500A"));
            // With no leading number the size cannot be read, and RebarInfo throws
            // FormatException.
            Assert.Throws<FormatException>(() => lengthsOfABentBar("B"));
        }

        [Fact]
        public void ACircularGroupIsOneSegmentOfItsCircumferenceLessTheOffsets()
        {
            CircleRebarGroup group = new CircleRebarGroup
            {
                Size = "10",
                StirrupType = CircleRebarGroup.CircleRebarGroupStirrupTypeEnum.STIRRUP_TYPE_POLYGONAL,
                RadiusValues = new ArrayList { 500.0 },
                StartPointOffsetValue = 100,
                EndPointOffsetValue = 50
            };
            List<double> coordinates = new List<double>();
            // index runs 0 to 24, 25 points in all, so the last point repeats the first and closes
            // a 24-sided polygon of radius 500 at Z 1000.
            for (int index = 0; index <= 24; index++)
            {
                double angle = 2 * Math.PI * index / 24;
                coordinates.AddRange(new[] { 500 * Math.Cos(angle), 500 * Math.Sin(angle), 1000.0 });
            }
            group.Geometries.Add(Bar(BarDiameter, coordinates.ToArray()));
            group.Insert();

            RebarInfo info = new RebarInfo(group, 0);

            // The expected length uses the true circle of RadiusValues, not the polygon: 2π·500 −
            // (100+50) ≈ 2991.593.
            double length = 2 * Math.PI * 500 - 150;
            Assert.Equal(length, info.Single().Length, 6);
            // The last angle is the share of 360° that the shortened length sweeps:
            // 360·2991.593/3141.593 ≈ 342.8°.
            Assert.Equal(360 * length / (2 * Math.PI * 500), info.BendingYAngles.Last(), 6);
        }

        [Theory]
        [InlineData(0, "10")]
        [InlineData(2, "8")]
        public void AMeshBarTakesTheMeshSizeOfItsDiameter(int geometryIndex, string size)
        {
            RebarMesh mesh = new RebarMesh { LongitudinalSize = "10", CrossSize = "8 B500A" };
            mesh.Geometries.Add(LBar(0));
            mesh.Geometries.Add(LBar(200));
            mesh.Geometries.Add(Bar(8, 100, -50, 9, 100, 250, 9));
            mesh.Insert();

            // StartsWith accepts the cross size whether or not the grade after "8" stays.
            Assert.StartsWith(size, new RebarInfo(mesh, geometryIndex).NominalDiameter);
        }

        #endregion

        #region UI

        [Fact]
        public void DrawPlaneDrawsTheThreeAxesAndTheirNames()
        {
            CoordinateSystem plane = new CoordinateSystem(new Point(100, 200, 0), new Vector(2, 0, 0), new Vector(0, 5, 0));
            UI.DrawPlane(plane, UI.red, UI.blue, "plane");

            List<GraphicsDrawer.DrawnItem> drawn = GraphicsDrawer.Drawn;
            // Each axis is drawn 1500 long from the origin whatever its given length. Z is X×Y:
            // (2,0,0)×(0,5,0) = (0,0,10), giving (100,200,1500).
            Assert.Equal(new[] { new Point(1600, 200, 0), new Point(100, 1700, 0), new Point(100, 200, 1500) },
                drawn.Where(item => item.Kind == "LineSegment").Select(item => item.Points[1]).ToArray());
            Assert.Equal(new[] { "X", "Y", "Z", "plane" }, drawn.Where(item => item.Kind == "Text").Select(item => item.Text).ToArray());
            // The plane's own axis vectors must come back unscaled.
            Assert.Equal(new[] { new Vector(2, 0, 0), new Vector(0, 5, 0) }, new[] { plane.AxisX, plane.AxisY });
        }

        [Fact]
        public void DrawPolygonDrawsTheClosedOutlineAtTheOffset()
        {
            List<Point> square = new List<Point> { new Point(0, 0, 0), new Point(10, 0, 0), new Point(10, 10, 0), new Point(0, 10, 0) };

            UI.DrawPolygon(square, UI.green, UI.DrawPolygonTextType.None, "", 0, 0, 5);

            // Four segments, the last one closing from (0,10) back to (0,0).
            Assert.Equal(new[] { "(0,0)-(10,0)", "(10,0)-(10,10)", "(10,10)-(0,10)", "(0,10)-(0,0)" },
                GraphicsDrawer.Drawn.Select(item => string.Format("({0},{1})-({2},{3})", item.Points[0].X, item.Points[0].Y, item.Points[1].X, item.Points[1].Y)).ToArray());
            // Every point is lifted to the given Z of 5.
            Assert.All(GraphicsDrawer.Drawn, item => Assert.All(item.Points, point => Assert.Equal(5, point.Z)));
        }

        [Fact]
        public void DrawFilledPolygonDrawsBothSidesThroughTheDrawersInternalMethod()
        {
            Polygon triangle = Geo.ConvertPolygon(new List<Point> { new Point(0, 0, 0), new Point(10, 0, 0), new Point(0, 10, 0) });

            Assert.True(UI.DrawFilledPolygon(triangle, UI.purple));

            Assert.Equal(new[] { "Polygon", "Polygon" }, GraphicsDrawer.Drawn.Select(item => item.Kind).ToArray());
            // The two polygons are the same points, first in order and then reversed.
            Assert.Equal(triangle.Points.Cast<Point>().ToArray(), GraphicsDrawer.Drawn[0].Points.ToArray());
            Assert.Equal(triangle.Points.Cast<Point>().Reverse().ToArray(), GraphicsDrawer.Drawn[1].Points.ToArray());
        }

        #endregion

        #region Rules

        [Fact]
        public void SetPlaneNestsAndCarriesItsPointsThereAndBack()
        {
            Point point = new Point(1000, 500, 0);
            SetPlane setPlane = new SetPlane(model);
            // The same Point object is added twice.
            setPlane.Add(new[] { point, point });

            setPlane.Begin(new CoordinateSystem(new Point(1000, 0, 0), new Vector(0, 1, 0), new Vector(-1, 0, 0)));
            // Relative to origin (1000,0,0), the point is (0,500,0); along X (0,1,0) that gives x
            // 500, and along Y (−1,0,0) it gives y 0. It is moved once only: a second move would
            // give (0,500,0).
            Assert.Equal(new Point(500, 0, 0), point);
            // The three points are origin, a point on X and a point on Y, all given in the first
            // plane.
            setPlane.Begin(new Point(100, 0, 0), new Point(100, 0, 100), new Point(100, 100, 0));
            // Origin (100,0,0), X (0,0,1), Y (0,1,0), and Z = X×Y = (−1,0,0). The point (500,0,0)
            // is 400 from the origin along Z's opposite, giving z −400.
            Assert.Equal(new Point(0, 0, -400), point);
            setPlane.End();
            Assert.Equal(new Point(500, 0, 0), point);
            setPlane.End();
            // A third End with no Begin left must leave the point and the global plane as they
            // are.
            setPlane.End();

            Assert.Equal(new Point(1000, 500, 0), point);
            // The model's work plane is global again, so its matrix maps any point to itself.
            Assert.Equal(new Point(1, 2, 3),
                model.GetWorkPlaneHandler().GetCurrentTransformationPlane().TransformationMatrixToGlobal.Transform(new Point(1, 2, 3)));
        }

        [Fact]
        public void SetPlaneForgetsRemovedPointsAndCarriesThoseAddedInsideBack()
        {
            Point forgotten = new Point(10, 0, 0);
            Point addedInside = new Point(0, 0, 0);
            SetPlane setPlane = new SetPlane(model);
            setPlane.Add(new ArrayList { forgotten });

            setPlane.Begin(new CoordinateSystem(new Point(0, 0, 100), new Vector(1, 0, 0), new Vector(0, 1, 0)));
            setPlane.RemoveAllPoints();
            setPlane.Add(new List<Point> { addedInside });
            setPlane.End();

            // Removed before End, so it keeps its local coordinates: (10,0,−100) in a plane raised
            // 100.
            Assert.Equal(new Point(10, 0, -100), forgotten);
            // Added in local coordinates inside the plane, so End carries it to global Z 100.
            Assert.Equal(new Point(0, 0, 100), addedInside);
        }

        [Theory]
        [InlineData(1.0, 1.00005, true, false, false)]
        [InlineData(1.0, 1.0002, false, false, true)]
        [InlineData(1.0, 0.9998, false, true, false)]
        public void CompareTakesValuesWithinTheToleranceAsEqual(double value1, double value2, bool equal, bool greater, bool less)
        {
            // A difference of 0.00005 counts as equal and one of 0.0002 does not, so the tolerance
            // lies between the two.
            Assert.Equal(equal, Compare.EQ(value1, value2));
            Assert.Equal(!equal, Compare.NE(value1, value2));
            Assert.Equal(greater, Compare.GT(value1, value2));
            Assert.Equal(less, Compare.LT(value1, value2));
            // GE must be the negation of LT, and LE the negation of GT.
            Assert.Equal(!less, Compare.GE(value1, value2));
            Assert.Equal(!greater, Compare.LE(value1, value2));
            Assert.Equal(equal, Compare.ZR(value1 - value2));
            Assert.Equal(!equal, Compare.NZ(value1 - value2));
        }

        [Theory]
        [InlineData(90)]
        [InlineData(45)]
        [InlineData(150)]
        [InlineData(0)]
        public void RoundPath2DIsAsLongAsTheDevelopedBar(double bendAngle)
        {
            double radius = BendingRadius + BarDiameter / 2;
            double angle = bendAngle * Math.PI / 180;
            // Legs of 1000 and 500 meeting at the origin; bendAngle is how far the second leg
            // turns from straight on.
            List<Point> path = new List<Point> { new Point(-1000, 0, 0), new Point(0, 0, 0), new Point(500 * Math.Cos(angle), 500 * Math.Sin(angle), 0) };

            List<Point> rounded = Geo.RoundPath2D(path, new ArrayList { BendingRadius }, BarDiameter);

            double length = rounded.Zip(rounded.Skip(1), Distance.PointToPoint).Sum();
            // Tangents of r·tan(θ/2) are cut from each leg and an arc r·θ is added. At 90° this
            // gives 1480.686, the same as DevelopedLength; at 0° it gives 1500.
            Assert.Equal(1500 - 2 * radius * Math.Tan(angle / 2) + radius * angle, length, 3);
            Assert.Equal(path.First(), rounded.First());
            Assert.Equal(path.Last(), rounded.Last());
        }

        [Fact]
        public void IntersectionsOfParallelLinesAndPlanesAreNull()
        {
            // The ray runs along X, parallel to a plane with normal Z, so there is no point.
            Assert.Null(Intersect.RayToPlaneIntersection3D(new Point(0, 0, 10), new Vector(1, 0, 0), new Vector(0, 0, 1), new Point(), false));
            // Both segments run along X, 5 apart, so they are parallel.
            Assert.Null(Intersect.IntersectionPointBetweenTwoLinesegments3D(new Point(0, 0, 0), new Point(10, 0, 0),
                new Point(0, 5, 0), new Point(20, 5, 0), false));

            Assert.Equal(new Point(0, 0, 0), Intersect.RayToPlaneIntersection3D(new Point(0, 0, 10), new Vector(0, 0, 1), new Vector(0, 0, 1), new Point(), false));
            // The plane at Z 0 lies behind a ray going up from Z 10. With false the hit is
            // returned anyway; with true it is not.
            Assert.Null(Intersect.RayToPlaneIntersection3D(new Point(0, 0, 10), new Vector(0, 0, 1), new Vector(0, 0, 1), new Point(), true));
            // The segments cross 2 apart in Z, and the result is the midpoint (5,0,1) of the
            // shortest link between them.
            Assert.Equal(new Point(5, 0, 1), Intersect.IntersectionPointBetweenTwoLinesegments3D(new Point(0, 0, 0), new Point(10, 0, 0),
                new Point(5, -5, 2), new Point(5, 5, 2), true));
        }

        [Theory]
        [InlineData(true, 10)]
        [InlineData(false, 30)]
        public void TheBoolOfLineMethodsKeepsResultsOnTheSegment(bool limitToSegment, double closestX)
        {
            // From (30,5,0), the line's foot is (30,0,0); kept on the segment, the result is its
            // end (10,0,0).
            Assert.Equal(new Point(closestX, 0, 0),
                Geo.GetClosestPointBetweenPointAndLineSegment3D(new Point(30, 5, 0), new Point(0, 0, 0), new Point(10, 0, 0), limitToSegment));
        }

        #endregion

        /// <summary>
        /// Lets Assert.Equal compare double sequences to a number of decimals.
        /// </summary>
        private class DoubleComparer : IEqualityComparer<double>
        {
            private readonly int precision;

            public DoubleComparer(int precision)
            {
                this.precision = precision;
            }

            public bool Equals(double value1, double value2)
            {
                // Equal when the difference rounds to zero, for example below 0.5e-6 at six
                // decimals.
                return Math.Round(value1 - value2, precision) == 0;
            }

            public int GetHashCode(double value)
            {
                // Every value gets the same hash, so values close enough to be equal are never
                // split apart by their hashes, and Equals alone decides.
                return 0;
            }
        }
    }
}
