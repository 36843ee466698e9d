using System;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesRaster;


namespace MelsaTor
{
    public partial class OAToolsClass
    {
        /// <summary>
        /// Creates a one-band raster of nColRows x nColRows cells of gridSize in ws, with its origin at
        /// 0,0, so that it covers the diagram (nColRows * gridSize = 400 units). Returns null, with a
        /// message, when it cannot be created, for example when the name is taken.
        /// </summary>
        public static IRasterDataset CreateRasterDataset(IRasterWorkspace2 ws, int nColRows, double gridSize, string name)
        {
            try
            {
                IPoint origin = new ESRI.ArcGIS.Geometry.PointClass();
                origin.X = 0;
                origin.Y = 0;
                // Double pixels, because DensityPixels puts double values into the pixel block.
                return ws.CreateRasterDataset(name + ".tif", "TIFF", origin, nColRows, nColRows, gridSize, gridSize, 1,
                    rstPixelType.PT_DOUBLE, null, true);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Raster dataset couldn't be created: " + exc.Message);
                return null;
            }
        }

        /// <summary>
        /// Draws the rose diagram into fc: one polygon per 10-degree class of the bins binWeights and
        /// binCounts. Class k is centred on azimuth k * 10 and, as azimuths are axial, on its opposite too;
        /// both wedges are r * binWeights[k] / maxValue long and start at the diagram centre xo, yo.
        /// </summary>
        private static void CreateRoseShape(IFeatureClass fc, double maxValue)
        {
            double sum = 0;
            for (int k = 0; k < 18; k++) sum += binWeights[k];

            IPoint center = new ESRI.ArcGIS.Geometry.PointClass();
            center.X = xo;
            center.Y = yo;

            for (int k = 0; k < 18; k++)
            {
                double relLength = binWeights[k] / maxValue;
                IPointCollection rose = new PolygonClass();
                rose.AddPoint(center);
                // From the class azimuth k * 10 - 5 to k * 10 + 5, then the same on the opposite side,
                // one vertex per degree; azimuths turn clockwise from north, so the angle is 90 - azimuth.
                for (int side = 0; side < 2; side++)
                {
                    for (int az = k * 10 - 5 + side * 180; az <= k * 10 + 5 + side * 180; az++)
                    {
                        rose.AddPoint(ConstructAngleDistance(center, 90 - az, r * relLength));
                    }
                    rose.AddPoint(center);
                }

                IFeature fFtr = fc.CreateFeature();
                fFtr.Shape = rose as IGeometry;
                fFtr.set_Value(fc.Fields.FindField("class_no"), k);
                fFtr.set_Value(fc.Fields.FindField("count"), binCounts[k]);
                fFtr.set_Value(fc.Fields.FindField("weigh_sum"), binWeights[k]);
                fFtr.set_Value(fc.Fields.FindField("rel_length"), relLength);
                fFtr.set_Value(fc.Fields.FindField("perc"), binWeights[k] / sum * 100);
                fFtr.Store();
            }
        }
    }
}
