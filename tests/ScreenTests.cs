/*
 * Drives each tool end to end: a test builds shapefiles and rasters in a fresh folder with Data,
 * opens the tool's form by clicking its toolbar button through Screens, fills named controls,
 * clicks the run button and compares the message boxes returned, then reads back the written
 * layers and files and looks for the added layer in the map. The geometry is chosen so expected
 * values can be worked by hand from the DEM formula or the planes. The area-of-interest test
 * changes static toolbar state, so it selects the empty entry again in a finally block. The
 * empty-field test checks that one missing input stops each of the five screens before anything is
 * written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geometry;
using MelsaTor;
using SyteVex;
using Xunit;

namespace Tests
{
    /// <summary>One test a tool, through its screen as the host opens it.</summary>
    public class ScreenTests
    {
        /// <summary>A DEM z = 100 + 0.5 x, the selected line 20,20 - 120,20 - 120,120 and points "faults" with NUM 7 and 9 on it and 5 off it.</summary>
        private static ESRI.ArcGIS.ArcMapUI.IMxDocument LineOverDem(out string dir)
        {
            dir = Data.NewFolder();
            // Height depends on x only, so along the second segment at x = 120 it stays constant,
            // which the intersection test relies on for fault 9's height.
            Data.Dem(dir, "dem.tif", 200, 200, (x, y) => 100 + 0.5 * x);
            var lines = Data.Shapefile(dir, "lines", esriGeometryType.esriGeometryPolyline);
            Data.Add(lines, Data.Line(20, 20, 120, 20, 120, 120));
            // The first segment runs 100 east along y = 20 and the second 100 north along x = 120,
            // so the profile is 200 long; fault 7 lies 40 along it, fault 9 lies 100 + 60 = 160
            // along it, and fault 5 at 60,60 lies on neither segment.
            var faults = Data.Shapefile(dir, "faults", esriGeometryType.esriGeometryPoint, "NUM");
            Data.Add(faults, Data.Pt(60, 20), 7);
            Data.Add(faults, Data.Pt(60, 60), 5);
            Data.Add(faults, Data.Pt(120, 80), 9);
            return Data.Document(dir, "lines.shp#0", "dem.tif", "faults.shp");
        }

        [Fact]
        public void ProfileFollowsTheDemAlongTheSelectedLine()
        {
            var doc = LineOverDem(out string dir);
            using (var form = Screens.Open<CSForm>(new CSBtn()))
            {
                // Fill returns the messages raised while setting controls, so Empty means choosing
                // these inputs raised no box; with txtYesChBox on, the three text files checked
                // below are expected.
                Assert.Empty(Screens.Fill(form, "CmbCSLine", "lines", "CmbDMR", "dem", "TxbExagg", "2", "TxbOutLShp", "prof", "txtYesChBox", "true"));
                // Choosing the line layer fills the output folder with that layer's folder, which
                // is where the outputs are read from afterwards.
                Assert.Equal(dir, Screens.Find(form, "TxbOutPath").Text);
                Assert.Equal(new[] { "Finished." }, Screens.Click(form, "BtnCSTopo"));
            }

            // Single: the profile shapefile holds one polyline for the whole two-segment line.
            var profile = (IPolyline)Data.Read(dir, "prof_CS_profile").Single()["Shape"];
            // X is distance along the line, from 0 to 100 + 100 = 200; Y is the DEM at the cell
            // centre times the exaggeration 2, e.g. (100 + 0.5 * 20.5) * 2 = 220.5 at the start
            // and (100 + 0.5 * 120.5) * 2 = 320.5 at the end.
            Assert.Equal(0, profile.FromPoint.X, 1);
            Assert.Equal(200, profile.ToPoint.X, 0);
            Assert.Equal((100 + 0.5 * 20.5) * 2, profile.FromPoint.Y, 0);
            Assert.Equal((100 + 0.5 * 120.5) * 2, profile.ToPoint.Y, 0);
            foreach (string txt in new[] { "_mapPoints", "_profilePoints", "_bezierPoints" })
                Assert.True(File.Exists(Path.Combine(dir, "prof" + txt + ".txt")), txt);
            // The second segment starts one step along it, on the line: the vertex 120,20 stands only as the
            // first segment's last step and its end point.
            var mapPoints = File.ReadAllLines(Path.Combine(dir, "prof_mapPoints.txt")).Select(l => l.Split(' ').Select(double.Parse).ToArray()).ToList();
            Assert.Equal(2, mapPoints.Count(p => p[0] == 120 && p[1] == 20));
            // Every sample north of y = 20 keeps x = 120, so the second segment is sampled along
            // its own line.
            Assert.All(mapPoints.Where(p => p[1] > 20), p => Assert.Equal(120, p[0]));
            Assert.NotNull(CSBasicClass.GetLayerByName2("prof_CS_line", doc.FocusMap));
            // With no intersection layer chosen, no points shapefile is written, while the line
            // layer is still added to the map.
            Assert.False(File.Exists(Path.Combine(dir, "prof_CS_points.shp")));
        }

        [Fact]
        public void IntersectionsOnTheLineArePlacedOnTheProfileWithTheirIds()
        {
            var doc = LineOverDem(out string dir);
            using (var form = Screens.Open<CSForm>(new CSBtn()))
            {
                Screens.Fill(form, "CmbCSLine", "lines", "CmbDMR", "dem", "TxbExagg", "2", "TxbOutLShp", "prof", "CmbIntersec", "faults", "CmbIdInt", "NUM");
                Assert.Equal(new[] { "Finished." }, Screens.Click(form, "BtnCSTopo"));
            }

            // Ordering by profile X makes the check independent of the order the features were
            // written in.
            var points = Data.Read(dir, "prof_CS_points").OrderBy(p => ((IPoint)p["Shape"]).X).ToList();
            // Fault 5 at 60,60 lies off the line and is dropped; the two others keep their NUM
            // values.
            Assert.Equal(new[] { 7.0, 9.0 }, points.Select(p => Convert.ToDouble(p["NUM"])));
            // Fault 7 at 60,20 is 60 - 20 = 40 along the first segment; fault 9 at 120,80 is 100 +
            // (80 - 20) = 160 along, and its height equals the profile's end height because the
            // DEM does not change along x = 120.
            Assert.Equal(40, ((IPoint)points[0]["Shape"]).X, 3);
            Assert.Equal(160, ((IPoint)points[1]["Shape"]).X, 3);
            Assert.Equal((100 + 0.5 * 120.5) * 2, ((IPoint)points[1]["Shape"]).Y, 3);
            Assert.NotNull(CSBasicClass.GetLayerByName2("prof_CS_points", doc.FocusMap));
        }

        [Fact]
        public void FoldAxesOfPlanesAroundAnAxisGiveItsTrendAndPlunge_AndFieldsAreRemembered()
        {
            // The points cycle five planes whose poles are perpendicular to 090/30, so every
            // node's fitted axis should come out 090/30 whichever points it gathers.
            string dir = Screens.Points(Screens.PlanesAroundAxis());
            var doc = Data.Document(dir, "pts.shp");
            using (var form = Screens.Open<FoldAxesForm>(new FoldAxesBtn()))
            {
                // Choosing the layer fills the output name from it and the node grid from the
                // layer's extent and the interval in TextBox3.
                Assert.Empty(Screens.Fill(form, "TextBox3", "50", "TextBox4", "1000", "ComboBox1", "pts"));
                Assert.Equal("Axes_pts", form.TextBox2.Text);
                Assert.Equal(("4", "4"), (form.TextBox5.Text, form.TextBox6.Text));      // the grid of the 16 nodes below
                Screens.Fill(form, "TextBox3", "25");
                // The values fit the 0 to 100 extent padded by one interval on each side: at 25 it
                // spans 150 and 150 / 25 = 6 columns; at 50 it spans 200 and 200 / 50 = 4.
                Assert.Equal(("150", "6"), (form.TextBox7.Text, form.TextBox5.Text));     // padded by the new interval
                // Back to 50 before running, so the output has the 4 x 4 grid checked after the
                // form closes.
                Screens.Fill(form, "TextBox3", "50");
                Assert.Equal(new[] { "Succeeded! (25 input features.)" }, Screens.Click(form, "Button4"));

                // Button1 saves the chosen field names to CStoolsFields.txt on the desktop: the
                // two fields followed by two blank entries.
                Screens.Click(form, "Button1");
                Assert.Equal("DIPDIR,DIP, , ", File.ReadAllText(Path.Combine(Data.Desktop, "CStoolsFields.txt")));
                // The combos are swapped, then Button2 loads them back from the file, so the read
                // goes by position: dip direction first, dip second.
                Screens.Fill(form, "ComboBox2", "DIP", "ComboBox3", "DIPDIR");
                Screens.Click(form, "Button2");
                Assert.Equal(("DIPDIR", "DIP"), (form.ComboBox2.Text, form.ComboBox3.Text));
            }

            Assert.True(File.Exists(Path.Combine(dir, "Axes_pts.txt")));
            var nodes = Data.Read(dir, "Axes_pts");
            Assert.Equal(16, nodes.Count);
            // Each node's axis, stored in the DIPDIR and DIP fields, is the 090/30 the planes were
            // built around.
            Assert.All(nodes, n => { Assert.Equal(90, (double)n["DIPDIR"], 0); Assert.Equal(30, (double)n["DIP"], 0); });
            var layer = (IGeoFeatureLayer)CSBasicClass.GetLayerByName2("Axes_pts", doc.FocusMap);
            // The output layer is drawn rotated by its DIPDIR field.
            Assert.Equal("DIPDIR", ((IRotationRenderer)layer.Renderer).RotationField);
        }

        [Fact]
        public void AreaOfInterestChosenOnTheToolbarNarrowsTheFoldAxesInput()
        {
            string dir = Screens.Points(Screens.PlanesAroundAxis());
            var area = Data.Shapefile(dir, "area", esriGeometryType.esriGeometryPolygon);
            // The asserted 15 input features fit the square holding the grid columns x = 0, 25 and
            // 50, of 5 points each.
            Data.Add(area, Data.Square(-10, -10, 60, 110));
            Data.Document(dir, "pts.shp", "area.shp");
            var aoi = new AOISelector2();
            aoi.Update();
            // The selector lists an empty entry, meaning no area, ahead of the area layer.
            Assert.Equal(new[] { "", "area" }, aoi.Items.Select(i => i.Value));
            // The chosen area is static state read by the other tools, so the finally block
            // selects the empty entry again whether or not the run succeeds, and the last assert
            // checks that it took effect.
            aoi.Select(aoi.Items[1].Key);
            try
            {
                using (var form = Screens.Open<FoldAxesForm>(new FoldAxesBtn()))
                {
                    Screens.Fill(form, "TextBox3", "50", "TextBox4", "1000", "ComboBox1", "pts");
                    Assert.Equal(new[] { "Succeeded! (15 input features.)" }, Screens.Click(form, "Button4"));
                }
            }
            finally { aoi.Select(aoi.Items[0].Key); }

            var nodes = Data.Read(dir, "Axes_pts");
            // Fewer nodes than the 16 of the full layer, none east of x = 100.
            Assert.Equal(12, nodes.Count);
            Assert.True(nodes.Max(n => (double)n["x"]) <= 100);
            Assert.Equal("", AOISelector2.LayerName);
        }

        [Fact]
        public void AveragesOfEqualPlanesGiveThatPlaneAtEveryNode()
        {
            // One plane repeated at all 25 points, so an average over any node's neighbours must
            // be that plane.
            string dir = Screens.Points(new List<double[]> { new double[] { 120, 30 } });
            var doc = Data.Document(dir, "pts.shp");
            using (var form = Screens.Open<SpAveragForm>(new SpAveragBtn()))
            {
                Screens.Fill(form, "TextBox3", "50", "TextBox4", "80", "ComboBox1", "pts");
                Assert.Equal("Averages_pts", form.TextBox2.Text);
                Assert.Equal(new[] { "Succeeded! (25 input features.)" }, Screens.Click(form, "Button4"));
            }

            var nodes = Data.Read(dir, "Averages_pts");
            // The same 4 x 4 node grid as the fold-axes run at interval 50.
            Assert.Equal(16, nodes.Count);
            Assert.All(nodes, n => { Assert.Equal(120, (double)n["DIPDIR"], 0); Assert.Equal(30, (double)n["DIP"], 0); });
            Assert.NotNull(CSBasicClass.GetLayerByName2("Averages_pts", doc.FocusMap));
        }

        [Fact]
        public void DensityPeaksWhereTheCommonPolePlots()
        {
            // Cycled over 25 points, 19 carry the three nearly equal planes and 6 the steep
            // outlier, so the density peak should sit at their shared pole.
            var planes = new List<double[]> { new double[] { 120, 30 }, new double[] { 120, 30 }, new double[] { 121, 31 }, new double[] { 10, 80 } };
            string dir = Screens.Points(planes);
            var doc = Data.Document(dir, "pts.shp");
            using (var form = Screens.Open<DensityForm>(new DensityBtn()))
            {
                Screens.Fill(form, "ComboBox1", "pts", "TextBox3", "20", "ComboBox4", "blue");
                Assert.Equal(new[] { "Finished." }, Screens.Click(form, "Button4"));
            }

            var layer = (IRasterLayer)CSBasicClass.GetLayerByName2("Density_pts", doc.FocusMap);
            var raster = (IRaster2)layer.Raster;
            Assert.Equal(200, ((IRasterProps)raster).Width);
            // Scans every pixel for the highest value, keeping the first on ties because the
            // comparison is strictly greater.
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
            Assert.True(File.Exists(Path.Combine(dir, "Density_pts.tif")));
            // The ramp's end colour follows the "blue" choice made in ComboBox4.
            Assert.Equal(144, ((ESRI.ArcGIS.Display.IRgbColor)((IRasterStretchColorRampRenderer)layer.Renderer).ColorRamp.ToColor).Green);
        }

        /// <summary>
        /// Reads one class row's field as a number; Single throws if that class_no is missing or
        /// repeated, so each class must appear once.
        /// </summary>
        private static double Class(List<Dictionary<string, object>> rose, int cls, string field)
            => Convert.ToDouble(rose.Single(c => Convert.ToInt32(c["class_no"]) == cls)[field]);

        [Fact]
        public void RoseOfLineSegmentsCountsThemInTheirClasses()
        {
            string dir = Data.NewFolder();
            var faults = Data.Shapefile(dir, "faults", esriGeometryType.esriGeometryPolyline);
            // The first two lines run at 30° with lengths 10 and 20, the third at about 100°, and
            // the last has a 30° segment then a 120° one, both 10 long: 5 segments in all.
            Data.Add(faults, Data.Line(0, 0, 5, 8.66));
            Data.Add(faults, Data.Line(10, 0, 20, 17.32));
            Data.Add(faults, Data.Line(0, 0, 10, -1.76));
            Data.Add(faults, Data.Line(0, 0, 5, 8.66, 13.66, 3.66));
            var doc = Data.Document(dir, "faults.shp");
            using (var form = Screens.Open<HistogramForm>(new HistogramBtn()))
            {
                Screens.Fill(form, "ComboBox1", "faults", "ComboBox4", "segments");
                // Line mode is checked once a polyline layer is chosen.
                Assert.True(form.RadioButton1.Checked);
                Assert.Equal(new[] { "Finished." }, Screens.Click(form, "Button4"));
            }

            var rose = Data.Read(dir, "Rose_faults");
            // All 18 classes are written, empty ones included, as class 5's zero count shows.
            Assert.Equal(18, rose.Count);
            // The three 30° segments fall in class 3, the 100° and 120° ones in classes 10 and 12.
            Assert.Equal(3, Class(rose, 3, "count"));
            Assert.Equal(1, Class(rose, 10, "count"));
            Assert.Equal(1, Class(rose, 12, "count"));
            Assert.Equal(0, Class(rose, 5, "count"));
            // Class 3 is the largest, with 40 of about 60 units of length, and reads rel_length 1;
            // its perc is 3 of 5 segments = 60.
            Assert.Equal(1, Class(rose, 3, "rel_length"), 6);
            Assert.Equal(60, Class(rose, 3, "perc"), 6);
            // Each class row carries a petal polygon, and class 3's has area.
            Assert.True(((IArea)rose.Single(c => Convert.ToInt32(c["class_no"]) == 3)["Shape"]).Area > 0);
            Assert.NotNull(CSBasicClass.GetLayerByName2("Rose_faults", doc.FocusMap));
        }

        [Fact]
        public void RoseOfPointsBinsStrikesWithTheirWeights()
        {
            string dir = Data.NewFolder();
            var pts = Data.Shapefile(dir, "pts", esriGeometryType.esriGeometryPoint, "DIPDIR", "W");
            // Dip directions 120 and 300 are 180 apart, so their strikes coincide and share class
            // 3 with weights 2 + 3 = 5; dip direction 185 lands in class 10.
            Data.Add(pts, Data.Pt(0, 0), 120, 2);
            Data.Add(pts, Data.Pt(1, 0), 300, 3);
            Data.Add(pts, Data.Pt(2, 0), 185, 0);
            Data.Document(dir, "pts.shp");
            using (var form = Screens.Open<HistogramForm>(new HistogramBtn()))
            {
                Screens.Fill(form, "ComboBox1", "pts", "ComboBox3", "W", "CheckBox1", "true");
                // Point mode is checked once a point layer is chosen.
                Assert.True(form.RadioButton2.Checked);
                Assert.Equal(new[] { "Finished." }, Screens.Click(form, "Button4"));
            }

            var rose = Data.Read(dir, "Rose_pts");
            Assert.Equal(2, Class(rose, 3, "count"));
            Assert.Equal(5, Class(rose, 3, "weigh_sum"));
            // The weight-0 point counts 1 in class 10, so the total weight is 2 + 3 + 1 = 6 and
            // class 3 holds 100 * 5 / 6 percent.
            Assert.Equal(1, Class(rose, 10, "weigh_sum"));
            Assert.Equal(100.0 * 5 / 6, Class(rose, 3, "perc"), 6);
        }

        [Fact]
        public void HelpSaysWhatEachToolNeeds()
        {
            Data.Document(Data.NewFolder());
            using (var form = Screens.Open<HelpForm>(new HelpBtn()))
            {
                string text = Screens.Find(form, "TextBox1").Text;
                // Case-insensitive substring checks, so the help may word each tool freely around
                // these phrases.
                foreach (string tool in new[] { "profile", "fold axes", "averaging", "density", "rose", "area of interest" })
                    Assert.Contains(tool, text, StringComparison.OrdinalIgnoreCase);
            }
        }

        [Fact]
        public void EmptyFieldGivesItsMessageAndWritesNothing()
        {
            string dir = Screens.Points(new List<double[]> { new double[] { 120, 30 } });
            Data.Document(dir, "pts.shp");
            // Each screen filled but for one field, which is left empty.
            var screens = new (Form form, string run, string[] fill)[]
            {
                (Screens.Open<CSForm>(new CSBtn()), "BtnCSTopo", new[] { "TxbExagg", "2" }),
                (Screens.Open<FoldAxesForm>(new FoldAxesBtn()), "Button4", new[] { "ComboBox1", "pts", "TextBox2", "" }),
                (Screens.Open<SpAveragForm>(new SpAveragBtn()), "Button4", new[] { "ComboBox1", "pts", "TextBox4", "" }),
                (Screens.Open<DensityForm>(new DensityBtn()), "Button4", new[] { "ComboBox1", "pts", "TextBox3", "" }),
                (Screens.Open<HistogramForm>(new HistogramBtn()), "Button4", new[] { "ComboBox1", "pts", "TextBox2", "" }),
            };
            // All five forms are opened before the loop, and each is disposed by its using as the
            // loop reaches it.
            foreach (var (form, run, fill) in screens)
                using (form)
                {
                    // Each fill leaves one field out (the profile screen gets only the
                    // exaggeration), so the run must stop at its check.
                    Screens.Fill(form, fill);
                    Assert.Equal(new[] { "Fill all parameters!" }, Screens.Click(form, run));
                }
            // Only the input pts files remain, so no tool wrote output before refusing.
            Assert.Equal(new[] { "pts" }, Directory.GetFiles(dir).Select(Path.GetFileNameWithoutExtension).Distinct());
        }
    }
}
