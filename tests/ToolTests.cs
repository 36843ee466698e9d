using System;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using MelsaTor;
using Xunit;

namespace Tests
{
    /// <summary>Jobs that are public calls of MelsaTor with no button.</summary>
    public class ToolTests
    {
        [Fact]
        public void ApparentDipsAlongTheLineFollowEachSegmentsAzimuth()
        {
            string dir = Data.NewFolder();
            Data.Dem(dir, "dem.tif", 100, 100, (x, y) => 100 + x);
            var lines = Data.Shapefile(dir, "lines", esriGeometryType.esriGeometryPolyline);
            Data.Add(lines, Data.Line(20, 10, 20, 60, 80, 60));
            var planes = Data.Shapefile(dir, "planes", esriGeometryType.esriGeometryPoint, "DIPDIR", "DIP");
            foreach (var p in new[] { (10, 30), (40, 40), (50, 80), (90, 50) }) Data.Add(planes, Data.Pt(p.Item1, p.Item2), 120, 30);
            var doc = Data.Document(dir, "lines.shp#0", "dem.tif", "planes.shp");

            Assert.Empty(Data.Boxes(() => CSToolsClass.CSApparentDipsTool(doc, "lines", "dem", "planes", "DIPDIR", "DIP", 200, 10, 2, "dips")));

            var rows = Data.Read(dir, "dips").Select(r => r.Where(v => v.Key != "Shape").ToDictionary(v => v.Key, v => Convert.ToDouble(v.Value))).ToList();
            Assert.All(rows, r => { Assert.Equal(120, r["DIPDIR"], 1); Assert.Equal(30, r["DIP"], 1); });
            Assert.All(rows, r => Assert.Equal(2 * (100 + r["mapX"] + 0.5), r["y"]));       // the DEM at the cell centre, exaggerated
            var north = rows.Where(r => r["x"] <= 50).ToList();
            var east = rows.Where(r => r["x"] > 50).ToList();
            Assert.Equal(0, north.Min(r => r["x"]));
            Assert.All(north, r => { Assert.Equal(16.1, r["appDip"], 2); Assert.Equal(20, r["mapX"]); Assert.Equal(r["mapY"] - 10, r["x"]); });
            Assert.NotEmpty(east);
            Assert.All(east, r => { Assert.Equal(26.57, r["appDip"], 2); Assert.Equal(60, r["mapY"]); Assert.Equal(50 + r["mapX"] - 20, r["x"]); });
            Assert.NotNull(CSBasicClass.GetLayerByName2("dips", doc.FocusMap));
        }
    }
}
