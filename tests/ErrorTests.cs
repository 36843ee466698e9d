/*
 * These tests give each tool a wrong input and check what the tool does. The wrong inputs are a
 * layer or field name that does not exist, a second run into an output that already exists, a
 * selection of the wrong size, and an area of interest away from every point. Data.Boxes collects
 * the message-box texts and closes them. The tests check those texts, the false return of the
 * tools that return one, and that no output file appears. Each test builds a new folder through
 * the helper, so outputs from one test never meet another.
 */
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using MelsaTor;
using Xunit;

namespace Tests
{
    /// <summary>What the tools say and do when their inputs are wrong: nothing is written.</summary>
    public class ErrorTests
    {
        /// <summary>
        /// The folder gets two points (0,0 with 120/30 and 50,50 with 130/40) and a 100 by 100 DEM
        /// that is flat at 10. It also gets two horizontal lines at y 10 and y 20, which lie inside
        /// the DEM.
        /// </summary>
        private static string PointsWithOrientation()
        {
            string dir = Data.NewFolder();
            var pts = Data.Shapefile(dir, "pts", esriGeometryType.esriGeometryPoint, "DIPDIR", "DIP");
            Data.Add(pts, Data.Pt(0, 0), 120, 30);
            Data.Add(pts, Data.Pt(50, 50), 130, 40);
            Data.Dem(dir, "dem.tif", 100, 100, (x, y) => 10);
            var lines = Data.Shapefile(dir, "lines", esriGeometryType.esriGeometryPolyline);
            Data.Add(lines, Data.Line(10, 10, 90, 10));
            Data.Add(lines, Data.Line(10, 20, 90, 20));
            return dir;
        }

        [Fact]
        public void MissingLayerOrFieldStopsTheTool()
        {
            string dir = PointsWithOrientation();
            // "lines.shp#0" selects only FID 0, so the line layer starts with exactly one selected
            // feature. The calls below refer to the layers as pts, lines and dem.
            var doc = Data.Document(dir, "pts.shp", "lines.shp#0", "dem.tif");
            bool ok = true;

            Assert.Equal(new[] { "Input layer was not found in Table of Content." },
                Data.Boxes(() => ok = OAToolsClass.SpatialAveragingTool2(doc, "nope", "DIPDIR", "DIP", 10, 20, dir, "out", "axes", null)));
            Assert.False(ok);
            // DIPDIR exists and only SLOPE is missing, yet the message names both requested
            // fields.
            Assert.Equal(new[] { "Fields: DIPDIR or SLOPE wasn't found in the input table." },
                Data.Boxes(() => ok = OAToolsClass.SpatialAveragingTool2(doc, "pts", "DIPDIR", "SLOPE", 10, 20, dir, "out", "axes", null)));
            Assert.Equal(new[] { "Selected fields wern't found in the attribute table." },
                Data.Boxes(() => ok = OAToolsClass.DensityDistribution(doc, "pts", "AZ", "DIP", 10, dir, "out", "red", null)));
            Assert.Equal(new[] { "Dip direction field wasn't found." },
                Data.Boxes(() => ok = OAToolsClass.CalcHisto(doc, "pts", "AZ", "", dir, "out", false, "point", 0, null)));
            // Both field names are empty, so the field checks pass. The call then fails on the
            // "line" mode, because pts holds points.
            Assert.Equal(new[] { "Feature class must be polyline geometry!" },
                Data.Boxes(() => ok = OAToolsClass.CalcHisto(doc, "pts", "", "", dir, "out", false, "line", 0, null)));
            Assert.False(ok);
            // NCreateProfile returns nothing, so only its two boxes are checked. The first reports
            // the missing layer and the second reports the null geometry that followed from it.
            Assert.Equal(new[] { "Layer with specified name wasn't found: roads", "CSBasicClass.GetSelectedFeatureGeometry returned null." },
                Data.Boxes(() => CSToolsClass.NCreateProfile(doc, "roads", "dem", 1, "out")));
            Assert.Equal(new[] { "Fields: DIPDIR or SLOPE wasn't found in the input table." },
                Data.Boxes(() => CSToolsClass.CSApparentDipsTool(doc, "lines", "dem", "pts", "DIPDIR", "SLOPE", 50, 10, 1, "out")));
            // Every output name used above starts with "out", so one pattern checks that no failed
            // run left a file.
            Assert.Empty(Directory.GetFiles(dir, "out*"));
        }

