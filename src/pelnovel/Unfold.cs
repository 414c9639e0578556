/*
 * Converts Tekla Structures reinforcement into straight line segments that show each bar laid out
 * flat. A bent bar becomes one segment as long as its path with rounded bends, placed so that a
 * chosen segment of the bar keeps its position and the earlier segments run back along X.
 * RebarAuto is the entry point and sends each item to the single bar, mesh or group routine, which
 * ends in UnfoldRebarGeometry or in the mesh layout code. Group bars after the first choose their
 * reference segment by how close it is to segments already unfolded, so the group output depends
 * on the order of the geometries. Coordinate work happens between paired Begin and End calls on
 * SetPlane objects that each call creates for itself, with points added to them before End.
 */
using Tekla.Structures.Datatype;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Point = Tekla.Structures.Geometry3d.Point;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Line = Tekla.Structures.Geometry3d.Line;

namespace pelnovel
{
    public static class Unfold
    {
        /// <summary>
        /// Returns unfolded segments for a list of reinforcement. When the first item is a
        /// RebarGroup, every item is cast to RebarGroup and all are unfolded together, so later
        /// groups align to segments of earlier ones. An item of another type throws during the
        /// cast, and that or any other exception in the group path is swallowed; each item is then
        /// unfolded on its own. An empty list throws from First(). Items that are not SingleRebar,
        /// RebarMesh or RebarGroup add nothing.
        /// </summary>
        public static
        List<LineSegment> RebarAuto(List<Reinforcement> reinforcements, bool unfoldByLongest, Model model)
        {
            var firstReinforcement = reinforcements.First();
            if (firstReinforcement is RebarGroup)
            {
                try
                {
                    List<RebarGroup> rebarGroupList = new List<RebarGroup>();
                    foreach(RebarGroup reinforcement in reinforcements)
                    {
                        rebarGroupList.Add(reinforcement);
                    }
                    return RebarGroupList(rebarGroupList, model);
                }
                catch {}
            }
            // Path used after the group attempt fails or when the first item is not a group.
            // Results are appended in input order, and unfoldByLongest reaches only single bars
            // and meshes; groups always use the distance rule of RebarGroupList.
            List<LineSegment> unfoldPoints = new List<LineSegment>();
            foreach (Reinforcement reinforcement in reinforcements)
            {
                if (reinforcement is SingleRebar)
                {
                    unfoldPoints.AddRange(RebarSingle((SingleRebar)reinforcement, unfoldByLongest, model));
                }
                else if (reinforcement is RebarMesh)
                {
                    unfoldPoints.AddRange(RebarMesh((RebarMesh)reinforcement, unfoldByLongest, model));
                }
                else if (reinforcement is RebarGroup)
                {
                    unfoldPoints.AddRange(RebarGroup((RebarGroup)reinforcement, model));
                }
            }

            return unfoldPoints;
        }
        /// <summary>
        /// Unfolds one group through the list routine, so its bars align only to each other.
        /// </summary>
        public static List<LineSegment> RebarGroup(RebarGroup rebarGroup, Model model)
        {
            List<RebarGroup> rebarGroupToList = new List<RebarGroup>();
            rebarGroupToList.Add(rebarGroup);
            return RebarGroupList(rebarGroupToList, model);
        }

        /// <summary>
        /// Unfolds every bar geometry of every group into one shared result list. The first
        /// geometry becomes the reference and is unfolded from its longest segment. Each later
        /// geometry chooses the segment whose end index becomes segmentEndIndex for
        /// UnfoldRebarGeometry. It prefers the segment nearest the most recently added line, among
        /// those that IsParallel reports as parallel to the first line. If none qualifies, it takes
        /// the segment nearest any line already added.
        /// </summary>
        public static
        List<LineSegment> RebarGroupList(List<RebarGroup> rebarGroupList, Model model)
        {
            List<LineSegment> unfoldPoints = new List<LineSegment>();
            foreach (RebarGroup rebarGroup in rebarGroupList)
            {
                ArrayList rebarGeometries = rebarGroup.GetRebarGeometries(true);
                for (int i = 0; i < rebarGeometries.Count; i++)
                {
                    if(unfoldPoints.Count > 0)
                    {
                        ArrayList rebarPoints = ((RebarGeometry)rebarGeometries[i]).Shape.Points;
                        double distance = double.MaxValue;
                        int startRebar = -1;
                        // startRebar stores j + 1 because UnfoldRebarGeometry takes the index of
                        // the segment's end point; for example, a closest parallel segment running
                        // from point 2 to point 3 yields 3.
                        for (int j = 0; j < rebarPoints.Count - 1; j++)
                        {
                            Point p0 = (Point)rebarPoints[j];
                            Point p1 = (Point)rebarPoints[j + 1];
                            double d = Geo.GetDistanceBetweenTwoLineSegments3D(p0, p1, unfoldPoints[unfoldPoints.Count - 1].Point1, unfoldPoints[unfoldPoints.Count - 1].Point2, false);
                            if (d < distance && IsParallel(p0, p1, unfoldPoints[0].Point1, unfoldPoints[0].Point2))
                            {
                                distance = d;
                                startRebar = j + 1;
                            }
                        }
                        // No segment passed the parallel test, so distance is still
                        // double.MaxValue and the search widens to every earlier line without the
                        // parallel condition.
                        if(startRebar == -1)
                        {
                            for (int j = 0; j < rebarPoints.Count - 1; j++)
                            {
                                foreach (LineSegment lineSegment in unfoldPoints)
                                {
                                    double d = Geo.GetDistanceBetweenTwoLineSegments3D((Point)rebarPoints[j], (Point)rebarPoints[j + 1], lineSegment.Point1, lineSegment.Point2, false);
                                    if (d < distance)
                                    {
                                        distance = d;
                                        startRebar = j + 1;
                                    }
                                }
                            }
                        }
                        // startRebar stays -1 only if no segment produced a distance below
                        // double.MaxValue, for example a shape with fewer than two points; the bar
                        // is then unfolded from its longest segment.
                        if (startRebar != -1)
                        {
                            unfoldPoints.Add(UnfoldRebarGeometry((RebarGeometry)rebarGeometries[i], model, false, startRebar));
                        }
                        else
                        {
                            unfoldPoints.Add(UnfoldRebarGeometry((RebarGeometry)rebarGeometries[i], model, true));
                        }
                    }
                    else 
                    {
                        // Runs only while the list is empty, which for a non-empty first group
                        // means its first geometry, fetched again here.
                        unfoldPoints.Add(UnfoldRebarGeometry((RebarGeometry)rebarGroupList[0].GetRebarGeometries(true)[0], model, true));
                    }
                }
            }
            return unfoldPoints;
        }

