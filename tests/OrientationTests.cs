using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using MelsaTor;
using Xunit;

namespace Tests
{
    public class OrientationTests
    {
        /// <summary>Planes around the fold axis 090/30: their poles are perpendicular to it, given as dip direction and dip.</summary>
        internal static List<double[]> PlanesAroundAxis()
        {
            var planes = new List<double[]>();
            double e = Math.Cos(Math.PI / 6), d = Math.Sin(Math.PI / 6);
            foreach (double deg in new[] { 0, 40, 80, 120, 160 })
            {
                double t = deg * Math.PI / 180;
                double pn = Math.Cos(t), pe = d * Math.Sin(t), pd = -e * Math.Sin(t);
                if (pd < 0) { pn = -pn; pe = -pe; pd = -pd; }
                double trend = Math.Atan2(pe, pn) * 180 / Math.PI, plunge = Math.Asin(pd) * 180 / Math.PI;
                planes.Add(new[] { (trend + 180 + 360) % 360, 90 - plunge });
            }
            return planes;
        }

        /// <summary>Point layer "pts" on a 5 x 5 grid 25 apart, with DIPDIR and DIP from the given planes in turn.</summary>
        internal static string Points(List<double[]> planes)
        {
            string dir = Data.NewFolder();
            var pts = Data.Shapefile(dir, "pts", esriGeometryType.esriGeometryPoint, "DIPDIR", "DIP");
            int i = 0;
            for (int x = 0; x <= 100; x += 25)
                for (int y = 0; y <= 100; y += 25, i++)
                    Data.Add(pts, Data.Pt(x, y), planes[i % planes.Count][0], planes[i % planes.Count][1]);
            return dir;
        }

        [Fact]
        public void AveragesOfEqualPlanesGiveThatPlaneAtEveryNode()
        {
            string dir = Points(new List<double[]> { new double[] { 120, 30 } });
            var doc = Data.Document(dir, "pts.shp");

            bool ok = false;
            var boxes = Data.Boxes(() => ok = OAToolsClass.SpatialAveragingTool2(doc, "pts", "DIPDIR", "DIP", 50, 80, dir, "avg", "averages", null));

            Assert.True(ok);
            Assert.Empty(boxes);
            Assert.True(File.Exists(Path.Combine(dir, "avg.txt")));
            var nodes = Data.Read(dir, "avg");
            Assert.Equal(16, nodes.Count);
            Assert.All(nodes, n => { Assert.Equal(120, (double)n["DIPDIR"], 0); Assert.Equal(30, (double)n["DIP"], 0); });
            Assert.NotNull(CSBasicClass.GetLayerByName2("avg", doc.FocusMap));
        }

        [Fact]
        public void FoldAxesOfPlanesAroundAnAxisGiveItsTrendAndPlunge_InTheAreaOfInterestOnly()
        {
            string dir = Points(PlanesAroundAxis());
            var area = Data.Shapefile(dir, "area", esriGeometryType.esriGeometryPolygon);
            Data.Add(area, Data.Square(-10, -10, 60, 110));
            var doc = Data.Document(dir, "pts.shp", "area.shp");
            IGeometry aoi = CSBasicClass.GetUnionGeometryFromSelectionOrAll(doc.FocusMap, "area");

            bool ok = false;
            Data.Boxes(() => ok = OAToolsClass.SpatialAveragingTool2(doc, "pts", "DIPDIR", "DIP", 50, 1000, dir, "axes", "axes", aoi));

            Assert.True(ok);
            Assert.Equal(15, CSBasicClass.noFtsToProcess);
            var nodes = Data.Read(dir, "axes");
            Assert.Equal(12, nodes.Count);
            Assert.All(nodes, n => { Assert.Equal(90, (double)n["DIPDIR"], 0); Assert.Equal(30, (double)n["DIP"], 0); });
            Assert.True(nodes.Max(n => (double)n["x"]) <= 100);
        }

        [Fact]
        public void DensityPeaksWhereTheCommonPolePlots()
        {
            var planes = new List<double[]> { new double[] { 120, 30 }, new double[] { 120, 30 }, new double[] { 121, 31 }, new double[] { 10, 80 } };
            string dir = Points(planes);
            var doc = Data.Document(dir, "pts.shp");

            bool ok = false;
            Data.Boxes(() => ok = OAToolsClass.DensityDistribution(doc, "pts", "DIPDIR", "DIP", 20, dir, "dens", "red", null));

            Assert.True(ok);
            var layer = (IRasterLayer)CSBasicClass.GetLayerByName2("dens", doc.FocusMap);
            var raster = (ESRI.ArcGIS.DataSourcesRaster.IRaster2)layer.Raster;
            Assert.Equal(200, ((ESRI.ArcGIS.DataSourcesRaster.IRasterProps)raster).Width);
            int bestC = 0, bestR = 0; double best = 0;
            for (int c = 0; c < 200; c++)
                for (int r = 0; r < 200; r++)
                {
                    double v = Convert.ToDouble(raster.GetPixelValue(0, c, r));
                    if (v > best) { best = v; bestC = c; bestR = r; }
                }
            // The pole of 120/30 plots at 136.6, 236.6 of the 400-unit diagram: pixel 68, 81.
            Assert.InRange(bestC, 66, 70);
            Assert.InRange(bestR, 79, 83);
            Assert.True(File.Exists(Path.Combine(dir, "dens.tif")));
        }
    }
}