        [Fact]
        public void FoldAxesFormWithNoActiveMapSaysSoAndStaysEmpty()
        {
            var doc = Data.Document(Data.NewFolder());
            // With no focus map, the form's button has no map to read a spatial reference from.
            doc.FocusMap = null;
            SyteVex.FoldAxesForm form = null;
            Assert.Equal(new[] { "The active map has no Spatial reference!" },
                Data.Boxes(() => { new SyteVex.FoldAxesBtn().Click(); form = System.Windows.Forms.Application.OpenForms.OfType<SyteVex.FoldAxesForm>().Last(); }));
            using (form) Assert.Empty(form.ComboBox1.Items);
        }

        [Fact]
        public void ExistingOutputIsNotOverwritten()
        {
            string dir = PointsWithOrientation();
            var doc = Data.Document(dir, "pts.shp");
            bool ok = true;
            // The first two runs create rose.shp and avg.txt. Their boxes are discarded because
            // only the files they write matter here.
            Data.Boxes(() => OAToolsClass.CalcHisto(doc, "pts", "DIPDIR", "", dir, "rose", false, "point", 0, null));
            Data.Boxes(() => OAToolsClass.SpatialAveragingTool2(doc, "pts", "DIPDIR", "DIP", 50, 100, dir, "avg", "averages", null));
            // The size is kept to show that the refused second run left rose.shp as it was.
            long roseSize = new FileInfo(Path.Combine(dir, "rose.shp")).Length;

            Assert.Equal(new[] { "'rose' already exists in the given file path." },
                Data.Boxes(() => ok = OAToolsClass.CalcHisto(doc, "pts", "DIPDIR", "", dir, "rose", false, "point", 0, null)));
            Assert.False(ok);
            Assert.Equal(new[] { "File avg.txt already exists." },
                Data.Boxes(() => ok = OAToolsClass.SpatialAveragingTool2(doc, "pts", "DIPDIR", "DIP", 50, 100, dir, "avg", "averages", null)));
            Assert.False(ok);
            Assert.Equal(roseSize, new FileInfo(Path.Combine(dir, "rose.shp")).Length);
        }

        [Fact]
        public void EmptySelectionOrAreaGivesNoOutput()
        {
            string dir = PointsWithOrientation();
            var area = Data.Shapefile(dir, "area", esriGeometryType.esriGeometryPolygon);
            Data.Add(area, Data.Square(200, 200, 300, 300));
            // Both lines are selected, so the two profile tools see two features. The area square
            // (200..300) lies away from both points.
            var doc = Data.Document(dir, "pts.shp", "lines.shp#0,1", "dem.tif", "area.shp");
            // area.shp has no "#" part and so nothing selected, which makes the area of interest
            // the union of all its features.
            IGeometry aoi = CSBasicClass.GetUnionGeometryFromSelectionOrAll(doc.FocusMap, "area");
            bool ok = true;

            // Only the first box text is compared, because the tool may show more boxes after it.
            Assert.Equal("number of selected features must be 1!",
                Data.Boxes(() => CSToolsClass.NCreateProfile(doc, "lines", "dem", 1, "prof")).First());
            CrossSectionParams.CSPolyline = (IPolyline)Data.Line(10, 10, 90, 10);      // the line of an earlier run
            Assert.Equal(new[] { "number of selected features must be 1!" },
                Data.Boxes(() => CSToolsClass.CSApparentDipsTool(doc, "lines", "dem", "pts", "DIPDIR", "DIP", 50, 10, 1, "dips")));
            Assert.Equal(new[] { "No input features. Selected features are outside the area of interest." },
                Data.Boxes(() => ok = OAToolsClass.SpatialAveragingTool2(doc, "pts", "DIPDIR", "DIP", 10, 20, dir, "axes", "axes", aoi)));
            Assert.False(ok);
            // One check covers the output prefixes of all three refused runs.
            Assert.Empty(Directory.GetFiles(dir, "prof*").Concat(Directory.GetFiles(dir, "axes*")).Concat(Directory.GetFiles(dir, "dips*")));
        }
    }
}
