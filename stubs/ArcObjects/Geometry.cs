// Stand-in for ArcObjects (ESRI.ArcGIS.Geometry), which cannot be had here: points, lines, arcs,
// polylines, polygons, bags and envelopes that do their work through NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using NTS = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType { esriGeometryNull = 0, esriGeometryPoint = 1, esriGeometryMultipoint = 2, esriGeometryPolyline = 3, esriGeometryPolygon = 4, esriGeometryEnvelope = 5, esriGeometryLine = 13, esriGeometryCircularArc = 14, esriGeometryBag = 17 }
    public enum esriArcOrientation { esriArcClockwise = 0, esriArcCounterClockwise = 1 }

    public interface ISpatialReference { int FactoryCode { get; } }
    public interface IGeometry
    {
        esriGeometryType GeometryType { get; }
        IEnvelope Envelope { get; }
        ISpatialReference SpatialReference { get; set; }
        bool IsEmpty { get; }
    }
    public interface IPoint : IGeometry { double X { get; set; } double Y { get; set; } double Z { get; set; } double M { get; set; } }
    public interface IZAware { bool ZAware { get; set; } }
    public interface IConstructPoint { void ConstructAngleDistance(IPoint p, double inAngle, double distance); }
    public interface IEnvelope : IGeometry
    {
        double XMin { get; } double YMin { get; } double XMax { get; } double YMax { get; }
        void PutCoords(double xMin, double yMin, double xMax, double yMax);
    }
    public interface ICurve : IGeometry { IPoint FromPoint { get; } IPoint ToPoint { get; } double Length { get; } }
    public interface ISegment : ICurve { }
    public interface ILine : ISegment { }
    public interface ICircularArc : ISegment { void PutCoords(IPoint centerPoint, IPoint fromPoint, IPoint toPoint, esriArcOrientation arcOrientation); }
    public interface IPolyline : ICurve { }
    public interface IPolygon : IGeometry { }
    public interface IMultipoint : IGeometry { }
    public interface IArea { double Area { get; } }
    public interface IPointCollection
    {
        void AddPoint(IPoint inPoint);
        void AddPoint(IPoint inPoint, ref object before, ref object after);
    }
    public interface ISegmentCollection
    {
        int SegmentCount { get; }
        ISegment get_Segment(int index);
        void AddSegment(ISegment inSegment, ref object before, ref object after);
    }
    public interface IGeometryCollection { void AddGeometry(IGeometry inGeometry, ref object before, ref object after); }
    public interface IEnumGeometry { void Reset(); IGeometry Next(); }
    public interface ITopologicalOperator { void ConstructUnion(IEnumGeometry geometries); }
    public interface IVector3D { void ConstructDifference(IPoint p1, IPoint p2); double Azimuth { get; } }
    public interface IGeometryFactory { IGeometry CreateGeometryFromEnumerator(IEnumGeometry enumGeometry); }

    /// <summary>A spatial reference read from a .prj text: its WKT and EPSG code (0 when none).</summary>
    public class SpatialReference : ISpatialReference
    {
        public SpatialReference(string wkt)
        {
            Wkt = wkt;
            // The last AUTHORITY of a WKT belongs to its outermost system.
            Match code = Regex.Matches(wkt, "AUTHORITY\\[\"EPSG\",\\s*\"?(\\d+)").Cast<Match>().LastOrDefault();
            FactoryCode = code != null ? int.Parse(code.Groups[1].Value) : 0;
        }
        public string Wkt { get; }
        public int FactoryCode { get; }
    }

    /// <summary>Common part of the stand-in geometries: envelope and emptiness through NetTopologySuite.</summary>
    public abstract class GeometryBase : IGeometry
    {
        internal static readonly NTS.GeometryFactory Factory = new NTS.GeometryFactory();
        public abstract esriGeometryType GeometryType { get; }
        public ISpatialReference SpatialReference { get; set; }
        internal abstract NTS.Geometry ToNts();
        public bool IsEmpty => ToNts().IsEmpty;
        public IEnvelope Envelope
        {
            get
            {
                var env = new EnvelopeClass();
                NTS.Envelope e = ToNts().EnvelopeInternal;
                if (!e.IsNull) env.PutCoords(e.MinX, e.MinY, e.MaxX, e.MaxY);
                env.SpatialReference = SpatialReference;
                return env;
            }
        }

        internal static NTS.Coordinate Coord(IPoint p) => new NTS.Coordinate(p.X, p.Y);

        /// <summary>Turns a NetTopologySuite geometry into the stand-in geometry of the given type.</summary>
        internal static IGeometry FromNts(NTS.Geometry g, esriGeometryType type)
        {
            switch (type)
            {
                case esriGeometryType.esriGeometryPoint:
                    var c = g.IsEmpty ? null : g.Coordinates[0];
                    var p = new PointClass();
                    if (c != null) { p.X = c.X; p.Y = c.Y; if (!double.IsNaN(c.Z)) p.Z = c.Z; }
                    return p;
                case esriGeometryType.esriGeometryMultipoint:
                    var mp = new MultipointClass();
                    foreach (var mc in g.Coordinates) mp.AddPoint(new PointClass { X = mc.X, Y = mc.Y });
                    return mp;
                case esriGeometryType.esriGeometryPolyline:
                    var pl = new PolylineClass();
                    for (int i = 0; i < g.NumGeometries; i++)
                    {
                        var cs = g.GetGeometryN(i).Coordinates;
                        for (int k = 1; k < cs.Length; k++)
                            pl.Segments.Add(new LineClass(new PointClass { X = cs[k - 1].X, Y = cs[k - 1].Y }, new PointClass { X = cs[k].X, Y = cs[k].Y }));
                    }
                    return pl;
                default:
                    var pg = new PolygonClass();
                    for (int i = 0; i < g.NumGeometries; i++)
                    {
                        var poly = (NTS.Polygon)g.GetGeometryN(i);
                        if (poly.IsEmpty) continue;
                        pg.Rings.Add(poly.ExteriorRing.Coordinates.Select(rc => (IPoint)new PointClass { X = rc.X, Y = rc.Y }).ToList());
                        foreach (var hole in poly.InteriorRings)
                            pg.Rings.Add(hole.Coordinates.Select(rc => (IPoint)new PointClass { X = rc.X, Y = rc.Y }).ToList());
                    }
                    return pg;
            }
        }
    }

    public class Point : GeometryBase, IPoint, IZAware, IConstructPoint
    {
        public double X { get; set; } = double.NaN;
        public double Y { get; set; } = double.NaN;
        /// <summary>
        /// Z and M start at 0 here. In ArcObjects they start as NaN on a new point, as X and Y do.
        /// </summary>
        public double Z { get; set; }
        public double M { get; set; }
        public bool ZAware { get; set; }
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryPoint;
        internal override NTS.Geometry ToNts() => double.IsNaN(X) || double.IsNaN(Y) ? (NTS.Geometry)Factory.CreatePoint() : Factory.CreatePoint(new NTS.Coordinate(X, Y));

        /// <summary>Places this point at distance from p, in the direction of inAngle (radians, counter-clockwise from the x axis).</summary>
        public void ConstructAngleDistance(IPoint p, double inAngle, double distance)
        {
            X = p.X + distance * Math.Cos(inAngle);
            Y = p.Y + distance * Math.Sin(inAngle);
        }

        internal static Point Copy(IPoint p) => new PointClass { X = p.X, Y = p.Y, Z = p.Z, M = p.M };
    }
    public class PointClass : Point { }

    public class EnvelopeClass : GeometryBase, IEnvelope
    {
        private bool empty = true;
        public double XMin { get; private set; }
        public double YMin { get; private set; }
        public double XMax { get; private set; }
        public double YMax { get; private set; }
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryEnvelope;
        public void PutCoords(double xMin, double yMin, double xMax, double yMax)
        {
            XMin = xMin; YMin = yMin; XMax = xMax; YMax = yMax; empty = false;
        }
        internal override NTS.Geometry ToNts() => empty ? (NTS.Geometry)Factory.CreatePolygon() : Factory.ToGeometry(new NTS.Envelope(XMin, XMax, YMin, YMax));
    }

    public class LineClass : GeometryBase, ILine
    {
        public LineClass() { }
        internal LineClass(IPoint from, IPoint to) { FromPoint = from; ToPoint = to; }
        public IPoint FromPoint { get; private set; }
        public IPoint ToPoint { get; private set; }
        public double Length => Math.Sqrt(Math.Pow(ToPoint.X - FromPoint.X, 2) + Math.Pow(ToPoint.Y - FromPoint.Y, 2));
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryLine;
        internal override NTS.Geometry ToNts() => Factory.CreateLineString(new[] { Coord(FromPoint), Coord(ToPoint) });
    }

    /// <summary>A circular arc about a centre point; written out densified to one vertex per degree.</summary>
    public class CircularArcClass : GeometryBase, ICircularArc
    {
        private IPoint center;
        private bool clockwise;
        public IPoint FromPoint { get; private set; }
        public IPoint ToPoint { get; private set; }
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryCircularArc;

        public void PutCoords(IPoint centerPoint, IPoint fromPoint, IPoint toPoint, esriArcOrientation arcOrientation)
        {
            center = Point.Copy(centerPoint);
            FromPoint = Point.Copy(fromPoint);
            ToPoint = Point.Copy(toPoint);
            clockwise = arcOrientation == esriArcOrientation.esriArcClockwise;
        }

        private double Radius => Math.Sqrt(Math.Pow(FromPoint.X - center.X, 2) + Math.Pow(FromPoint.Y - center.Y, 2));
        private double StartAngle => Math.Atan2(FromPoint.Y - center.Y, FromPoint.X - center.X);

        /// <summary>Signed sweep from FromPoint to ToPoint: negative when clockwise.</summary>
        private double Sweep
        {
            get
            {
                double end = Math.Atan2(ToPoint.Y - center.Y, ToPoint.X - center.X);
                double sweep = end - StartAngle;
                if (clockwise) { while (sweep >= 0) sweep -= 2 * Math.PI; }
                else { while (sweep <= 0) sweep += 2 * Math.PI; }
                return sweep;
            }
        }

        public double Length => Radius * Math.Abs(Sweep);

        internal override NTS.Geometry ToNts()
        {
            // Spatial tests, envelopes and emptiness therefore work on the chords between these
            // vertices, whereas ArcObjects works on the true curve. For example, a 90 degree arc
            // becomes 90 segments, and a 0.4 degree arc becomes 2.
            int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(Sweep) * 180 / Math.PI));
            var coords = new NTS.Coordinate[n + 1];
            for (int i = 0; i <= n; i++)
            {
                double a = StartAngle + Sweep * i / n;
                coords[i] = new NTS.Coordinate(center.X + Radius * Math.Cos(a), center.Y + Radius * Math.Sin(a));
            }
            coords[n] = Coord(ToPoint);
            return Factory.CreateLineString(coords);
        }
    }

    public class PolylineClass : GeometryBase, IPolyline, IPointCollection, ISegmentCollection
    {
        internal readonly List<ISegment> Segments = new List<ISegment>();
        private IPoint start;
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryPolyline;
        public IPoint FromPoint => Segments.Count > 0 ? Segments[0].FromPoint : start;
        public IPoint ToPoint => Segments.Count > 0 ? Segments[Segments.Count - 1].ToPoint : start;
        public double Length => Segments.Sum(s => s.Length);
        public int SegmentCount => Segments.Count;
        public ISegment get_Segment(int index) => Segments[index];

        /// <summary>The point is copied, so one IPoint may be reused for every vertex.</summary>
        public void AddPoint(IPoint inPoint)
        {
            IPoint p = Point.Copy(inPoint);
            if (Segments.Count == 0 && start == null) start = p;
            else Segments.Add(new LineClass(ToPoint, p));
        }
        /// <summary>
        /// Before and after are ignored, so the point always goes at the end. ArcObjects inserts it
        /// before or after the existing point whose index is given.
        /// </summary>
        public void AddPoint(IPoint inPoint, ref object before, ref object after) => AddPoint(inPoint);
        /// <summary>
        /// Before and after are ignored here too, so the segment is always appended rather than
        /// inserted at the index given.
        /// </summary>
        public void AddSegment(ISegment inSegment, ref object before, ref object after) => Segments.Add(inSegment);

        /// <summary>Consecutive segments that meet form one path; a gap starts another.</summary>
        internal override NTS.Geometry ToNts()
        {
            var paths = new List<List<NTS.Coordinate>>();
            foreach (ISegment s in Segments)
            {
                var cs = ((GeometryBase)s).ToNts().Coordinates;
                var last = paths.LastOrDefault();
                if (last != null && last[last.Count - 1].Equals2D(cs[0])) last.AddRange(cs.Skip(1));
                else paths.Add(cs.ToList());
            }
            var lines = paths.Select(pth => Factory.CreateLineString(pth.ToArray())).ToArray();
            return lines.Length == 1 ? (NTS.Geometry)lines[0] : Factory.CreateMultiLineString(lines);
        }
    }

    public class PolygonClass : GeometryBase, IPolygon, IPointCollection, ITopologicalOperator, IArea
    {
        internal readonly List<List<IPoint>> Rings = new List<List<IPoint>>();
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryPolygon;

        public void AddPoint(IPoint inPoint)
        {
            if (Rings.Count == 0) Rings.Add(new List<IPoint>());
            Rings[Rings.Count - 1].Add(Point.Copy(inPoint));
        }
        /// <summary>
        /// As for a polyline, before and after are ignored and the point always joins the last
        /// ring.
        /// </summary>
        public void AddPoint(IPoint inPoint, ref object before, ref object after) => AddPoint(inPoint);

        public double Area => ToNts().Area;

        /// <summary>Replaces this polygon by the union of the polygons the enumerator gives.</summary>
        public void ConstructUnion(IEnumGeometry geometries)
        {
            var parts = new List<NTS.Geometry>();
            geometries.Reset();
            IGeometry g;
            while ((g = geometries.Next()) != null) parts.Add(((GeometryBase)g).ToNts());
            var union = NetTopologySuite.Operation.Union.UnaryUnionOp.Union(parts) ?? Factory.CreatePolygon();
            Rings.Clear();
            Rings.AddRange(((PolygonClass)FromNts(union, esriGeometryType.esriGeometryPolygon)).Rings);
        }

        /// <summary>Rings are closed; a ring inside another is its hole.</summary>
        internal override NTS.Geometry ToNts()
        {
            // A ring of no area (all its points on one spot or line) is left out.
            var rings = Rings.Where(r => r.Count > 2 && Math.Abs(r.Select((p, i) => p.X * r[(i + 1) % r.Count].Y - r[(i + 1) % r.Count].X * p.Y).Sum()) > 0).Select(r =>
            {
                var cs = r.Select(Coord).ToList();
                if (!cs[0].Equals2D(cs[cs.Count - 1])) cs.Add(cs[0].Copy());
                while (cs.Count < 4) cs.Add(cs[0].Copy());
                return Factory.CreateLinearRing(cs.ToArray());
            }).ToList();
            var polys = new List<NTS.Polygon>();
            // Holes are found by containment, taking the largest ring first, not by ring
            // orientation. ArcObjects uses orientation, with exterior rings clockwise and interior
            // rings counter-clockwise. A ring lying inside a hole therefore becomes one more hole
            // of the outer polygon here, not an island.
            foreach (var ring in rings.OrderByDescending(r => Math.Abs(NetTopologySuite.Algorithm.Area.OfRing(r.CoordinateSequence))))
            {
                int outer = polys.FindIndex(p => Factory.CreatePolygon(p.Shell).Contains(Factory.CreatePolygon(ring)));
                if (outer >= 0)
                    polys[outer] = Factory.CreatePolygon(polys[outer].Shell, polys[outer].Holes.Concat(new[] { ring }).ToArray());
                else polys.Add(Factory.CreatePolygon(ring));
            }
            return polys.Count == 1 ? (NTS.Geometry)polys[0] : Factory.CreateMultiPolygon(polys.ToArray());
        }
    }

    public class MultipointClass : GeometryBase, IMultipoint, IPointCollection
    {
        private readonly List<IPoint> points = new List<IPoint>();
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryMultipoint;
        public void AddPoint(IPoint inPoint) => points.Add(Point.Copy(inPoint));
        /// <summary>
        /// Before and after are ignored, so the point is always appended.
        /// </summary>
        public void AddPoint(IPoint inPoint, ref object before, ref object after) => AddPoint(inPoint);
        internal override NTS.Geometry ToNts() => Factory.CreateMultiPointFromCoords(points.Select(Coord).ToArray());
    }

    public class GeometryBag : GeometryBase, IGeometryCollection, IEnumGeometry
    {
        private readonly List<IGeometry> items = new List<IGeometry>();
        private int next;
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryBag;
        /// <summary>
        /// Before and after are ignored, so the geometry is always appended rather than inserted at
        /// the index given.
        /// </summary>
        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after) => items.Add(inGeometry);
        public void Reset() => next = 0;
        public IGeometry Next() => next < items.Count ? items[next++] : null;
        internal override NTS.Geometry ToNts() => Factory.CreateGeometryCollection(items.Select(g => ((GeometryBase)g).ToNts()).ToArray());
    }

    public class GeometryEnvironmentClass : IGeometryFactory
    {
        public IGeometry CreateGeometryFromEnumerator(IEnumGeometry enumGeometry)
        {
            var bag = new GeometryBag();
            object missing = Type.Missing;
            enumGeometry.Reset();
            IGeometry g;
            while ((g = enumGeometry.Next()) != null) bag.AddGeometry(g, ref missing, ref missing);
            return bag;
        }
    }

    public class Vector3DClass : IVector3D
    {
        private double dx, dy;
        public void ConstructDifference(IPoint p1, IPoint p2) { dx = p1.X - p2.X; dy = p1.Y - p2.Y; }
        /// <summary>Radians clockwise from north, 0 to 2 pi.</summary>
        public double Azimuth
        {
            get
            {
                double a = Math.Atan2(dx, dy);
                return a < 0 ? a + 2 * Math.PI : a;
            }
        }
    }
}
