/*
 * Works out saw and bevel angles for the start and end of a part from the shape of its solid, and
 * stores them in the sixteen public angle properties. GetAllPartCutAngles drives the work: it
 * begins a plane with the part's coordinate system, turns the solid's faces into polygons, drops
 * those lying on the bounding box, merges and groups the rest, and then for each remaining face
 * begins a plane built from that face and calls CalculateCutAngles. Every property is reset to 90
 * at the start of each call and keeps that value unless a face writes to it. A later face
 * overwrites what an earlier face set. SetPlane objects are begun and ended in nested pairs, so
 * helpers that open their own plane run inside the plane the caller has open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Polygon = Tekla.Structures.Model.Polygon;
using SolidGeometry = Tekla.Structures.Solid;
namespace pelnovel {
  public class CutAngles {
    /// <summary>
    /// Whenever CalculateCutAngles writes a slot, the Bottom values are the supplements of the Top
    /// values: Bottom saw is 180 minus Top saw, and Bottom bevel is 180 minus Top bevel. Suffixes 1
    /// and 2 are the two slots that CheckSmallerBreadth chooses between.
    /// </summary>
    public double StartTopSaw1 { get;
      private set;
    }
    public double StartTopSaw2 { get;
      private set;
    }
    public double StartTopBevel1 { get;
      private set;
    }
    public double StartTopBevel2 { get;
      private set;
    }
    public double StartBottomSaw1 { get;
      private set;
    }
    public double StartBottomSaw2 { get;
      private set;
    }
    public double StartBottomBevel1 { get;
      private set;
    }
    public double StartBottomBevel2 { get;
      private set;
    }
    public double EndTopSaw1 { get;
      private set;
    }
    public double EndTopSaw2 { get;
      private set;
    }
    public double EndTopBevel1 { get;
      private set;
    }
    public double EndTopBevel2 { get;
      private set;
    }
    public double EndBottomSaw1 { get;
      private set;
    }
    public double EndBottomSaw2 { get;
      private set;
    }
    public double EndBottomBevel1 { get;
      private set;
    }
    public double EndBottomBevel2 { get;
      private set;
    }
    /// <summary>
    /// StartSide and EndSide are the values that CheckPanelEnds returns; they select the Start or
    /// End properties. FirstBreadth and SecondBreadth are the values that CheckSmallerBreadth
    /// returns; they select slot 1 or slot 2.
    /// </summary>
    private const int StartSide = 2;
    private const int EndSide = 1;
    private const int FirstBreadth = 1;
    private const int SecondBreadth = 2;
    /// <summary>
    /// If no face survives the filtering, or if no face plane crosses the solid, every property
    /// stays at 90.
    /// </summary>
    public void GetAllPartCutAngles(Tekla.Structures.Model.Part selectedPart) {
      EndTopSaw1 = 90;
      EndTopBevel1 = 90;
      EndBottomSaw1 = 90;
      EndBottomBevel1 = 90;
      EndTopSaw2 = 90;
      EndTopBevel2 = 90;
      EndBottomSaw2 = 90;
      EndBottomBevel2 = 90;
      StartTopSaw1 = 90;
      StartTopBevel1 = 90;
      StartBottomSaw1 = 90;
      StartBottomBevel1 = 90;
      StartTopSaw2 = 90;
      StartTopBevel2 = 90;
      StartBottomSaw2 = 90;
      StartBottomBevel2 = 90;
      // The plane begins with the part's coordinate system, and the code up to partPlane.End
      // treats coordinates as local to the part, with X along the part's local x axis.
      SetPlane partPlane = new SetPlane(new Model());
      partPlane.Begin(selectedPart.GetCoordinateSystem());
      Solid solid = selectedPart.GetSolid();
      // The corners are copied because they are reused for the six box faces and for the X and Z
      // bounds tested in ListCouplingAreas and CheckPanelEntry.
      Point maxPoint = new Point(solid.MaximumPoint);
      Point minPoint = new Point(solid.MinimumPoint);
      List<Polygon> polygonPlanes = CreateDefaultPlanes(minPoint,
      maxPoint);
      // Each face of the solid becomes one polygon, made from the vertices of its first loop.
      List<Polygon> outerShellPolygons = FilterOutPanelFaces(solid.GetFaceEnumerator(),
      polygonPlanes);
      // Faces lying on a bounding box face are dropped, which leaves the faces that lie inside the
      // box outline.
      List<Polygon> beamPanelOverlappingPolygons = OverlappingPolygons(outerShellPolygons,
      polygonPlanes, selectedPart);
      // Neighbouring coplanar polygons that share a vertex are joined into one polygon before
      // grouping.
      beamPanelOverlappingPolygons = FilterDoubleIntersections(beamPanelOverlappingPolygons);
      // Only polygons kept by the grouping step go on to the angle calculation.
      List<Polygon> beamPanelFaceOverlappingPolygons = ListCouplingAreas(beamPanelOverlappingPolygons,
      minPoint, maxPoint);
      // The RAW solid supplies the extreme points: startPoint takes its maximum corner and
      // endPoint takes its minimum corner.
      solid = selectedPart.GetSolid(Solid.SolidCreationTypeEnum.RAW);
      Point startPoint = solid.MaximumPoint;
      Point endPoint = solid.MinimumPoint;
      foreach (Polygon overlappingPolygon in beamPanelFaceOverlappingPolygons) {
        // A face that touches both the top and bottom Z of the box makes CalculateCutAngles write
        // both breadth slots.
        bool isPanelEntering = CheckPanelEntry(overlappingPolygon,
        maxPoint, minPoint);
        SetPlane panelIntersectionPlane = new SetPlane(new Model());
        // startPoint and endPoint are registered with this plane before it begins. The plane's
        // system is built from the face's first three points, so the face lies in the plane Z = 0
        // of that system.
        panelIntersectionPlane.Add(new Point[] { startPoint,
        endPoint });
        panelIntersectionPlane.Begin(ConvertPointList(Geo.ConvertPolygon(overlappingPolygon)));
        // The end type is decided separately for each face, while that face's plane is in force.
        int closestEnd = CheckPanelEnds(selectedPart);
        CalculateCutAngles(selectedPart,
        closestEnd,
        startPoint,
        endPoint,
        isPanelEntering);
        // The face's plane is ended before the next face begins its own plane.
        panelIntersectionPlane.End();
      }
      partPlane.End();
    }
    /// <summary>
    /// mPoint, xPoint and yPoint are the origin and two axis points of the plane Z = 0, which is
    /// the face plane when called from GetAllPartCutAngles. They are registered with hp, together
    /// with start and end, before hp begins with the beam's coordinate system, and every plane and
    /// line below is built from them.
    /// </summary>
    private void CalculateCutAngles(Part beam, int endType, Point start, Point end, bool bothSides) {
      Point mPoint = new Point();
      Point xPoint = new Point(100,
      0,
      0);
      Point yPoint = new Point(0,
      100,
      0);
      SetPlane hp = new SetPlane(new Model());
      hp.Add(new Point[] { mPoint,
      xPoint,
      yPoint,
      end,
      start });
      CoordinateSystem beamCsys = beam.GetCoordinateSystem();
      hp.Begin(beamCsys);
      Vector v1 = new Vector(xPoint - mPoint);
      Vector v2 = new Vector(yPoint - mPoint);
      GeometricPlane gpBeam = new GeometricPlane(mPoint,
      v1,
      v2);
      // The normal is scaled to length 1, so the two test planes below sit exactly one unit on
      // either side of the face plane.
      Vector beamPlaneNormal = gpBeam.Normal;
      beamPlaneNormal.Normalize(1);
      Solid solid = beam.GetSolid();
      ArrayList resultsInterAbove = Intersect.IntersectAllFaces(solid,
      mPoint + beamPlaneNormal,
      xPoint + beamPlaneNormal,
      yPoint + beamPlaneNormal);
      ArrayList resultsInterBelow = Intersect.IntersectAllFaces(solid,
      mPoint - beamPlaneNormal,
      xPoint - beamPlaneNormal,
      yPoint - beamPlaneNormal);
      // The calculation goes on only if a plane one unit above or one unit below the face cuts the
      // solid. If neither plane cuts it, no property is written, but hp is still ended.
      if (resultsInterAbove.Count > 0 || resultsInterBelow.Count > 0) {
        Point p1 = null;
        Point p2 = null;
        Point p3 = null;
        Point p4 = null;
        Vector vx = new Vector(100,
        0,
        0);
        Vector vy = new Vector(0,
        100,
        0);
        Vector vz = new Vector(0,
        0,
        100);
        // yzPlaneStart and yzPlaneEnd are spanned by vx and vz, so they hold Y fixed at start.Y
        // and at end.Y. Cutting the face plane with each of them gives one line at each Y extreme.
        GeometricPlane yzPlaneStart = new GeometricPlane(start,
        vx,
        vz);
        GeometricPlane yzPlaneEnd = new GeometricPlane(end,
        vx,
        vz);
        Line xAxisInHp1 = Intersection.PlaneToPlane(gpBeam,
        yzPlaneStart);
        Line xAxisInHp2 = Intersection.PlaneToPlane(gpBeam,
        yzPlaneEnd);
        // PlaneToPlane gives null when the face plane is parallel to a constant-Y plane. In that
        // case p1 to p4 stay null and nothing is written.
        if (xAxisInHp1 != null && xAxisInHp2 != null) {
          // If an exception is thrown, the points found so far are kept and the rest stay null.
          // The null check after this block then decides whether any angle is written.
          try {
            GeometricPlane xyPlaneStart = new GeometricPlane(start,
            vx,
            vy);
            GeometricPlane xyPlaneEnd = new GeometricPlane(end,
            vx,
            vy);
            GeometricPlane xzPlaneEnd = new GeometricPlane(end,
            vz,
            vy);
            GeometricPlane xzPlaneStart = new GeometricPlane(start,
            vz,
            vy);
            // xyPlaneStart and xyPlaneEnd fix Z at start.Z and at end.Z. p1 and p2 are where the
            // first line reaches those two Z levels, and p4 and p3 are where the second line does,
            // so p1 and p4 share start's Z.
            p1 = Intersection.LineToPlane(xAxisInHp1,
            xyPlaneStart);
            p2 = Intersection.LineToPlane(xAxisInHp1,
            xyPlaneEnd);
            p3 = Intersection.LineToPlane(xAxisInHp2,
            xyPlaneEnd);
            p4 = Intersection.LineToPlane(xAxisInHp2,
            xyPlaneStart);
            // A line that is parallel to the constant-Z planes gives null. For such a line, the
            // point is taken where it crosses a constant-X plane (xzPlaneStart or xzPlaneEnd,
            // spanned by vz and vy) instead.
            if (p1 == null) {
              p1 = Intersection.LineToPlane(xAxisInHp1,
              xzPlaneEnd);
            }
            if (p2 == null) {
              p2 = Intersection.LineToPlane(xAxisInHp1,
              xzPlaneStart);
            }
            if (p3 == null) {
              p3 = Intersection.LineToPlane(xAxisInHp2,
              xzPlaneStart);
            }
            if (p4 == null) {
              p4 = Intersection.LineToPlane(xAxisInHp2,
              xzPlaneEnd);
            }
          }catch(Exception)
          {}
        }
        // Only p1, p2 and p4 must exist here. p1 to p2 runs along the first line between the two Z
        // levels.
        if (p1 != null && p2 != null && p4 != null) {
          Vector midLineVecHp1 = new Vector(p2 - p1);
          Vector planeVec = new Vector(100,
          0,
          100);
          Vector zCutLine = Geo.GetNormalVectorInPlane(midLineVecHp1,
          planeVec);
          // h1_up points from the first line to the second line at start's Z, and is scaled to
          // unit length.
          Vector h1_up = new Vector(p4 - p1).GetNormal();
          Vector xCutLine = Geo.GetNormalVectorInPlane(midLineVecHp1,
          h1_up);
          // endType - 1 == 0 is the EndSide case. After these flips, zCutLine has X of 0 or less
          // at the end side and X of 0 or more at the start side, within Compare's tolerance.
          if (Compare.GT(zCutLine.X, 0) && endType - 1 == 0) {
            zCutLine *= -1;
          }
          else if (Compare.LT(zCutLine.X, 0) && endType == StartSide) {
            zCutLine *= -1;
          }
          {
            // sawAngle is the angle between the X axis and p1→p2, from 0 to 180 degrees.
            // bevelAngle comes from ReturnVerticalAngle and can go up to 360.
            double sawAngle = ConvertToDegrees(vx.GetAngleBetween(midLineVecHp1));
            double bevelAngle = ReturnVerticalAngle(xCutLine,
            zCutLine);
            if (endType == EndSide) {
              // At the end side, the saw angle is mirrored. Example: a line at 60 degrees from X
              // gives a top saw of 120, and the bottom saw is then 180 - 120 = 60.
              sawAngle = 180 - sawAngle;
              // CheckSmallerBreadth picks slot 1 or slot 2 from the direction of the face normal.
              // The other slot is filled only for a face that spans the full Z depth.
              if (CheckSmallerBreadth(p1,
              p2,
              p3,
              endType) == FirstBreadth) {
                EndTopSaw1 = sawAngle;
                EndTopBevel1 = bevelAngle;
                EndBottomSaw1 = 180 - sawAngle;
                EndBottomBevel1 = 180 - bevelAngle;
                if (bothSides) {
                  EndTopSaw2 = sawAngle;
                  EndTopBevel2 = bevelAngle;
                  EndBottomSaw2 = 180 - sawAngle;
                  EndBottomBevel2 = 180 - bevelAngle;
                }
              }else {
                EndTopSaw2 = sawAngle;
                EndTopBevel2 = bevelAngle;
                EndBottomSaw2 = 180 - sawAngle;
                EndBottomBevel2 = 180 - bevelAngle;
                if (bothSides) {
                  EndTopSaw1 = sawAngle;
                  EndTopBevel1 = bevelAngle;
                  EndBottomSaw1 = 180 - sawAngle;
                  EndBottomBevel1 = 180 - bevelAngle;
                }
              }
            }else {
              // The start side keeps the raw saw angle. Example: a line at 60 degrees gives a top
              // saw of 60 and a bottom saw of 120.
              if (CheckSmallerBreadth(p1,
              p2,
              p3,
              endType) == FirstBreadth) {
                StartTopSaw1 = sawAngle;
                StartTopBevel1 = bevelAngle;
                StartBottomSaw1 = 180 - sawAngle;
                StartBottomBevel1 = 180 - bevelAngle;
                if (bothSides) {
                  StartTopSaw2 = sawAngle;
                  StartTopBevel2 = bevelAngle;
                  StartBottomSaw2 = 180 - sawAngle;
                  StartBottomBevel2 = 180 - bevelAngle;
                }
              }else {
                StartTopSaw2 = sawAngle;
                StartTopBevel2 = bevelAngle;
                StartBottomSaw2 = 180 - sawAngle;
                StartBottomBevel2 = 180 - bevelAngle;
                if (bothSides) {
                  StartTopSaw1 = sawAngle;
                  StartTopBevel1 = bevelAngle;
                  StartBottomSaw1 = 180 - sawAngle;
                  StartBottomBevel1 = 180 - bevelAngle;
                }
              }
            }
          }
        }
      }
      // hp is ended on every path, including the paths where no angle was written.
      hp.End();
    }
    /// <summary>
    /// Groups polygons that share a vertex lying strictly between the X bounds. Each pass takes the
    /// first remaining polygon and looks for up to two partners. A polygon with no partner goes to
    /// the result unchanged. In a group of three, only the members that touch X min or X max go to
    /// the result. A group of exactly two adds nothing to the result.
    /// </summary>
    private List<Polygon> ListCouplingAreas(List<Polygon> surfaces, Point minPoint, Point maxPoint) {
      List<Polygon> panelInCenter = new List<Polygon>();
      panelInCenter.AddRange(surfaces);
      List<Polygon> chekedIntersectionPolygons = new List<Polygon>();
      while (panelInCenter.Count > 0) {
        List<Polygon> intersectionPolygons = new List<Polygon>();
        Polygon polyBegin = panelInCenter[0];
        intersectionPolygons.Add(polyBegin);
        panelInCenter.RemoveAt(0);
        // Each call adds at most one partner, so a second call is needed to reach a group of
        // three.
        AddIntersectedPolygon(ref intersectionPolygons,
        ref panelInCenter,
        minPoint,
        maxPoint);
        if (intersectionPolygons.Count > 1) {
          AddIntersectedPolygon(ref intersectionPolygons,
          ref panelInCenter,
          minPoint,
          maxPoint);
          if (intersectionPolygons.Count == 3) {
            for (int i = 0;
            i < intersectionPolygons.Count;
            i++) {
              Polygon polygon = intersectionPolygons[i];
              foreach (Point point in polygon.Points) {
                // After removing the polygon at i, stepping i back makes the loop look next at the
                // polygon that slid into that index.
                if (Compare.EQ(point.X,
                minPoint.X) || Compare.EQ(point.X,
                maxPoint.X)) {
                  chekedIntersectionPolygons.Add(polygon);
                  intersectionPolygons.RemoveAt(i);
                  i--;
                  break;
                }
              }
            }
          }
        }
        else {
          chekedIntersectionPolygons.AddRange(intersectionPolygons);
        }
      }
      return chekedIntersectionPolygons;
    }
    /// <summary>
    /// Scans the remaining polygons in order. The first one that AreIntersected reports against any
    /// group member is moved into the group, and the scan then stops. If nothing matches, both
    /// lists are left unchanged.
    /// </summary>
    private void AddIntersectedPolygon(ref List<Polygon> intersectionPolygons, ref List<Polygon> panelInCenter, Point minPoint, Point maxPoint) {
      bool added = false;
      for (int i = 0;
      i < panelInCenter.Count;
      i++) {
        for (int j = 0;
        j < intersectionPolygons.Count;
        j++) {
          bool intersected = AreIntersected(intersectionPolygons[j],
          panelInCenter[i],
          minPoint,
          maxPoint);
          if (intersected) {
            intersectionPolygons.Add(panelInCenter[i]);
            panelInCenter.RemoveAt(i);
            added = true;
            break;
          }
        }
        if (added) {
          return;
        }
      }
    }
    /// <summary>
    /// Builds the six faces of the axis-aligned box between minPoint and maxPoint, in this order:
    /// bottom and top (Z fixed), the faces at min Y and max Y, and the faces at min X and max X.
    /// Corners 1 to 4 lie at min Z, and corners 5 to 8 sit above them at max Z.
    /// </summary>
    private List<Polygon> CreateDefaultPlanes(Point minPoint, Point maxPoint) {
      List<Polygon> surfaces = new List<Polygon>();
      Polygon surface;
      Point basePoint = new Point(minPoint);
      Point point2 = new Point(minPoint.X,
      maxPoint.Y,
      minPoint.Z);
      Point point3 = new Point(maxPoint.X,
      maxPoint.Y,
      minPoint.Z);
      Point point4 = new Point(maxPoint.X,
      minPoint.Y,
      minPoint.Z);
      Point point5 = new Point(minPoint.X,
      minPoint.Y,
      maxPoint.Z);
      Point point6 = new Point(minPoint.X,
      maxPoint.Y,
      maxPoint.Z);
      Point point7 = new Point(maxPoint.X,
      maxPoint.Y,
      maxPoint.Z);
      Point point8 = new Point(maxPoint.X,
      minPoint.Y,
      maxPoint.Z);
      surface = new Polygon();
      surface.Points.Add(basePoint);
      surface.Points.Add(point2);
      surface.Points.Add(point3);
      surface.Points.Add(point4);
      surfaces.Add(surface);
      surface = new Polygon();
      surface.Points.Add(point5);
      surface.Points.Add(point6);
      surface.Points.Add(point7);
      surface.Points.Add(point8);
      surfaces.Add(surface);
      surface = new Polygon();
      surface.Points.Add(basePoint);
      surface.Points.Add(point4);
      surface.Points.Add(point8);
      surface.Points.Add(point5);
      surfaces.Add(surface);
      surface = new Polygon();
      surface.Points.Add(point2);
      surface.Points.Add(point3);
      surface.Points.Add(point7);
      surface.Points.Add(point6);
      surfaces.Add(surface);
      surface = new Polygon();
      surface.Points.Add(basePoint);
      surface.Points.Add(point2);
      surface.Points.Add(point6);
      surface.Points.Add(point5);
      surfaces.Add(surface);
      surface = new Polygon();
      surface.Points.Add(point4);
      surface.Points.Add(point3);
      surface.Points.Add(point7);
      surface.Points.Add(point8);
      surfaces.Add(surface);
      return surfaces;
    }
    /// <summary>
    /// Only the first loop of each face is read. Loops with fewer than three vertices are dropped,
    /// because no plane can be built from them.
    /// </summary>
    private List<Polygon> FilterOutPanelFaces(SolidGeometry.FaceEnumerator enumerator, List<Polygon> surfaces) {
      List<Polygon> cuts = new List<Polygon>();
      while (enumerator.MoveNext()) {
        SolidGeometry.Face next = enumerator.Current;
        SolidGeometry.LoopEnumerator loopEnum = next.GetLoopEnumerator();
        if (loopEnum.MoveNext()) {
          SolidGeometry.Loop nextLoop = loopEnum.Current;
          SolidGeometry.VertexEnumerator vnums = nextLoop.GetVertexEnumerator();
          Polygon surface = new Polygon();
          while (vnums.MoveNext()) {
            surface.Points.Add(vnums.Current);
          }
          if (surface.Points.Count > 2) {
            cuts.Add(surface);
          }
        }
      }
      return cuts;
    }
    /// <summary>
    /// A face is kept only if it is not coplanar with any box face. A kept face whose plane is
    /// parallel to the X axis must also have a plane that cuts the part's solid. Any other kept
    /// face is passed through as it is.
    /// </summary>
    private List<Polygon> OverlappingPolygons(List<Polygon> surfaces, List<Polygon> panelPolygons, Part currentPart) {
      List<Polygon> filteredSurfaces = new List<Polygon>();
      foreach (Polygon surface in surfaces) {
        bool shouldCopy = false;
        GeometricPlane p1 = GetGeometricPlane(surface);
        foreach (Polygon panelsurface in panelPolygons) {
          GeometricPlane p2 = GetGeometricPlane(panelsurface);
          // Coplanar means the planes are parallel and the face's first point lies at zero
          // distance from the box plane, within Compare's tolerance.
          if (Parallel.PlaneToPlane(p1,
          p2) && Compare.ZR(Distance.PointToPlane((Point)surface.Points[0],
          p2))) {
            shouldCopy = true;
          }
        }
        if (!shouldCopy) {
          GeometricPlane gp1 = GetGeometricPlane(surface);
          Line xaxis = new Line(new Point(),
          new Vector(100,
          0,
          0));
          if (Parallel.LineToPlane(xaxis,
          gp1)) {
            if (CheckCollision(surface,
            currentPart)) {
              filteredSurfaces.Add(surface);
            }
            // continue skips the Add below, so an X-parallel face that CheckCollision rejects
            // stays out of the list.
            continue;
          }
          filteredSurfaces.Add(surface);
        }
      }
      return filteredSurfaces;
    }
    /// <summary>
    /// Builds the plane through the first three points, with point3 as origin and the two edges
    /// from point3 as spanning vectors. Returns null when there are fewer than three points.
    /// </summary>
    private GeometricPlane GetGeometricPlane(Polygon plane) {
      GeometricPlane gplane = null;
      if (plane.Points.Count > 2) {
        Point point1 = plane.Points[0] as Point;
        Point point2 = plane.Points[1] as Point;
        Point point3 = plane.Points[2] as Point;
        Vector v1 = new Vector(point1 - point3);
        Vector v2 = new Vector(point2 - point3);
        gplane = new GeometricPlane(point3,
        v1,
        v2);
      }
      return gplane;
    }
    /// <summary>
    /// Returns true when the plane through the polygon's first three points crosses any face of the
    /// beam's solid. At least three points are required; the polygons from FilterOutPanelFaces
    /// always have them.
    /// </summary>
    private bool CheckCollision(Polygon surface, Part beam) {
      bool result = false;
      Point currentPoint = surface.Points[0] as Point;
      Point nextPoint = surface.Points[1] as Point;
      Point previousPoint = surface.Points[2] as Point;
      ArrayList valueIntersected = Intersect.IntersectAllFaces(beam.GetSolid(),
      currentPoint,
      nextPoint,
      previousPoint);
      if (valueIntersected.Count > 0) {
        result = true;
      }
      return result;
    }
    /// <summary>
    /// Walks the list as a ring and compares each polygon with the one after it. Two neighbours
    /// that are coplanar and share a vertex are joined into one polygon, and the partner is
    /// skipped. Example: [A, B, C] with A and B coplanar and sharing a corner gives [AB, C].
    /// </summary>
    private List<Polygon> FilterDoubleIntersections(List<Polygon> surfaces) {
      List<Polygon> newPlanes = new List<Polygon>();
      for (int i = 0;
      i < surfaces.Count;
      i++) {
        // With a single polygon, next equals i, so found stays false and the polygon is copied as
        // it is.
        int next = ((i + 1) % surfaces.Count);
        bool found = next != i && CompareEqualPlane(surfaces[next],
        surfaces[i]);
        bool equalSmallPlanes = found && ValidateIttersection(surfaces[i],
        surfaces[next]);
        if (equalSmallPlanes) {
          Polygon polygon = new Polygon();
          polygon.Points.AddRange(surfaces[i].Points);
          polygon.Points.AddRange(surfaces[next].Points);
          MergePolygons(polygon);
          newPlanes.Add(polygon);
          // Together with the loop's i++, this skips surfaces[next], which is already part of the
          // merged polygon.
          i = i + 1;
          // When the last polygon merges with the first, the entry created for surfaces[0]
          // (newPlanes[0]) is removed, so that polygon does not appear twice.
          if (next == 0) {
            newPlanes.RemoveAt(0);
          }
        }else {
          newPlanes.Add(surfaces[i]);
        }
      }
      return newPlanes;
    }
    /// <summary>
    /// Removes the middle point of any three consecutive points where the middle one lies on the
    /// segment between the other two. The indices wrap modulo the current count. This removes the
    /// straight-line points and repeated points left where two polygons were joined.
    /// </summary>
    private void MergePolygons(Polygon polygon) {
      for (int i = 0;
      i < polygon.Points.Count;
      i++) {
        int next = ((i + 1) % polygon.Points.Count);
        int afterNext = ((i + 2) % polygon.Points.Count);
        Point point1 = polygon.Points[i] as Point;
        Point point2 = polygon.Points[next] as Point;
        Point point3 = polygon.Points[afterNext] as Point;
        LineSegment lineSegment = new LineSegment(point1,
        point3);
        if (Compare.ZR(Distance.PointToLineSegment(point2,
        lineSegment))) {
          polygon.Points.RemoveAt(next);
        }
      }
    }
    /// <summary>
    /// Returns true when any point of p2 is found in p1's point list, as judged by Contains.
    /// </summary>
    private bool ValidateIttersection(Polygon p1, Polygon p2) {
      bool intersected = false;
      foreach (Point p2Point in p2.Points) {
        if (p1.Points.Contains(p2Point)) {
          intersected = true;
        }
      }
      return intersected;
    }
    /// <summary>
    /// Returns true only when the polygons share at least one point and every shared point has X
    /// strictly between min.X and max.X. The loop stops at the first shared point on or outside
    /// those bounds, and the result is then false.
    /// </summary>
    private bool AreIntersected(Polygon p1, Polygon p2, Point min, Point max) {
      bool intersected = false;
      foreach (Point p2Point in p2.Points) {
        if (p1.Points.Contains(p2Point)) {
          intersected = Compare.GT(p2Point.X,
          min.X) && Compare.LT(p2Point.X,
          max.X);
          if (!intersected) {
            break;
          }
        }
      }
      return intersected;
    }
    /// <summary>
    /// Returns true when every point of p1 has Z within 1 unit of zero in the coordinate system
    /// built from p2's first three points. That is, p1 lies on p2's plane within that fixed
    /// tolerance.
    /// </summary>
    private bool CompareEqualPlane(Polygon p1, Polygon p2) {
      bool normalPlane = true;
      SetPlane sp = new SetPlane(new Model());
      sp.Add(new Polygon[] { p1,
      p2 });
      {
        CoordinateSystem cp = ConvertPointList(Geo.ConvertPolygon(p2));
        sp.Begin(cp);
      }
      {
        foreach (Point point in p1.Points) {
          if (Compare.GT(Math.Abs(point.Z), 1)) {
            normalPlane = false;
            break;
          }
        }
        sp.End();
      }
      return normalPlane;
    }
    /// <summary>
    /// Builds a coordinate system with its origin at the second point and its axes towards the
    /// first and third points. Returns null for fewer than three points. Example: (10,0,0), (0,0,0)
    /// and (0,5,0) give origin (0,0,0) with axes along X and Y.
    /// </summary>
    private CoordinateSystem ConvertPointList(List<Point> points) {
      CoordinateSystem result = null;
      if (points.Count > 2) {
        Point origin = points[1];
        Vector pointOne = new Vector(points[0] - points[1]);
        Vector pointTwo = new Vector(points[2] - points[1]);
        result = new CoordinateSystem(origin,
        pointOne,
        pointTwo);
      }
      return result;
    }
    /// <summary>
    /// Takes the normal of the plane through start, end and centerp. The normal is turned so that
    /// its X is not negative at the end side and not positive at the start side. The method returns
    /// SecondBreadth if the normal then points down (Z below 0), and FirstBreadth otherwise.
    /// </summary>
    private int CheckSmallerBreadth(Point start, Point end, Point centerp, int endType) {
      int result = FirstBreadth;
      Vector beamVector = new Vector(end - start);
      Vector intermVector = new Vector(centerp - start);
      GeometricPlane geoPlane = new GeometricPlane(start,
      beamVector,
      intermVector);
      if ((endType == EndSide && Compare.LT(geoPlane.Normal.X,
      0)) || (endType == StartSide && Compare.GT(geoPlane.Normal.X,
      0))) {
        geoPlane.Normal *= -1;
      }
      if (Compare.LT(geoPlane.Normal.Z,
      0)) {
        result = SecondBreadth;
      }
      return result;
    }
    /// <summary>
    /// Returns the angle between the two vectors in degrees, from 0 to 180. If their cross product
    /// points towards positive Y, it returns 360 minus that angle instead. Example: 60 degrees with
    /// a positive-Y cross product gives 300.
    /// </summary>
    private double ReturnVerticalAngle(Vector v1, Vector v2) {
      double angle = 0;
      double angleBetween = ConvertToDegrees(v1.GetAngleBetween(v2));
      Vector cross = v1.GetNormal().Cross(v2.GetNormal()).GetNormal();
      if (Compare.GT(cross.Y,
      0)) {
        angle = 360 - angleBetween;
      }else {
        angle = angleBetween;
      }
      return angle;
    }
    private double ConvertToDegrees(double radians) {
      return radians * Constants.RAD_TO_DEG;
    }
    /// <summary>
    /// Takes two edges of the beam's box that start at its minimum corner, one along Z and one
    /// along Y, while the beam's system is begun. The points are registered with sp, and the edges
    /// are tested after sp ends. panelPlane is the plane Z = 0, which is the face plane when called
    /// from GetAllPartCutAngles. The result is StartSide if either edge reaches that plane or any
    /// endpoint has Z of zero, and EndSide otherwise.
    /// </summary>
    private int CheckPanelEnds(Part beam) {
      int endType = EndSide;
      GeometricPlane panelPlane = new GeometricPlane(new Point(),
      new Vector(100,
      0,
      0),
      new Vector(0,
      100,
      0));
      SetPlane sp = new SetPlane(new Model());
      {
        CoordinateSystem beamCSys = beam.GetCoordinateSystem();
        sp.Begin(beamCSys);
        {
          Point min = beam.GetSolid().MinimumPoint;
          Point max = beam.GetSolid().MaximumPoint;
          Point s1p2 = new Point(min.X,
          min.Y,
          max.Z);
          Point s2p2 = new Point(min.X,
          max.Y,
          min.Z);
          LineSegment s1 = new LineSegment(new Point(min),
          s1p2);
          LineSegment s2 = new LineSegment(new Point(min),
          s2p2);
          sp.Add(new Point[] { s1.Point1,
          s1.Point2,
          s2.Point1,
          s2.Point2 });
          sp.End();
          // This test runs after sp.End, so the segments are tested as they stand once the beam's
          // system is no longer begun.
          if (Intersection.LineSegmentToPlane(s2, panelPlane) != null ||
              Intersection.LineSegmentToPlane(s1, panelPlane) != null ||
              Compare.ZR(s1.Point1.Z) ||
              Compare.ZR(s1.Point2.Z) ||
              Compare.ZR(s2.Point1.Z) ||
              Compare.ZR(s2.Point2.Z)) {
            endType = StartSide;
          }
        }
      }
      return endType;
    }
    /// <summary>
    /// Returns true only when the polygon has one point at the box's top Z and one point at its
    /// bottom Z, so it spans the full depth of the part.
    /// </summary>
    private bool CheckPanelEntry(Polygon overlappingPolygon, Point maxPoint, Point minPoint) {
      bool touchesTop = false;
      bool touchesBottom = false;
      foreach (Point point in overlappingPolygon.Points) {
        if (Compare.EQ(point.Z,
        maxPoint.Z))
          touchesTop = true;
        if (Compare.EQ(point.Z,
        minPoint.Z))
          touchesBottom = true;
      }
      return touchesTop & touchesBottom;
    }
  }
}