        /// <summary>
        /// Lays out a mesh. Bars whose shape has any point count other than two (the straight list)
        /// each become a line with the rounded length of geometry 0, moved back by the length
        /// before the reference segment. Two-point bars (the transverse list) become lines spaced
        /// by the mesh's cross or longitudinal distances, shifted by an overhang and set at a
        /// height spacing in Z. Returns an empty list when there are fewer than two straight bars,
        /// and otherwise orders the result by geometry index, highest first.
        /// </summary>
        public static
        List<LineSegment> RebarMesh(RebarMesh rebarMesh, bool unfoldByLongest, Model model)
        {
            /* List of points. First, nodes along the straight line of a rebar. Second, crosspoints of rebars. Third, overhangs. */
            List<object[]> unfoldPoints = new List<object[]>(); // line, rebarIndex
            // The first two geometries fetched with the flag false provide the three points of
            // straightRebarSetPlane further down.
            RebarGeometry straightRebarMesh = (RebarGeometry)rebarMesh.GetRebarGeometries(false)[0];
            RebarGeometry crossRebarMesh    = (RebarGeometry)rebarMesh.GetRebarGeometries(false)[1];
            /* Get all RebarGeometries */
            int rebar1LongestIndex = 1;
            double crossOffset = 0.0;
            double firstLength = 0.0;
            double maxHeightSpacing = double.MaxValue;
            double highestStraightRebarCoordY = 0.0, highestCrossRebarCoordY = 0.0;
            double rightOverhang = 0.0;
            double leftOverhangCross = rebarMesh.LeftOverhangCross;
            ArrayList rebarGeometries = rebarMesh.GetRebarGeometries(true);
            List<int> rebarIndexesStraight = new List<int>();
            List<int> rebarIndexesTransverse = new List<int>(); //RebarindexCrosswise
            List<ArrayList> rebarRadii = new List<ArrayList>();
            List<double> rebarDiameters = new List<double>();
            // GetMeshRebars fills the index, radius and diameter lists by geometry index, so
            // rebarPoints, rebarRadii and rebarDiameters all share that indexing.
            List<Point[]> rebarPoints = GetMeshRebars(rebarGeometries, ref rebarIndexesStraight, ref rebarIndexesTransverse, ref rebarRadii, ref rebarDiameters);
            if (rebarIndexesStraight.Count < 2)
            {
                return new List<LineSegment>();
            }
            
            /* EDGE CASE: height/width spacing */
            RebarGeometry rebarGeomFirst;
            // Geometry 0 is the template for every straight bar: its rounded path gives their
            // common length and is the path the overhang measurements below are taken against.
            rebarGeomFirst = (RebarGeometry)rebarGeometries[0];
            SetPlane setPlane = new SetPlane(model);
            List<Point> rebarPointsList = new List<Point>();
            for (int i = 0; i < rebarGeomFirst.Shape.Points.Count; i++)
            {
                rebarPointsList.Add((Point)rebarGeomFirst.Shape.Points[i]);
            }
            // Get Points2D (including "fake" rebars and bending shapes
            setPlane.Add(rebarPointsList);
            setPlane.Begin(Geo.GetCoordinateSystemFromPolygon(rebarPointsList));
            List<Point> unfoldPointsFirstRebar = Geo.RoundPath2D(rebarPointsList, rebarGeomFirst.BendingRadiuses, rebarGeomFirst.Diameter);
            // The raw points are dropped and the rounded path is registered in their place, so the
            // plane holds the rounded points, not the raw ones, when End is called.
            setPlane.RemoveAllPoints();
            setPlane.Add(unfoldPointsFirstRebar);
            setPlane.End();
            // Get first rebar length
            firstLength = CalcTotalLength(unfoldPointsFirstRebar);
            // Sum of two bar radii, which is the centre distance when a transverse bar touches a
            // straight bar; for example, diameters 10 and 12 give 11. It is the lower limit for
            // segment distances in UnfoldMeshCrossPointsHeightDist and a floor for the height
            // spacing.
            double bendingRadiusDiameter = rebarDiameters[rebarIndexesTransverse[0]] / 2 + rebarDiameters[rebarIndexesStraight[0]] / 2;
            // Get the distance from the side with the smallest coordinate Y to the closest transverse rebar
            double straightOverhang = UnfoldMeshCrossPointsHeightDist(unfoldPointsFirstRebar.ToArray(), rebarPoints[rebarIndexesTransverse[0]][0], rebarPoints[rebarIndexesTransverse[0]][1], out highestStraightRebarCoordY
                                                                         , bendingRadiusDiameter);
            // The same measurement for the last transverse bar. The smaller horizontal distance of
            // the two becomes rightOverhang, which shifts every transverse line along X.
            double crossOverhang = UnfoldMeshCrossPointsHeightDist(unfoldPointsFirstRebar.ToArray(), rebarPoints[rebarIndexesTransverse[rebarIndexesTransverse.Count - 1]][0], rebarPoints[rebarIndexesTransverse[rebarIndexesTransverse.Count - 1]][1], out highestCrossRebarCoordY
                                                               , bendingRadiusDiameter);

            rightOverhang = Math.Min(straightOverhang, crossOverhang);
            // Get the maximum Height spacing between straight and transverse rebars
            maxHeightSpacing = SmallerInMagnitude(Math.Max(highestStraightRebarCoordY, bendingRadiusDiameter), Math.Max(highestCrossRebarCoordY, bendingRadiusDiameter));
            // With the cross bars located above, the sign of that Z is flipped.
            if (rebarMesh.CrossBarLocation == Tekla.Structures.Model.RebarMesh.RebarMeshCrossBarLocationEnum.LOCATION_ABOVE)
            {
                maxHeightSpacing *= -1;
            }

            SetPlane straightRebarSetPlane = new SetPlane(model);
            SetPlane unfoldByLongestRebarPlane1 = new SetPlane(model);

            straightRebarSetPlane.Add(crossRebarMesh.Shape.Points);
            // The plane is spanned by the first two points of the first geometry and the first
            // point of the second, both fetched with the flag false; the second geometry's points
            // are registered before Begin.
            straightRebarSetPlane.Begin(
                (Point)straightRebarMesh.Shape.Points[0], 
                (Point)straightRebarMesh.Shape.Points[1], 
                (Point)crossRebarMesh.Shape.Points[0]
            );

            Point coordSmallestUnfoldPoint;
            Point coordSmallestUnfoldPoint1;
            double lengthBeforeSegment;

            // Fetched again after Begin, so every coordinate read below is taken while
            // straightRebarSetPlane is active.
            rebarGeometries = rebarMesh.GetRebarGeometries(true);

            coordSmallestUnfoldPoint = (Point)((RebarGeometry)rebarGeometries[0]).Shape.Points[0];
            coordSmallestUnfoldPoint1 = (Point)((RebarGeometry)rebarGeometries[0]).Shape.Points[1];
            // With segment end index 1 the helper returns 0, so by default the reference starts at
            // the bar's first point.
            lengthBeforeSegment = UnfoldMeshCalcLengthBeforeSegment((RebarGeometry)rebarGeometries[0], 1);

            if (unfoldByLongest)
            {
                // Switches the reference to the longest segment of geometry 0 and starts a second
                // plane through that segment and the matching point of geometry 1; the geometries
                // are read again once that plane is active.
                rebar1LongestIndex = UnfoldMeshCalcLongestIndex(((RebarGeometry)rebarGeometries[0]).Shape);
                coordSmallestUnfoldPoint = (Point)((RebarGeometry)rebarGeometries[0]).Shape.Points[rebar1LongestIndex - 1];
                coordSmallestUnfoldPoint1 = (Point)((RebarGeometry)rebarGeometries[0]).Shape.Points[rebar1LongestIndex];
                lengthBeforeSegment = UnfoldMeshCalcLengthBeforeSegment((RebarGeometry)rebarGeometries[0], rebar1LongestIndex);
                unfoldByLongestRebarPlane1.Begin(coordSmallestUnfoldPoint, coordSmallestUnfoldPoint1,  (Point)((RebarGeometry)rebarGeometries[1]).Shape.Points[rebar1LongestIndex - 1]);
                rebarGeometries = rebarMesh.GetRebarGeometries(true);
            }

            /* Straight Rebars */
            coordSmallestUnfoldPoint = null;
            // Reset so that the first straight line built below, not the raw geometry, becomes the
            // reference for placing transverse bars.
            coordSmallestUnfoldPoint1 = null;
            foreach (int i in rebarIndexesStraight) 
            {
                LineSegment lines = new LineSegment();
                // Each straight line starts at its bar's point at the reference index, moved back
                // by lengthBeforeSegment along X, and runs firstLength along X. For example, a
                // point at X = 0 with lengthBeforeSegment 978.54 and firstLength 1478.54 gives X
                // from -978.54 to 500.
                lines.Point1 = (Point)((RebarGeometry)rebarGeometries[i]).Shape.Points[rebar1LongestIndex - 1];
                lines.Point1.X -= lengthBeforeSegment;
                lines.Point2 = new Point(lines.Point1.X + firstLength, lines.Point1.Y, lines.Point1.Z);

                if (coordSmallestUnfoldPoint == null)
                {
                    coordSmallestUnfoldPoint = lines.Point1;
                    coordSmallestUnfoldPoint1 = lines.Point2;
                }

                // Only the longest-segment mode keeps Z; otherwise both ends are flattened to Z =
                // 0.
                if (unfoldByLongest)
                {
                    unfoldByLongestRebarPlane1.Add(new Point[2]{lines.Point1, lines.Point2});
                }
                else 
                {                      
                    lines.Point1.Z = 0.0;
                    lines.Point2.Z = 0.0;
                }

                straightRebarSetPlane.Add(new Point[2]{lines.Point1, lines.Point2});
                // Each entry pairs the line with its geometry index so that the final sort can
                // order straight and transverse lines together.
                unfoldPoints.Add(new object[] {lines, i } );
            }
            /* Transverse Rebars */

            int distanceIndex = 0; 
            int maxIndex = rebarMesh.CrossDistances.Count - 1;
            ArrayList distances = rebarMesh.CrossDistances;
            var rebarSpacings = new List<double>();

            // Chooses which distance list spaces the transverse bars. The flag starts true when
            // the cross and longitudinal lists differ in length. When their lengths match, it
            // becomes true if any spacing between neighbouring straight lines differs from the
            // cross distance at that position. A false flag switches to LongitudinalDistances.
            bool meshSymmetricalAtYAxis = (maxIndex != rebarMesh.LongitudinalDistances.Count - 1);

            // At this point unfoldPoints holds only straight lines, so these are the spacings
            // between the start points of neighbouring straight bars in index order.
            for (int k = 0; k < unfoldPoints.Count - 1 && !meshSymmetricalAtYAxis; k++)
            {
                var point0 = ((LineSegment)unfoldPoints[k][0]).Point1;
                var point1 = ((LineSegment)unfoldPoints[k + 1][0]).Point1;

                rebarSpacings.Add(Geo.GetDistanceBeetveenTwoPoints3D(point0, point1));
            }


            for (int k = 0; k < rebarSpacings.Count && !meshSymmetricalAtYAxis && k < maxIndex; k++)
            {
                if(!Compare.EQ(rebarSpacings[k], (double)rebarMesh.CrossDistances[k]))
                {
                    meshSymmetricalAtYAxis = true;
                }
            }

            // When the list lengths differ, the flag is recomputed as whether the straight line
            // count equals the longitudinal count plus one. For example, two cross distances,
            // three longitudinal distances and four straight lines give true and keep
            // CrossDistances; three straight lines give false.
            if (maxIndex != rebarMesh.LongitudinalDistances.Count - 1)
            {
                meshSymmetricalAtYAxis = (rebarMesh.LongitudinalDistances.Count + 1) == unfoldPoints.Count;
            }

            if (!meshSymmetricalAtYAxis)
            {
                maxIndex = rebarMesh.LongitudinalDistances.Count - 1;
                distances = rebarMesh.LongitudinalDistances;
            }

            foreach (int i in rebarIndexesTransverse)
            {
                // Transverse bars have exactly two shape points, read here while the plane is
                // active.
                Point firstRebarStraightPoint = (Point)((RebarGeometry)rebarGeometries[i]).Shape.Points[0];
                Point secondRebarStraightPoint = (Point)((RebarGeometry)rebarGeometries[i]).Shape.Points[1];

                // locate intresect point of straight end and transverse start
                Point intersectPoint = Intersect.IntersectionPointBetweenTwoLinesegments3D(firstRebarStraightPoint, secondRebarStraightPoint, coordSmallestUnfoldPoint, coordSmallestUnfoldPoint1, true);
                Point closestPoint = UnfoldMeshClosestPointOnLine(firstRebarStraightPoint, secondRebarStraightPoint, intersectPoint);

                // closestPoint is where the reference straight line meets this bar's line,
                // projected onto the bar. xShift moves the bar so that this crossing lands on the
                // reference start X, and then crossOffset and rightOverhang push it along. For
                // example, reference start X 0, crossing X 500, bar start X 500, crossOffset 200
                // and rightOverhang 40 give a start X of 240.
                double xShift = closestPoint.X - coordSmallestUnfoldPoint.X;

                LineSegment crossRebar = new LineSegment();
                crossRebar.Point1.X = firstRebarStraightPoint.X - xShift + crossOffset + rightOverhang;
                crossRebar.Point2.X = secondRebarStraightPoint.X - xShift + crossOffset + rightOverhang;
                crossRebar.Point1.Z = maxHeightSpacing;
                crossRebar.Point2.Z = maxHeightSpacing;
                crossRebar.Point1.Y = firstRebarStraightPoint.Y;
                crossRebar.Point2.Y = secondRebarStraightPoint.Y;

                // The length is taken from the bar's original ends, before any shift.
                double length = Geo.GetDistanceBeetveenTwoPoints3D(firstRebarStraightPoint, secondRebarStraightPoint);

                Point[] heightClosestPoints = Geo.GetClosestPointsBetweenTwoLineSegments3D(crossRebar.Point1, crossRebar.Point2, coordSmallestUnfoldPoint, coordSmallestUnfoldPoint1, false);

                SetPlane shapeHorizontalSetPlane = new SetPlane(model);
                Point BendingDetailDirectionHelpPoint = crossRebar.Point2;
                BendingDetailDirectionHelpPoint.Y = BendingDetailDirectionHelpPoint.Y + 1;
                // The local plane runs through the closest point on the shifted bar, the bar's
                // second end and the closest point on the reference line. The line is then rebuilt
                // along X in that plane's own coordinates.
                shapeHorizontalSetPlane.Begin(heightClosestPoints[0], crossRebar.Point2, heightClosestPoints[1]);
                // The line starts at -LeftOverhangCross and spans the bar length; for example,
                // length 1000 and overhang 50 give X from -50 to 950.
                Point leftCrossRebarLeftHook = new Point(-leftOverhangCross, 0.0, 0.0);
                    
                Point rightCrossRebarLeftHook = new Point(length + leftCrossRebarLeftHook.X, 0.0, 0.0);
                shapeHorizontalSetPlane.Add(new Point[2]{ leftCrossRebarLeftHook, rightCrossRebarLeftHook});
                shapeHorizontalSetPlane.End();
                crossRebar.Point1 = leftCrossRebarLeftHook;
                crossRebar.Point2 = rightCrossRebarLeftHook;

                // Advances the spacing after the current bar is placed, so the first bar uses
                // offset 0. The index is clamped to the last distance, so with three distances and
                // five bars the entries used are 0, 1, 2, 2, 2.
                crossOffset += (double)distances[UnfoldMeshDistanceIterator(0, maxIndex, distanceIndex++)];

                if(unfoldByLongest)
                {
                    unfoldByLongestRebarPlane1.Add(new Point[2]{crossRebar.Point1, crossRebar.Point2});
                }
                straightRebarSetPlane.Add(new Point[2]{crossRebar.Point1, crossRebar.Point2});

                unfoldPoints.Add(new object[] {crossRebar, i} );
            }
            
            // Both planes end only after every line has been added to them, and they end in the
            // reverse order of their Begin calls.
            if(unfoldByLongest)
            {
                unfoldByLongestRebarPlane1.End();
            }
            straightRebarSetPlane.End();

            /* sorting the points by rebar index */
            unfoldPoints = unfoldPoints.OrderByDescending(unfoldPoint => (int)unfoldPoint[1]).ToList();
            // Descending order puts the highest geometry index first; the returned lines no longer
            // carry their indices.
            return unfoldPoints.Select(unfoldPoint => (LineSegment)unfoldPoint[0]).ToList();
        }


