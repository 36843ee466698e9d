/*
 * Turns orientation attributes of ArcMap feature layers into plotted diagram points, grid-averaged
 * orientation maps, a smoothed density raster, azimuth rose histograms and eigenvalue fabric
 * statistics. Each public tool follows the same path: it finds the layer by name in the focused
 * map, resolves field indices, gets features from the selection, the AOI or the whole layer, turns
 * the rows into vectors or azimuth lists through OAFunctions, and writes the result as a
 * shapefile, graphics elements or a raster. Results pass between methods through static state. The
 * List* methods fill coordsList, pointIDList, sTypeList and attList, which the Plot* and export
 * calls then read. FrequencyArray resets and fills binWeights and binCounts, which FindArrayMax
 * and CreateRoseShape read afterwards. So a fill call has to run before its matching output call,
 * and a later run of any tool overwrites what an earlier one left.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesRaster;


namespace MelsaTor
{
    public partial class OAToolsClass
    {
        /// <summary>
        /// Passed, together with xo and yo, as the last three arguments of GreatCircleCenterPoint
        /// in ListGreatCirclePoints. DensityPixels declares its own local r, so changing this
        /// constant does not change the density grid.
        /// </summary>
        public const double r = 200;
        /// <summary>
        /// xo and yo go into GreatCircleCenterPoint as the centre coordinates, next to r.
        /// </summary>
        public const double xo = 200;
        public const double yo = 200;

        /// <summary>
        /// Title given to the map that CreateNewProjection creates.
        /// </summary>
        public const string NewDFName = "Equal-area projection, lower hemisphere";

        /// <summary>
        /// Each row holds seven objects: { X, Y, id, type, dip direction or trend, dip or plunge,
        /// OID }. This is the same order as the exportFields array that PlotTool passes to
        /// ExportOutput together with this list, so the two must change together.
        /// </summary>
        public static List<object[]> attList = new List<object[]>();

        /// <summary>
        /// Row layout depends on which method filled the list. ListNormalsInProj and
        /// ListLineationsInProj write 5 doubles { X, Y, angle1, angle2, OID }.
        /// ListGreatCirclePoints writes 11 doubles { poleX, poleY, startX, startY, endX, endY,
        /// centreX, centreY, DD, D, OID }. Readers index rows by position, so they must match the
        /// method that filled the list.
        /// </summary>
        public static List<double[]> coordsList = new List<double[]>();
        /// <summary>
        /// pointIDList and sTypeList are filled in step with coordsList, so index i refers to the
        /// same feature in all three. PlotPointsSHPatts and PlotGreatCircles read them by that
        /// shared index.
        /// </summary>
        public static List<string> pointIDList = new List<string>();
        public static List<string> sTypeList = new List<string>();

        /// <summary>
        /// Rows are { rounded x, rounded y, first angle, second angle }, filled per grid node by
        /// SpatialAveragingTool and MapOfFoldAxesTool. Both tools clear the list before their grid
        /// loop.
        /// </summary>
        public static List<object[]> averagingList = new List<object[]>();

        /// <summary>
        /// Handed unchanged to CSBasicClass.AddDataFrame when CreateNewProjection builds the data
        /// frame.
        /// </summary>
        public static List<int> DFSize = new List<int>() { 0, 0, 5, 5 };

        //arrays for azimuth bins
        private static double[] binWeights = new double[18];
        /// <summary>
        /// binWeights holds the summed weight per 10-degree bin and binCounts holds the raw count.
        /// Both have 18 bins covering 0..180 degrees, because azimuths are treated as axial.
        /// </summary>
        private static int[] binCounts = new int[18];



        /// <summary>
        /// Creates a map named NewDFName and adds it as a data frame sized by DFSize. It focuses
        /// that map and gives it a white fill with a black outline 0.5 wide. It then lets the user
        /// pick a shapefile, which is added as the "diagram outline" layer. The outer catch
        /// re-throws with the method name appended to the message.
        /// </summary>
        public static void CreateNewProjection(IMxDocument mxdoc)
        {
            try
            {
                IMap pNewMap = CSBasicClass.CreateNewMap(mxdoc, NewDFName);
                CSBasicClass.AddDataFrame(mxdoc, pNewMap, DFSize);
                CSBasicClass.FocusMap(mxdoc, pNewMap, mxdoc.ActiveView);
                CSBasicClass.DFBackgroundColor(mxdoc, pNewMap, CSBasicClass.SimpleFillSymbol(CSBasicClass.Color(255, 255, 255),
                    CSBasicClass.SimpleLineSymbol(CSBasicClass.Color(0, 0, 0), 0.5)));

                // Anything that fails while choosing or loading the outline file is swallowed
                // here, so the new data frame is still refreshed even when the user picks nothing.
                try
                {
                    string FilePath = CSBasicClass.GetFileName(CSBasicClass.OpenFileDialog());
                    string ShapefileTitle = System.IO.Path.GetFileNameWithoutExtension(FilePath);
                    string Workspace = System.IO.Path.GetDirectoryName(FilePath);

                    // An empty path means no file was chosen, and nothing is loaded.
                    if (FilePath != "")
                    {
                        IFeatureClass newFClass = CSBasicClass.FeatureClass(Workspace, ShapefileTitle);
                        // If the feature class cannot be opened, the data frame stays without an
                        // outline layer.
                        if (newFClass != null)
                        {
                            CSBasicClass.AddSHPToArcMap(newFClass, "diagram outline", mxdoc);
                        }
                    }
                }
                catch { }
                CSBasicClass.Refresh(mxdoc);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in CSToolsClass.CreateNewProjection.");
            }
        }


        // SPATIAL AVERAGING TOOL  *****************************************************************
        public static void SpatialAveragingTool(int hWnd,
            IMxDocument mxdoc,
            string DBlayerName,
            string DDfieldName,
            string DfieldName,
            double n,
            double pv,
            string path,
            string outputName)
        {
            // Lays a grid with step n over the padded envelope of the selected features. At each
            // node it sums inverse-distance weighted orientation matrices built from the normals
            // of features closer than pv. The eigenvector of the largest eigenvalue becomes a mean
            // pole, which is turned into a plane and stored in averagingList. The list is then
            // exported as a point shapefile and drawn with rotated font symbols. Without a focused
            // map the method returns silently.
            IMap FocusedMap = CSBasicClass.GetMap(mxdoc);
            if (FocusedMap == null) return;

            IFeatureLayer featureLayer = (CSBasicClass.GetLayerByName2(DBlayerName, FocusedMap)) as IFeatureLayer;
            if (featureLayer == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + DBlayerName);
                return;
            }


            // The same selection set serves two purposes: it gives the envelope and it is searched
            // again at every grid node.
            ISelectionSet selSet = CSBasicClass.ReadSelectionOrAll(featureLayer);

            // Optimal region enveloping selected features
            IEnvelope aoiEnvelope = CSBasicClass.GetEnvelopeFromSelSet(selSet);

            // Pads the envelope by one step on each side so that features on its edge still lie
            // inside the grid. Example: XMin 0, XMax 1000, n 100 gives x from -100 up to 1000 in
            // steps of 100. Since 1100 is excluded by the strict loop test, that is 12 columns.
            double xMin = aoiEnvelope.XMin - n;
            double yMin = aoiEnvelope.YMin - n;
            double xMax = aoiEnvelope.XMax + n;
            double yMax = aoiEnvelope.YMax + n;

            double lengthX = xMax - xMin;
            double lengthY = yMax - yMin;

            // The limit of 1e12 square units is 1000 km by 1000 km when the coordinates are
            // metres, as the message assumes. Example: a padded box of 1,200,000 by 900,000 has an
            // area of 1.08e12 and is rejected before any node is computed.
            if (lengthX * lengthY > 1e12)
            {
                MessageBox.Show("Too large area, ore then 1000 x 1000 km, isn't it a mistake in coords?");
                return;
            }

            int DDfieldIdx = featureLayer.FeatureClass.Fields.FindField(DDfieldName);
            int DfieldIdx = featureLayer.FeatureClass.Fields.FindField(DfieldName);

            // FindField returns -1 for a name it does not find. Either field missing stops the
            // tool before any computation.
            if (DDfieldIdx == -1 || DfieldIdx == -1)
            {
                MessageBox.Show("Selected fields wern't found in the attribute table.");
                return;
            }

            // *** MAIN PART ***

            ICursor cur;
            IFeatureCursor fCur;
            IFeature feat=null;

            double distance = 0;
            double weight = 0;
            double weightSum = 0;

            VectorComponents normal = new VectorComponents(); 
            VectorComponents eigenValues = new VectorComponents();
            VectorComponents vect = new VectorComponents();

            OAFunctions oaF = new OAFunctions();
            Matrix matrix = new Matrix(); // "directed" matrix, eigenVectors
            Matrix matrixMean = new Matrix(); //"mean" matrix, eigenValues

            LineStr line = new LineStr();
            PlaneStr pl = new PlaneStr();

            // Cleared so that rows from an earlier run of either grid tool are not exported again.
            averagingList.Clear();

            // x and y advance by repeated addition of n, and the strict less-than excludes a node
            // falling exactly on xMax or yMax. The number of nodes grows with the square of
            // envelope size over n.
            for (double x = xMin; x < xMax; x += n)
            {
                for (double y = yMin; y < yMax; y += n)
                {
                    // A fresh cursor is opened at every node because a feature cursor reads
                    // forward only once. Every node therefore scans all selected features, and the
                    // run time grows with nodes times features.
                    selSet.Search(null, true, out cur);
                    fCur = cur as IFeatureCursor;

                    // The accumulated matrix and the weight sum must start empty at each node, or
                    // one node's orientations would leak into the next.
                    oaF.NullMatrix(matrixMean);
                    weightSum = 0;

                    while ((feat = fCur.NextFeature()) != null)
                    {
                        // Rows with a null dip direction or dip are skipped rather than read as
                        // zero.
                        if ((feat.get_Value(DDfieldIdx) != System.DBNull.Value) && (feat.get_Value(DfieldIdx) != System.DBNull.Value))
                        {
                            // Measures to the extent's XMax/YMax corner, which for a point feature
                            // is the point itself. The added 0.001 keeps a feature sitting on a
                            // node from dividing by zero: it gets weight 1000. Example: node (0,0)
                            // and feature (3,4) give distance 5.001 and weight about 0.19996.
                            distance = OAFunctions.Pythagoras(x - feat.Extent.XMax, y - feat.Extent.YMax) + 0.001;
                            // Features at pv or farther contribute nothing, so pv acts as the
                            // search radius around each node.
                            if (distance < pv)
                            {
                                weight = 1 / distance;
                                weightSum += weight;
                                
                                normal = oaF.Normal(Convert.ToDouble(feat.get_Value(DDfieldIdx)), Convert.ToDouble(feat.get_Value(DfieldIdx)));
                                matrix = oaF.WeightedMatrix(normal, weight);
                                
                                // Only the three diagonal entries and the three entries m12, m13
                                // and m23 are summed here. The remaining entries of matrixMean are
                                // not touched by this loop.
                                matrixMean.m11 += matrix.m11;
                                matrixMean.m22 += matrix.m22;
                                matrixMean.m33 += matrix.m33;
                                matrixMean.m12 += matrix.m12;
                                matrixMean.m13 += matrix.m13;
                                matrixMean.m23 += matrix.m23;
                            }
                        }
                    }
                    // When no feature passed the pv test, the sums stay as NullMatrix left them. A
                    // zero trace then skips the node, which produces no output row.
                    if ((matrixMean.m11 + matrixMean.m22 + matrixMean.m33) == 0) continue;

                    // The eigenvector of the largest eigenvalue is the axis the weighted normals
                    // cluster around. EulerAngles6 turns the normalised vector into trend and
                    // plunge, and PoleToPlane turns that pole into dip direction and dip.
                    eigenValues = oaF.EigenValues(matrixMean);
                    double max = oaF.Max(eigenValues);

                    vect = oaF.EigenVector(matrixMean, max);
                    line = oaF.EulerAngles6(oaF.UnitVector(vect));
                    pl = oaF.PoleToPlane(line.trend, line.plunge);

                    // Node coordinates are rounded to whole units; the plane angles are stored
                    // unrounded.
                    averagingList.Add(new object[4] { Math.Round(x), Math.Round(y), pl.dipdir, pl.dip });
                }
            }

            if (averagingList != null)
            {
                // The computed angles are written under the input field names, so the output table
                // reads like the input one.
                string[] fields = new string[4] { "x", "y", DDfieldName, DfieldName };
                IFeatureLayer flayer = CSBasicClass.ExportOutput(mxdoc, fields, averagingList, path, outputName, "export");

                if (flayer != null)
                {
                    IGeoFeatureLayer gfl = flayer as IGeoFeatureLayer;
                    // Uses glyph 83 of the "ESRI Geology USGS 95-525" font at size 22, rotated by
                    // the dip-direction field.
                    SetRotatedSymbol(gfl, "ESRI Geology USGS 95-525", DDfieldName, 83, 22);
                }
                else
                {
                    MessageBox.Show("Output FeatureClass was not created. Export failed.");
                    return;
                }
            }
            else
            {
                MessageBox.Show("Failed.");
                return;
            }

            MessageBox.Show("Finished.");
        }

        /// <summary>
        /// Averages or maps fold axes for features intersecting aoiGeometry, or for all features
        /// when there is no AOI. The calculation is delegated to OAFunctions.SpatialAveraging or
        /// MapOfFoldAxes over rows built by ListOfXYOrientations. The result is exported,
        /// symbolised and refreshed. Each failure path returns false, and true is returned only
        /// after export.
        /// </summary>
        public static bool SpatialAveragingTool2(IMxDocument mxdoc, 
            string DBlayerName, string DDfieldName, string DfieldName, 
            double n, double pv, 
            string path, string outputName, string AveragesOrAxes, 
            IGeometry aoiGeometry)
        {
            IMap FocusedMap = CSBasicClass.GetMap(mxdoc);
            if (FocusedMap == null) return false;

            IFeatureLayer featureLayer = (CSBasicClass.GetLayerByName2(DBlayerName, FocusedMap)) as IFeatureLayer;
            if (featureLayer == null)
            {
                MessageBox.Show("Input layer was not found in Table of Content.");
                return false;
            }

            int DDfieldIdx = featureLayer.FeatureClass.Fields.FindField(DDfieldName);
            int DfieldIdx = featureLayer.FeatureClass.Fields.FindField(DfieldName);
            if (DDfieldIdx == -1 || DfieldIdx == -1)
            {
                MessageBox.Show("Fields: " + DDfieldName + " or " + DfieldName + " wasn't found in the input table.");
                return false;
            }

            // Features are selected with the intersects relation. A null cursor ends the tool with
            // false.
            IFeatureCursor fCur = CSBasicClass.SelectFeaturesInAOIOrAll(featureLayer,aoiGeometry,
               esriSpatialRelEnum.esriSpatialRelIntersects, "", true);
            if (fCur == null) 
                return false;

            // create list of structures for further calculations
            List<object[]> structsList = CSBasicClass.ListOfXYOrientations(fCur, DDfieldIdx, DfieldIdx);
            if (structsList != null)
            {
                // If AveragesOrAxes is neither "averages" nor "axes", this empty list stays in
                // place and is still passed on to ExportOutput.
                List<object[]> resultList = new List<object[]>();

                // if user checked "Averages" - run SpatialAveraging               
                if (AveragesOrAxes == "averages")
                {
                    resultList = OAFunctions.SpatialAveraging(structsList, n, pv);
                }

                // if user checked "Axes" - run MapOfFoldAxes
                else if (AveragesOrAxes == "axes")
                {
                    resultList = OAFunctions.MapOfFoldAxes(structsList, n, pv);
                }

                if (resultList != null)
                {
                    string[] fields = new string[4] { "x", "y", DDfieldName, DfieldName };
                    IFeatureLayer flayer = CSBasicClass.ExportOutput(mxdoc, fields, resultList, path, outputName, "export");

                    if (flayer != null)
                    {
                        IGeoFeatureLayer gfl = flayer as IGeoFeatureLayer;

                        // Averages use glyph 104 and axes glyph 83 of the same font, so the two
                        // outputs are drawn with different symbols.
                        if (AveragesOrAxes == "averages")
                        {
                            SetRotatedSymbol(gfl, "ESRI Geology USGS 95-525", DDfieldName, 104, 22);
                        }
                        else if (AveragesOrAxes == "axes")
                        {
                            SetRotatedSymbol(gfl, "ESRI Geology USGS 95-525", DDfieldName, 83, 22);
                        }

                        // The view refresh and the table-of-contents update both run so that the
                        // new layer and its symbol appear.
                        CSBasicClass.Refresh(mxdoc);
                        mxdoc.UpdateContents();
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }


        // MAP OF FOLD AXES TOOL  *****************************************************************
        public static void MapOfFoldAxesTool(int hWnd,
            IMxDocument mxdoc,
            string DBlayerName,
            string DDfieldName,
            string DfieldName,
            double n,
            double pv,
            string path,
            string outputName)
        {
            // Walks the same grid as SpatialAveragingTool, with the same padding, area limit, pv
            // radius and inverse-distance weights. Here, though, the eigenvector of the smallest
            // eigenvalue is kept and stored directly as trend and plunge, with no PoleToPlane
            // step. The two methods duplicate the grid code, so a change to one usually has to be
            // made in the other.
            IMap FocusedMap = CSBasicClass.GetMap(mxdoc);
            if (FocusedMap == null) return;

            IFeatureLayer featureLayer = (CSBasicClass.GetLayerByName2(DBlayerName, FocusedMap)) as IFeatureLayer;
            if (featureLayer == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + DBlayerName);
                return;
            }


            ISelectionSet selSet = CSBasicClass.ReadSelectionOrAll(featureLayer);

            // Optimal region enveloping selected features
            IEnvelope aoiEnvelope = CSBasicClass.GetEnvelopeFromSelSet(selSet);

            double xMin = aoiEnvelope.XMin - n;
            double yMin = aoiEnvelope.YMin - n;
            double xMax = aoiEnvelope.XMax + n;
            double yMax = aoiEnvelope.YMax + n;

            double lengthX = xMax - xMin;
            double lengthY = yMax - yMin;

            if (lengthX * lengthY > 1e12)
            {
                MessageBox.Show("Too large area, ore then 1000 x 1000 km, isn't it a mistake in coords?");
                return;
            }

            int DDfieldIdx = featureLayer.FeatureClass.Fields.FindField(DDfieldName);
            int DfieldIdx = featureLayer.FeatureClass.Fields.FindField(DfieldName);

            if (DDfieldIdx == -1 || DfieldIdx == -1)
            {
                MessageBox.Show("Selected fields wern't found in the attribute table.");
                return;
            }

            // *** MAIN PART ***

            ICursor cur;
            IFeatureCursor fCur;
            IFeature feat = null;

            double distance = 0;
            double weight = 0;
            double weightSum = 0;

            VectorComponents normal = new VectorComponents();
            VectorComponents eigenValues = new VectorComponents();
            VectorComponents vect = new VectorComponents();

            OAFunctions oaF = new OAFunctions();
            Matrix matrix = new Matrix(); // "directed" matrix, eigenVectors
            Matrix matrixMean = new Matrix(); //"mean" matrix, eigenValues

            LineStr line = new LineStr();

            averagingList.Clear();

            for (double x = xMin; x < xMax; x += n)
            {
                for (double y = yMin; y < yMax; y += n)
                {
                    selSet.Search(null, true, out cur);
                    fCur = cur as IFeatureCursor;

                    oaF.NullMatrix(matrixMean);
                    weightSum = 0;

                    while ((feat = fCur.NextFeature()) != null)
                    {
                        if ((feat.get_Value(DDfieldIdx) != System.DBNull.Value) && (feat.get_Value(DfieldIdx) != System.DBNull.Value))
                        {
                            distance = OAFunctions.Pythagoras(x - feat.Extent.XMax, y - feat.Extent.YMax) + 0.001;
                            if (distance < pv)
                            {
                                weight = 1 / distance;
                                weightSum += weight;

                                normal = oaF.Normal(Convert.ToDouble(feat.get_Value(DDfieldIdx)), Convert.ToDouble(feat.get_Value(DfieldIdx)));
                                matrix = oaF.WeightedMatrix(normal, weight);

                                matrixMean.m11 += matrix.m11;
                                matrixMean.m22 += matrix.m22;
                                matrixMean.m33 += matrix.m33;
                                matrixMean.m12 += matrix.m12;
                                matrixMean.m13 += matrix.m13;
                                matrixMean.m23 += matrix.m23;
                            }
                        }
                    }
                    if ((matrixMean.m11 + matrixMean.m22 + matrixMean.m33) == 0) continue;

                    eigenValues = oaF.EigenValues(matrixMean);
                    // Normals of a cylindrically folded surface spread along a great circle whose
                    // pole is the fold axis. The direction of least concentration, the smallest
                    // eigenvalue's eigenvector, therefore estimates that axis.
                    double min = oaF.Min(eigenValues);

                    vect = oaF.EigenVector(matrixMean, min);
                    line = oaF.EulerAngles6(oaF.UnitVector(vect));

                    // Trend and plunge go into the columns named after the dip-direction and dip
                    // fields when exported.
                    averagingList.Add(new object[4] { Math.Round(x), Math.Round(y), line.trend, line.plunge });
                }
            }

            if (averagingList != null)
            {
                string[] fields = new string[4] { "x", "y", DDfieldName, DfieldName };
                IFeatureLayer flayer = CSBasicClass.ExportOutput(mxdoc, fields, averagingList, path, outputName, "export");

                if (flayer != null)
                {
                    IGeoFeatureLayer gfl = flayer as IGeoFeatureLayer;
                    // Glyph 83 at size 22 again, rotated by the column that holds the trend.
                    SetRotatedSymbol(gfl, "ESRI Geology USGS 95-525", DDfieldName, 83, 22);
                }
                else
                {
                    MessageBox.Show("Output FeatureClass was not created. Export failed.");
                    return;
                }
            }
            else
            {
                MessageBox.Show("Failed.");
                return;
            }

            MessageBox.Show("Finished.");
        }


        /// <summary>
        /// Builds a black character marker from glyph chIndex of the given font at the given size.
        /// It puts the marker into the layer's existing simple renderer, writes the renderer back,
        /// and rotates it by rotField. A null layer, colour or marker only shows a message and
        /// leaves the layer as it was.
        /// </summary>
        public static void SetRotatedSymbol(IGeoFeatureLayer gfl, string font, string rotField, int chIndex, double size)
        {
            if (gfl == null)
            {
                MessageBox.Show("geofeature layer is null");
            }
            else
            {
                IRgbColor ptColor = CSBasicClass.Color(0, 0, 0);
                if (ptColor == null)
                {
                    MessageBox.Show("setting color problem ");
                }
                else
                {
                    ICharacterMarkerSymbol cms = CSBasicClass.CharMarkerSymbol(ptColor, size, chIndex, 0, font);
                    if (cms == null)
                    {
                        MessageBox.Show("character marker symbol problem");
                    }
                    else
                    {
                        // The layer's current renderer object is reused and reassigned, so the new
                        // symbol takes effect on the layer.
                        ISimpleRenderer simpleRend = gfl.Renderer as ISimpleRenderer;
                        simpleRend.Symbol = (ISymbol)cms;
                        gfl.Renderer = simpleRend as IFeatureRenderer;
                        // Rotation is applied after the renderer is set, because it works on the
                        // renderer the layer now holds.
                        CSBasicClass.RotatePointSymbol(gfl, rotField);
                    }
                }
            }
        }


        /// <summary>
        /// Calcualtes raster density grid of structures.
        /// </summary>
        public static bool DensityDistribution(IMxDocument mxdoc,
            string DBlayerName, string DDfieldName, string DfieldName,
            double smoothing,
            string path, string outputName, string color,
            IGeometry aoiGeometry)
        {

            // Makes a 200 by 200 density raster of pole orientations. It collects normals from the
            // chosen features, creates the dataset, fills the pixels through CreatePixelBlock,
            // adds a raster layer and gives it a stretch renderer coloured by the color argument.
            // The catch re-throws with the method name appended.
            try
            {
                // search for the layer in TOC
                IMap FocusedMap = CSBasicClass.GetMap(mxdoc);
                if (FocusedMap == null) return false;

                IFeatureLayer featureLayer = (CSBasicClass.GetLayerByName2(DBlayerName, FocusedMap)) as IFeatureLayer;
                if (featureLayer == null)
                {
                    MessageBox.Show("Layer with specified name wasn't found: " + DBlayerName);
                    return false;
                }
                int DDfieldIdx = featureLayer.FeatureClass.Fields.FindField(DDfieldName);
                int DfieldIdx = featureLayer.FeatureClass.Fields.FindField(DfieldName);

                if (DDfieldIdx == -1 || DfieldIdx == -1)
                {
                    MessageBox.Show("Selected fields wern't found in the attribute table.");
                    return false;
                }

                IFeatureCursor fCur = CSBasicClass.SelectFeaturesInAOIOrAll(featureLayer, aoiGeometry,
                    esriSpatialRelEnum.esriSpatialRelIntersects, "", true);
                if (fCur == null) return false;

                // create list of initial vectors of structures
                List<double[]> listN = ListOfVectors(mxdoc, fCur, DDfieldIdx, DfieldIdx, "normal");
                // With no usable rows the raster is not created at all.
                if (listN.Count == 0)
                {
                    MessageBox.Show("No features indentified.");
                    return false;
                }

                // create raster dataset to be filled with density values
                #region

                IWorkspaceFactory workspaceFactory = CSBasicClass.RasterWorkspaceFactory();
                IRasterWorkspace2 rWorkspace = CSBasicClass.RasterWorkspace(workspaceFactory, path);
                if (rWorkspace == null)
                {
                    MessageBox.Show("Raster workspace problem.");
                    return false;
                }

                // nColRows fixes both the raster size and the pixel block size. gridSize is 400 /
                // 200 = 2, so the raster spans 400 units per side. Changing nColRows keeps that
                // 400-unit span and only changes the cell size.
                int nColRows = 200;

                double gridSize = 400/(double)nColRows;

                IRasterDataset rasterDataset = CreateRasterDataset(rWorkspace, nColRows, gridSize, outputName);
 
                if (rasterDataset == null)
                {
                    return false;
                }
  
#endregion 

                // run optimized method for creting pixel values
                CreatePixelBlock(rasterDataset, nColRows, smoothing, listN);

                // create raster layer
                #region

                IRasterLayer newRasterLayer = new RasterLayerClass();
                // The layer is built after the pixels are written, so it reads the finished
                // values.
                newRasterLayer.CreateFromDataset(rasterDataset);
                FocusedMap.AddLayer(newRasterLayer);

                #endregion

                //create renderer
                if (color=="black")
                {
                    // Each colour name sets the end colour of the white-to-colour ramp.
                    newRasterLayer.Renderer = StrechRasterRenderer(newRasterLayer.Raster, CSBasicClass.Color(0, 0, 0));
                }
                else if (color=="blue")
                {
                    newRasterLayer.Renderer = StrechRasterRenderer(newRasterLayer.Raster, CSBasicClass.Color(30, 144, 255));
                }
                else if (color=="red")
                {
                    newRasterLayer.Renderer = StrechRasterRenderer(newRasterLayer.Raster, CSBasicClass.Color(230, 0, 0));
                }
                else if (color=="green")
                {
                    newRasterLayer.Renderer = StrechRasterRenderer(newRasterLayer.Raster, CSBasicClass.Color(38, 115, 0));
                }
                else
                {
                    // Any other name, including an empty one, gets the same red as "red".
                    newRasterLayer.Renderer = StrechRasterRenderer(newRasterLayer.Raster, CSBasicClass.Color(230, 0, 0));
                }

                CSBasicClass.Refresh(mxdoc);
                mxdoc.UpdateContents();

                return true;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in OAToolsClass.DensityDistribution.");
            }
        }


        /// <summary>
        /// Creates raster renderer.
        /// </summary>
        /// <param name="raster"></param>
        /// <param name="tColor"></param>
        /// <returns></returns>
        public static IRasterRenderer StrechRasterRenderer(IRaster raster, IColor tColor)
        {
            // Returns a stretch colour-ramp renderer for band 0 of the raster. It uses bilinear
            // resampling, a minimum-maximum stretch, and a 255-step ramp from white to tColor.
            // Update runs once after the raster is bound and again after the ramp is attached, so
            // the renderer uses the final ramp.
            IRasterRenderer pRasterRenderer = null;
            try
            {
                IRasterStretchColorRampRenderer pRasterStretchColorRampRenderer = new RasterStretchColorRampRendererClass();
                pRasterRenderer = pRasterStretchColorRampRenderer as IRasterRenderer;
                pRasterRenderer.ResamplingType = rstResamplingTypes.RSP_BilinearInterpolation;
                pRasterRenderer.Raster = raster;
                pRasterRenderer.Update();

                IRasterStretch pRasterStretch = pRasterStretchColorRampRenderer as IRasterStretch;
                // With a minimum-maximum stretch, the lowest cell value is drawn white and the
                // highest is drawn in tColor.
                pRasterStretch.StretchType = esriRasterStretchTypesEnum.esriRasterStretch_MinimumMaximum;
                pRasterRenderer = pRasterStretch as IRasterRenderer;

                IColor pFromColor = CSBasicClass.Color(255, 255, 255);

                IAlgorithmicColorRamp pColorRamp = new AlgorithmicColorRampClass();
                pColorRamp.Size = 255;
                pColorRamp.FromColor = pFromColor;
                pColorRamp.ToColor = tColor;
                bool pbOK = true;
                // The ramp's colours are generated here, before the ramp is given to the renderer.
                pColorRamp.CreateRamp(out pbOK);

                pRasterStretchColorRampRenderer.BandIndex = 0;
                pRasterStretchColorRampRenderer.ColorRamp = pColorRamp;

                pRasterRenderer.Update();

                pRasterRenderer = pRasterStretchColorRampRenderer as IRasterRenderer;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in OAToolsClass.StrechRasterRenderer.");
            }
            return pRasterRenderer;
        }




        /// <summary>
        /// Creates a block of pixels of a predefined size that will be used to write onto the disk.
        /// This method is using the optimized access to the C#.NET array with fixed blocksize.
        /// </summary>
        /// <param name="rDs">
        /// Raster dataset to fill pixels in. New raster should already be created with CreateNewRaster().
        /// </param>
        /// <param name="nColRows">Number of pixels in a row and column.</param>
        /// <param name="sm">Smoothing factor.</param>
        /// <param name="listN">List of vectors. Dimension is 3: vect[0], vect[1], vect[2]. </param>
        public static void CreatePixelBlock(IRasterDataset rDs, int nColRows, double sm, List<double[]> listN)
        {
            // Creates one pixel block covering the whole raster and fills its band 0 with
            // DensityPixels. It writes the block at the top-left pixel and then releases the
            // raster-edit COM object.
            try
            {
                // Create a new raster dataset
                IRaster pRaster = rDs.CreateDefaultRaster();

                // Create a PixelBlock to hold pixels to be written to the dataset
                IPnt tlc = new ESRI.ArcGIS.Geodatabase.PntClass();
                // For CreatePixelBlock this IPnt gives the block's width and height, not a
                // position. Here it is nColRows by nColRows, so a single block covers every pixel.
                tlc.SetCoords(nColRows, nColRows);
                IPixelBlock3 pPixelBlock = (IPixelBlock3)pRaster.CreatePixelBlock(tlc);

                // Get the pixels
                System.Array pixels = DensityPixels(pPixelBlock, nColRows, sm, listN);
                // An empty array means nothing is written, and the dataset stays as
                // CreateRasterDataset left it.
                if (pixels.Length == 0)
                {
                    MessageBox.Show("Pixel values could not be computed.");
                    return;
                }

                // Put the pixels into the block
                pPixelBlock.set_PixelData(0, pixels);

                // Open a raster cursor onto rDs and position the cursor over pnt (0,0)
                IPnt upperLeft = new ESRI.ArcGIS.Geodatabase.PntClass();
                // Writing at (0,0) places the block's first pixel at the raster's top-left corner.
                upperLeft.SetCoords(0, 0);

                // Write the pixel block
                IRasterEdit rasterEdit = (IRasterEdit)pRaster;
                rasterEdit.Write(upperLeft, (IPixelBlock)pPixelBlock);

                // Closes and persists the changes to disk
                if (Marshal.IsComObject(rasterEdit)) Marshal.ReleaseComObject(rasterEdit);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in OAToolsClass.CreatePixelBlock.");
            }
        }


        /// <summary>
        /// Returns the 2D array of density of structures 
        /// within the raster grid.
        /// </summary>
        /// <param name="pb">Pixel block</param>
        /// <param name="nColRows">dimension of pixel block</param>
        /// <param name="sm">smoothing factor</param>
        public static System.Array DensityPixels(IPixelBlock3 pb, int nColRows, double sm, List<double[]> listN)
        {
            // Fills the block's band 0 array. Each pixel inside a circle of radius nColRows/2 is
            // mapped back to a direction on the hemisphere. For each input vector it adds exp(sm
            // times the squared cosine of the angle between them). Pixels outside the circle keep
            // 0. The work is pixels times vectors: 40,000 pixels for 200 by 200, each visiting
            // every normal.
            System.Array pixels = pb.get_PixelData(0) as System.Array;
            try
            {
                double x = 0;
                double y = 0;
                double rho = 0;
                double phi = 0;

                double cosSquared = 0;
                double exponent = 0;
                double value = 0;
                double clusterDensity = 0;
                // This local r, the pixel radius, hides the class constant r inside this method.
                double r = nColRows / 2.0;

                // Every cell is zeroed first, so corner cells outside the circle end up 0 rather
                // than left uninitialised.
                for (int i = 0; i < nColRows; i++)
                {
                    for (int j = 0; j < nColRows; j++)
                    {
                        pixels.SetValue(0, i, j);
                    }
                }

                OAFunctions oaF = new OAFunctions();
                VectorComponents pixelVector = new VectorComponents();
                VectorComponents normal = new VectorComponents();


                for (int i = 0; i < nColRows; i++)
                {
                    // Scales pixel offsets so that nColRows/2 pixels equal √2. Example: nColRows
                    // 200 and i 150 give (150.1 − 100) · 1.41421 / 100 ≈ 0.7085.
                    x = (i + 0.1 - nColRows / 2.0) * Math.Sqrt(2) / r;
                    for (int j = 0; j < nColRows; j++)
                    {
                        y = (j + 0.01 - nColRows / 2.0) * Math.Sqrt(2) / r;
                        // Negated so that the second index, which grows downward, gives y growing
                        // upward.
                        y = -y;
                        rho = Math.Sqrt(Math.Pow(y, 2) + Math.Pow(x, 2));
                        // Only pixels with rho under √2 lie inside the diagram circle. Example:
                        // the corner pixel i = j = 0 has rho about 2.0 and stays 0.
                        if (rho < Math.Sqrt(2))
                        {
                            // atan(a / √(1 − a²)) equals asin(a) for a = rho/2, so phi = π/2 −
                            // 2·asin(rho/2). At rho 0 this gives π/2, the centre. At rho √2 it
                            // gives π/2 − 2·π/4 = 0, the rim. This inverts an equal-area radial
                            // scale.
                            phi = Math.PI / 2 - 2 * Math.Atan(rho / 2.0 / Math.Sqrt(-(rho / 2.0) * (rho / 2.0) + 1));
                            phi = oaF.XRadians(phi);
                            if (y == 0)
                            {
                                // On the y = 0 row the azimuth is ±π/2 by the sign of x; x < 0
                                // gives −π/2 here.
                                rho = Math.Sign(x) * Math.PI / 2;
                            }
                            else
                            {
                                // Maps the quadrant of (x, y) to an azimuth clockwise from +y
                                // toward +x in [0, 2π). The leading factor is 0 for x>0,y>0; 2 for
                                // x>0,y<0; 2 for x<0,y<0; 4 for x<0,y>0. Example: x = 1, y = −1
                                // gives (2 − 1 + 1)·π/2 + atan(−1) = π − π/4 = 3π/4. rho is reused
                                // here to hold the azimuth.
                                rho = (2 - Math.Sign(x) - Math.Sign(y * x)) * Math.PI / 2 + Math.Atan(x / y);
                            }
                            rho = oaF.XRadians(rho);
                            // pixelVector is built from the azimuth and the inclination found
                            // above.
                            pixelVector = oaF.Vector(rho, phi);

                            // compare listN and pixelVector
                            for (int k = 0; k < listN.Count; k++)
                            {
                                normal.n = listN[k][0];
                                normal.e = listN[k][1];
                                normal.d = listN[k][2];

                                // Squaring the dot product makes opposite vectors count the same.
                                // Example with sm 10: a parallel normal adds e^10 ≈ 22026, a
                                // perpendicular one adds e^0 = 1, and one at 60°, with cos² 0.25,
                                // adds e^2.5 ≈ 12.18.
                                cosSquared = Math.Pow(pixelVector.n * normal.n + pixelVector.e * normal.e + pixelVector.d * normal.d, 2);
                                exponent = cosSquared * sm;
                                value = Math.Exp(exponent);

                                clusterDensity = clusterDensity + value;
                            }
                            // The sum is stored, and the accumulators are reset so the next pixel
                            // starts from zero.
                            pixels.SetValue(clusterDensity, i, j);

                            clusterDensity = 0;
                            cosSquared = 0;
                            exponent = 0;
                            value = 0;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in OAToolsClass.DensityPixels.");
            }

            return pixels;
        }



        
        // PLOT  *****************************************************************
        public static bool PlotTool(int hWnd,
            IMxDocument mxdoc, string plot,
            string DBlayerName, string workspace, string outputName,
            string dbidfieldname, string typeFieldName,
            string DDfieldName, string DfieldName,
            int shpYes, IGeometry aoiGeometry)
        {

            // Plots poles, lineations or great circles for the chosen features. It resolves the
            // field indices, falling back to the OID field for a missing ID or type field. It then
            // fills the shared lists through the matching List* method. When shpYes is 0 it draws
            // graphics; when it is 1 it writes a shapefile. Returns false when the map, layer,
            // fields, cursor or export fails.
            IMap FocusedMap = CSBasicClass.GetMap(mxdoc);
            if (FocusedMap == null) return false;

            IFeatureLayer featureLayer = (CSBasicClass.GetLayerByName2(DBlayerName, FocusedMap)) as IFeatureLayer;
            if (featureLayer == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + DBlayerName);
                return false;
            }

            IFields fields = CSBasicClass.GetFields(featureLayer);
            int dbidfieldIdx = fields.FindField(dbidfieldname);
            int typefieldIdx = fields.FindField(typeFieldName);

            int DfieldIdx = fields.FindField(DfieldName);
            int DDfieldIdx = fields.FindField(DDfieldName);

            string OIDfieldName;
            if (DDfieldIdx == -1 || DfieldIdx == -1)
            {
                MessageBox.Show("Dip direction or dip fields weren't found in the attribute table. Select field name from the drop-down list.");
                return false;
            }

            // When the ID or type field is missing, both fall back to the OID field. The reads in
            // the List* methods then stay valid, and the stored type becomes the OID as text.
            if (dbidfieldIdx == -1)
            {
                OIDfieldName = featureLayer.FeatureClass.OIDFieldName;
                dbidfieldIdx = featureLayer.FeatureClass.Fields.FindField(OIDfieldName);
            }

            if (typefieldIdx == -1)
            {
                OIDfieldName = featureLayer.FeatureClass.OIDFieldName;
                typefieldIdx = featureLayer.FeatureClass.Fields.FindField(OIDfieldName);
            }

            IFeatureCursor fCur = CSBasicClass.SelectFeaturesInAOIOrAll(featureLayer,aoiGeometry,
                esriSpatialRelEnum.esriSpatialRelIntersects, "", true);
            if (fCur == null) return false;


            /************* MAIN PART *************/
            if (plot == "normals" || plot == "lineations")
            {
                if (plot == "normals")
                {
                    // Fills coordsList and attList with pole positions before anything is drawn or
                    // exported.
                    ListNormalsInProj(mxdoc, fCur, dbidfieldIdx, typefieldIdx, DDfieldIdx, DfieldIdx);

                    // the poles
                    if (shpYes == 0)
                    {
                        // Poles are drawn as blue markers of size 2.
                        PlotPointsGraphics(mxdoc, 0, 0, 255, 2);
                    }
                }
                else if (plot == "lineations")
                {
                    ListLineationsInProj(mxdoc, fCur, dbidfieldIdx, typefieldIdx, DDfieldIdx, DfieldIdx);

                    // the points 
                    if (shpYes == 0)
                    {
                        // Lineations are drawn as red markers of size 2.
                        PlotPointsGraphics(mxdoc, 255, 0, 0, 2);
                    }
                }

                // the shapefile with attributes
                if (shpYes == 1)
                {
                    // The order must match the seven values in each attList row. The "N" column
                    // receives the source OID, which LinkData later uses to match diagram points
                    // back to map features.
                    string[] exportFields = new string[7] { "x", "y", dbidfieldname, typeFieldName, DDfieldName, DfieldName, "N" };
                    IFeatureLayer flayer = CSBasicClass.ExportOutput(mxdoc, exportFields, attList, workspace, outputName, "export");

                    if (flayer==null)
                    {
                        return false;
                    }
                }
            }

            else if (plot == "great circles")
            {
                // For great circles only the shapefile path draws anything. With shpYes 0 the
                // lists are filled and nothing is plotted.
                ListGreatCirclePoints(mxdoc, fCur, dbidfieldIdx, typefieldIdx, DDfieldIdx, DfieldIdx);

                if (shpYes == 1)
                {
                    // Creates an empty polyline shapefile with the attribute fields;
                    // PlotGreatCircles then writes one arc per row of coordsList.
                    IFeatureClass newFClass = PlotOutput(mxdoc, dbidfieldname, typeFieldName, DDfieldName, DfieldName, shpYes, workspace, outputName, "line");
                    if (newFClass != null)
                    {
                        PlotGreatCircles(newFClass, dbidfieldname, typeFieldName, DDfieldName, DfieldName);
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #region Region of subroutines for plot

        /// <summary>
        /// Clears coordsList and adds one row for a single orientation, using Vector, the direction
        /// itself, rather than Normal. The fifth slot gets 9999. pointIDList, sTypeList and attList
        /// are left as they were, so their entries no longer line up with coordsList.
        /// </summary>
        public static void ListPointsInProj(double angle1, double angle2) //angle1 - dip direction, angle2 - dip angle
        {
            coordsList.Clear();
            VectorComponents normal = new VectorComponents();
            OAFunctions oaF = new OAFunctions();

            normal = oaF.Vector(angle1, angle2); //normal to structure

            double X, Y;
            oaF.AngleToXYinProj(normal, out X, out Y);

            coordsList.Add(new double[5] { X, Y, angle1, angle2, 9999 });
        }

        /// <summary>
        /// Rebuilds all four shared lists from the cursor. Every row with both angles non-null
        /// becomes a pole: Normal gives the vector, and AngleToXYinProj gives its diagram position.
        /// The list index then matches across coordsList, attList, pointIDList and sTypeList.
        /// </summary>
        public static void ListNormalsInProj(IMxDocument mxdoc, IFeatureCursor fcur, int idxID, int idxStype, int idxDD, int idxD)
        {
            coordsList.Clear();
            pointIDList.Clear();
            sTypeList.Clear();
            attList.Clear();

            VectorComponents vector = new VectorComponents();
            OAFunctions oaF = new OAFunctions();
            double X, Y;

            IFeature feat = null;
            while ((feat = fcur.NextFeature()) != null)
            {
                if (feat.get_Value(idxDD) != System.DBNull.Value && feat.get_Value(idxD) != System.DBNull.Value)
                {
                    double DD = Convert.ToDouble(feat.get_Value(idxDD));
                    double D = Convert.ToDouble(feat.get_Value(idxD));
                    vector = oaF.Normal(DD, D); //normal to structure

                    oaF.AngleToXYinProj(vector, out X, out Y);

                    string type;
                    object id;
                    // A null ID becomes 0 and a null type becomes "", so every row still gets
                    // entries in both parallel lists.
                    if (feat.get_Value(idxID) == System.DBNull.Value)
                    {
                        id = 0;
                    }
                    else
                    {
                        id = feat.get_Value(idxID);
                    }

                    if (feat.get_Value(idxStype) == System.DBNull.Value)
                    {
                        type = "";
                    }
                    else
                    {
                        type = Convert.ToString(feat.get_Value(idxStype));
                    }

                    // The OID is stored twice: as an object in attList, which feeds the export's
                    // "N" column, and as a double in coordsList.
                    attList.Add(new object[7] { X, Y, id, type, DD, D, feat.OID });
                    coordsList.Add(new double[5] { X, Y, DD, D, Convert.ToDouble(feat.OID) });

                    // for find the feature in class when editing
                    pointIDList.Add(Convert.ToString(id));
                    sTypeList.Add(type);
                }
            }
        }

        /// <summary>
        /// Same flow as ListNormalsInProj, but the trend and plunge are projected as the lineation
        /// direction itself through Vector, not turned into a pole.
        /// </summary>
        public static void ListLineationsInProj(IMxDocument mxdoc, IFeatureCursor fCur, int idxID, int idxLtype, int idxTr, int idxPl)
        {
            coordsList.Clear();
            pointIDList.Clear();
            sTypeList.Clear();
            attList.Clear();

            VectorComponents vector = new VectorComponents();
            OAFunctions oaF = new OAFunctions();

            IFeature feat = null;
            while ((feat = fCur.NextFeature()) != null)
            {
                if (feat.get_Value(idxTr) != System.DBNull.Value && feat.get_Value(idxPl) != System.DBNull.Value)
                {
                    double X, Y;
                    double TR = Convert.ToDouble(feat.get_Value(idxTr)); // Lineation trend
                    double PL = Convert.ToDouble(feat.get_Value(idxPl)); // Lineation plunge
                    vector = oaF.Vector(TR, PL); //lineation vector
                    string type;
                    object id;
                    if (feat.get_Value(idxID) == System.DBNull.Value)
                    {
                        id = 0;
                    }
                    else
                    {
                        id = feat.get_Value(idxID);
                    }

                    if (feat.get_Value(idxLtype) == System.DBNull.Value)
                    {
                        type = "";
                    }
                    else
                    {
                        type = Convert.ToString(feat.get_Value(idxLtype));
                    }
                    oaF.AngleToXYinProj(vector, out X, out Y);
                    attList.Add(new object[7] { X, Y, id, type, TR, PL, feat.OID });
                    coordsList.Add(new double[5] { X, Y, TR, PL, Convert.ToDouble(feat.OID) });

                    // for find the feature in class when editing
                    pointIDList.Add(Convert.ToString(id));
                    sTypeList.Add(type);
                }
            }
        }

        /// <summary>
        /// For each plane with both angles present, fills one coordsList row. The row holds the
        /// pole position, the two horizontal strike ends at DD+270 and DD+90, the arc centre from
        /// GreatCircleCenterPoint, the angles and the OID. attList gets the pole position, so an
        /// export of attList holds poles.
        /// </summary>
        public static void ListGreatCirclePoints(IMxDocument mxdoc, IFeatureCursor fCur, int idxID, int idxStype, int idxDD, int idxD)
        {
            coordsList.Clear();
            pointIDList.Clear();
            sTypeList.Clear();
            attList.Clear();

            VectorComponents normal = new VectorComponents(); // normal
            VectorComponents vect_1 = new VectorComponents(); // arc beginning point
            VectorComponents vect_2 = new VectorComponents(); // arc end point
            OAFunctions oaF = new OAFunctions();

            double poleX, poleY, startX, startY, endX, endY, centreX, centreY, DD, D;
            string type;
            object id;

            IFeature feat = null;
            while ((feat = fCur.NextFeature()) != null)
            {
                if (feat.get_Value(idxDD) != System.DBNull.Value && feat.get_Value(idxD) != System.DBNull.Value)
                {
                    DD = Convert.ToDouble(feat.get_Value(idxDD));
                    D = Convert.ToDouble(feat.get_Value(idxD));
                    normal = oaF.Normal(DD, D); //normal to structure

                    oaF.AngleToXYinProj(normal, out poleX, out poleY);

                    // Both ends are horizontal (plunge 0) and 90° either side of the dip
                    // direction. Example: DD 120 gives 390 and 210. The first is passed to Vector
                    // as is, not wrapped to 30.
                    vect_1 = oaF.Vector(DD + 270, 0); //270 degrees horisontal
                    oaF.AngleToXYinProj(vect_1, out startX, out startY);

                    vect_2 = oaF.Vector(DD + 90, 0); //90 degrees horisontal
                    oaF.AngleToXYinProj(vect_2, out endX, out endY);

                    // Centre of the arc in projection space, with the diagram's centre and radius.
                    oaF.GreatCircleCenterPoint(DD, D, out centreX, out centreY, xo, yo, r);


                    if (feat.get_Value(idxID) == System.DBNull.Value)
                    {
                        id = 0;
                    }
                    else
                    {
                        id = feat.get_Value(idxID);
                    }

                    if (feat.get_Value(idxStype) == System.DBNull.Value)
                    {
                        type = "";
                    }
                    else
                    {
                        type = Convert.ToString(feat.get_Value(idxStype));
                    }

                    // attList keeps the same seven-value layout as the pole and lineation lists,
                    // so the same export field list fits.
                    attList.Add(new object[7] { poleX, poleY, id, type, DD, D, feat.OID });
                    coordsList.Add(new double[11] { poleX, poleY, startX, startY, endX, endY, centreX, centreY, DD, D, Convert.ToDouble(feat.OID) });

                    // for find the feature in class when editing
                    pointIDList.Add(Convert.ToString(id));
                    sTypeList.Add(type);
                }
            }
        }

        #endregion Region of subroutines for plot



        #region Region of subroutines for making output



        /// <summary>
        /// When shpYes is 1, creates a point or polyline shapefile in the focused map's spatial
        /// reference. It adds double fields for the two angles, an integer "N" field, and string ID
        /// and type fields when those names are not blank, then adds the class to the map. For any
        /// other shpYes it only refreshes and returns null.
        /// </summary>
        public static IFeatureClass PlotOutput(IMxDocument mxdoc,
            string dbidfieldname, string STypefieldname, string DDfieldName, string DfieldName,
            int shpYes, string workspace, string outputShpName, string geom)
        {
            // check, if active map exists
            IMap FocusedMap = CSBasicClass.GetMap(mxdoc);
            if (FocusedMap == null) return null;

            //save results into shapefile, if needed
            IFeatureClass newFC = null;
            if (shpYes == 1)
            {
                IWorkspaceFactory workspaceFactory = CSBasicClass.SHPWorkspaceFactory();
                IFeatureWorkspace fWorkspace = CSBasicClass.FeatureWorkspace(workspaceFactory, workspace);

                if (geom == "point")
                {
                    newFC = CSBasicClass.CreatePointShapefile(fWorkspace, outputShpName, mxdoc.FocusMap.SpatialReference);
                    if (newFC == null) return null;
                }
                else if (geom == "line")
                {
                    newFC = CSBasicClass.CreatePolylineShapefile(fWorkspace, outputShpName, mxdoc.FocusMap.SpatialReference);
                    if (newFC == null) return null;
                }

                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeDouble, DDfieldName));
                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeDouble, DfieldName));
                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeInteger, "N"));

                // Blank names add no field. The writers check the same IsNullOrWhiteSpace test
                // before setting these columns.
                if (!string.IsNullOrWhiteSpace(dbidfieldname))
                {
                    CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeString, dbidfieldname));
                }
                if (!string.IsNullOrWhiteSpace(STypefieldname))
                {
                    CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeString, STypefieldname));
                }

                CSBasicClass.AddSHPToArcMap(newFC, outputShpName, mxdoc);
            }
            CSBasicClass.Refresh(mxdoc);
            return newFC;
        }


        /// <summary>
        /// Writes one point per coordsList row using the first five slots. Every row gets the same
        /// structureType string, not the per-row entries in sTypeList.
        /// </summary>
        public static void PlotOrientationInSHP(IMxDocument mxdoc,
            IFeatureClass newFC, string STypefieldname, string DDfieldName, string DfieldName, string structureType)
        {
            IPoint fPt;
            IFeature fFtr;
            for (int i = 0; i < coordsList.Count; i++)
            {
                fPt = new ESRI.ArcGIS.Geometry.PointClass();
                fPt.X = coordsList[i][0];
                fPt.Y = coordsList[i][1];
                fFtr = newFC.CreateFeature();
                fFtr.Shape = fPt;

                if (!string.IsNullOrWhiteSpace(STypefieldname))
                {
                    fFtr.set_Value(newFC.Fields.FindField(STypefieldname), structureType);
                }

                fFtr.set_Value(newFC.Fields.FindField(DDfieldName), coordsList[i][2]);
                fFtr.set_Value(newFC.Fields.FindField(DfieldName), coordsList[i][3]);
                fFtr.set_Value(newFC.Fields.FindField("N"), coordsList[i][4]);
                fFtr.Store();
            }
            CSBasicClass.Refresh(mxdoc);
        }

        /// <summary>
        /// Writes one point per coordsList row with the two angles and the "N" value. The ID and
        /// type columns are not filled.
        /// </summary>
        public static void PlotPointsSHP(IMxDocument mxdoc, IFeatureClass newFC, string DDfieldName, string DfieldName)
        {
            IPoint fPt;
            IFeature fFtr;
            for (int i = 0; i < coordsList.Count; i++)
            {
                fPt = new ESRI.ArcGIS.Geometry.PointClass();
                fPt.X = coordsList[i][0];
                fPt.Y = coordsList[i][1];
                fFtr = newFC.CreateFeature();
                fFtr.Shape = fPt;
                fFtr.set_Value(newFC.Fields.FindField(DDfieldName), coordsList[i][2]);
                fFtr.set_Value(newFC.Fields.FindField(DfieldName), coordsList[i][3]);
                fFtr.set_Value(newFC.Fields.FindField("N"), coordsList[i][4]);
                fFtr.Store();
            }
            CSBasicClass.Refresh(mxdoc);
        }

        /// <summary>
        /// Checks which of the ID and type fields exist in newFC and writes every coordsList row
        /// through one of four branches. Only one branch can match. The ID and type values come
        /// from pointIDList and sTypeList at the same index, so those lists must come from the same
        /// List* call as coordsList.
        /// </summary>
        public static void PlotPointsSHPatts(IMxDocument mxdoc,
            IFeatureClass newFC, string dbidfieldname, string Typefieldname, string DDfieldName, string DfieldName)
        {
            IPoint fPt;
            IFeature fFtr;

            int dbidfieldIdx = newFC.Fields.FindField(dbidfieldname);
            int typefieldIdx = newFC.Fields.FindField(Typefieldname);

            if (dbidfieldIdx == -1 && typefieldIdx == -1)//no 2 new fields
            {
                for (int i = 0; i < coordsList.Count; i++)
                {
                    fPt = new ESRI.ArcGIS.Geometry.PointClass();
                    fPt.X = coordsList[i][0];
                    fPt.Y = coordsList[i][1];
                    fFtr = newFC.CreateFeature();
                    fFtr.Shape = fPt;
                    fFtr.set_Value(newFC.Fields.FindField(DDfieldName), coordsList[i][2]);
                    fFtr.set_Value(newFC.Fields.FindField(DfieldName), coordsList[i][3]);
                    fFtr.set_Value(newFC.Fields.FindField("N"), coordsList[i][4]);
                    fFtr.Store();
                }
            }

            //either one
            if (dbidfieldIdx == -1 && typefieldIdx != -1) //no id field
            {
                for (int i = 0; i < coordsList.Count; i++)
                {
                    fPt = new ESRI.ArcGIS.Geometry.PointClass();
                    fPt.X = coordsList[i][0];
                    fPt.Y = coordsList[i][1];
                    fFtr = newFC.CreateFeature();
                    fFtr.Shape = fPt;
                    fFtr.set_Value(newFC.Fields.FindField(Typefieldname), sTypeList[i]);
                    fFtr.set_Value(newFC.Fields.FindField(DDfieldName), coordsList[i][2]);
                    fFtr.set_Value(newFC.Fields.FindField(DfieldName), coordsList[i][3]);
                    fFtr.set_Value(newFC.Fields.FindField("N"), coordsList[i][4]);
                    fFtr.Store();
                }
            }

            if (dbidfieldIdx != -1 && typefieldIdx == -1) //no type field
            {
                for (int i = 0; i < coordsList.Count; i++)
                {
                    fPt = new ESRI.ArcGIS.Geometry.PointClass();
                    fPt.X = coordsList[i][0];
                    fPt.Y = coordsList[i][1];
                    fFtr = newFC.CreateFeature();
                    fFtr.Shape = fPt;
                    fFtr.set_Value(newFC.Fields.FindField(dbidfieldname), pointIDList[i]);
                    fFtr.set_Value(newFC.Fields.FindField(DDfieldName), coordsList[i][2]);
                    fFtr.set_Value(newFC.Fields.FindField(DfieldName), coordsList[i][3]);
                    fFtr.set_Value(newFC.Fields.FindField("N"), coordsList[i][4]);
                    fFtr.Store();
                }
            }

            if (dbidfieldIdx != -1 && typefieldIdx != -1) //both fields
            {
                for (int i = 0; i < coordsList.Count; i++)
                {
                    fPt = new ESRI.ArcGIS.Geometry.PointClass();
                    fPt.X = coordsList[i][0];
                    fPt.Y = coordsList[i][1];
                    fFtr = newFC.CreateFeature();
                    fFtr.Shape = fPt;
                    fFtr.set_Value(newFC.Fields.FindField(dbidfieldname), pointIDList[i]);
                    fFtr.set_Value(newFC.Fields.FindField(Typefieldname), sTypeList[i]);
                    fFtr.set_Value(newFC.Fields.FindField(DDfieldName), coordsList[i][2]);
                    fFtr.set_Value(newFC.Fields.FindField(DfieldName), coordsList[i][3]);
                    fFtr.set_Value(newFC.Fields.FindField("N"), coordsList[i][4]);
                    fFtr.Store();
                }
            }
            CSBasicClass.Refresh(mxdoc);
        }




        /// <summary>
        /// Creates and plots each point of coordsList in chosen color and size.
        /// </summary>
        /// <param name="mxdoc">Map document.</param>
        /// <param name="r">Red level of color.</param>
        /// <param name="g">Green level of color.</param>
        /// <param name="b">Blue level of color.</param>
        /// <param name="size">Point size.</param>
        public static void PlotPointsGraphics(IMxDocument mxdoc, int r, int g, int b, double size)
        {
            // Adds a marker element for every coordsList row to the focused map's graphics
            // container. All markers share the colour and size given. The elements are graphics,
            // not features, so they carry no attributes.
            IRgbColor pColor1 = CSBasicClass.Color(r, g, b);

            IElement pElement;
            IGraphicsContainer pCntr = (IGraphicsContainer)CSBasicClass.GetMap(mxdoc);

            IPoint point;
            IMarkerElement pMarker;
            for (int i = 0; i < coordsList.Count; i++)
            {
                point = new ESRI.ArcGIS.Geometry.PointClass();
                point.X = coordsList[i][0];
                point.Y = coordsList[i][1];
                pElement = new MarkerElementClass();
                pElement.Geometry = point;
                pCntr.AddElement(pElement, 0);
                pMarker = (IMarkerElement)pElement;
                pMarker.Symbol = CSBasicClass.SimMarkerSymbol(pColor1, size);
            }
            CSBasicClass.Refresh(mxdoc);
        }



        /// <summary>
        /// Turns each coordsList row from ListGreatCirclePoints into one polyline feature. Normally
        /// this is a clockwise circular arc from the start strike end to the end strike end around
        /// the stored centre. The ID, type, angles and OID from the parallel lists and row slots 8
        /// to 10 are written as attributes.
        /// </summary>
        public static void PlotGreatCircles(IFeatureClass newFC,
            string dbidfieldname, string STypefieldname, string DDfieldName, string DfieldName)
        {
            ICircularArc arc;
            IPointCollection polyline;
            IPoint fPt1, fPt2, fPt3;
            ISegmentCollection arcPolyline;
            IFeature fFtr;

            for (int i = 0; i < coordsList.Count; i++)
            {
                fPt1 = new ESRI.ArcGIS.Geometry.PointClass(); // centreX, centreY in projection space
                fPt1.X = coordsList[i][6];
                fPt1.Y = coordsList[i][7];

                fPt2 = new ESRI.ArcGIS.Geometry.PointClass(); // startX, startY in projection space
                fPt2.X = coordsList[i][2];
                fPt2.Y = coordsList[i][3];

                fPt3 = new ESRI.ArcGIS.Geometry.PointClass(); // endX, endY in projection space
                fPt3.X = coordsList[i][4];
                fPt3.Y = coordsList[i][5];

                object missing = System.Reflection.Missing.Value;
                // The dip is compared exactly with 90, so a dip of 89.9 still takes the arc path.
                if (coordsList[i][9] != 90)
                {
                    arc = new ESRI.ArcGIS.Geometry.CircularArcClass();
                    arc.PutCoords(fPt1, fPt2, fPt3, ESRI.ArcGIS.Geometry.esriArcOrientation.esriArcClockwise);

                    arcPolyline = new ESRI.ArcGIS.Geometry.PolylineClass();

                    arcPolyline.AddSegment(arc, ref missing, ref missing);
                    fFtr = newFC.CreateFeature();
                    fFtr.Shape = arcPolyline as IGeometry;
                }
                else // if dip==90, it should be just a straight line. Not processed by method above
                {
                    polyline = new ESRI.ArcGIS.Geometry.PolylineClass();
                    polyline.AddPoint(fPt2, ref missing, ref missing);
                    polyline.AddPoint(fPt3, ref missing, ref missing);
                    fFtr = newFC.CreateFeature();
                    fFtr.Shape = polyline as IGeometry;
                }

                if (!string.IsNullOrWhiteSpace(dbidfieldname))
                {
                    fFtr.set_Value(newFC.Fields.FindField(dbidfieldname), pointIDList[i]);
                }
                if (!string.IsNullOrWhiteSpace(STypefieldname))
                {
                    fFtr.set_Value(newFC.Fields.FindField(STypefieldname), sTypeList[i]);
                }
                fFtr.set_Value(newFC.Fields.FindField(DDfieldName), coordsList[i][8]);
                fFtr.set_Value(newFC.Fields.FindField(DfieldName), coordsList[i][9]);
                fFtr.set_Value(newFC.Fields.FindField("N"), coordsList[i][10]);
                fFtr.Store();
            }
        }




        #endregion Region of subroutines for making output



        // Subroutines with other tools functions ********************************************
        #region Region with other subroutines



        public static List<double[]> ListOfVectors(IMxDocument mxdoc, IFeatureCursor fcur, int idxDD, int idxD, string structureType)
        {
            // Returns one { n, e, d } row per feature with both angles present. "normal" makes
            // poles with Normal, "lineation" makes direction vectors with Vector, and any other
            // string returns an empty list. A missing field index shows a message and also returns
            // an empty list. Without a focused map it returns null.
            List<double[]> listVectors = new List<double[]>();
            listVectors.Clear();

            IMap FocusedMap = CSBasicClass.GetMap(mxdoc);
            if (FocusedMap == null) return null;

            VectorComponents vector = new VectorComponents();
            OAFunctions oaF = new OAFunctions();

            if ((idxD != -1) && (idxDD != -1))
            {
                IFeature feat = null;

                //if normals were plotted
                if (structureType == "normal")
                {
                    while ((feat = fcur.NextFeature()) != null)
                    {
                        if (feat.get_Value(idxDD) != System.DBNull.Value && feat.get_Value(idxD) != System.DBNull.Value)
                        {
                            vector = oaF.Normal(Convert.ToDouble(feat.get_Value(idxDD)), Convert.ToDouble(feat.get_Value(idxD)));
                            listVectors.Add(new double[3] { vector.n, vector.e, vector.d });
                        }
                    }
                }

                // if lineations were plotted
                else if (structureType == "lineation")
                {
                    while ((feat = fcur.NextFeature()) != null)
                    {
                        if (feat.get_Value(idxDD) != System.DBNull.Value && feat.get_Value(idxD) != System.DBNull.Value)
                        {
                            vector = oaF.Vector(Convert.ToDouble(feat.get_Value(idxDD)), Convert.ToDouble(feat.get_Value(idxD)));
                            listVectors.Add(new double[3] { vector.n, vector.e, vector.d });
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("One of the defined field wasn't found in the attribute table. Select field name from the drop-down list.");
            }

            return listVectors;
        }






        #endregion Region with other subroutines


        #region Azimuths histogram subroutines
        /// <summary>
        /// Builds a rose histogram. It checks the geometry type, builds an azimuth list from
        /// segments, whole polylines or point dip directions, and bins it into 18 axial bins with
        /// FrequencyArray. It then creates a polygon shapefile and draws the rose with
        /// CreateRoseShape. Returns false when there is no map, layer or cursor, when the geometry
        /// or fields are wrong, or when every bin is empty.
        /// </summary>
        public static bool CalcHisto(IMxDocument mxdoc, string plineLayerName, string dipdirField, string weighField, string workspace, string outputShpName, bool weighted,
            string geometry, int wayOfAz, IGeometry aoiGeometry)
        {
            // check, if active map exists
            IMap FocusedMap = CSBasicClass.GetMap(mxdoc);
            if (FocusedMap == null) return false;

            // search for the pline layer in TOC
            IFeatureLayer featureLayer = (CSBasicClass.GetLayerByName2(plineLayerName, FocusedMap)) as IFeatureLayer;
            if (featureLayer == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + plineLayerName);
                return false;
            }

            IFeatureCursor fCur = CSBasicClass.SelectFeaturesInAOIOrAll(featureLayer,aoiGeometry,
                esriSpatialRelEnum.esriSpatialRelIntersects, "", true);
            if (fCur == null) return false;

            // create list of azimuths
            // depending on what object (line or points) and "line" type is chosen
            if (geometry == "line")
            {
                if (featureLayer.FeatureClass.ShapeType != esriGeometryType.esriGeometryPolyline)
                {
                    MessageBox.Show("Feature class must be polyline geometry!");
                    return false;
                }

                List<double[]> azList = new List<double[]>();
                // wayOfAz 0 gives rows of { azimuth, length } per segment. Any other value gives
                // rows of { mean, from-to, length } per polyline. FrequencyArray reads slot 0 for
                // wayOfAz 1 and slot 1 for wayOfAz 2. Values above 2 fill no bin, so the maximum
                // is 0 and the tool returns false.
                if (wayOfAz == 0)
                {
                    azList = CreateSegmentsAzimuthsList(fCur);
                }
                else
                {
                    azList = CreatePolylineAzimuthsList(fCur);
                }

                bool isFreqArrayFormed = FrequencyArray(weighted, FocusedMap, wayOfAz, azList, "line");
                if (!isFreqArrayFormed) return false;
            }
            else if (geometry == "point")
            {
                if (featureLayer.FeatureClass.ShapeType != esriGeometryType.esriGeometryPoint)
                {
                    MessageBox.Show("Feature class must be point geometry!");
                    return false;
                }

                int idxDD = featureLayer.FeatureClass.Fields.FindField(dipdirField);
                if (idxDD == -1)
                {
                    MessageBox.Show("Dip direction field wasn't found.");
                    return false;
                }

                // Stays -1 when the histogram is unweighted, and CreateAzimuthsListFromPoints then
                // gives every row weight 1.
                int idxWgh = -1;
                // "weighted" is checked?
                if (weighted == true)
                {
                    idxWgh = featureLayer.FeatureClass.Fields.FindField(weighField);
                    if (idxWgh == -1)
                    {
                        MessageBox.Show("Weigh field wasn't found in the input attribute table.");
                        return false;
                    }
                }

                List<double[]> azList = CreateAzimuthsListFromPoints(fCur, idxDD, idxWgh);

                // calc azimuths and weighs
                bool isFreqArrayFormed = FrequencyArray(weighted, FocusedMap, wayOfAz, azList, "point");
                if (!isFreqArrayFormed) return false;
            }

            // get the max value
            double maxValue = FindArrayMax(binWeights);
            if (maxValue == 0)
            {
                return false;
            }

            // create shp, write values - and you got the rose-chart
            IFeatureClass newFC = CreateHistoShp(mxdoc, workspace, outputShpName);
            if (newFC == null) return false;

            // Receives the maximum together with the bins that FrequencyArray filled just before,
            // so this call has to follow the binning.
            CreateRoseShape(newFC, maxValue);

            CSBasicClass.AddSHPToArcMap(newFC, outputShpName, mxdoc);
            CSBasicClass.Refresh(mxdoc);

            return true;
        }



        /// <summary>
        /// Test path that bins azimuths of a polyline layer inside the first AOI feature and draws
        /// into an existing class. The azList it passes holds { azimuth, length } per segment for
        /// wayOfAz 0, else { mean, from-to, length } per polyline, as in CalcHisto.
        /// </summary>
        public static void testhisto(IMxDocument mxdoc, IFeatureClass newFC, string plineLayerName, string workspace, bool weighted, int wayOfAz,
            string aoiLayerName)
        {
            // check, if active map exists
            IMap FocusedMap = CSBasicClass.GetMap(mxdoc);
            // Each early exit returns without drawing. Nothing is created here: the rose goes into
            // the newFC the caller supplies.
            if (FocusedMap == null) return;

            // search for the pline layer in TOC
            IFeatureLayer featureLayer = (CSBasicClass.GetLayerByName2(plineLayerName, FocusedMap)) as IFeatureLayer;
            if (featureLayer == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + plineLayerName);
                return;
            }

            // selection=aoi or all features in layer
            IGeometry aoiGeometry = CSBasicClass.GetFirstFeatureGeometry(FocusedMap, aoiLayerName);
            IFeatureCursor fCur = CSBasicClass.SelectFeaturesInAOIOrAll(featureLayer, aoiGeometry,
                esriSpatialRelEnum.esriSpatialRelIntersects, "", true);
            if (fCur == null) return;

            // create azimuth histo
            List<double[]> azList = wayOfAz == 0 ? CreateSegmentsAzimuthsList(fCur) : CreateAzimuthsList(fCur, "line", 0);


            // calc azimuths and weighs
            bool isFreqArrayFormed = FrequencyArray(weighted, FocusedMap, wayOfAz, azList, "line");
            if (!isFreqArrayFormed) return;

            // get the max value
            double maxValue = FindArrayMax(binWeights);
            if (maxValue == 0)
            {
                return;
            }

            // create shp, write values - and you got the rose-chart
            if (newFC == null) return;
            CreateRoseShape(newFC, maxValue);
        }


        // calculate amount of structures for azimuth bins
        #region
        private static bool FrequencyArray(bool weighted, IMap map, int wayOfAz, List<double[]> azList, string geometry)
        {
            // Zeroes both bin arrays and routes each row of azList to Find10degClass. The azimuth
            // slot depends on geometry and wayOfAz. The weight is the length slot or the weight
            // slot when weighted, and 1 otherwise. A geometry or wayOfAz it does not handle leaves
            // the bins empty. It returns true unless an exception is re-thrown.
            try
            {
                Array.Clear(binWeights, 0, 18);
                Array.Clear(binCounts, 0, 18);

                if (geometry == "line")
                {
                    // azimuths are calculated for each segment
                    if (wayOfAz == 0)
                    {
                        if (weighted)
                        {
                            for (int i = 0; i < azList.Count; i++)
                            {
                                // Each segment is weighted by its own length, so a long segment
                                // counts more than several short ones.
                                Find10degClass(Convert.ToInt32(azList[i][0]), azList[i][1]);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < azList.Count; i++)
                            {
                                Find10degClass(Convert.ToInt32(azList[i][0]), 1);
                            }
                        }
                    }

                    // mean azimuths of whole polyline are calculated
                    else if (wayOfAz == 1)
                    {
                        if (weighted)
                        {
                            for (int i = 0; i < azList.Count; i++)
                            {
                                // For whole polylines the weight is the polyline length in slot 2,
                                // whether the mean or the from-to azimuth is binned.
                                Find10degClass(Convert.ToInt32(azList[i][0]), azList[i][2]);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < azList.Count; i++)
                            {
                                Find10degClass(Convert.ToInt32(azList[i][0]), 1);
                            }
                        }
                    }

                    // from-to Az
                    else if (wayOfAz == 2)
                    {
                        if (weighted)
                        {
                            for (int i = 0; i < azList.Count; i++)
                            {
                                Find10degClass(Convert.ToInt32(azList[i][1]), azList[i][2]);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < azList.Count; i++)
                            {
                                Find10degClass(Convert.ToInt32(azList[i][1]), 1);
                            }
                        }
                    }
                }

                else if (geometry == "point")
                {
                    if (weighted)
                    {
                        for (int i = 0; i < azList.Count; i++)
                        {
                            Find10degClass(Convert.ToInt32(azList[i][0]), azList[i][1]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < azList.Count; i++)
                        {
                            Find10degClass(Convert.ToInt32(azList[i][0]), 1);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in OAToolsClass.FrequencyArray.");
            }
            return true;
        }
        #endregion


        /// <summary>
        /// Converts degrees to radians before ConstructAngleDistance. Example: 90 becomes 90 · 2π /
        /// 360 = π/2.
        /// </summary>
        private static IPoint ConstructAngleDistance(IPoint point, double angle, double distance)
        {
            IConstructPoint constructPoint = new ESRI.ArcGIS.Geometry.PointClass();
            constructPoint.ConstructAngleDistance(point, (angle * 2 * Math.PI / 360), distance);

            return constructPoint as IPoint;
        }




        // examines the single value of azimuth
        // writes sum of lines and amount of lines in parallel arrays for furter calculations
        private static void Find10degClass(int angle, double weight)
        {
            // Shifts by 5, folds into 0–179 and divides by 10, so bin k covers azimuths from 10k −
            // 5 up to 10k + 5. Examples: 178 → 183 → 3 → bin 0; 94 → 99 → 9; 185 → 190 → 10 → bin
            // 1, the same bin as 5. Opposite azimuths fall into the same bin.
            angle = angle + 5;
            angle %= 180;
            angle /= 10;
            binWeights[angle] += weight;
            binCounts[angle]++;
        }

        /// <summary>
        /// Starts from 0, so a zero or negative bin never becomes the maximum. Returns 0, after a
        /// message, when no bin is positive; callers treat 0 as failure.
        /// </summary>
        private static double FindArrayMax(double[] array)
        {
            double max = 0;
            for (int i = 0; i < array.Length; ++i)
            {
                if (array[i] > max) max = array[i];
            }
            if (max == 0)
            {
                MessageBox.Show("FindArrayMax method works with empty array.");
            }
            return max;
        }

        /// <summary>
        /// Creates the polygon shapefile for the rose in the focused map's spatial reference, with
        /// fields class_no, count, weigh_sum, rel_length and perc. CreateRoseShape fills these
        /// afterwards. Returns null if the class cannot be created.
        /// </summary>
        private static IFeatureClass CreateHistoShp(IMxDocument mxdoc, string workspace, string outputShpName)
        {
            try
            {
                IWorkspaceFactory workspaceFactory = CSBasicClass.SHPWorkspaceFactory();
                IFeatureWorkspace fWorkspace = CSBasicClass.FeatureWorkspace(workspaceFactory, workspace);
                IFeatureClass newFC = CSBasicClass.CreatePolygonShapefile(fWorkspace, outputShpName, mxdoc.FocusMap.SpatialReference);
                if (newFC == null)
                {
                    return null;
                }

                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeInteger, "class_no"));
                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeDouble, "count"));
                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeDouble, "weigh_sum"));
                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeDouble, "rel_length"));
                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeDouble, "perc"));
                return newFC;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in OAToolsClass.CreateHistoShp.");
            }
        }
        #endregion



        #region Fabric statistics subroutines

        /// <summary>
        /// Adds MeanAzmth and FrToAngle fields to input polyline shapefile or calculates them, if they are already created.
        /// </summary>
        /// <param name="mxdoc"></param>
        /// <param name="dataLayername">Name of polyline layer</param>
        /// <returns></returns>
        public static bool CalcAzimuths(IMxDocument mxdoc, string dataLayername, IGeometry aoiGeometry)
        {
            // Writes two values into the input polyline class itself: the mean of each feature's
            // segment azimuths, and the azimuth from its first to its last point. Both are rounded
            // to whole numbers. The two fields are added first if they are missing. Features are
            // limited to aoiGeometry when it is given. Returns true once every feature has been
            // stored.
            try
            {
                IMap FocusedMap = CSBasicClass.GetMap(mxdoc);
                if (FocusedMap == null) return false;

                IFeatureLayer featureLayer = (CSBasicClass.GetLayerByName2(dataLayername, FocusedMap)) as IFeatureLayer;
                if (featureLayer == null)
                {
                    MessageBox.Show("Layer with specified name wasn't found: " + dataLayername);
                    return false;
                }

                if (featureLayer.FeatureClass.ShapeType != esriGeometryType.esriGeometryPolyline)
                {
                    MessageBox.Show("Input layer is not polyline geometry: " + dataLayername);
                    return false;
                }

                //check if this field exists, if not - add field
                string AzimuthField = "MeanAzmth";
                // Adding a field changes the input dataset's schema, not just this layer.
                if (featureLayer.FeatureClass.Fields.FindField(AzimuthField) == -1)
                {
                    CSBasicClass.AddField(featureLayer.FeatureClass, CSBasicClass.CreateField(esriFieldType.esriFieldTypeDouble, "MeanAzmth"));
                }
                
                //check if this field exists, if not - add field
                string FtTAzimuthField = "FrToAngle";
                if (featureLayer.FeatureClass.Fields.FindField(FtTAzimuthField) == -1)
                {
                    CSBasicClass.AddField(featureLayer.FeatureClass, CSBasicClass.CreateField(esriFieldType.esriFieldTypeDouble, "FrToAngle"));
                }


                // selection
                IFeatureCursor fCur = CSBasicClass.SelectFeaturesInAOIOrAll(featureLayer,aoiGeometry,
                    esriSpatialRelEnum.esriSpatialRelIntersects, "", true);
                if (fCur == null)
                {
                    MessageBox.Show("no input features. fCur==null");
                    return false;
                }



                //MAIN PART
                IFeature feat = null;

                //multi-segment polyline containing more than one pline segment
                IPolyline pPline = null;
                ISegment pSegment = null;
                ISegmentCollection segCollection;
                ILine pLine = null;
                double az = 0;
                double FtTAz = 0;
                double MeanAz = 0;

                List<double> azims = new List<double>();

                OAFunctions oaFs = new OAFunctions();

                int featureCount = 0;
                    
                while ((feat = fCur.NextFeature()) != null)
                {
                    //converts polyline obj to IPolyline interface
                    pPline = feat.Shape as ESRI.ArcGIS.Geometry.IPolyline;

                    // if polyline has more than one segment
                    segCollection = pPline as ISegmentCollection;
                    azims.Clear();

                    for (int j = 0; j < segCollection.SegmentCount; j++)
                    {
                        pSegment = segCollection.get_Segment(j);
                        pLine = pSegment as ILine;

                        az = oaFs.XRadians(CSBasicClass.Get_Azimuth(pLine));

                        azims.Add(az);
                    }

                    // MeanVectorInPlane combines the segment azimuths, so a polyline made of one
                    // segment gets that segment's azimuth.
                    MeanAz = oaFs.MeanVectorInPlane(azims);
                    FtTAz = oaFs.XRadians(CSBasicClass.Get_Azimuth(pPline.FromPoint, pPline.ToPoint));

                    feat.set_Value(featureLayer.FeatureClass.Fields.FindField(AzimuthField), Math.Round(MeanAz));
                    feat.set_Value(featureLayer.FeatureClass.Fields.FindField(FtTAzimuthField), Math.Round(FtTAz));

                    feat.Store();

                    featureCount++;
                }
                return true;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in OAToolsClass.CalcAzimuths.");
            }
        }

        /// <summary>
        /// For polyline shps it calculates "mean" and "from-to" azimuths of each polyline and fills in the list.
        /// Used to generate azimuth list for rose chart.
        /// </summary>
        /// <param name="fCur">Features selection of polyline layer</param>
        /// <param name="geometry">Geometry point or line? Outcomes differs</param>
        /// <param name="idxDD">Because points have azimuth values in field - we need to identify it.</param>
        /// <returns></returns>
        public static List<double[]> CreateAzimuthsList(IFeatureCursor fCur, string geometry, int idxDD)
        {
            // For "line", returns rows of { mean azimuth, from-to azimuth, length } per polyline,
            // computed as in CalcAzimuths but nothing is stored. For "point", returns one-element
            // rows holding GetStrike of the dip-direction field, skipping nulls. Any other
            // geometry returns an empty list.
            try
            {
                List<double[]> aList = new List<double[]>();

                IFeature feat = null;

                //multipolyline is pline with more than one segment
                IPolyline pPline = null;
                ISegment pSegment = null;
                ISegmentCollection segCollection;
                ILine pLine = null;
                double az = 0;
                double FtTAz = 0;
                double MeanAz = 0;

                List<double> azims = new List<double>();

                OAFunctions oaFs = new OAFunctions();

                if (geometry == "line")
                {
                    // via shapefile feature cursor
                    while ((feat = fCur.NextFeature()) != null)
                    {
                        //IPolyline conversion
                        pPline = feat.Shape as ESRI.ArcGIS.Geometry.IPolyline;

                        // if polyline has more than one segment
                        segCollection = pPline as ISegmentCollection;
                        azims.Clear();

                        for (int j = 0; j < segCollection.SegmentCount; j++)
                        {
                            pSegment = segCollection.get_Segment(j);
                            pLine = pSegment as ILine;

                            az = oaFs.XRadians(CSBasicClass.Get_Azimuth(pLine));

                            azims.Add(az);
                        }

                        // The from-to azimuth uses only the end points, so a bent line's azimuth
                        // can differ widely from its mean.
                        MeanAz = oaFs.MeanVectorInPlane(azims);
                        FtTAz = oaFs.XRadians(CSBasicClass.Get_Azimuth(pPline.FromPoint, pPline.ToPoint));

                        aList.Add(new double[3] { MeanAz, FtTAz, pPline.Length });
                    }
                }
                else if (geometry == "point")
                {
                    double DD = 0;
                        
                    oaFs = new OAFunctions();
                    //via azimuths from points
                    while ((feat = fCur.NextFeature()) != null)
                    {
                        if (feat.get_Value(idxDD) != System.DBNull.Value)
                        {
                            DD = oaFs.GetStrike(Convert.ToDouble(feat.get_Value(idxDD)));
                            aList.Add(new double[1] { DD });
                        }
                    }
                }
                return aList;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in OAToolsClass.CalcAzimuths.");
            }
        }

        /// <summary>
        /// Gets geometry from each segment of polyline and fills in list of double[2] {azimuth; length}.
        /// </summary>
        /// <param name="fCur">Features selection of polyline layer.</param>
        public static List<double[]> CreateSegmentsAzimuthsList(IFeatureCursor fCur)
        {
            // Returns one { azimuth, length } row per segment of every polyline. Example: a
            // polyline with three segments yields three rows, which are binned separately with
            // their own lengths.
            try
            {
                List<double[]> aList = new List<double[]>();

                IFeature feat = null;

                //multipolyline is pline with more than one segment
                IPolyline pPline = null;
                ISegment pSegment = null;
                ISegmentCollection segCollection;
                ILine pLine = null;
                double az = 0;

                OAFunctions oaFs = new OAFunctions();
                while ((feat = fCur.NextFeature()) != null)
                {
                    //IPolyline conversion
                    pPline = feat.Shape as ESRI.ArcGIS.Geometry.IPolyline;

                    // if polyline has more than one segment
                    segCollection = pPline as ISegmentCollection;

                    for (int j = 0; j < segCollection.SegmentCount; j++)
                    {
                        pSegment = segCollection.get_Segment(j);
                        pLine = pSegment as ILine;

                        az = oaFs.XRadians(CSBasicClass.Get_Azimuth(pLine));
                        aList.Add(new double[2] { az, pLine.Length });
                    }
                }
                return aList;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in OAToolsClass.CreateSegmentsAzimuthsList.");
            }
        }


        /// <summary>
        /// Calcs "mean" azimuth of polyline and from-to azimuths of polyline and adds them to list.
        /// </summary>
        /// <param name="fCur">Features selection of polyline layer.</param>
        public static List<double[]> CreatePolylineAzimuthsList(IFeatureCursor fCur)
        {
            // Returns one { mean azimuth, from-to azimuth, polyline length } row per feature.
            // These are the slots FrequencyArray reads for wayOfAz 1 and 2.
            try
            {
                List<double[]> aList = new List<double[]>();
                List<double> azims = new List<double>();

                IFeature feat = null;

                //multipolyline is pline with more than one segment
                IPolyline pPline = null;
                ISegment pSegment = null;
                ISegmentCollection segCollection;
                ILine pLine = null;
                double az = 0;
                double FtTAz = 0;
                double MeanAz = 0;

                OAFunctions oaFs = new OAFunctions();

                while ((feat = fCur.NextFeature()) != null)
                {
                    //IPolyline conversion
                    pPline = feat.Shape as ESRI.ArcGIS.Geometry.IPolyline;

                    // if polyline has more than one segment
                    segCollection = pPline as ISegmentCollection;
                    azims.Clear();

                    for (int j = 0; j < segCollection.SegmentCount; j++)
                    {
                        pSegment = segCollection.get_Segment(j);
                        pLine = pSegment as ILine;

                        az = oaFs.XRadians(CSBasicClass.Get_Azimuth(pLine));

                        azims.Add(az);
                    }

                    MeanAz = oaFs.MeanVectorInPlane(azims);
                    FtTAz = oaFs.XRadians(CSBasicClass.Get_Azimuth(pPline.FromPoint, pPline.ToPoint));

                    aList.Add(new double[3] { MeanAz, FtTAz, pPline.Length });
                }
                return aList;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in OAToolsClass.CreateSegmentsAzimuthsList.");
            }
        }



        /// <summary>
        /// From the point layer fills in the list of double[2] {strike; weight} for further calculations.
        /// </summary>
        /// <param name="fCur">Features selection of point layer.</param>
        /// <param name="idxDD">Index of dip direction field.</param>
        /// <param name="idxWgh">Index of weight field.</param>
        /// <returns></returns>
        public static List<double[]> CreateAzimuthsListFromPoints(IFeatureCursor fCur, int idxDD, int idxWgh)
        {
            // Returns { strike, weight } rows from the dip-direction field through GetStrike. With
            // a weight field, rows where either value is null are skipped, and a weight of 0 is
            // counted as 1. Example: weights 0 and 2.5 become 1 and 2.5. Without a weight field
            // every row gets weight 1.
            try
            {
                List<double[]> aList = new List<double[]>();

                IFeature feat = null;
                OAFunctions oaFs = new OAFunctions();

                double DD = 0;
                double WGH = 1;

                if (idxWgh != -1)
                {
                    while ((feat = fCur.NextFeature()) != null)
                    {
                        if ((feat.get_Value(idxDD) != System.DBNull.Value) && ((feat.get_Value(idxWgh) != System.DBNull.Value)))
                        {
                            DD = oaFs.GetStrike(Convert.ToDouble(feat.get_Value(idxDD)));
                            WGH = Convert.ToDouble(feat.get_Value(idxWgh));
                            if (WGH == 0) WGH = 1;
                            aList.Add(new double[2] { DD, WGH });
                        }
                    }
                }
                else
                {
                    while ((feat = fCur.NextFeature()) != null)
                    {
                        if (feat.get_Value(idxDD) != System.DBNull.Value)
                        {
                            DD = oaFs.GetStrike(Convert.ToDouble(feat.get_Value(idxDD)));
                            aList.Add(new double[2] { DD, WGH });
                        }
                    }
                }
                return aList;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in OAToolsClass.CreateAzimuthsListFromPoints.");
            }
        }



        /// <summary>
        /// Focal statist.
        /// Selects record activated in diagram layer.
        /// !!!
        /// It assumes, that datasets are equal and no difference, which one is FROM and which - TO
        /// based on ID field value!!
        /// !!!
        /// </summary>
        /// <param name="mxdoc"></param>
        /// <param name="flayerFr">Layer with the selection to link from.</param>
        /// <param name="flayerTo">Layer whose matching features get selected.</param>
        public static void LinkData(IMxDocument mxdoc, IFeatureLayer flayerFr, IFeatureLayer flayerTo, string linkDir)
        {
            // Rejects XY event layers, clears the target layer's selection, and then selects
            // target features that match the source layer's selected features. For "diagram-map"
            // it matches source "N" against target OID; for "map-diagram", source OID against
            // target "N". This links diagram points back to map features in either direction. The
            // catch re-throws with the method name appended.
            try
            {
                if (flayerFr.DataSourceType == "XY Event Source")
                {
                    MessageBox.Show("Sorry, Link cannot work with Event layers, export and save the layer.");
                    return;
                }

                if (flayerTo.DataSourceType == "XY Event Source")
                {
                    MessageBox.Show("Sorry, Link cannot work with Event layers, export and save the layer.");
                    return;
                }

                ISelectionSet pSelSet = CSBasicClass.GetSelSet(flayerFr);

                IFeatureSelection fsel = flayerTo as IFeatureSelection;
                fsel.Clear();

                ITable Ftable = flayerFr.FeatureClass as ITable;
                IFields Ffields = Ftable.Fields;

                ITable Ttable = flayerTo.FeatureClass as ITable;
                IFields Tfields = Ttable.Fields;

                int idxFr = 0, idxTo = 0;
                string field;

                if (linkDir == "diagram-map")
                {
                    // "N" holds the source OID that PlotTool exported with the diagram points, so
                    // it equals the map feature's OID.
                    idxFr = flayerFr.FeatureClass.Fields.FindField("N");
                    field = flayerTo.FeatureClass.OIDFieldName;
                    idxTo = flayerTo.FeatureClass.Fields.FindField(field);
                }
                else if (linkDir == "map-diagram")
                {
                    idxTo = flayerTo.FeatureClass.Fields.FindField("N");
                    field = flayerFr.FeatureClass.OIDFieldName;
                    idxFr = flayerFr.FeatureClass.Fields.FindField(field);
                }

                // check, if "N" field exists
                if (idxFr == -1 || idxTo == -1)
                {
                    MessageBox.Show("N field wasn't found in the attribute table of diagram points.");
                    return;
                }

                IFeatureCursor pFCur = CSBasicClass.FeatureCursor(flayerTo.FeatureClass, null, true);
                IFeature fTo = null;
                IFeature fFr = null;

                // For each target feature the whole source selection is searched again. The cost
                // is targets times selected sources, and a target matching several sources is
                // added once per match.
                while ((fTo = pFCur.NextFeature()) != null)
                {
                    ICursor pCur;
                    pSelSet.Search(null, true, out pCur);
                    IFeatureCursor pFCur2 = pCur as IFeatureCursor;

                    while ((fFr = pFCur2.NextFeature()) != null)
                    {
                        // Both values are compared as doubles, so an integer OID and a double "N"
                        // of equal value match.
                        if (Convert.ToDouble(fTo.get_Value(idxTo)) == Convert.ToDouble(fFr.get_Value(idxFr)))
                        {
                            fsel.Add(fTo);
                        }
                    }
                }
                CSBasicClass.Refresh(mxdoc);
                mxdoc.UpdateContents();
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message + "\r\nError in OAToolsClass.LinkData.");
            }
        }



        /// <summary>
        /// Computes fabric statistics for a list of { n, e, d } vectors. It builds the orientation
        /// matrix with Matrix2, sorts the eigenvalues into maximum, intermediate and minimum, and
        /// takes a unit eigenvector for each. The returned list has five rows: the eigenvalues, the
        /// three eigenvectors in that order, and { shape, strength } from the sorted values.
        /// </summary>
        public static List<double[]> Statistics(List<double[]> listN)
        {
            List<double[]> fabricStats = new List<double[]>();

            if (listN.Count > 0)
            {
                try
                {
                    OAFunctions oaFs = new OAFunctions();

                    // Calculates matrix
                    Matrix matrix = oaFs.Matrix2(listN);

                    // Calculates eigen values, S1, S2, S3
                    VectorComponents eigenValues = oaFs.EigenValues(matrix);

                    // rearrange to Max, Int, Min order
                    eigenValues = oaFs.Sort3numbers(eigenValues);

                    // calculate eigen unit vectors
                    fabricStats.Add(new double[3] { eigenValues.n, eigenValues.e, eigenValues.d });

                    // After sorting, the n, e and d fields hold the largest, intermediate and
                    // smallest eigenvalue, not vector components. Each eigenvector is found for
                    // the matching value.
                    VectorComponents maxEigenVector = oaFs.EigenVector(matrix, eigenValues.n);
                    maxEigenVector = oaFs.UnitVector(maxEigenVector);
                    fabricStats.Add(new double[3] { maxEigenVector.n, maxEigenVector.e, maxEigenVector.d });

                    VectorComponents intEigenVector = oaFs.EigenVector(matrix, eigenValues.e);
                    intEigenVector = oaFs.UnitVector(intEigenVector);
                    fabricStats.Add(new double[3] { intEigenVector.n, intEigenVector.e, intEigenVector.d });

                    VectorComponents minEigenVector = oaFs.EigenVector(matrix, eigenValues.d);
                    minEigenVector = oaFs.UnitVector(minEigenVector);
                    fabricStats.Add(new double[3] { minEigenVector.n, minEigenVector.e, minEigenVector.d });

                    // The shape and strength parameters are taken from the sorted eigenvalues, so
                    // they depend on that order.
                    fabricStats.Add(new double[2] { oaFs.ShapeParameter(eigenValues), oaFs.StrengthParameter(eigenValues) });
                }
                catch (Exception exc)
                {
                    throw new Exception(exc.Message + "\r\nError in OAToolsClass.Statistics.");
                }
            }
            else
            {
                // With no input vectors a message is shown and the empty list is returned, so the
                // caller gets zero rows rather than null.
                MessageBox.Show("No feature identified.");
                return fabricStats;
            }

            return fabricStats;
        }

        #endregion



    }
}
