/*
 * These tests check the orientation maths and the rules the tools use. A trend and plunge must
 * survive a trip through a vector and back in every quadrant. A pole must turn into its plane, and
 * a plane through two lines and a line-plane intersection must land where geometry puts them.
 * Smoothing, eigen statistics of plane normals, bearing folding and the point-on-line tolerance
 * are checked with small worked cases. The last test runs CalcHisto on real shapefiles and reads
 * the rose classes back from disk.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using MelsaTor;
using Xunit;

namespace Tests
{
    /// <summary>The maths and rules the tools rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so this helper carries no state
        /// between tests.
        /// </summary>
        private readonly OAFunctions oaF = new OAFunctions();

        [Fact]
        public void VectorsTurnBackIntoTheirTrendAndPlungeInEveryQuadrant()
        {
            // There is one case per 90° quadrant, so each branch that turns a vector back into a
            // trend is met. The comparison precision is 1 decimal.
            foreach (var (trend, plunge) in new[] { (30.0, 10.0), (120.0, 45.0), (210.0, 60.0), (300.0, 80.0) })
            {
                LineStr line = oaF.EulerAngles6(oaF.UnitVector(oaF.Vector(trend, plunge)));
                Assert.Equal(trend, line.trend, 1);
                Assert.Equal(plunge, line.plunge, 1);
            }
            // For pole 210/60, the dip direction is 210 − 180 = 30 and the dip is 90 − 60 = 30.
            PlaneStr plane = oaF.PoleToPlane(210, 60);
            Assert.Equal(30, plane.dipdir);
            Assert.Equal(30, plane.dip);
            // The strike is the dip direction minus 90, so 120 gives 30. A dip direction of 0
            // wraps past zero: 0 − 90 + 360 gives 270.
            Assert.Equal(30, oaF.GetStrike(120));
            Assert.Equal(270, oaF.GetStrike(0));
        }

        [Fact]
        public void PlaneThroughTwoLinesAndALineThroughAPlaneMeetWhereTheyShould()
        {
            PlaneStr plane = oaF.PlaneFromLines(0, 0, 90, 30);     // a horizontal northward line and one plunging 30 east
            Assert.Equal(90, plane.dipdir, 1);
            Assert.Equal(30, plane.dip, 1);

            // A plane 090/60 through 0,0,0 and a line plunging 10 east from -100,0,0: their dot product is negative.
            var p = oaF.IntersectPlaneLine(new PlaneStr { dipdir = 90, dip = 60 }, new LineStr { trend = 90, plunge = 10, Xa = -100 });
            Assert.Equal(0, 0.866 * p.X + 0.5 * p.Z, 2);                    // on the plane (x east, z up)
            Assert.Equal(System.Math.Tan(10 * System.Math.PI / 180), -p.Z / (p.X + 100), 2);   // on the line
            // The line lies in the y = 0 plane, so the intersection must have no north component.
            Assert.Equal(0, p.Y, 6);
        }

        [Fact]
        public void SmoothingDrawsTheTailPastTheLastWholeBlock()
        {
            // The 25 points run along y = x from 0 to 24, so the last input x is 24.
            var points = Enumerable.Range(0, 25).Select(i => new double[] { i, i }).ToList();
            // txtYes and the point lists are static and shared. They are saved, cleared and
            // restored so that bezierPoints holds only this run's curve and other tests see the
            // old flag.
            bool txt = CSFunctions.txtYes;
            CSFunctions.txtYes = false;
            try
            {
                CSFunctions.ClearLists();
                CSFunctions.CreateBezierPoints11Smooth(points, 6);
                // There must be a curve point strictly between 21 and 24, and the curve must end
                // exactly at x 24.
                Assert.Contains(CSFunctions.bezierPoints, b => b[0] > 21 && b[0] < 24);
                Assert.Equal(24, CSFunctions.bezierPoints.Last()[0]);
            }
            finally { CSFunctions.txtYes = txt; CSFunctions.ClearLists(); }
        }

        [Fact]
        public void EigenAnalysisFindsTheMeanPoleOfACluster()
        {
            var normals = new List<double[]>();
            // The four planes lie within 2° of 120/30.
            foreach (var (dd, dip) in new[] { (118.0, 28.0), (120.0, 30.0), (122.0, 32.0), (120.0, 31.0) })
            {
                VectorComponents n = oaF.Normal(dd, dip);
                normals.Add(new[] { n.n, n.e, n.d });
            }

            List<double[]> stats = OAToolsClass.Statistics(normals);

            // As these asserts read the result, stats[0] holds three eigenvalues in ascending
            // order and stats[3] holds a vector compared with the pole of 120/30.
            Assert.True(stats[0][0] <= stats[0][1] && stats[0][1] <= stats[0][2]);
            // The eigenvalues sum to the trace of the summed outer products of four unit normals,
            // which is 4.
            Assert.Equal(4, stats[0].Sum(), 3);
            VectorComponents expected = oaF.Normal(120, 30);
            Assert.Equal(expected.n, stats[3][0], 0.02);
            Assert.Equal(expected.e, stats[3][1], 0.02);
            Assert.Equal(expected.d, stats[3][2], 0.02);
            Assert.True(oaF.StrengthParameter(oaF.Sort3numbers(new VectorComponents { n = stats[0][0], e = stats[0][1], d = stats[0][2] })) > 3);
        }

        [Fact]
        public void BearingFoldsAzimuthsOntoTheNorthSouthAxis()
        {
            // Azimuths fold onto 0..90 from the N-S axis: 135 gives 180 − 135 = 45, 200 gives 200
            // − 180 = 20 and 300 gives 360 − 300 = 60. Values outside 0..360 give −1.
            Assert.Equal(45, CSBasicClass.GetBearing(45));
            Assert.Equal(45, CSBasicClass.GetBearing(135));
            Assert.Equal(20, CSBasicClass.GetBearing(200));
            Assert.Equal(60, CSBasicClass.GetBearing(300));
            Assert.Equal(-1, CSBasicClass.GetBearing(-5));
            Assert.Equal(-1, CSBasicClass.GetBearing(400));
        }

        [Fact]
        public void PointOnLineAllowsTheToleranceOnly()
        {
            IPoint a = Data.Pt(0, 0), b = Data.Pt(10, 0);
            // The tolerance is inclusive, since a distance of exactly 0.5 passes with tolerance
            // 0.5. The point (12,0) is on the line's extension but 2 past its end, so it fails
            // even with tolerance 1.
            Assert.True(CSBasicClass.PointOnLine(a, b, Data.Pt(5, 0.5), 0.5));
            Assert.True(CSBasicClass.PointOnLine(a, b, Data.Pt(10, 0), 0));
            Assert.False(CSBasicClass.PointOnLine(a, b, Data.Pt(5, 3), 1));
            Assert.False(CSBasicClass.PointOnLine(a, b, Data.Pt(12, 0), 1));
        }

        [Fact]
        public void RoseClassesFoldOppositeAzimuthsAndWeighByLength()
        {
            string dir = Data.NewFolder();
            var faults = Data.Shapefile(dir, "faults", esriGeometryType.esriGeometryPolyline);
            Data.Add(faults, Data.Line(0, 0, 0.5233, 9.9863));      // azimuth 3, length 10
            Data.Add(faults, Data.Line(0, 0, 1.3951, -19.9513));    // azimuth 176, length 20
            Data.Add(faults, Data.Line(0, 0, 4.9810, -0.4358));     // azimuth 95, length 5
            var doc = Data.Document(dir, "faults.shp");

            // The boxes are discarded, and the result is read back from the shapefile on disk.
            Data.Boxes(() => OAToolsClass.CalcHisto(doc, "faults", "", "", dir, "rose", true, "line", 0, null));

            // Classes are keyed by class_no, which is converted from the number stored in the
            // shapefile.
            var rose = Data.Read(dir, "rose").ToDictionary(c => System.Convert.ToInt32(c["class_no"]));
            // Class 0 must hold both 3° and 176° (whose opposite is 356°), weighing 10 + 20 = 30.
            // Class 10 holds 95° alone with 5.
            Assert.Equal(2, (double)rose[0]["count"]);
            Assert.Equal(30, (double)rose[0]["weigh_sum"], 3);
            Assert.Equal(5, (double)rose[10]["weigh_sum"], 3);
            // The value 5/30 shows that rel_length is the class sum over the largest class sum
            // (30), not over the total of 35.
            Assert.Equal(5.0 / 30, (double)rose[10]["rel_length"], 3);
        }
    }
}