        /// <summary>
        /// Unfolds only the first geometry of a single bar, fetched with the flag true, into a
        /// one-element list.
        /// </summary>
        public static
        List<LineSegment> RebarSingle(SingleRebar rebarSingle, bool unfoldByLongest, Model model)
        {
            List<LineSegment> unfoldPoints = new List<LineSegment>();
            unfoldPoints.Add(UnfoldRebarGeometry((RebarGeometry)rebarSingle.GetRebarGeometries(true)[0], model, unfoldByLongest));
            return unfoldPoints;
        }

        #region helpfull methods
        /// <summary>
        /// Returns whichever argument is closer to zero, keeping its sign; when Compare.LT does not
        /// find a strictly smaller magnitude, b is returned.
        /// </summary>
        private static double SmallerInMagnitude(double a, double b)
        {
            if(Compare.LT(Math.Abs(a), Math.Abs(b)))
            {
                return a;
            }
            return b;
        }


        /// <summary>
        /// Measures where a transverse bar crosses the rounded path of a straight bar. It picks the
        /// path segment nearest the bar's line among those at least bendingRadiumDiameter away, so
        /// segments closer than touching distance are skipped; if none qualifies, segment 0 is
        /// used. The intersection of that segment's line with the bar is projected onto the
        /// segment's line. closestDistance receives twice the gap between the intersection and its
        /// projection, and the method returns the path length up to the projected point.
        /// </summary>
        private static double UnfoldMeshCrossPointsHeightDist(Point[] unfoldedRebarPoints, Point rebarStart, Point rebarEnd, out double closestDistance, double bendingRadiumDiameter)
        {

            int closestLineSegment = 0;
            // get the closest point on the straight rebar line
            double shortestDistance = double.MaxValue;
            for (int i = 0; i < unfoldedRebarPoints.Length - 1; i++)
            {
                double distanceP = Geo.GetDistanceBetweenTwoLineSegments3D(rebarStart,
                rebarEnd, (unfoldedRebarPoints[i]), (unfoldedRebarPoints[i + 1]), true);
                if (Compare.LT(distanceP, shortestDistance) && Compare.GE(distanceP, bendingRadiumDiameter))
                {
                    closestLineSegment = i;
                    shortestDistance = distanceP;
                }
            }
            // Find intersection point
            Point paralellP = Intersect.IntersectionPointBetweenTwoLinesegments3D(
                unfoldedRebarPoints[closestLineSegment], unfoldedRebarPoints[closestLineSegment + 1],
                rebarStart, rebarEnd, true
            );

            // Find orthogonal point
            Point orthogonalP = UnfoldMeshClosestPointOnLine(unfoldedRebarPoints[closestLineSegment],
                                            unfoldedRebarPoints[closestLineSegment + 1],
                                                paralellP);

            closestDistance = Geo.GetDistanceBeetveenTwoPoints3D(paralellP, orthogonalP) * 2;


            // horDist
            double horizontalDistance = 0.0;
            // For example, with chosen segment 2, segments 0 and 1 of 300 and 400, and the
            // projected point 120 past point 2, the method returns 820.
            for (int i = 0; i < closestLineSegment; i++)
            {
                // add up line segments until the closest
                horizontalDistance += Geo.GetDistanceBeetveenTwoPoints3D(unfoldedRebarPoints[i], unfoldedRebarPoints[i + 1]);
            }
            horizontalDistance += Geo.GetDistanceBeetveenTwoPoints3D(unfoldedRebarPoints[closestLineSegment], orthogonalP);
            return horizontalDistance;
        }

