using System;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using MelsaTor;
using Xunit;

namespace Tests
{
    public class RoseTests
    {
        private static double Count(System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> rose, int cls, string field)
            => Convert.ToDouble(rose.Single(c => Convert.ToInt32(c["class_no"]) == cls)[field]);

        [Fact]
        public void SegmentsOfLinesAreCountedInTheirClasses()
        {
            string dir = Data.NewFolder();
            var faults = Data.Shapefile(dir, "faults", esriGeometryType.esriGeometryPolyline);
            Data.Add(faults, Data.Line(0, 0, 5, 8.66));
            Data.Add(faults, Data.Line(10, 0, 20, 17.32));
            Data.Add(faults, Data.Line(0, 0, 10, -1.76));
            Data.Add(faults, Data.Line(0, 0, 5, 8.66, 13.66, 3.66));
            var doc = Data.Document(dir, "faults.shp");

            bool ok = false;
            var boxes = Data.Boxes(() => ok = OAToolsClass.CalcHisto(doc, "faults", "", "", dir, "rose", false, "line", 0, null));

            Assert.True(ok);
            Assert.Empty(boxes);
            var rose = Data.Read(dir, "rose");
            Assert.Equal(18, rose.Count);
            Assert.Equal(3, Count(rose, 3, "count"));
            Assert.Equal(1, Count(rose, 10, "count"));
            Assert.Equal(1, Count(rose, 12, "count"));
            Assert.Equal(1, Count(rose, 3, "rel_length"), 6);
            Assert.Equal(60, Count(rose, 3, "perc"), 6);
            Assert.Equal(0, Count(rose, 5, "count"));
            Assert.True(((IArea)rose.Single(c => Convert.ToInt32(c["class_no"]) == 3)["Shape"]).Area > 0);
        }

        [Fact]
        public void PointsAreBinnedByStrikeWithTheirWeights()
        {
            string dir = Data.NewFolder();
            var pts = Data.Shapefile(dir, "pts", esriGeometryType.esriGeometryPoint, "DIPDIR", "W");
            Data.Add(pts, Data.Pt(0, 0), 120, 2);
            Data.Add(pts, Data.Pt(1, 0), 300, 3);
            Data.Add(pts, Data.Pt(2, 0), 185, 0);
            var doc = Data.Document(dir, "pts.shp");

            bool ok = false;
            Data.Boxes(() => ok = OAToolsClass.CalcHisto(doc, "pts", "DIPDIR", "W", dir, "rose", true, "point", 0, null));

            Assert.True(ok);
            var rose = Data.Read(dir, "rose");
            Assert.Equal(2, Count(rose, 3, "count"));
            Assert.Equal(5, Count(rose, 3, "weigh_sum"));
            Assert.Equal(1, Count(rose, 10, "weigh_sum"));
            Assert.Equal(100.0 * 5 / 6, Count(rose, 3, "perc"), 6);
        }
    }
}
