/*
 * Calls MelsaTor's static tool methods directly, without a form: apparent dips along a profile,
 * the Bresenham profile, a layout frame's background, and the text-file profile drawn into a
 * bitmap. Each test builds inputs whose outputs can be worked by hand, and Data.Boxes wraps calls
 * that may raise message boxes and returns their text. The bitmap test works on static state in
 * CSFunctions, so it sets the culture and the txtYes flag, clears the lists first, and in a
 * finally block restores both settings and clears the lists again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using MelsaTor;
using Xunit;

namespace Tests
{
    /// <summary>Tools that are public calls of MelsaTor with no button.</summary>
    public class ToolTests
    {
        [Fact]
        public void ApparentDipsAlongTheLineFollowEachSegmentsAzimuth()
        {
            string dir = Data.NewFolder();
            // Height rises 1 per unit of x, so it is constant along the north segment at x = 20
            // and rises along the east one.
            Data.Dem(dir, "dem.tif", 100, 100, (x, y) => 100 + x);
            var lines = Data.Shapefile(dir, "lines", esriGeometryType.esriGeometryPolyline);
            // A north segment of 50 from 20,10 to 20,60, then an east segment of 60 to 80,60;
            // profile distance x starts at 0 and reaches 50 at the corner.
            Data.Add(lines, Data.Line(20, 10, 20, 60, 80, 60));
            var planes = Data.Shapefile(dir, "planes", esriGeometryType.esriGeometryPoint, "DIPDIR", "DIP");
            // Every plane is 120/30, so only the segment azimuth changes the apparent dip.
            foreach (var p in new[] { (10, 30), (40, 40), (50, 80), (90, 50) }) Data.Add(planes, Data.Pt(p.Item1, p.Item2), 120, 30);
            var doc = Data.Document(dir, "lines.shp#0", "dem.tif", "planes.shp");

            // The y values below fit an exaggeration of 2, the ninth argument; Empty means no
            // message box was raised.
            Assert.Empty(Data.Boxes(() => CSToolsClass.CSApparentDipsTool(doc, "lines", "dem", "planes", "DIPDIR", "DIP", 200, 10, 2, "dips")));

            var rows = Data.Read(dir, "dips").Select(r => r.Where(v => v.Key != "Shape").ToDictionary(v => v.Key, v => Convert.ToDouble(v.Value))).ToList();
            Assert.All(rows, r => { Assert.Equal(120, r["DIPDIR"], 1); Assert.Equal(30, r["DIP"], 1); });
            Assert.All(rows, r => Assert.Equal(2 * (100 + r["mapX"] + 0.5), r["y"]));       // the DEM at the cell centre, exaggerated
            var north = rows.Where(r => r["x"] <= 50).ToList();
            var east = rows.Where(r => r["x"] > 50).ToList();
            Assert.Equal(0, north.Min(r => r["x"]));
            // Tan of the apparent dip is tan 30° times the size of the cosine between 120 and the
            // segment azimuth: north, azimuth 0, gives 0.5 and 16.10°; east, azimuth 90, gives
            // 0.866 and 26.57°. Distance is mapY - 10 on the first segment and 50 + mapX - 20 on
            // the second.
            Assert.All(north, r => { Assert.Equal(16.1, r["appDip"], 2); Assert.Equal(20, r["mapX"]); Assert.Equal(r["mapY"] - 10, r["x"]); });
            Assert.NotEmpty(east);
            Assert.All(east, r => { Assert.Equal(26.57, r["appDip"], 2); Assert.Equal(60, r["mapY"]); Assert.Equal(50 + r["mapX"] - 20, r["x"]); });
            Assert.NotNull(CSBasicClass.GetLayerByName2("dips", doc.FocusMap));
        }

        [Fact]
        public void BresenhamProfilePlacesAPointOfANorthSouthLineAtItsDistance()
        {
            string dir = Data.NewFolder();
            // Height follows y, the line's own direction.
            Data.Dem(dir, "dem.tif", 100, 100, (x, y) => 100 + y);
            var lines = Data.Shapefile(dir, "lines", esriGeometryType.esriGeometryPolyline);
            Data.Add(lines, Data.Line(50, 10, 50, 90));
            var faults = Data.Shapefile(dir, "faults", esriGeometryType.esriGeometryPoint, "NUM");
            Data.Add(faults, Data.Pt(50, 40), 7);
            var doc = Data.Document(dir, "lines.shp#0", "dem.tif", "faults.shp");

            // The fault at 50,40 is 40 - 10 = 30 along the line from its start at 50,10.
            Assert.Equal(new[] { "Finished." }, Data.Boxes(() => CSToolsClass.CreateTopoProfileBresenham(doc, "lines", "dem", 1, "prof", "faults")));

            var point = (IPoint)Data.Read(dir, "prof_CS_points").Single()["Shape"];
            Assert.Equal(30, point.X, 3);
        }

        [Fact]
        public void NewProjectionsFrameInTheLayoutTakesTheBackground()
        {
            var doc = Data.Document(Data.NewFolder());
            // A new map named Projection gets its own frame in the layout, whose background is
            // then set to the fill.
            IMap map = CSBasicClass.CreateNewMap(doc, "Projection");
            CSBasicClass.AddDataFrame(doc, map, OAToolsClass.DFSize);
            var fill = CSBasicClass.SimpleFillSymbol(CSBasicClass.Color(255, 255, 255), CSBasicClass.SimpleLineSymbol(CSBasicClass.Color(0, 0, 0), 0.5));

            CSBasicClass.DFBackgroundColor(doc, map, fill);

            var frame = (IMapFrame)((IGraphicsContainer)doc.PageLayout).FindFrame(map);
            // Assert.Same requires the frame to hold the very symbol object that was passed in.
            Assert.Same(fill, ((ISymbolBackground)frame.Background).FillSymbol);
        }

        /// <summary>The profile drawn into a bitmap from text files: a terrain of 10 x 10 cells of 1 with z = 100.5 + 10 y and one intersection.</summary>
        [Fact]
        public void BitmapProfileOfTwoLinesFromTextFilesKeepsBothInTheImage()
        {
            string dir = Data.NewFolder();
            string terrain = Path.Combine(dir, "dmr.txt"), ints = Path.Combine(dir, "int.txt");
            // Row k is x = k % 10, y = k / 10 and z = 100 + 10 y with .5 appended, e.g. k = 23
            // gives "3.0 2.0 120.5".
            File.WriteAllLines(terrain, Enumerable.Range(0, 100).Select(k => $"{k % 10}.0 {k / 10}.0 {100 + 10 * (k / 10)}.5"));
            File.WriteAllText(ints, "4.5 0.5");
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            bool txt = CSFunctions.txtYes;
            // The files use a point as decimal separator, so parsing runs under en-US.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            // The flag is static, so it is set for this test and restored in the finally block.
            CSFunctions.txtYes = false;
            try
            {
                // The reads fill static arrays that the following calls share, so they start from
                // cleared lists.
                CSFunctions.ClearLists();
                CSFunctions.ReadMultiTxtToArray(new[] { terrain });
                CSFunctions.ReadTxtToArray(ints);                   // read after the terrain, with its own row count
                CSFunctions.ReadTxtToList(ints);
                // Each myArray row holds x, y, z: row 0 is 0, 0, 100.5.
                Assert.Equal(100.5, CSFunctions.myArray[0, 2]);
                Assert.Equal(4.5, CSFunctions.intArray[0, 0]);

                // A continued line's first sample is one step along it.
                CSFunctions.CreateMapPoints(9.5, 0.5, 9.5, 9.5, 1, true);
                // One step north from 9.5, 0.5 gives 9.5, 1.5, in the terrain row y = 1 whose z is
                // 110.5.
                Assert.Equal(new[] { 9.5, 1.5, 110.5 }, CSFunctions.mapPoints[0]);
                // Cleared so the profiles below start without these points.
                CSFunctions.ClearLists();

                // 1 m is 10 px at 254 dpi and 1:1000. The high line first, then a low one beside it.
                CSFunctions.ProfileLine(0.5, 9.5, 9.5, 9.5, 1, false, 254, 1000, 10, 6);
                // The high line at y = 9.5 sits at z = 100 + 90 + 0.5 = 190.5 throughout.
                Assert.All(CSFunctions.profilePoints, p => Assert.Equal(190.5, p[1]));
                CSFunctions.ProfileLine(0.5, 0.5, 9.5, 0.5, 1, false, 254, 1000, 10, 6);
                Bitmap bmp = CSFunctions.bmp;
                Assert.Equal(1020, bmp.Height);
                // Column 50 holds a red profile pixel somewhere along its height.
                Assert.Contains(Enumerable.Range(0, bmp.Height), y => bmp.GetPixel(50, y).ToArgb() == Color.Red.ToArgb());

                // The intersection at 4.5, 0.5: 13 m along the profile, at the low line's height.
                Assert.Null(Record.Exception(() => CSFunctions.Intersections(1, 0.5, 0.5, 254, 1000)));
                // A black mark at 135, 910 shows the intersection was drawn into the same bitmap.
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(135, 910).ToArgb());

                string jpg = Path.Combine(dir, "profile.jpg");
                // Boxes catches any message the export shows.
                Data.Boxes(() => CSFunctions.ExportToJPG(jpg));
                Assert.True(File.Exists(jpg));
            }
            finally
            {
                // Restored whatever the asserts did, since other tests read the same static state.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                CSFunctions.txtYes = txt;
                CSFunctions.ClearLists();
            }
        }
    }
}