        /// <summary>
        /// Gives the unfolded distance from the bar's start to the corner point at segmentEndIndex
        /// - 1, measured along the rounded path as if the target segment were extended back to that
        /// corner. Each earlier segment is cut by the tangent length r / tan(θ/2) at each bent end
        /// and gains half the arc, r(π/2 - θ/2), at each end. Here r is the bend radius plus half
        /// the diameter, and θ is the corner angle from Geo.VectorAngle. Index 1 returns 0.
        /// </summary>
        private static double UnfoldMeshCalcLengthBeforeSegment(RebarGeometry rebarGeom, int segmentEndIndex)
        {
            ArrayList bendingRadiuses = rebarGeom.BendingRadiuses;
            double diameter = rebarGeom.Diameter;
            double lengthBeforeSegment = 0.0;

            for (int i = 0; i < segmentEndIndex - 1; i++)
            {
                Point p0 = (Point)rebarGeom.Shape.Points[i];
                Point p1 = (Point)rebarGeom.Shape.Points[i + 1];
                lengthBeforeSegment += Geo.GetDistanceBeetveenTwoPoints3D(p0, p1);

                if (i != 0)
                {
                    Point p2 = (Point)rebarGeom.Shape.Points[i-1];
                    // The bend at point k uses radius entry k - 1, clamped to the last entry when
                    // fewer radii are stored.
                    double bendRadiusAddM = (double)bendingRadiuses[UnfoldMeshDistanceIterator(0, bendingRadiuses.Count - 1, i - 1)] + diameter/2;
                    double bendAngle1 = Geo.VectorAngle(p0, p2, p0, p1);
                    lengthBeforeSegment -= bendRadiusAddM / Math.Tan(bendAngle1 / 2);
                    lengthBeforeSegment += 2 * Math.PI * bendRadiusAddM * ( ( Math.PI/2 - bendAngle1 / 2 ) / ( 2*Math.PI ) );
                }

                if (i + 2 < rebarGeom.Shape.Points.Count)
                {
                    Point p3 = (Point)rebarGeom.Shape.Points[i + 2];
                    double bendRadiusAddS = (double)bendingRadiuses[UnfoldMeshDistanceIterator(0, bendingRadiuses.Count - 1, i)] + diameter/2;
                    double bendAngle0 = Geo.VectorAngle(p1, p0, p1, p3);
                    lengthBeforeSegment -= bendRadiusAddS / Math.Tan(bendAngle0 / 2);
                    lengthBeforeSegment += 2 * Math.PI * bendRadiusAddS * ( (Math.PI/2 - bendAngle0 / 2 ) / ( 2*Math.PI ) );
                }
            }

            // The corner before the target segment gets one more tangent cut and half arc. This
            // completes the arc there, and the extra cut stands for the target segment's own
            // trimmed start, which places the result at the corner. For example, segments 1000 and
            // 500 with corner angle π/2, r = 50 and segmentEndIndex 2 give 1000 - 50 + 39.27 - 50
            // + 39.27 = 978.54.
            if (segmentEndIndex - 1 > 0)
            {
                double bendRadiusAddS = (double)bendingRadiuses[UnfoldMeshDistanceIterator(0, bendingRadiuses.Count - 1, segmentEndIndex - 2)] + diameter/2;
                double bendAngle0 = Geo.VectorAngle(
                    (Point)rebarGeom.Shape.Points[segmentEndIndex - 1],
                    (Point)rebarGeom.Shape.Points[segmentEndIndex - 2],
                    (Point)rebarGeom.Shape.Points[segmentEndIndex - 1],
                    (Point)rebarGeom.Shape.Points[segmentEndIndex]
                );
                lengthBeforeSegment -= bendRadiusAddS / Math.Tan(bendAngle0 / 2);
                lengthBeforeSegment += 2 * Math.PI * bendRadiusAddS*((Math.PI/2 - bendAngle0 / 2)/ (2* Math.PI ));
            }
                    
            return lengthBeforeSegment;
        }


