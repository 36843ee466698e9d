/*
 * Converts geological orientations, given in degrees as dip direction and dip or trend and plunge,
 * to north-east-down direction cosines (Vector, Normal) and back to angles (the EulerAngles
 * variants, chiefly EulerAngles6), and combines them into apparent dips, planes through two lines,
 * plane-line intersections and mean directions. Orientation matrices summed from normals go to
 * EigenValues and EigenVector. The largest eigenvalue's vector becomes a mean pole and then a
 * plane, and the smallest one's becomes a fold axis. SpatialAveraging and MapOfFoldAxes repeat
 * this at every node of a regular grid, weighting measurements by inverse distance within a
 * radius. The instance fields nx, ny and nz are scratch storage overwritten by PlaneFromLines and
 * IntersectPlaneLine.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.DataSourcesOleDB;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.GeoDatabaseUI;

namespace MelsaTor
{
    /// <summary>
    /// Mixes instance and static members. The static grid routines build their own OAFunctions
    /// instances to reach instance helpers such as Normal, WeightedMatrix and EigenValues, so they
    /// need no instance from the caller.
    /// </summary>
    public class OAFunctions
    {
        /// <summary>
        /// Scratch normal components written by PlaneFromLines and IntersectPlaneLine and read back
        /// within the same call. No other method reads them, and each call overwrites whatever the
        /// previous call left.
        /// </summary>
        private double nx = 0;
        private double ny = 0;
        private double nz = 0;

        /// <summary>
        /// Resets only the six entries that this class reads and writes. The matrices here are
        /// symmetric, so the lower-triangle values are never stored separately.
        /// </summary>
        public void NullMatrix(Matrix mx)
        {
            mx.m11 = 0;
            mx.m12 = 0;
            mx.m13 = 0;
            mx.m22 = 0;
            mx.m23 = 0;
            mx.m33 = 0;
        }//NullMatrix(Matrix mx)


        /// <summary>
        /// Computes the apparent dip from a true dip.   
        /// From Engineering and design, RWS, USACE (2003)
        /// </summary>
        public double AppDip(double csazimuth, double dipdir, double dip)
        {
            // Strike follows GetStrike's convention, with the dip lying 90 degrees clockwise of
            // it. Example: dip direction 120 gives strike 30.
            double value = GetStrike(dipdir);
            value -= csazimuth;
            // The absolute difference lies between 0 and 360 when both azimuths are in 0..360, so
            // the two-step fold below can reduce it to the acute angle between strike and section.
            value = Math.Abs(value);

            // Folds the strike-to-section angle into 0..90, because the apparent dip depends only
            // on the acute angle. The next statements apply tan(apparent dip) = tan(dip) *
            // sin(angle). Example: strike 30 and section 300 give 270, folded to 90, so the
            // section is perpendicular to strike and the full dip is returned. Section 150 gives
            // 120, folded to 60.
            if (value > 180)
                value = 360 - value;
            else if (value > 90)
                value = 180 - value;

            //convert from radians to decimal degrees
            double appDip = XRadians(Math.Atan(Math.Tan(Radians(dip)) * Math.Sin(Radians(value))));
            // Rounds to two decimals. Example: dip 45 with an acute angle of 30 gives atan(1 *
            // 0.5) = 26.57.
            return Math.Round(appDip, 2);
        }//AppDip()

        /// <summary>
        /// Mean vector of trends in a horizontal plane.
        /// input: a list of trends!!
        /// </summary>
        public double MeanVectorInPlane(List<double> list)
        {
            // -1 lies outside the 0..360 trend range, so callers can tell that there was no input.
            if (list == null || list.Count == 0)
                return -1;

            // Trends are summed as horizontal unit vectors, so they are treated as directions and
            // not axes. Trends 10 and 190 cancel instead of averaging to 100.
            VectorComponents unitVector = new VectorComponents();
            for (int i = 0; i < list.Count; i++)
            {
                //trend to vector components (x-north, and y-east)
                unitVector.n += Math.Cos(Radians(list[i]));
                // Example: trends 350 and 10 give n = 2cos10 and e = 0, so the mean trend is 0 and
                // not the arithmetic mean of 180.
                unitVector.e += Math.Sin(Radians(list[i]));
            }

            // Setting d to zero keeps the sum horizontal. Only the trend of the result is used.
            unitVector.d = 0;

            // If the trends cancel completely, n and e are both zero, and EulerAngles6 returns
            // trend 0.
            return EulerAngles6(unitVector).trend;
        }//MeanVectorInPlane()

        public LineStr MeanVectorOnSphere(List<double[]> list)
        {
            // Each row must hold a trend and a plunge. Only the first row's length is checked.
            if (list == null || list.Count == 0 || list[0].Length != 2)
                return null;

            VectorComponents vector = new VectorComponents();
            VectorComponents unitVector = new VectorComponents();
            for (int i = 0; i < list.Count; i++)
            {
                // Vector returns rounded direction cosines, so the sum is a resultant of near-unit
                // vectors. Its length grows with agreement between the inputs.
                vector = Vector(list[i][0], list[i][1]);
                unitVector.n += vector.n;
                unitVector.e += vector.e;
                unitVector.d += vector.d;
            }

            // Normalising does not change the angles EulerAngles6 derives, since those use ratios
            // of components. It does give the returned direction unit length.
            unitVector = UnitVector(unitVector);
            return EulerAngles6(unitVector);
        }//MeanVectorOnSphere()

        /// <summary>
        /// Works in degrees and adds or subtracts a single turn. Inputs from -360 up to 720 land in
        /// [0, 360). Example: -90 gives 270 and 450 gives 90. Values further out are not brought
        /// into range.
        /// </summary>
        public double ZeroTwoPi(double angle)
        {
            if (angle < 0.0)
                angle += 360.0;
            else if (angle >= 360.0)
                angle -= 360.0;

            return angle;
        }//ZeroTwoPi()

        // AZIMUT - z dip direction
        public double GetStrike(double dipdir)
        {
            // Strike is taken 90 degrees anticlockwise of dip direction, so the dip lies to the
            // right of strike. Example: dip direction 30 gives 300, and 60 gives 330.
            return ZeroTwoPi(dipdir - 90);
        }//GetStrike()

        /// <summary>
        /// The plane normal is the cross product of the two line vectors, turned so that nz is not
        /// negative. After normalising it is the pole (plunge asin(nz)), and the plane is turned
        /// from it by PoleToPlane. Identical inputs return 999 for both fields.
        /// </summary>
        public PlaneStr PlaneFromLines(double trend1, double plunge1, double trend2, double plunge2)
        {
            // Direction cosines (north, east, down) of both lines. Vector is called once per
            // component, so each line's trigonometry is evaluated three times.
            double a = Vector(trend1, plunge1).n;
            double b = Vector(trend1, plunge1).e;
            double c = Vector(trend1, plunge1).d;
            double d = Vector(trend2, plunge2).n;
            double e = Vector(trend2, plunge2).e;
            double f = Vector(trend2, plunge2).d;
            PlaneStr plane = new PlaneStr();

            if (trend1 == trend2 && plunge1 == plunge2)
            {
                // Only exactly equal angle pairs take this sentinel branch.
                plane.dip = 999; plane.dipdir = 999; return plane; }
            // The cross product of the two line vectors is perpendicular to both, so it is the
            // normal of the plane containing them.
            nx = b * f - c * e;
            ny = c * d - a * f;
            nz = a * e - b * d;

            // Down is positive in these components, because Vector gives positive d for positive
            // plunge. Flipping a negative nz therefore makes the normal point down, giving a
            // lower-hemisphere pole with non-negative plunge.
            if (nz < 0)// nevim, proc je to nutne
            {
                nz = -nz;
                nx = -nx;
                ny = -ny;
            }

            double length = Math.Sqrt(nx * nx + ny * ny + nz * nz);
            nx = nx / length;
            ny = ny / length;
            nz = nz / length;

            // This is the plunge of the pole, not the dip of the plane. PoleToPlane converts it at
            // the end.
            plane.dip = XRadians(Math.Asin(nz));

            // Handles due east or due west separately to avoid dividing by zero in the atan below.
            if (nx == 0)
            {
                if (ny < 0) plane.dipdir = 270;
                else plane.dipdir = 90;
            }
            else
            {
                // Math.Atan covers only -90..90 degrees, so adding pi when nx is negative moves
                // the result to the southern half. Example: nx = -0.5 and ny = 0.5 give atan(-1) =
                // -45, plus 180, which is 135.
                plane.dipdir = Math.Atan(ny / nx);
                if (nx < 0) plane.dipdir += Math.PI;
                plane.dipdir = XRadians(plane.dipdir);
                plane.dipdir = ZeroTwoPi(plane.dipdir);
            }
            // Example: lines at 0/0 and 90/0 give normal (0, 0, 1). That is a pole with plunge 90
            // and trend 90, from the nx == 0 branch, and PoleToPlane turns it into dip direction
            // 270, dip 0, a horizontal plane.
            return PoleToPlane(plane.dipdir, plane.dip);
        }//PlaneFromLines()

        /// <summary>
        /// The plane dips opposite to its pole's trend, with dip equal to 90 minus the pole's
        /// plunge. Example: pole 45/30 gives plane 225/60. The same formula also maps a plane back
        /// to its pole.
        /// </summary>
        public PlaneStr PoleToPlane(double dipdir, double dip)
        {
            PlaneStr plane = new PlaneStr();
            plane.dipdir = ZeroTwoPi(dipdir + 180);
            plane.dip = 90 - dip;
            return plane;
        }//PoleToPlane()

        /// <summary>
        /// Same arithmetic as PoleToPlane, but the result is a line. This is the form used to get a
        /// pole from a plane. Example: plane 120/40 gives pole 300/50.
        /// </summary>
        public LineStr PoleToPlane2(double dipdir, double dip)
        {
            LineStr pole = new LineStr();
            pole.trend = ZeroTwoPi(dipdir + 180);
            pole.plunge = 90 - dip;
            return pole;
        }//PoleToPlane2()

        /// <summary>
        /// Each trigonometric factor is rounded to four decimals before multiplying. Components can
        /// therefore be off by about 1e-4, and the length is not exactly 1. Cos 90 rounds to
        /// exactly 0, so vertical lines get exact zero horizontal components, which the equality
        /// tests in the EulerAngles methods depend on. Example: trend 90, plunge 0 gives (0, 1, 0).
        /// </summary>
        public VectorComponents Vector(double dipdir, double dip)
        {
            VectorComponents vectComp = new VectorComponents();
            vectComp.n = Math.Round(Math.Cos(Radians(dipdir)),4) * Math.Round(Math.Cos(Radians(dip)),4);
            vectComp.e = Math.Round(Math.Sin(Radians(dipdir)),4) * Math.Round(Math.Cos(Radians(dip)),4);
            vectComp.d = Math.Round(Math.Sin(Radians(dip)),4);
            return vectComp;
        }//Vector()

        public PlaneStr EulerAngles(VectorComponents vectComp)
        {
            PlaneStr planeStr = new PlaneStr();
            // The vertical case is taken whenever n and e sum to zero, as they do for a vertical
            // vector. It reports trend 0 and plunge 90.
            if (vectComp.n + vectComp.e == 0)
            {
                planeStr.dipdir = 0;
                planeStr.dip = 90;
            }
            else
            {
                // The sign terms choose a quadrant offset of 0, 180 or 360 degrees for the atan
                // result. Example: n = -1 and e = 1 give (2 - 1 + 1) * 90 = 180, plus atan(-1) =
                // -45, which is 135. Example: n = 1 and e = -1 give 360 - 45 = 315.
                double quadrantOffset = XRadians((2.0 - Math.Sign(vectComp.e) -
                    Math.Sign(vectComp.n * vectComp.e)) * Math.PI / 2.0);

                double atanAngle = XRadians(Math.Atan(vectComp.e / vectComp.n));

                // Trend and plunge are rounded to whole degrees.
                planeStr.dipdir = Math.Round(quadrantOffset + atanAngle);

                // Plunge comes from the down component over the horizontal length, so the vector
                // does not need to be a unit vector.
                double inclination = Math.Atan(vectComp.d /
                    Math.Sqrt(vectComp.n * vectComp.n + vectComp.e * vectComp.e));
                planeStr.dip = Math.Round(XRadians(inclination));
            }

            return planeStr;
        }//EulerAngles()

        /// <summary>
        /// Same computation as EulerAngles, returned as trend and plunge instead of dip direction
        /// and dip.
        /// </summary>
        public LineStr EulerAngles3(VectorComponents vectComp)
        {
            LineStr lineStr = new LineStr();
            if (vectComp.n + vectComp.e == 0)
            {
                lineStr.trend = 0;
                lineStr.plunge = 90;
            }
            else
            {
                double quadrantOffset = XRadians((2.0 - Math.Sign(vectComp.e) -
                    Math.Sign(vectComp.n * vectComp.e)) * Math.PI / 2.0);

                double atanAngle = XRadians(Math.Atan(vectComp.e / vectComp.n));

                lineStr.trend = Math.Round(quadrantOffset + atanAngle);

                double inclination = Math.Atan(vectComp.d /
                    Math.Sqrt(vectComp.n * vectComp.n + vectComp.e * vectComp.e));
                lineStr.plunge = Math.Round(XRadians(inclination));
            }

            return lineStr;
        }//EulerAngles3()

        public LineStr EulerAngles4(VectorComponents vectComp)
        {
            LineStr lineStr = new LineStr();
            if (vectComp.n == 0 && vectComp.e == 0)
            {
                lineStr.trend = 0;
                lineStr.plunge = 90;
            }
            else
            {
                // Quadrants are counted clockwise from north, following QuadrantInProjection. In
                // quadrants 1 and 3 the angle is measured from the north-south axis, and in
                // quadrants 2 and 4 from the east-west axis. Either way, adding (quadrant - 1) *
                // 90 gives a clockwise azimuth.
                int quadrant = QuadrantInProjection(vectComp.n, vectComp.e);
                double beta;
                if (quadrant == 1 || quadrant == 3)
                {
                    if (vectComp.n == 0) beta = 0;
                    else
                    {
                        beta = XRadians(Math.Atan(Math.Abs(vectComp.e) / Math.Abs(vectComp.n)));
                    }
                    // Example: n = -1 and e = -1 lie in quadrant 3, giving 45 + 180 = 225.
                    lineStr.trend = Math.Round(beta + (quadrant - 1) * 90);

                    double inclination = Math.Atan(vectComp.d /
                         Math.Sqrt(vectComp.n * vectComp.n + vectComp.e * vectComp.e));
                    lineStr.plunge = Math.Round(XRadians(inclination));
                }
                else if (quadrant == 2 || quadrant == 4)
                {
                    if (vectComp.e == 0) beta = 0;
                    else
                    {
                        beta = XRadians(Math.Atan(Math.Abs(vectComp.n)/Math.Abs(vectComp.e)));
                    }
                    // Example: n = 1 and e = -1 lie in quadrant 4, giving 45 + 270 = 315. Due
                    // east, n = 0 and e > 0, falls in quadrant 2 with beta 0, giving 90.
                    lineStr.trend = Math.Round(beta + (quadrant - 1) * 90);

                    double inclination = Math.Atan(vectComp.d /
                         Math.Sqrt(vectComp.n * vectComp.n + vectComp.e * vectComp.e));
                    lineStr.plunge = Math.Round(XRadians(inclination));
                }
            }
            return lineStr;
        }//EulerAngles4()

        public LineStr EulerAngles5(VectorComponents vectComp)
        {
            // Math.Asin gives the plunge directly only for a unit-length vector. Results are not
            // rounded.
            double delta = Math.Asin(vectComp.d);
            double alpha = 0;
            // With n equal to zero, a negative e gives 270. Every other case, including a vertical
            // vector, gives 90.
            if (vectComp.n == 0)
            {
                if (vectComp.e < 0)
                {
                    alpha = 3.0 * Math.PI/2.0;
                }
                else
                {
                    alpha = Math.PI / 2.0;
                }
            }
            else
            {
                // The atan result is shifted by pi for southern vectors. ZeroTwoPi then wraps
                // negative angles. Example: n = 1 and e = -1 give -45, wrapped to 315.
                alpha = Math.Atan(vectComp.e / vectComp.n);
                if (vectComp.n < 0)
                {
                    alpha += Math.PI;
                }
            }

            LineStr lineStr = new LineStr();
            lineStr.trend = ZeroTwoPi(XRadians(alpha));
            lineStr.plunge = XRadians(delta);
            return lineStr;

        }//EulerAngles5()

        /// <summary>
        /// Unlike EulerAngles5, this works for vectors of any length because plunge is taken from
        /// atan(d / horizontal length). A vertical vector has a horizontal length of zero, so atan
        /// receives plus or minus infinity, giving a plunge of 90 or -90 with trend 0. An all-zero
        /// vector gives a NaN plunge.
        /// </summary>
        public LineStr EulerAngles6(VectorComponents vectComp)
        {
            double delta = Math.Atan(vectComp.d / Math.Sqrt(vectComp.n * vectComp.n
                + vectComp.e * vectComp.e));
            double alpha = 0;
            if (vectComp.n == 0)
            {
                if (vectComp.e < 0)
                {
                    alpha = 3.0 * Math.PI / 2.0;
                }
                else if (vectComp.e == 0)
                {
                    alpha = 0;
                }
                else
                {
                    alpha = Math.PI / 2.0;
                }
            }
            else
            {
                // Example: n = -0.5 and e = 0.5 give atan(-1) = -45, plus 180, which is 135.
                alpha = Math.Atan(vectComp.e / vectComp.n);
                if (vectComp.n < 0)
                {
                    alpha += Math.PI;
                }
            }

            LineStr lineStr = new LineStr();
            lineStr.trend = ZeroTwoPi(XRadians(alpha));
            lineStr.plunge = XRadians(delta);
            return lineStr;

        }//EulerAngles6()

        /// <summary>
        /// Callers pass north as x and east as y. Quadrants run clockwise from north: 1 is NE, 2 is
        /// SE, 3 is SW and 4 is NW. Axis cases are assigned so that due north is 1, due east is 2,
        /// due south is 3 and due west is 4. The origin is 0.
        /// </summary>
        public int QuadrantInProjection(double x, double y)
        {
            int quadrant = 0;
            // Positive y with x = 0 goes to quadrant 2, so EulerAngles4 reads due east as 90 + 0.
            if (x > 0)
            {
                if (y >= 0) quadrant = 1;
                else quadrant = 4;
            }
            else if (x < 0)
            {
                if (y > 0) quadrant = 2;
                else quadrant = 3;
            }
            else
            {
                if (y > 0) quadrant = 2;
                else if (y < 0) quadrant = 4;
                else quadrant = 0;
            }
            return quadrant;
        }//QuadrantInProjection()

        public double Radians(double angle)
        {
            return angle * Math.PI / 180;
        }//Radians()

        public double XRadians(double rad)
        {
            return rad * 180 / Math.PI;
        }//XRadians()

        public Tuple<int, int> GetMultipleValue()
        {
            return Tuple.Create(1, 2); 
        }

        /// <summary>
        /// Returns the downward pole of a plane, which equals Vector(dipdir + 180, 90 - dip) with
        /// the same four-decimal rounding. Example: plane 90/30 gives (0, -0.5, 0.866), a pole
        /// trending 270 and plunging 60.
        /// </summary>
        public VectorComponents Normal(double dipdir, double dip)
        {
            VectorComponents normal = new VectorComponents();
            normal.n = Math.Round(Math.Cos(Radians(dipdir)),4) * -Math.Round(Math.Sin(Radians(dip)),4);
            normal.e = Math.Round(Math.Sin(Radians(dipdir)),4) * -Math.Round(Math.Sin(Radians(dip)),4);
            normal.d = Math.Round(Math.Cos(Radians(dip)),4);
            return normal;
        }//Normal()

        /// <summary>
        /// Same pole as Normal, built by converting the plane to its pole angles first and without
        /// rounding.
        /// </summary>
        public VectorComponents Normal2(double dipdir, double dip)
        {
            dip = 90 - dip;
            dipdir = dipdir + 180;
            VectorComponents normal = new VectorComponents();
            normal.n = Math.Cos(Radians(dipdir)) * Math.Cos(Radians(dip));
            normal.e = Math.Sin(Radians(dipdir)) * Math.Cos(Radians(dip));
            normal.d = Math.Sin(Radians(dip));
            return normal;
        }//Normal2()

        /// <summary>
        /// Line.Xa/Ya/Za and plane.Xp/Yp/Zp are points on the line and the plane. Directions are
        /// converted from north-east-down to x = east, y = north, z = up so that they match map
        /// coordinates.
        /// </summary>
        public ESRI.ArcGIS.Geometry.Point IntersectPlaneLine(PlaneStr plane, LineStr line)
        {
            double dlprojx = 0;
            double dlprojy = 0;
            double dlprojz = 0;

            // The line direction points down its plunge, so its z is negative for a positive
            // plunge.
            dlprojx = Vector(line.trend, line.plunge).e;
            dlprojy = Vector(line.trend, line.plunge).n;
            dlprojz = Vector(line.trend, line.plunge).d * -1;

            // The plane normal goes through the same axis swap and z sign flip as the line
            // direction.
            nx = Normal(plane.dipdir, plane.dip).e;
            ny = Normal(plane.dipdir, plane.dip).n;
            nz = Normal(plane.dipdir, plane.dip).d * -1;

            // Constant of the plane equation nx*X + ny*Y + nz*Z + d = 0 through the plane's point.
            double d = -(nx * plane.Xp + ny * plane.Yp + nz * plane.Zp);
            double t = -(nx * line.Xa + ny * line.Ya + nz * line.Za + d) / (nx * dlprojx + ny * dlprojy + nz * dlprojz);

            ESRI.ArcGIS.Geometry.Point p = new PointClass();
            double px = 0;
            double py = 0;
            double pz = 0;

            // Vector from the plane's point to the line's point. Its projection on the normal
            // gives the signed offset of the line point from the plane.
            px = line.Xa - plane.Xp;
            py = line.Ya - plane.Yp;
            pz = line.Za - plane.Zp;


            // The parameter t2 along the line solves normal . (A + t2*dir - P0) = 0. The numerator
            // is minus the line point's offset from the plane, and the denominator is the rate at
            // which that offset changes per unit of t2.
            double numerator = -(nx * px + ny * py + nz * pz);
            double denominator = nx * dlprojx + ny * dlprojy + nz * dlprojz;
            // When the line meets the plane at a near-zero angle, sentinels are returned. 999
            // means the line point lies in the plane. 111 means the line is parallel and off the
            // plane. Only a value within 1e-8 of zero, of either sign, takes this branch.
            if (Math.Abs(denominator) < 0.00000001)
            {
                // Compares the numerator with exactly zero, so a line point that is only nearly in
                // the plane goes to the 111 case.
                if (numerator == 0)
                {
                    p.X = 999;
                    p.Y = 999;
                    p.Z = 999;
                    return p;
                }
                else
                {
                    p.X = 111;
                    p.Y = 111;
                    p.Z = 111;
                    return p;
                }
            }

            // Example: a horizontal plane through Z = 0 has normal z = -1. A vertical line from
            // (0, 0, 10) has direction z = -1. This gives numerator 10 and denominator 1, so t2 =
            // 10 and the point is Z = 10 - 10 = 0.
            double t2 = numerator / denominator;
            p.X = line.Xa + t2 * dlprojx;
            p.Y = line.Ya + t2 * dlprojy;
            p.Z = line.Za + t2 * dlprojz;

            return p;
        }//IntersectPlaneLine()

        public LineStr Intersect2Planes(PlaneStr P1, PlaneStr P2)
        {
            LineStr lineStr = new LineStr();
            Pointxyz point = new Pointxyz();

            VectorComponents n1 = new VectorComponents();
            VectorComponents n2 = new VectorComponents();

            // Lower-hemisphere poles of both planes, each computed by Normal.
            n1.n = Normal(P1.dipdir, P1.dip).n;
            n1.e = Normal(P1.dipdir, P1.dip).e;
            n1.d = Normal(P1.dipdir, P1.dip).d;

            n2.n = Normal(P2.dipdir, P2.dip).n;
            n2.e = Normal(P2.dipdir, P2.dip).e;
            n2.d = Normal(P2.dipdir, P2.dip).d;

            // The cross product of the two normals is perpendicular to both poles, so it is
            // parallel to the line the two planes share.
            double vx = CrossProduct(n1, n2).n;
            double vy = CrossProduct(n1, n2).e;
            double vz = CrossProduct(n1, n2).d;

            return lineStr;
        }//Intersect2Planes()

        public VectorComponents CrossProduct(VectorComponents u, VectorComponents v)
        {
            VectorComponents vectorComp = new VectorComponents();
            // Standard cross product on (n, e, d).
            vectorComp.n = u.e * v.d - u.d * v.e;
            vectorComp.e = u.d * v.n - u.n * v.d;
            vectorComp.d = u.n * v.e - u.e * v.n;
            // The result is flipped to point down, so CrossProduct(u, v) and CrossProduct(v, u)
            // give the same vector and not opposite ones.
            if (vectorComp.d < 0)
            {
                vectorComp.n = vectorComp.n * (-1);
                vectorComp.e = vectorComp.e * (-1);
                vectorComp.d = vectorComp.d * (-1);
            }
            return vectorComp;
        }//CrossProduct()

        public static double DotProduct(VectorComponents u, VectorComponents v)
        {
            return u.n * v.n + u.e * v.e + u.d * v.d;
        }//DotProduct()

        public static VectorComponents VectorAddition(VectorComponents v1, VectorComponents v2)
        {
            VectorComponents v3 = new VectorComponents();
            v3.n = v2.n + v1.n;
            v3.e = v2.e + v1.e;
            v3.d = v2.d + v1.d;
            return v3;
        }//VectorAddition()

        /// <summary>
        /// Computes v2 minus v1, not v1 minus v2. With abs set, each component becomes its
        /// magnitude. Example: v1 = (1, 2, 3) and v2 = (0, 5, 1) give (-1, 3, -2), or (1, 3, 2)
        /// with abs.
        /// </summary>
        public static VectorComponents VectorSubtraction(VectorComponents v1, VectorComponents v2, bool abs)
        {
            VectorComponents v3 = new VectorComponents();
            v3.n = v2.n - v1.n;
            v3.e = v2.e - v1.e;
            v3.d = v2.d - v1.d;

            if (abs)
            {
                v3.n = Math.Abs(v3.n);
                v3.e = Math.Abs(v3.e);
                v3.d = Math.Abs(v3.d);
            }

            return v3;
        }//VectorSubtraction()

        /// <summary>
        /// Computes the orientation matrix of a normal weighted by W
        /// </summary>
        /// <param name="normal"></param>
        /// <param name="W">Weight</param>
        /// <returns></returns>
        public Matrix WeightedMatrix(VectorComponents normal, double W)
        {
            // Outer product of the normal with itself, scaled by W. Only the six distinct entries
            // of the symmetric result are set. The trace is W times the squared length, so it
            // equals W for a unit normal.
            Matrix mat = new Matrix();
            mat.m11 = normal.n * normal.n * W;
            mat.m22 = normal.e * normal.e * W;
            mat.m33 = normal.d * normal.d * W;
            mat.m12 = normal.n * normal.e * W;
            mat.m13 = normal.n * normal.d * W;
            mat.m23 = normal.e * normal.d * W;
            return mat;
        }//WeightedMatrix()

        /// <summary>
        /// Same outer product as WeightedMatrix with a weight of 1.
        /// </summary>
        public Matrix Matrix(VectorComponents normal)
        {
            Matrix mat = new Matrix();
            mat.m11 = normal.n * normal.n;
            mat.m22 = normal.e * normal.e;
            mat.m33 = normal.d * normal.d;
            mat.m12 = normal.n * normal.e;
            mat.m13 = normal.n * normal.d;
            mat.m23 = normal.e * normal.d;
            return mat;
        }//Matrix()

        /// <summary>
        /// Each row must hold n, e and d components. The outer products are summed. For unit
        /// vectors the trace equals the row count, which is why callers use a zero trace to mean
        /// there was no data.
        /// </summary>
        public Matrix Matrix2(List<double[]> List)
        {
            Matrix mat = new Matrix();
            OAFunctions orTool = new OAFunctions();

            VectorComponents normal = new VectorComponents();
            // No check runs on an empty list. An empty list leaves the matrix as constructed.
            for (int i = 0; i < List.Count; i++)
            {
                normal.n = List[i][0];
                normal.e = List[i][1];
                normal.d = List[i][2];

                mat.m11 = mat.m11 + normal.n * normal.n;
                mat.m22 = mat.m22 + normal.e * normal.e;
                mat.m33 = mat.m33 + normal.d * normal.d;
                mat.m12 = mat.m12 + normal.n * normal.e;
                mat.m13 = mat.m13 + normal.n * normal.d;
                mat.m23 = mat.m23 + normal.e * normal.d;
            }
            return mat;
        }//Matrix2()

        public VectorComponents EigenValues(Matrix mat)
        {
            //charakteristicky polynom
            // pr = lambda^3 + pB * lambda^2 + pC + lambda + pD

            double pB = -(mat.m11 + mat.m22 + mat.m33);
            // pB is minus the trace. pC is the sum of the principal 2x2 minors. pD is minus the
            // determinant. These are the coefficients of the characteristic cubic lambda^3 +
            // pB*lambda^2 + pC*lambda + pD.
            double pC = mat.m11 * mat.m22 + mat.m11 * mat.m33 + mat.m22 * mat.m33
                - mat.m12 * mat.m12 - mat.m13 * mat.m13 - mat.m23 * mat.m23;
            double pD = mat.m12 * mat.m12 * mat.m33 + mat.m13 * mat.m13 * mat.m22
                + mat.m23 * mat.m23 * mat.m11 - mat.m11 * mat.m22 * mat.m33
                - 2 * mat.m12 * mat.m13 * mat.m23;

            // redukovany polynom v tvaru u^3 - 3uk^2 + 2k^3
            // k = (pC - pB^2/3)/3
            double k = (pC - pB * pB / 3) / 3;
            // The substitution lambda = t - pB/3 removes the square term. A symmetric matrix has
            // three real roots, which makes k non-positive and lets the trigonometric cubic
            // solution below apply.
            double u = 0.5 * (2 * (pB * pB * pB) / 27 - pB * pC / 3 + pD);

            double a = -u / Math.Sqrt(Math.Pow(Math.Abs(k), 3));
            double alpha = 0;
            // When a rounds to 1 at ten decimals, alpha is left at acos(1) = 0. A value a hair
            // above 1 from rounding therefore never reaches Math.Acos, which would return NaN.
            if (Math.Round(a, 10) != 1) alpha = Math.Acos(a);

            double b = 2 * Math.Sqrt(Math.Abs(k));
            VectorComponents eigVal = new VectorComponents();
            // The three roots are returned unsorted in n, e and d. Max, Min or Sort3numbers pick
            // from them. Example: the matrix of the single normal (1, 0, 0) gives pB = -1, pC = pD
            // = 0, k = -1/9, u = -1/27, a = 1, alpha = 0 and b = 2/3. The roots are then 1, 0 and
            // 0.
            eigVal.n = b * Math.Cos(alpha / 3) - pB / 3;
            eigVal.e = -b * Math.Cos((alpha - Math.PI) / 3) - pB / 3;
            eigVal.d = -b * Math.Cos((alpha + Math.PI) / 3) - pB / 3;

            return eigVal;
        }//EigenValues()

        /// <summary>
        /// Builds a vector from cofactor-like terms of A - Lam*I. By construction it satisfies the
        /// first two rows of (A - Lam*I)v = 0, and the third row follows when Lam is an eigenvalue.
        /// The vector has no fixed length, so callers pass it through UnitVector.
        /// </summary>
        public VectorComponents EigenVector(Matrix mat, double Lam)
        {
            double hls = mat.m11 - Lam;
            double hms = (mat.m22 - Lam) * hls - Math.Pow(mat.m12, 2);
            double hns = hls * mat.m23 - mat.m13 * mat.m12;

            VectorComponents eigVector = new VectorComponents();
            eigVector.n = mat.m12 * hns - mat.m13 * hms;
            eigVector.e = -hns * hls;
            eigVector.d = hls * hms;

            // Flips the vector to point down, matching the lower-hemisphere convention used by the
            // poles and axes derived from it.
            if (eigVector.d < 0)
            {
                eigVector.n = eigVector.n * -1;
                eigVector.e = eigVector.e * -1;
                eigVector.d = eigVector.d * -1;
            }


            return eigVector;
        }//EigenVector()

        public double Min(VectorComponents EigVal)
        {
            double value = EigVal.n;
            if (EigVal.e < value) value = EigVal.e;
            if (EigVal.d < value) value = EigVal.d;
            return value;
        }//Min()

        public double Max(VectorComponents EigVal)
        {
            double value = EigVal.n;
            if (EigVal.e > value) value = EigVal.e;
            if (EigVal.d > value) value = EigVal.d;
            return value;
        }//Max()

        /// <summary>
        /// Returns the three values in ascending order: n is the smallest and d is the largest.
        /// ShapeParameter and StrengthParameter read their inputs in this order.
        /// </summary>
        public VectorComponents Sort3numbers(VectorComponents EigVal)
        {
            double[] values = new double[3];
            values[0] = EigVal.n;
            values[1] = EigVal.e;
            values[2] = EigVal.d;

            Array.Sort(values);
            VectorComponents data = new VectorComponents();
            data.n = values[0];
            data.e = values[1];
            data.d = values[2];
            return data;
        }//Sort3numbers()

        /// <summary>
        /// dX is treated as the east offset and dY as the north offset. The azimuth runs clockwise
        /// from +dY. The angle is scaled with 3.1415 rather than Math.PI. Example: dX = 1 and dY =
        /// -1 give -45 + 180, about 135.
        /// </summary>
        public static double GetAzimuthFrom2Points(double dX, double dY)
        {
            double diraz = -1.0;
            try
            {
                // For positive dY, the modulo moves negative atan results into 0..360. For
                // negative dY, adding 180 covers the southern half.
                if (dY != 0)
                {
                    diraz = (Math.Atan(dX / dY) * 180.0) / 3.1415;

                    if (dY > 0)
                    {
                        diraz = (diraz + 360.0) % 360.0;
                    }
                    else if (dY < 0)
                    {
                        diraz += 180.0;
                    }
                }
                else
                {
                    // A zero dY with a non-zero dX gives due east or due west. A zero offset
                    // returns -1.
                    if (dX < 0)
                        diraz = 270;
                    else if (dX > 0)
                        diraz = 90;
                    else
                        diraz = -1;
                }

            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception with the method name appended to
                // the message.
                throw new Exception(ex.Message + "\r\nError in OAFunctions.GetAzimuthFrom2Points.");
            }

            return diraz;
        }//GetAzimuthFrom2Points()

        /// <summary>
        /// Gives the same azimuth through GetQuadrant's numbering, rounded to three decimals.
        /// Example: dX = 1 and dY = -1 fall in quadrant 2, giving about 45 + 90 = 135.
        /// </summary>
        public static double GetAzimuthFrom2PointsOld(double dX, double dY)
        {
            double diraz = -1;
            try
            {
                // Quadrant 0 means both offsets are zero. In that case -1 is returned.
                int quadrant = GetQuadrant(dX, dY);
                if (quadrant == 0)
                    return diraz;

                dX = Math.Abs(dX);
                dY = Math.Abs(dY);
                // In quadrants 1 and 3 the angle is measured from the north-south axis, and in 2
                // and 4 from the east-west axis. Each then gets (quadrant - 1) * 90 added.
                if (quadrant == 1 || quadrant == 3)
                {
                    diraz = Math.Round((Math.Atan(dX / dY) * 180) / 3.1415, 3);
                    diraz += (quadrant - 1) * 90;

                }
                else if (quadrant == 2 || quadrant == 4)
                {
                    diraz = Math.Round((Math.Atan(dY / dX) * 180) / 3.1415, 3);
                    diraz += (quadrant - 1) * 90;

                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in OAFunctions.GetAzimuthFrom2PointsOld.");
            }

            return diraz;
        }//GetAzimuthFrom2PointsOld()

        /// <summary>
        /// Numbers quadrants clockwise from +dY: 1 is dY &gt; 0 with dX &gt;= 0, 2 is SE, 3 is SW
        /// and 4 is NW. When dY is zero, positive dX goes to 2 and negative dX to 4, so the angle
        /// measured from the east-west axis comes out as 90 or 270.
        /// </summary>
        private static int GetQuadrant(double dX, double dY)
        {
            int quadrant = 0;
            try
            {
                if (dY > 0)
                {
                    if (dX >= 0)
                        quadrant = 1;
                    else
                        quadrant = 4;
                }
                else if (dY < 0)
                {
                    if (dX > 0)
                        quadrant = 2;
                    else
                        quadrant = 3;
                }
                else
                {
                    if (dX > 0)
                        quadrant = 2;
                    else if (dX < 0)
                        quadrant = 4;
                    else
                        quadrant = 0;
                }
            }
            catch (Exception ex) {
                throw new Exception(ex.Message + "\r\nError in OAFunctions.GetQuadrant.");
            }
            return quadrant;
        }//GetQuadrant()

        /// <summary>
        /// Returns the angle between (|dX|, |dY|) and the dY axis, from 0 to 90. A zero dY gives 90
        /// even when dX is also zero.
        /// </summary>
        public static double GetPositiveTan(double dX, double dY)
        {
            double diraz = -1.0;
            dX = Math.Abs(dX);
            dY = Math.Abs(dY);
            try
            {
                if (dY != 0)
                {
                    diraz = Math.Atan(dX / dY) * 180 / 3.1415;
                }
                else
                {
                    diraz = 90;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in OAFunctions.Get'PositiveTan.");
            }

            return diraz;
        }//GetPositiveTan()

        /// <summary>
        /// Returns -1 when fP is above tP and 1 otherwise, including when they are equal.
        /// </summary>
        public static double Step(double fP, double tP)
        {
            double status = 0;
            try
            {
                // down from top
                if (fP > tP)
                {
                    status = -1;
                }
                // up from bottom
                else
                {
                    status = 1;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSToolsClass.Step.");
            }
            return status;
        }//Step()

        public static double Pythagoras(double a, double b)
        {
            // c = sqrt(a^2 + b^2)
            return Math.Sqrt(a * a + b * b);
        }//Pythagoras()

        /// <summary>
        /// The horizontal components are scaled by OAToolsClass.r / sqrt(1 + d). For a downward
        /// unit vector this puts the point at OAToolsClass.r * sqrt(1 - d) from the offset, which
        /// is a Lambert equal-area mapping. North goes to +y and east to +x. Example: d = 1 maps
        /// onto the offset itself, and d = 0 maps at distance OAToolsClass.r.
        /// </summary>
        public void AngleToXYinProj(VectorComponents normal, out double x, out double y)
        {
            x = 0; y = 0; double a = 0, b = 0;
            b = OAToolsClass.r * normal.n / Math.Sqrt(1 + normal.d);
            a = OAToolsClass.r * normal.e / Math.Sqrt(1 + normal.d);
            x = OAToolsClass.xo + a; y = OAToolsClass.yo + b;
        }//AngleToXYinProj()

        public void GreatCircleCenterPoint(double dipdir, double dip, out double x, out double y, double x0, double y0, double r)
        {
            x = 0; y = 0;
            // alf is 45 degrees minus half the dip. dyi is then r * sqrt(2) * sin(alf), the
            // equal-area radius of a line plunging at the dip.
            double alf = Math.PI / 4 - Radians(dip) / 2;

            double dyj = (Math.Sqrt(2) * Math.Sin(alf) + Math.Sin(Radians(dip)) / (2 * Math.Sqrt(2) * Math.Sin(alf))) * r;
            double dyi = (2 * Math.Sin(alf) / Math.Sqrt(2)) * r;
            // dj reduces to r * sin(dip) / (2 * sqrt(2) * sin(alf)). Example: dip 0 gives dj = 0,
            // so the point is (x0, y0).
            double dj = dyj - dyi;

            // Because of the quarter-turn offsets, x = -dj * sin(dipdir) and y = -dj *
            // cos(dipdir). The point therefore lies opposite the dip direction.
            x = dj * Math.Cos(Radians(dipdir) + Math.PI / 2);
            y = -dj * Math.Sin(Radians(dipdir) + Math.PI / 2);

            x = x0 + x; y = y0 + y;
        }//GreatCircleCenterPoint()

        /// <summary>
        /// Data rows are x, y, dip direction and dip. The grid starts one step n below the minimum
        /// and runs while below the maximum plus n, so border data are covered. Example: with x from
        /// 0 to 100 and n of 50, the columns are -50, 0, 50 and 100.
        /// </summary>
        public static List<object[]> SpatialAveraging(List<object[]> dataList, double n, double pv)
        {
            List<object[]> averMaps = new List<object[]>();

            double minx = 0, maxx = 0, miny = 0, maxy = 0;
            // GetExtent reads row 0, so dataList must contain at least one row.
            GetExtent(out minx, out maxx, out miny, out maxy, dataList);

            double L = maxx - minx; double W = maxy - miny;//extent
            // Returns null when the extent's area exceeds 1e12 square units. n must be positive,
            // because with zero or negative n the grid loops below never end.
            if (L * W > 1000000000000)
            {
                return null;
            }

            PlaneStr average = new PlaneStr();
            for (double p = minx - n; p < maxx + n; p += n)//grid X
            {
                for (double q = miny - n; q < maxy + n; q += n)//grid Y
                {
                    // A node with no data closer than pv sums to a zero matrix. AvearagOrientation
                    // returns null for that node, so it is left out of the output. Node
                    // coordinates are rounded in the output, while the averaging uses the
                    // unrounded ones.
                    average = AvearagOrientation(SumOfOrMatrices(p, q, dataList, pv));
                    if (average != null) averMaps.Add(new object[4] { Math.Round(p), Math.Round(q),
                            average.dipdir, average.dip });
                }
            }
            return averMaps;
        }//SpatialAveraging()

        /// <summary>
        /// Uses the same grid and extent guard as SpatialAveraging. It reports the
        /// smallest-eigenvalue axis of the weighted poles at each node instead of a mean plane.
        /// </summary>
        public static List<object[]> MapOfFoldAxes(List<object[]> dataList, double n, double pv)
        {
            List<object[]> foldAxes = new List<object[]>();

            double minx = 0, maxx = 0, miny = 0, maxy = 0;
            GetExtent(out minx, out maxx, out miny, out maxy, dataList);

            double L = maxx - minx; double W = maxy - miny;//extent
            if (L * W > 1000000000000)
            {
                return null;
            }

            LineStr average = new LineStr();
            for (double p = minx - n; p < maxx + n; p += n)//grid X
            {
                for (double q = miny - n; q < maxy + n; q += n)//grid Y
                {
                    average = FoldAxis(SumOfOrMatrices(p, q, dataList, pv));
                    if (average != null) foldAxes.Add(new object[4] { Math.Round(p), Math.Round(q),
                            average.trend, average.plunge });
                }
            }
            return foldAxes;
        }//MapOfFoldAxes()

        //returns minimum and maximum XY coords
        public static void GetExtent(out double minX, out double maxX, out double minY, out double maxY,
            List<object[]> dataList)
        {
            // Seeds the extremes from the first row. An empty list makes this indexer throw.
            minX = Convert.ToDouble(dataList[0][0]);
            maxX = Convert.ToDouble(dataList[0][0]);
            minY = Convert.ToDouble(dataList[0][1]);
            maxY = Convert.ToDouble(dataList[0][1]);

            double x = 0, y = 0;
            for (int i = 0; i < dataList.Count; i++)
            {
                x = Convert.ToDouble(dataList[i][0]);
                y = Convert.ToDouble(dataList[i][1]);

                if (x > maxX) { maxX = x; }
                if (x < minX) { minX = x; }

                if (y > maxY) { maxY = y; }
                if (y < minY) { minY = y; }
            }
        }//GetExtent()

        //sum of weighted orientation matrices acoording to distance to known points x and y
        public static Matrix SumOfOrMatrices(double x, double y, List<object[]> dataList, double pv)
        {
            // Columns are x, y, dip direction and dip. Each row within pv of (x, y) adds the outer
            // product of its pole, weighted by 1/r.
            double r = 0, w = 0, xi = 0, yi = 0, dir = 0, plunge = 0;
            OAFunctions orTool = new OAFunctions();
            VectorComponents normal = new VectorComponents();
            Matrix mx = new Matrix();

            Matrix sumMx = new Matrix();
            // sumMx is a freshly constructed Matrix. NullMatrix zeroes its six used entries
            // explicitly before accumulation.
            orTool.NullMatrix(sumMx);

            for (int i = 0; i < dataList.Count; i++)
            {
                xi = Convert.ToDouble(dataList[i][0]);
                yi = Convert.ToDouble(dataList[i][1]);
                dir = Convert.ToDouble(dataList[i][2]);
                plunge = Convert.ToDouble(dataList[i][3]);

                // The 0.001 offset keeps the weight finite at a data point, capping it at 1000.
                // Example: a point 10 units away gets a weight of about 0.1.
                r = Pythagoras(x - xi, y - yi) + 0.001;//to avoid zero division

                // Only rows strictly inside radius pv contribute. A pv of zero or less excludes
                // every row.
                if (r < pv)
                {
                    w = 1 / r;
                    normal = orTool.Normal(dir, plunge);
                    mx = orTool.WeightedMatrix(normal, w);

                    sumMx.m11 += mx.m11;
                    sumMx.m22 += mx.m22;
                    sumMx.m33 += mx.m33;
                    sumMx.m12 += mx.m12;
                    sumMx.m13 += mx.m13;
                    sumMx.m23 += mx.m23;
                }
            }
            return sumMx;
        }//SumOfOrMatrices()

        public static PlaneStr AvearagOrientation(Matrix sumMx)
        {
            LineStr meanPole = new LineStr();
            OAFunctions orTool = new OAFunctions();
            VectorComponents eigValues = new VectorComponents();
            VectorComponents eigVect = new VectorComponents();

            // The trace is the sum of weight times squared pole length, so it is zero only when no
            // row contributed. A null result marks an empty node.
            if (sumMx.m11 + sumMx.m22 + sumMx.m33 != 0)
            {
                eigValues = orTool.EigenValues(sumMx);

                double eigValue = orTool.Max(eigValues);
                eigVect = orTool.EigenVector(sumMx, eigValue);
                // The eigenvector of the largest eigenvalue is the direction closest to all
                // weighted poles, taken as the mean pole and turned into its plane.
                meanPole = orTool.EulerAngles6(orTool.UnitVector(eigVect));
                return orTool.PoleToPlane(meanPole.trend, meanPole.plunge);
            }
            else return null;
        }//AvearagOrientation()

        public PlaneStr AveragedOrientation(List<double[]> List)
        {
            // Only the first row's column count is checked. An empty list makes List[0] throw.
            if (List[0].Length != 3)
            {
                MessageBox.Show("List of vector components doesn't contain three columns.");
                return null;
            }
            OAFunctions orTool = new OAFunctions();
            Matrix mx = orTool.Matrix2(List);

            LineStr meanPole = new LineStr();
            PlaneStr PlaneData = new PlaneStr();
            // With a zero trace, the PlaneStr created above is returned unchanged instead of null.
            if (mx.m11 + mx.m22 + mx.m33 != 0)
            {
                VectorComponents eigValues = orTool.EigenValues(mx);

                double eigValue = orTool.Max(eigValues);
                VectorComponents eigVect = orTool.EigenVector(mx, eigValue);
                // Same largest-eigenvalue mean pole as AvearagOrientation, computed from
                // unweighted rows.
                meanPole = orTool.EulerAngles6(UnitVector(eigVect));
                PlaneData = orTool.PoleToPlane(meanPole.trend, meanPole.plunge);
            }
            return PlaneData;
        }//AveragedOrientation()

        public static LineStr FoldAxis(Matrix sumMx)
        {
            OAFunctions orTool = new OAFunctions();
            VectorComponents eigValues = new VectorComponents();
            VectorComponents eigVect = new VectorComponents();

            if (sumMx.m11 + sumMx.m22 + sumMx.m33 != 0)
            {
                eigValues = orTool.EigenValues(sumMx);

                // The smallest eigenvalue's eigenvector is the direction least aligned with the
                // poles. For poles spread along a great circle, as around a cylindrical fold, it
                // is the circle's axis.
                double eigValue = orTool.Min(eigValues);
                eigVect = orTool.EigenVector(sumMx, eigValue);
                return orTool.EulerAngles6(orTool.UnitVector(eigVect));
            }
            else { return null; }
        }//FoldAxis()

        public LineStr FoldAxis(List<double[]> List)
        {
            OAFunctions orTool = new OAFunctions();
            Matrix mx = orTool.Matrix2(List);

            LineStr L = new LineStr();
            // A zero trace leaves the LineStr created above unchanged, whereas the static overload
            // returns null.
            if (mx.m11 + mx.m22 + mx.m33 != 0)
            {
                VectorComponents eigValues = orTool.EigenValues(mx);

                double eigValue = orTool.Min(eigValues);
                VectorComponents eigVect = orTool.EigenVector(mx, eigValue);
                L = orTool.EulerAngles6(UnitVector(eigVect));
            }
            return L;
        }//FoldAxis()

        public VectorComponents UnitVector(VectorComponents vc)
        {
            VectorComponents uVect = new VectorComponents();
            double length = Math.Sqrt(vc.n * vc.n + vc.e * vc.e + vc.d * vc.d);
            // A zero-length vector is returned as a copy of itself instead of being divided by
            // zero.
            if (length != 0)
            {
                uVect.n = vc.n / length;
                uVect.e = vc.e / length;
                uVect.d = vc.d / length;
            }
            else
            {
                uVect.n = vc.n;
                uVect.e = vc.e;
                uVect.d = vc.d;
            }
            return uVect;
        }//UnitVector()

        public double ShapeParameter(VectorComponents eigvalues)
        {
            double s3 = eigvalues.n + eigvalues.e + eigvalues.d;
            double k = 0;
            double e = 2.718281828;
            // Expects eigenvalues in Sort3numbers' ascending order, with d the largest. Dividing
            // by the sum does not change the ratios. Dividing by Math.Log(e) with e close to
            // Euler's number leaves the logarithms effectively natural.
            double EW = eigvalues.d / s3;
            double SW = eigvalues.e / s3;
            double JW = eigvalues.n / s3;

            // k = ln(largest/middle) / ln(middle/smallest). Example: 0.1, 0.2 and 0.7 give ln 3.5
            // / ln 2 = 1.2528 / 0.6931, about 1.81. Equal middle and smallest values make the
            // divisor zero, and the infinite result is clamped to 999 below.
            k = (Math.Log(EW / SW) / Math.Log(e)) / ((Math.Log(SW / JW)) / Math.Log(e));
            if (k > 999) k = 999;
            return k;
        }//ShapeParameter()

        public double StrengthParameter(VectorComponents eigvalues)
        {
            double P = 0;
            double e = 2.718281828;
            double E = eigvalues.d;
            double S = eigvalues.e;
            double J = eigvalues.n;
            // P = ln(largest/smallest), clamped to 999 when the smallest is zero. Example: 0.1 and
            // 0.7 give ln 7, about 1.95.
            P = (Math.Log(E / J) / Math.Log(e));
            if (P > 999) P = 999;
            return P;
        }//StrengthParameter()

        /// <summary>
        /// The difference is wrapped into [-180, 180), so the test works across north. Adding 540
        /// keeps the modulo operand positive for angles in 0..360. Example: primary 10 and tested
        /// 350 give 200 % 360 - 180 = 20, which is within an interval of 30.
        /// </summary>
        public bool AngleIsBetweenAngles(double primaryAngle,
           double testedAngle, double interval)
        {
            //angle is between angles = true
            //angle is not between angles = false

            double angle = ((primaryAngle - testedAngle + 180 + 360) % 360) - 180;
            // Both bounds are strict, so a difference exactly equal to the interval returns false.
            if (angle < interval && angle > -interval)
            {
                return true;
            }
            else return false;
        }//AngleIsBetweenAngles()
    }//class OAFunctions
}//namespace MelsaTor
