using System;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using MelsaTor;
using Xunit;

namespace Tests
{
    public class ProfileTests
    {
        [Fact]
        public void ProfileFollowsTheDemAlongTheSelectedLine()
        {
            string dir = Data.NewFolder();
            Data.Dem(dir, "dem.tif", 200, 200, (x, y) => 100 + 0.5 * x);
            var lines = Data.Shapefile(dir, "lines", esriGeometryType.esriGeometryPolyline);
            Data.Add(lines, Data.Line(20, 20, 120, 20, 120, 120));
            var doc = Data.Document(dir, "lines.shp#0", "dem.tif");

            CSFunctions.txtYes = true;
            var boxes = Data.Boxes(() => CSToolsClass.NCreateProfile(doc, "lines", "dem", 2, "prof"));

            Assert.Empty(boxes);
            var profile = Data.Read(dir, "prof_CS_profile");
            Assert.Single(profile);
            var pc = (IPolyline)profile[0]["Shape"];
            Assert.Equal(0, pc.FromPoint.X, 1);
            Assert.Equal(200, pc.ToPoint.X, 0);
            Assert.Equal((100 + 0.5 * 20.5) * 2, pc.FromPoint.Y, 0);
            Assert.Equal((100 + 0.5 * 120.5) * 2, pc.ToPoint.Y, 0);
            foreach (string txt in new[] { "_mapPoints", "_profilePoints", "_bezierPoints" })
                Assert.True(File.Exists(Path.Combine(dir, "prof" + txt + ".txt")), txt);
        }
    
        [Fact]
        public void IntersectionsOnTheLineArePlacedOnTheProfileWithTheirIds()
        {
            string dir = Data.NewFolder();
            Data.Dem(dir, "dem.tif", 200, 200, (x, y) => 100 + 0.5 * x);
            var lines = Data.Shapefile(dir, "lines", esriGeometryType.esriGeometryPolyline);
            Data.Add(lines, Data.Line(20, 20, 120, 20, 120, 120));
            var faults = Data.Shapefile(dir, "faults", esriGeometryType.esriGeometryPoint, "NUM");
            Data.Add(faults, Data.Pt(60, 20), 7);
            Data.Add(faults, Data.Pt(60, 60), 5);
            Data.Add(faults, Data.Pt(120, 80), 9);
            var doc = Data.Document(dir, "lines.shp#0", "dem.tif", "faults.shp");

            var boxes = Data.Boxes(() => CSToolsClass.Intersections(doc, "lines", "dem", 2, "prof", "faults", "NUM"));

            Assert.Empty(boxes);
            var points = Data.Read(dir, "prof_CS_points").OrderBy(p => ((IPoint)p["Shape"]).X).ToList();
            Assert.Equal(new[] { 7.0, 9.0 }, points.Select(p => Convert.ToDouble(p["NUM"])));
            Assert.Equal(40, ((IPoint)points[0]["Shape"]).X, 3);
            Assert.Equal(160, ((IPoint)points[1]["Shape"]).X, 3);
            Assert.Equal((100 + 0.5 * 120.5) * 2, ((IPoint)points[1]["Shape"]).Y, 3);
            Assert.NotNull(CSBasicClass.GetLayerByName2("prof_CS_points", doc.FocusMap));
        }
    }
}