        /// <summary>
        /// Returns the end index of the longest segment, which callers use as segmentEndIndex. Ties
        /// keep the earlier segment, and a shape with fewer than two points returns 1.
        /// </summary>
        private static 
        int UnfoldMeshCalcLongestIndex(PolyLine points)
        {
            int longestPointIndex = 1;
            double longestLength = double.MinValue;
            for (int i = 1; i < points.Points.Count; i++)
            {
                Point p0 = (Point)points.Points[i - 1];
                Point p1 = (Point)points.Points[i];
                double segmentLength = Geo.GetDistanceBeetveenTwoPoints3D(p0, p1);
                if (longestLength < segmentLength)
                {
                    longestLength = segmentLength;
                    longestPointIndex = i;
                }
            }

            return longestPointIndex;
        }

        /** Calculates the total length of a list of points */ 
        private static double CalcTotalLength(List<Point> points)
        {
            double length = 0.0;
            // Fewer than two points give 0.
            for (int i = 0; i < points.Count-1; i++)
            {
                length += Geo.GetDistanceBeetveenTwoPoints3D(points[i], points[i+1]);
            }
            return length;
        }
        /// <summary>
        /// Treats two segments as parallel when both ends of the first are the same distance from
        /// the second segment, within the tolerance of Compare.EQ.
        /// </summary>
        private static
        bool IsParallel(Point p0, Point p1, Point q0, Point q1)
        {
            Point p0Closest = Geo.GetClosestPointBetweenPointAndLineSegment3D(p0, q0, q1, true);
            Point p1Closest = Geo.GetClosestPointBetweenPointAndLineSegment3D(p1, q0, q1, true);
            return Compare.EQ(Geo.GetDistanceBeetveenTwoPoints3D(p0Closest, p0), Geo.GetDistanceBeetveenTwoPoints3D(p1Closest, p1));
        }
        /// <summary>
        /// Projects the ends of each segment onto the other and returns true when either pair of
        /// projections coincides, that is, when one segment projects to a single point on the
        /// other.
        /// </summary>
        private static
        bool CompareOrientation(Point p0, Point p1, Point q0, Point q1)
        {
            Point p0New = Geo.GetClosestPointBetweenPointAndLineSegment3D(p0, q0, q1, true);
            Point p1New = Geo.GetClosestPointBetweenPointAndLineSegment3D(p1, q0, q1, true);
            Point q0New = Geo.GetClosestPointBetweenPointAndLineSegment3D(q0, p0, p1, true);
            Point q1New = Geo.GetClosestPointBetweenPointAndLineSegment3D(q1, p0, p1, true);
            return Geo.CompareTwoPoints3D(p0New, p1New) || Geo.CompareTwoPoints3D(q0New, q1New);
        }
        /// <summary>
        /// Clamps currIndex into [minIndex, maxIndex]; for example, (0, 2, 5) gives 2 and (0, 2,
        /// -1) gives 0. Callers rely on it so that indices past the end of a distance or radius
        /// list reuse its last entry.
        /// </summary>
        private static int UnfoldMeshDistanceIterator(int minIndex, int maxIndex, int currIndex)
        {
            if (currIndex < minIndex)
            {
                return minIndex;
            }
            else if (currIndex > maxIndex)
            {
                return maxIndex;
            }
            else
            {
                return currIndex;
            }
        }
        /// <summary>
        /// Projects coordPoint onto the unbounded line through coordA and coordC. The parameter is
        /// not clamped, so the result can lie outside the segment.
        /// </summary>
        private static
        Point UnfoldMeshClosestPointOnLine(Point coordA, Point coordC, Point coordPoint)
        {
            // L = A + (B - A)t
            Vector apVector = new Vector (coordPoint - coordA);
            Vector abVector = new Vector (coordC - coordA);
            // UV = A + AB * ( Vector.Dot(AB,AP) / Vector.Dot(AB, AB) )
            return coordA + (Point) ( Vector.Dot(apVector, abVector) / Vector.Dot(abVector, abVector) * abVector);
        }
        /// <summary>
        /// Sorts geometries by shape point count: exactly two points go to rebarCrosswiseIndex, and
        /// any other count goes to rebarsStraightIndex. Radii and diameters are appended for every
        /// geometry, so all lists share the same geometry index. The ref lists are appended to, not
        /// cleared.
        /// </summary>
        private static
        List<Point[]> GetMeshRebars(ArrayList rebarGeometries, ref List<int> rebarsStraightIndex, ref List<int> rebarCrosswiseIndex, ref List<ArrayList>bendingRadiuses, ref List<double> diameters)
        {
            List<Point[]> rebarPoints = new List<Point[]>();
            int index = 0;
            foreach (RebarGeometry rebarGeometry in rebarGeometries)
            {
                bendingRadiuses.Add(rebarGeometry.BendingRadiuses);
                diameters.Add(rebarGeometry.Diameter);
                
                if (rebarGeometry.Shape.Points.Count == 2)
                {
                    rebarCrosswiseIndex.Add(index);
                    rebarPoints.Add(new Point[2] { (Point)rebarGeometry.Shape.Points[0], (Point)rebarGeometry.Shape.Points[1] });
                }
                else
                {
                    rebarsStraightIndex.Add(index);
                    List<Point> points = new List<Point>();
                    foreach (Point p in rebarGeometry.Shape.Points)
                    {
                        points.Add(p);
                    }
                    rebarPoints.Add(points.ToArray());
                }

                index++;
            }
            return rebarPoints;
        }

        #endregion

        /// <summary>
        /// Unfolds one bent bar into a line along X whose length is its rounded path length. X = 0
        /// sits at the corner point at segmentEndIndex - 1, or at the start of the longest segment
        /// when unfoldByLongest is set, and the line starts at -lengthBeforeSegment. A shape with
        /// fewer than three points is returned as its first two points, unchanged.
        /// </summary>
        private static
        LineSegment UnfoldRebarGeometry(RebarGeometry rebarGeometry, Model model, bool unfoldByLongest, int segmentEndIndex = 1)
        {
            if (rebarGeometry.Shape.Points.Count < 3)
            {
                return new LineSegment((Point)rebarGeometry.Shape.Points[0], (Point)rebarGeometry.Shape.Points[1]);
            }

            /*
             * If the unfold point should be got from the longest line segment
             * The longest shape line segment is calculated/found. 
             */
            double lengthBeforeSegment = 0.0;
            double firstLength    = 0.0;
            int longestPointIndex = segmentEndIndex;
            LineSegment unfoldLine = new LineSegment();
            SetPlane setPlane = new SetPlane(model);
            List<Point> rebarPoints = new List<Point>();

            for (int i = 0; i < rebarGeometry.Shape.Points.Count; i++)
            {
                rebarPoints.Add((Point)rebarGeometry.Shape.Points[i]);
            }

            // Get Points2D (including "fake" rebars and bending shapes
            setPlane.Add(rebarPoints.ToArray());
            setPlane.Begin(Geo.GetCoordinateSystemFromPolygon(rebarPoints));
            setPlane.RemoveAllPoints();
            List<Point> unfoldPoints = Geo.RoundPath2D(rebarPoints, rebarGeometry.BendingRadiuses, rebarGeometry.Diameter);
            firstLength = CalcTotalLength(unfoldPoints);

            // Calculate First Fold by the longest
            if (unfoldByLongest)
            {
                // Overrides the segmentEndIndex given by the caller.
                longestPointIndex = UnfoldMeshCalcLongestIndex(rebarGeometry.Shape);
            }
            lengthBeforeSegment = UnfoldMeshCalcLengthBeforeSegment(rebarGeometry, longestPointIndex);

            // Detail Plane: https://support.tekla.com/detailing_plugin_development/working_with_details#creating_a_plane
            SetPlane detailPlane = new SetPlane(model);
            Point BendHelpPoint = new Point(rebarPoints[longestPointIndex - 1]);
            BendHelpPoint.Z += 10; // naive approach
            detailPlane.Add(new Point[2] { rebarPoints[longestPointIndex - 1], rebarPoints[longestPointIndex] });
            // The third point lies 10 above the segment start in Z, so this plane contains the
            // chosen segment and the current Z direction.
            detailPlane.Begin(rebarPoints[longestPointIndex - 1], rebarPoints[longestPointIndex], BendHelpPoint);

            // Y comes from the segment's start point and Z from its end point. Continuing the
            // 1000/500 example with a rounded length of 1478.54, X runs from -978.54 to 500, so
            // the chosen 500-long segment occupies 0 to 500.
            unfoldLine.Point1 = new Point(0, rebarPoints[longestPointIndex - 1].Y, rebarPoints[longestPointIndex].Z);
            unfoldLine.Point1.X -= lengthBeforeSegment;
            
            unfoldLine.Point2 = new Point(firstLength - lengthBeforeSegment, unfoldLine.Point1.Y, unfoldLine.Point1.Z);
            // The segment points used for Begin are replaced by the unfolded line before End.
            detailPlane.RemoveAllPoints();
            detailPlane.Add(new Point[2] { unfoldLine.Point1, unfoldLine.Point2 });
            detailPlane.End();
            setPlane.Add(new Point[2] { unfoldLine.Point1, unfoldLine.Point2 });
            
            // setPlane ends after detailPlane, the reverse of their Begin order, and holds only
            // the unfolded line because its raw points were removed before rounding.
            setPlane.End();
            return unfoldLine;
        }
    }
}
