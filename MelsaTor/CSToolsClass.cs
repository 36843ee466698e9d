/*
 * Builds geological cross-section outputs in ArcMap from one selected polyline: a terrain profile
 * sampled from a raster elevation layer, the profile positions of points from an intersections
 * layer, and averaged plane orientations with their apparent dips. Each tool checks its layers and
 * the single selection, then walks the polyline segment by segment and reads cell values through
 * CSBasicClass.GetPixelValue, treating a value of 0 as no data and skipping it. Profile
 * coordinates hold the distance along the line in X and the scaled height in Y, and the length of
 * earlier segments is added to each later one. Several tools share the static lists and step
 * fields of CSFunctions and clear them before and after use, so overlapping calls would mix their
 * data. Results are written as new shapefiles through CSBasicClass helpers and added to the map
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;





namespace MelsaTor
{
    /// <summary>
    /// Main class for cross sections generating.
    /// </summary>
    public class CSToolsClass
    {
        /// <summary>
        /// Stores the geometry of the one selected feature of the named polyline layer in
        /// CrossSectionParams.CSPolyline. Each failed check shows a message and returns without
        /// touching that field, so a value left by an earlier call survives; CSApparentDipsTool
        /// sets it to null first for that reason.
        /// </summary>
        public static void GetCSPolyline(IMap map, string csLineLayerName)
        {

            IFeatureLayer flayerCsLine = CSBasicClass.GetLayerByName2(csLineLayerName, map) as IFeatureLayer;           // gets the layer with cross sections lines

            // Null covers both a missing name and a layer that is not a feature layer, because the
            // cast uses as.
            if (flayerCsLine == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + csLineLayerName);
                return;
            }

            // The shape type is checked on the feature class, so the rule holds for the whole
            // layer and not only for the selected feature.
            if (flayerCsLine.FeatureClass.ShapeType != esriGeometryType.esriGeometryPolyline)
            {
                MessageBox.Show("it is not polyline geometry, select polyline!");
                return;
            }

            ISelectionSet pSelSet = CSBasicClass.GetSelSet(flayerCsLine);       // gets the selection set of multiple selected features
            int selFCount = CSBasicClass.SelFeatCount(pSelSet);                 // gets number of selected features


            // The tools take exactly one line, so zero or several selected features both end the
            // call.
            if (selFCount != 1)
            {
                MessageBox.Show("number of selected features must be 1!");
                return;
            }

            IFeature pCurFeat = CSBasicClass.GetSelectedFeature(pSelSet);       // gets the selected feature

            CrossSectionParams.CSPolyline = pCurFeat.Shape as IPolyline;        // stores the selected polyline
        }

        /// <summary>
        /// Writes each [x, y, ...] entry of coordsList as a point feature in a new shapefile named
        /// with the suffix _CS_profile_points and shown in the map with the suffix _CS_points;
        /// values after the second are ignored. The layer is added before the features are written,
        /// and one feature is created and stored per entry.
        /// </summary>
        private static void CreatePointShpFromList(IMxDocument mxdoc, IFeatureWorkspace fws, string outLineLayerName,
                                                        List<double[]> coordsList)
        {

            // The new class takes the spatial reference of the focus map, so the coordinates are
            // expected in map units.
            IFeatureClass newFC = CSBasicClass.CreatePointShapefile(fws, outLineLayerName + "_CS_profile_points", mxdoc.FocusMap.SpatialReference);

            if (newFC != null)
            {
                CSBasicClass.AddSHPToArcMap(newFC, outLineLayerName + "_CS_points", mxdoc);
                IPoint point;
                IFeature pFeature;

                for (int i = 0; i < coordsList.Count; i++)
                {
                    point = new ESRI.ArcGIS.Geometry.Point();
                    point.X = coordsList[i][0];
                    point.Y = coordsList[i][1];

                    pFeature = newFC.CreateFeature();

                    pFeature.Shape = point;
                    pFeature.Store();
                }
            }
            else
            {
                MessageBox.Show("new point feature class couldn't be created.");
            }
        }

        /// <summary>
        /// Same steps as the private overload, but with ArcObjects points and the name used
        /// unchanged for both the file and the layer; only X and Y are copied into each new point,
        /// so Z and M are dropped.
        /// </summary>
        public static void CreatePointShpFromList(IMxDocument mxdoc, IFeatureWorkspace fws, string name, List<Point> pList)
        {

            IFeatureClass newFC = CSBasicClass.CreatePointShapefile(fws, name, mxdoc.FocusMap.SpatialReference);

            if (newFC != null)
            {
                CSBasicClass.AddSHPToArcMap(newFC, name, mxdoc);
                IPoint point;
                IFeature pFeature;

                for (int i = 0; i < pList.Count; i++)
                {
                    point = new ESRI.ArcGIS.Geometry.Point();
                    point.X = pList[i].X;
                    point.Y = pList[i].Y;

                    pFeature = newFC.CreateFeature();

                    pFeature.Shape = point;
                    pFeature.Store();
                }
            }
            else
            {
                MessageBox.Show("new point feature class couldn't be created.");
            }
        }

        /// <summary>
        /// Creates a point shapefile with one extra attribute field and writes pList[i] with
        /// attList[i] into it. The lists are paired by index, so attList needs at least as many
        /// entries as pList or the indexer throws ArgumentOutOfRangeException. The layer is added
        /// to the map only after all features are stored.
        /// </summary>
        public static void CreatePointShpFromPointListAtt(IMxDocument mxdoc, IFeatureWorkspace fws, string name, List<Point> pList, List<object> attList, string attFieldName, esriFieldType fieldType)
        {

            IFeatureClass newFC = CSBasicClass.CreatePointShapefile(fws, name, mxdoc.FocusMap.SpatialReference);

            if (newFC != null)
            {
                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(fieldType, attFieldName));
                IPoint point;
                IFeature pFeature;

                for (int i = 0; i < pList.Count; i++)
                {
                    point = new ESRI.ArcGIS.Geometry.Point();
                    point.X = pList[i].X;
                    point.Y = pList[i].Y;

                    pFeature = newFC.CreateFeature();

                    pFeature.Shape = point;
                    pFeature.set_Value(newFC.Fields.FindField(attFieldName), attList[i]);
                    pFeature.Store();
                }
                CSBasicClass.AddSHPToArcMap(newFC, name, mxdoc);
            }
            else
            {
                MessageBox.Show("new point feature class couldn't be created.");
            }
        }


        /// <summary>
        /// Adds one point per [x, y, v] entry to an existing feature class and stores v in the
        /// field at index idx, which must be valid in that class. Nothing is added to the map here,
        /// and a null class only shows a message.
        /// </summary>
        public static void CreatePointsFromList(IFeatureClass outTopoPointFC,
                                                    List<double[]> coordsList, int idx)
        {

            if (outTopoPointFC != null)
            {
                IPoint point;
                IFeature pFeature;

                for (int i = 0; i < coordsList.Count; i++)
                {
                    point = new ESRI.ArcGIS.Geometry.Point();
                    point.X = coordsList[i][0];
                    point.Y = coordsList[i][1];

                    pFeature = outTopoPointFC.CreateFeature();
                    pFeature.Shape = point;

                    pFeature.set_Value(idx, coordsList[i][2]);
                    pFeature.Store();
                }
            }
            else
            {
                MessageBox.Show("new point feature class couldn't be created.");
            }
        }

        /// <summary>
        /// Like CreatePointsFromList, but the attribute of entry i comes from attsList[i], so the
        /// two lists must be parallel and attsList at least as long. The Intersections methods use
        /// it to write profile points with the ID value of the intersection each one came from.
        /// </summary>
        private static void CreatePointsFromList2(IFeatureClass outTopoPointFC,
                                                        List<double[]> coordsList, List<object> attsList, int idx)
        {
            if (outTopoPointFC != null)
            {
                IPoint point;
                IFeature pFeature;

                for (int i = 0; i < coordsList.Count; i++)
                {
                    point = new ESRI.ArcGIS.Geometry.Point();
                    point.X = coordsList[i][0];
                    point.Y = coordsList[i][1];
                    object value = attsList[i];

                    pFeature = outTopoPointFC.CreateFeature();
                    pFeature.Shape = point;
                    pFeature.set_Value(idx, value);
                    pFeature.Store();
                }
            }
            else
            {
                MessageBox.Show("new point feature class couldn't be created.");
            }
        }

        /// <summary>
        /// Writes [x, y, v1, v2] entries as points, storing v1 in the field at idx1 and v2 in the
        /// field at idx2, so every entry needs four values.
        /// </summary>
        public static void CreatePointsFromList3(IFeatureClass outTopoPointFC, List<double[]> coordsList, int idx1, int idx2)
        {

            if (outTopoPointFC != null)
            {
                IPoint point;
                IFeature pFeature;

                for (int i = 0; i < coordsList.Count; i++)
                {
                    point = new ESRI.ArcGIS.Geometry.Point();
                    point.X = coordsList[i][0];
                    point.Y = coordsList[i][1];

                    pFeature = outTopoPointFC.CreateFeature();
                    pFeature.Shape = point;

                    pFeature.set_Value(idx1, coordsList[i][2]);
                    pFeature.set_Value(idx2, coordsList[i][3]);
                    pFeature.Store();
                }
            }
            else
            {
                MessageBox.Show("new point feature class couldn't be created.");
            }
        }

        /// <summary>
        /// Creates a shapefile with the double fields Zdmr and Zgp and writes each [x, y, z, zgp]
        /// entry as a point. The third value goes both into the point's Z and into Zdmr, and the
        /// fourth into Zgp. Every entry needs four values, and the layer is added to the map once
        /// all features are stored.
        /// </summary>
        public static void CreatePointShpFromListOfPoints(IMxDocument mxdoc, IFeatureWorkspace fws, string shpName, List<double[]> pointsList)
        {
            IFeatureClass newFC = CSBasicClass.CreatePointShapefile(fws, shpName, mxdoc.FocusMap.SpatialReference);

            if (newFC != null)
            {
                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeDouble, "Zdmr"));
                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeDouble, "Zgp"));
                IPoint point;
                IFeature pFeature;

                for (int i = 0; i < pointsList.Count; i++)
                {
                    point = new ESRI.ArcGIS.Geometry.Point();
                    point.X = pointsList[i][0];
                    point.Y = pointsList[i][1];
                    point.Z = pointsList[i][2];

                    pFeature = newFC.CreateFeature();

                    pFeature.Shape = point;
                    pFeature.set_Value(newFC.Fields.FindField("Zdmr"), pointsList[i][2]);
                    pFeature.set_Value(newFC.Fields.FindField("Zgp"), pointsList[i][3]);
                    pFeature.Store();
                }
                CSBasicClass.AddSHPToArcMap(newFC, shpName, mxdoc);
            }
            else
            {
                MessageBox.Show("new point feature class couldn't be created.");
            }
        }

        /// <summary>
        /// Variant that takes ArcObjects points and uses them as the feature shapes; Zdmr gets each
        /// point's Z and Zgp its M, so callers carry the second height in the M value.
        /// </summary>
        public static void CreatePointShpFromListOfPoints2(IMxDocument mxdoc, IFeatureWorkspace fws, string shpName, List<Point> pointsList)
        {
            IFeatureClass newFC = CSBasicClass.CreatePointShapefile(fws, shpName, mxdoc.FocusMap.SpatialReference);

            if (newFC != null)
            {
                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeDouble, "Zdmr"));
                CSBasicClass.AddField(newFC, CSBasicClass.CreateField(esriFieldType.esriFieldTypeDouble, "Zgp"));
                IPoint point;
                IFeature pFeature;

                for (int i = 0; i < pointsList.Count; i++)
                {
                    point = pointsList[i];

                    pFeature = newFC.CreateFeature();

                    pFeature.Shape = point;
                    pFeature.set_Value(newFC.Fields.FindField("Zdmr"), point.Z);
                    pFeature.set_Value(newFC.Fields.FindField("Zgp"), point.M);
                    pFeature.Store();
                }
                CSBasicClass.AddSHPToArcMap(newFC, shpName, mxdoc);
            }
            else
            {
                MessageBox.Show("new point feature class couldn't be created.");
            }
        }

        /// <summary>
        /// Stores the whole collection as one multipoint feature in a new shapefile named with
        /// _CS_profile_mpoints and shown as _CS_mPoints; pcol is expected to be a multipoint
        /// collection, as the cast below requires.
        /// </summary>
        private static void CreateMultiPointFromList(IMxDocument mxdoc, IFeatureWorkspace fws, string outLineLayerName,
                                                        IPointCollection pcol)
        {

            IMultipoint multipoint = pcol as IMultipoint;
            IFeatureClass newFC = CSBasicClass.CreateMultiPointShapefile(fws, outLineLayerName + "_CS_profile_mpoints", mxdoc.FocusMap.SpatialReference);

            if (newFC != null)
            {
                CSBasicClass.AddSHPToArcMap(newFC, outLineLayerName + "_CS_mPoints", mxdoc);
                IFeature pFeature = newFC.CreateFeature();

                pFeature.Shape = multipoint;
                pFeature.Store();
            }
            else
            {
                MessageBox.Show("new multipoint feature class couldn't be created.");
            }
        }

        /// <summary>
        /// Writes the profile vertices as a single polyline feature, in a file with the suffix
        /// _CS_profile and a map layer with the suffix _CS_line. Unlike the point writers, a failed
        /// shapefile creation returns without a message.
        /// </summary>
        private static void CreateProfileLine(IMxDocument mxdoc, IFeatureWorkspace fws, string outLineLayerName,
                                                IPointCollection outTopoLinePointCol)
        {

            IFeatureClass newFC = CSBasicClass.CreatePolylineShapefile(fws, outLineLayerName + "_CS_profile", mxdoc.FocusMap.SpatialReference);

            if (newFC != null)
            {
                CSBasicClass.AddSHPToArcMap(newFC, outLineLayerName + "_CS_line", mxdoc);
                IFeature pFeature = newFC.CreateFeature();

                // Callers build the collection as a PolylineClass, so this cast yields the
                // polyline geometry.
                pFeature.Shape = outTopoLinePointCol as IGeometry;
                pFeature.Store();
            }
        }

        /// <summary>
        /// Public counterpart of CreateProfileLine that uses outLineLayerName unchanged as both the
        /// file name and the layer name.
        /// </summary>
        public static void CreatePolylineFromPoints(IMxDocument mxdoc, IFeatureWorkspace fws, string outLineLayerName, IPointCollection outLinePointCol)
        {

            IFeatureClass newFC = CSBasicClass.CreatePolylineShapefile(fws, outLineLayerName, mxdoc.FocusMap.SpatialReference);

            if (newFC != null)
            {
                CSBasicClass.AddSHPToArcMap(newFC, outLineLayerName, mxdoc);
                IFeature pFeature = newFC.CreateFeature();

                pFeature.Shape = outLinePointCol as IGeometry;
                pFeature.Store();
            }
        }

        /// <summary>
        /// Copies the field definitions of the intersections layer into the new point class,
        /// leaving out the geometry field, the object ID field and any field named Id.
        /// CreateCSPointsAttributes applies the same three exclusions, so each copied field finds
        /// its source there by name. The try wraps the whole loop, so the first field that fails
        /// stops the copying of the rest and only a message is shown.
        /// </summary>
        private static void AddFieldsToCSPoints(IFeatureLayer flayerIntMap, IFeatureClass outIntPointsFC)
        {
            try
            {
                IFields pFields = flayerIntMap.FeatureClass.Fields;
                for (int i = 0; i < pFields.FieldCount; i++)
                {
                    if (pFields.get_Field(i).Type != esriFieldType.esriFieldTypeGeometry &&
                        pFields.get_Field(i).Type != esriFieldType.esriFieldTypeOID &&
                        pFields.get_Field(i).Name != "Id")
                    {
                        CSBasicClass.AddField(outIntPointsFC, pFields.get_Field(i));
                    }
                }
            }
            catch
            {
                MessageBox.Show("fields couldn't be added.");
            }
        }

        /// <summary>
        /// Creates one feature per profile point and fills its attributes from the intersection
        /// feature whose object ID sits at the same index of outIntFIDList;
        /// CreateTopoProfileBresenham builds both lists together, and they must stay parallel. Each
        /// output field is matched to the source field of the same name. Any failure is rethrown
        /// with the original message and added context text.
        /// </summary>
        private static void CreateCSPointsAttributes(IFeatureLayer flayerIntMap, List<Point> outIntPointsList, List<int> outIntFIDList, IFeatureClass outIntPointsFC)
        {
            IFeature pFeatOIntMap = null;
            int i = 0;

            try
            {
                foreach (IPoint pPoint in outIntPointsList)
                {
                    pFeatOIntMap = outIntPointsFC.CreateFeature();
                    pFeatOIntMap.Shape = pPoint;
                    // The feature is stored once with its shape before any attribute is set, and
                    // again after every field.
                    pFeatOIntMap.Store();
                    for (int j = 0; j < outIntPointsFC.Fields.FieldCount; j++)
                    {
                        if (outIntPointsFC.Fields.get_Field(j).Type != esriFieldType.esriFieldTypeGeometry && outIntPointsFC.Fields.get_Field(j).Type != esriFieldType.esriFieldTypeOID && outIntPointsFC.Fields.get_Field(j).Name != "Id")
                        {
                            string fieldName = outIntPointsFC.Fields.get_Field(j).Name;
                            int fieldIdx = flayerIntMap.FeatureClass.FindField(fieldName);
                            // The source feature is fetched by object ID for each field, so a
                            // point with k copied fields costs k GetFeature calls; j indexes the
                            // output class and fieldIdx the source class, because their field
                            // orders need not match.
                            pFeatOIntMap.set_Value(j, flayerIntMap.FeatureClass.GetFeature(outIntFIDList[i]).get_Value(fieldIdx));
                            pFeatOIntMap.Store();
                        }
                    }
                    // i advances once per point, which keeps each point paired with its object ID.
                    i++; 
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\nError in CSToolsClass class.CreateTopoProfile. Points couldn't be added to the feature class from the point list and attributtes weren't filled.");
            }
            
        }

        //* Cross sections tool - creates a cross section profile of the user selected DMR along the selected polyline.
        //* Every segment of the polyline is processed from its FromPoint (moved onto the defined part of the raster)
        //* to its ToPoint; elevations (Zs) for points on the profile line are retrieved via the Bresenham algorithm.
        //* The profile is stored as a polyline shapefile, intersections lying on the segments are stored as
        //* a point shapefile with attributes copied from the intersections layer.
        public static void CreateTopoProfileBresenham(IMxDocument mxdoc, string csLineLayerName, string dmrLayerName, double exag, string outLineLayerName, string intersectLayerName)
        {
            // The selection and layer checks below repeat those of GetCSPolyline, and each failure
            // ends the tool with a message before any output exists.
            IMap map = CSBasicClass.GetMap(mxdoc);
            IFeatureLayer flayerCsLine = CSBasicClass.GetLayerByName2(csLineLayerName, map) as IFeatureLayer;           // gets the layer with cross sections lines

            if (flayerCsLine == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + csLineLayerName);
                return;
            }

            if (flayerCsLine.FeatureClass.ShapeType != esriGeometryType.esriGeometryPolyline)
            {
                MessageBox.Show("it is not polyline geometry, select polyline!");
                return;
            }


            ISelectionSet pSelSet = CSBasicClass.GetSelSet(flayerCsLine);       // gets the selection set of multiple selected features
            int selFCount = CSBasicClass.SelFeatCount(pSelSet);                 // gets number of selected features


            if (selFCount != 1)
            {
                MessageBox.Show("number of selected features must be 1!");
                return;
            }

            IFeature pCurFeat = CSBasicClass.GetSelectedFeature(pSelSet);       // gets the selected feature

            // The segments of this polyline are processed in order, so profile distances run from
            // the start of the line.
            IPolyline polyline = pCurFeat.Shape as IPolyline;        // gets the selected polyline
            double polylineLen = polyline.Length;

            ISegmentCollection segmentCol = polyline as ISegmentCollection;
            ISegment segment;
            int nSegments = segmentCol.SegmentCount;        // gets number of segments for selected polyline


            ESRI.ArcGIS.Carto.ILayer rasterLayer = CSBasicClass.GetLayerByName2(dmrLayerName, map);            // gets the layer with DMR raster
            if (rasterLayer == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + dmrLayerName);
                return;
            }
            IRasterLayer raslayerDMR = rasterLayer as IRasterLayer;                 // transform to RasterLayer mode
            IRaster2 raster2 = raslayerDMR.Raster as IRaster2;                      // transform to Raster mode
            IRasterProps rastProp = raster2 as IRasterProps;
            // MeanCellSize gives the cell width in X and height in Y that set the length of each
            // sampling step.
            IPnt cellSize = rastProp.MeanCellSize();


            ESRI.ArcGIS.Carto.ILayer layerInt = CSBasicClass.GetLayerByName2(intersectLayerName, map);          // gets the layer with intersections
            if (layerInt == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + intersectLayerName);
                return;
            }
            IWorkspaceFactory workspacefactory = CSBasicClass.SHPWorkspaceFactory();
            // The output shapefiles go into the workspace opened on the path of the intersections
            // layer.
            IFeatureWorkspace pFeatureWorkspace = CSBasicClass.FeatureWorkspace(workspacefactory, CSBasicClass.GetPathForALayer(layerInt));

            // Each shape of this layer is read as IPoint in the scan below, so a point layer is
            // expected.
            IFeatureLayer flayerIntMap = layerInt as IFeatureLayer;
            double Az = 0;
            double bearing = 0;
            // Profile vertices from all segments collect here, with X as distance along the line
            // and Y as scaled height.
            IPointCollection outLinePointCol = new PolylineClass();
            IPoint CSPoint = new ESRI.ArcGIS.Geometry.PointClass();

            // Profile positions of intersections and the object IDs of their source features, kept
            // parallel by index for CreateCSPointsAttributes.
            List<Point> outIntPointsList = new List<ESRI.ArcGIS.Geometry.Point>();
            List<int> outIntFIDList = new List<int>();

            object pixelValue = null;

            IFeatureCursor pIntersectionCursor = null;
            IFeature pIntersectionFeature = null;
            IPoint pIntersectionPoint = null;

            // lenCS counts the vertices sampled on the current segment; coveredLength sums the
            // usable length of all earlier segments and offsets the distances of this one.
            double lenCS = 0;
            double coveredLength = 0;

            //Loop trough segments
            for (int i = 0; i < nSegments; i++)
            {
                segment = segmentCol.get_Segment(i);
                ILine line = segment as ILine;

                // The azimuth is turned into degrees by multiplying by 180 / 3.1415 and then into
                // a bearing by CSBasicClass.GetBearing, whose result of -1 marks an error and ends
                // the tool.
                Az = CSBasicClass.Get_Azimuth(line) * 180 / 3.1415;                                          // azimuth of the segment
                bearing = CSBasicClass.GetBearing(Az);

                if (bearing == -1)
                {
                    MessageBox.Show("Error in CSBasicClass.GetBearing.");
                    return;
                }

                int skippedLength = 0;                                                                  // length of the undefined part of the raster at the start of the segment

                //get the exact first coordinates of to be processed part of the raster parallel to the segment, together with to be "skipped" part of the raster
                double fPX = segment.FromPoint.X;       // variable that keeps changing values of X coordinates of the beginning of the "usable" part of the raster parallel to the segment
                double fPY = segment.FromPoint.Y;       // variable that keeps changing values of Y coordinates of the beginning of the "usable" part of the raster parallel to the segment
                // MoveFromPoint moves fPX and fPY past the leading zero cells of the segment and
                // reports the number of steps taken in skippedLength.
                MoveFromPoint(segment, raster2, bearing, ref fPX, ref fPY, out skippedLength);
                MoveFromPoint(segment, raster2, bearing, ref fPX, ref fPY, out skippedLength);
                // A walk that got past the segment length found no data on it; a segment of length
                // 40 whose cells are all 0 ends with skippedLength 41 and stops the tool.
                if (skippedLength > segment.Length)
                {
                    MessageBox.Show("Line is outside the selected DMR.");
                    return;
                }

                // Captured before the steep swap, so they stay map coordinates and the
                // intersection offsets below are measured from here.
                double startX = fPX;                                                              // X coordinate where sampling of the segment begins
                double startY = fPY;                                                             // Y coordinate where sampling of the segment begins


                double tPX = segment.ToPoint.X;
                double tPY = segment.ToPoint.Y;

                // dx and dy are the map-unit extents from the moved start to the segment end, and
                // the larger one becomes the driving axis.
                double dx = Math.Abs(tPX - fPX);
                double dy = Math.Abs(tPY - fPY);

                // For a steep segment X and Y are swapped, so the loop always steps one cell along
                // x; the pixel reads then pass (y, x) to restore map order.
                bool steep = (dy > dx);

                if (steep)
                {
                    double thelp;

                    thelp = dx;
                    dx = dy;
                    dy = thelp;

                    thelp = fPX;
                    fPX = fPY;
                    fPY = thelp;

                    thelp = tPX;
                    tPX = tPY;
                    tPY = thelp;
                }

                // Bresenham decision value: each pass moves x one cell, and y moves one cell only
                // when p is not negative. For dx 100 and dy 40, p starts at -20, becomes 60 after
                // one step, then -60 with a move in y, so y moves about 40 times per 100 steps.
                double p = 2 * dy - dx;

                double x = fPX;
                double y = fPY;

                // Each step is the direction from Step (+1 or -1) times the cell size; after a
                // steep swap stepX walks the map Y axis and stepY the map X axis.
                double stepY = Step(fPY, tPY) * cellSize.Y;
                double stepX = Step(fPX, tPX) * cellSize.X;

                lenCS = 0;

                // The loop runs while x lies between the start and end values of the driving axis,
                // for either direction of travel.
                while ((x <= tPX && x >= fPX) || (x >= tPX && x <= fPX))
                {
                    if (steep)
                    {

                        // After the swap, y holds the map X coordinate and x the map Y coordinate.
                        pixelValue = CSBasicClass.GetPixelValue(raster2, y, x);
                        // A value of 0 counts as no data: the position advances exactly as at the
                        // end of the loop, but no vertex is added and lenCS does not grow.
                        if (Convert.ToDouble(pixelValue) == 0)
                        {
                            x = x + stepX;

                            if (p < 0)
                            {
                                p = p + 2 * dy;
                            }
                            else
                            {
                                p = p + 2 * (dy - dx);
                                y = y + stepY;
                            }
                            continue;
                        }
                        // Profile X is the distance already covered by earlier segments (coveredLength) plus
                        // sampled steps times the cell size projected onto the segment direction;
                        // with a cell of 10 and bearing 60 degrees, step 3 gives 30 / cos(60) =
                        // 60.
                        CSPoint.X = coveredLength + lenCS * cellSize.Y / Math.Cos(bearing * 3.1415 / 180);
                        // Heights are scaled by exag + 1, so exag 0 keeps the raster value and
                        // exag 1 doubles it, turning 250 into 500.
                        CSPoint.Y = Convert.ToDouble(pixelValue) * (exag + 1);

                        outLinePointCol.AddPoint(CSPoint);
                        lenCS++;
                    }
                    else
                    {
                        pixelValue = CSBasicClass.GetPixelValue(raster2, x, y);
                        if (Convert.ToDouble(pixelValue) == 0)
                        {
                            x = x + stepX;

                            if (p < 0)
                            {
                                p = p + 2 * dy;
                            }
                            else
                            {
                                p = p + 2 * (dy - dx);
                                y = y + stepY;
                            }
                            continue;
                        }
                        // In the flat case the cell width is divided by the sine of the bearing to
                        // give the distance along the segment; with a cell of 10 and bearing 90,
                        // step 4 lies 40 past coveredLength.
                        CSPoint.X = coveredLength + lenCS * cellSize.X / Math.Sin(bearing * 3.1415 / 180);
                        CSPoint.Y = Convert.ToDouble(pixelValue) * (exag + 1);
                        outLinePointCol.AddPoint(CSPoint);
                        lenCS++;
                    }

                    // The same Bresenham advance as in the skip branches, applied after a sampled
                    // cell.
                    x = x + stepX;

                    if (p < 0)
                    {
                        p = p + 2 * dy;
                    }
                    else
                    {
                        p = p + 2 * (dy - dx);
                        y = y + stepY;
                    }
                }

                //Loop trough Intersections in  the map
                try
                {
                    // The whole intersections layer is scanned again for each segment, and every
                    // point is tested against that segment.
                    pIntersectionCursor = CSBasicClass.FeatureCursor(flayerIntMap.FeatureClass, null, false);
                    while ((pIntersectionFeature = pIntersectionCursor.NextFeature()) != null)
                    {
                        pIntersectionPoint = pIntersectionFeature.Shape as IPoint;
                        // A point is kept when CSBasicClass.PointOnLine accepts it for this
                        // segment's ends with the argument 1.
                        if (CSBasicClass.PointOnLine(segment.FromPoint, segment.ToPoint, pIntersectionPoint, 1) == true)
                        {
                            // A point that matches the segment's ToPoint to three decimals is left
                            // to the segment that starts there, so a shared vertex is recorded
                            // once.
                            if (Math.Round(pIntersectionPoint.X, 3) == Math.Round(segment.ToPoint.X, 3) && Math.Round(pIntersectionPoint.Y, 3) == Math.Round(segment.ToPoint.Y, 3))
                            {
                                continue;
                            }
                            // The distance along the profile is the point's distance from the
                            // sampling start, so a north-south segment (bearing 0) works too.
                            double deltaX = Math.Abs(pIntersectionPoint.X - startX);
                            double distance = Math.Sqrt(deltaX * deltaX + Math.Pow(pIntersectionPoint.Y - startY, 2));
                            Point topoIntPoint = new Point();
                            // A point 30 from the sampling start on a segment that follows 200 of
                            // earlier usable length lands at profile X 230.
                            topoIntPoint.X = coveredLength + distance;
                            // The height at the intersection is read from the raster at the point
                            // itself and scaled by exag + 1, like the profile vertices.
                            topoIntPoint.Y = Convert.ToDouble(CSBasicClass.GetPixelValue(raster2, pIntersectionPoint.X, pIntersectionPoint.Y)) * (exag + 1);
                            outIntPointsList.Add(topoIntPoint);
                            outIntFIDList.Add(pIntersectionFeature.OID);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The error is rethrown with context added, and the tool ends before any
                    // output is written.
                    throw new Exception(e.Message + "\r\nError in 'Loop through Intersections in  the map'.");
                }
                // The distances of the next segment start after the usable part of this one: a
                // segment of length 100 with 12 skipped steps adds 88.
                coveredLength = coveredLength + segment.Length - skippedLength;
            }//END of LOOP trough segments
            

            //create CS profile line
            CreateProfileLine(mxdoc, pFeatureWorkspace, outLineLayerName, outLinePointCol);

            //create intersections
            IFeatureClass newFC = CSBasicClass.CreatePointShapefile(pFeatureWorkspace, outLineLayerName + "_CS_points", map.SpatialReference);
            // The intersection points go into a separate point shapefile named with _CS_points;
            // the profile line is already written even when this creation fails.
            if (newFC != null)
            {
                CSBasicClass.AddSHPToArcMap(newFC, outLineLayerName + "_CS_points", mxdoc);

                // Fields are copied before the features are created, so CreateCSPointsAttributes
                // finds them by name.
                AddFieldsToCSPoints(flayerIntMap, newFC);
                CreateCSPointsAttributes(flayerIntMap, outIntPointsList, outIntFIDList, newFC);
            }
            else
            {
                MessageBox.Show("new point feature class couldn't be created.");
            }
            MessageBox.Show("Finished.");
        }

        /// <summary>
        /// Walks from the segment start in unit steps along the bearing until a non-zero pixel is
        /// found; stepCount returns the number of steps, which the caller treats as the skipped length.
        /// </summary>
        private static void MoveFromPoint(ISegment segment, IRaster2 raster2, double bearing, ref double fPX, ref double fPY, out int stepCount)
        {
            try
            {
                // The first read is at the segment start; a nonzero value there leaves fPX and fPY
                // unchanged and stepCount at 0.
                object pixelValue = CSBasicClass.GetPixelValue(raster2, segment.FromPoint.X, segment.FromPoint.Y);
                stepCount = 0;
                while (Convert.ToDouble(pixelValue) == 0)
                {
                    // Each position is recomputed from the FromPoint with the current step count
                    // instead of being added up step by step.
                    stepCount = stepCount + 1;
                    // The sign of the ToPoint offset sets the direction, and sin/cos of the
                    // bearing split each unit step into X and Y; with bearing 90, one step moves
                    // +1 in X and 0 in Y.
                    fPX = segment.FromPoint.X + stepCount * Math.Sign(segment.ToPoint.X - segment.FromPoint.X) * Math.Sin(bearing * 3.1415 / 180);
                    fPY = segment.FromPoint.Y + stepCount * Math.Sign(segment.ToPoint.Y - segment.FromPoint.Y) * Math.Cos(bearing * 3.1415 / 180);
                    pixelValue = CSBasicClass.GetPixelValue(raster2, fPX, fPY);
                    // The walk ends once the step count exceeds the segment length, which leaves
                    // stepCount above it for the caller's outside-raster check, with fPX and fPY
                    // at the last tested position.
                    if (stepCount > segment.Length) return;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\nError in CSToolsClass.GetFromPoint.");
            }
        }

        /// <summary>
        /// Returns -1 when the walk goes from a larger to a smaller coordinate and +1 otherwise,
        /// equal values included; Step(500, 420) is -1.
        /// </summary>
        private static double Step(double fP, double tP)
        {
            double num = 0;
            try
            {
                if (fP > tP)
                {
                    num = -1;
                }
                else
                {
                    num = 1;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\nError in CSToolsClass.Step.");
            }
            return num;
        }

        /// <summary>
        /// Crerates profile over the selected polyline by sampling DEM by increments of DEM cellsize and drawing cubic polynome through every 6 sampled points.
        /// </summary>
        /// <param name="mxdoc"></param>
        /// <param name="csLineLayerName"></param>
        /// <param name="dmrLayerName"></param>
        /// <param name="exag"></param>
        /// <param name="outLineLayerName"></param>
        public static void NCreateProfile(IMxDocument mxdoc, string csLineLayerName, string dmrLayerName, double exag, string outLineLayerName)
        {
            IMap map = CSBasicClass.GetMap(mxdoc); //Creates IMap class from current map
            IGeometry geometry = CSBasicClass.GetSelectedFeatureGeometry(map, csLineLayerName);  //Gets selected feature geometry
            // A null geometry covers the case where the named layer has no usable selected
            // feature, and the tool ends with a message.
            if (geometry == null)
            {
                MessageBox.Show("CSBasicClass.GetSelectedFeatureGeometry returned null.");
                return;
            }
            IFeatureLayer flayerCsLine = CSBasicClass.GetLayerByName2(csLineLayerName, map) as IFeatureLayer;           // gets the layer with cross sections lines

            if (flayerCsLine == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + csLineLayerName);
                return;
            }

            if (flayerCsLine.FeatureClass.ShapeType != esriGeometryType.esriGeometryPolyline)
            {
                MessageBox.Show("it is not polyline geometry, select polyline!");
                return;
            }

            IPolyline polyline = geometry as IPolyline; //Creates IPolyline
            double polylineLen = polyline.Length; //Gets polyline length
            ISegmentCollection segmentCol = polyline as ISegmentCollection;
            ISegment segment;
            int nSegments = segmentCol.SegmentCount;

            IRaster2 raster2 = CSBasicClass.GetRaster(dmrLayerName, map);//Gets IRaster2 on raster interface by name	
            IRasterProps rastProp = raster2 as IRasterProps;
            IPnt cellSize = rastProp.MeanCellSize();
            bool cont = true;

            // CSFunctions keeps mapPoints, profilePoints and bezierPoints as static lists, and
            // clearing them first keeps data from an earlier run out of this profile.
            CSFunctions.ClearLists();
            // With CSFunctions.txtYes set, the map points are also written to a text file on the
            // line layer's path; this first call differs from the per-segment calls only in its
            // two flags.
            if(CSFunctions.txtYes)CSFunctions.WriteTxt3(CSFunctions.mapPoints, CSBasicClass.GetPathForALayer(flayerCsLine), outLineLayerName + "_mapPoints", null, true, false);

            for (int i = 0; i < nSegments; i++)
            {
                // The first segment samples from its own FromPoint, and later ones start one step
                // in, because the previous segment already ended with a sample at the shared
                // vertex when that cell has data.
                cont = (i != 0);
                segment = segmentCol.get_Segment(i);
                double fX = segment.FromPoint.X;
                double fY = segment.FromPoint.Y;
                double tX = segment.ToPoint.X;
                double tY = segment.ToPoint.Y;
                
                double length = CSFunctions.CSLength(Math.Abs(fX - tX), Math.Abs(fY - tY));
                
                // Fills CSFunctions.mapPoints with [x, y, z] samples of this segment, stepping one
                // cell width along the driving axis.
                CreateMapPointsFromRaster(fX, fY, tX, tY,cellSize.X , cont, raster2, exag);

                if (CSFunctions.txtYes)
                {
                    CSFunctions.WriteTxt3(CSFunctions.mapPoints, CSBasicClass.GetPathForALayer(flayerCsLine), outLineLayerName + "_mapPoints", null, false, true);
                }
                // The samples go to CSFunctions.CreateProfilePoints with the segment start, and
                // mapPoints is then cleared so each call sees only its own segment's samples.
                CSFunctions.CreateProfilePoints(fX, fY, CSFunctions.mapPoints);
                CSFunctions.mapPoints.Clear();
            }

            // The profile points are passed through CreateBezierPoints6 with a block size of six.
            CSFunctions.CreateBezierPoints6(CSFunctions.profilePoints, 6);

            //Since CreateBezierPoints6 works only with blocks of six points this
            //is needed if last segment has less than 6 points
            List<double[]> seqPoints = new List<double[]>(CSFunctions.bezierPoints);
            // bezierPoints keeps its first three entries while the copy drops them, and the copy
            // is run through CreateBezierPoints6 again; both RemoveRange calls need at least three
            // entries, or they throw.
            CSFunctions.bezierPoints.RemoveRange(3, CSFunctions.bezierPoints.Count - 3);
            seqPoints.RemoveRange(0, 3);
            CSFunctions.CreateBezierPoints6(seqPoints, 6);

            if (CSFunctions.txtYes)
            {
                CSFunctions.WriteTxt3(CSFunctions.profilePoints, CSBasicClass.GetPathForALayer(flayerCsLine),
                    outLineLayerName + "_profilePoints", null, true, false);
                CSFunctions.WriteTxt3(CSFunctions.bezierPoints, CSBasicClass.GetPathForALayer(flayerCsLine),
                    outLineLayerName + "_bezierPoints", null, true, false);
            }

            
            IWorkspaceFactory shpWorkspaceFactory = CSBasicClass.SHPWorkspaceFactory();
            IFeatureWorkspace featW = CSBasicClass.FeatureWorkspace(shpWorkspaceFactory, CSBasicClass.GetPathForALayer(flayerCsLine));
            // The final bezierPoints become the vertices of the output polyline in the line
            // layer's path, and the static lists are cleared afterwards for the next tool.
            CreateProfileLine(mxdoc, featW, outLineLayerName, CreatePointColLine(CSFunctions.bezierPoints));
            CSFunctions.ClearLists();
        }

        /// <summary>
        ///Samples segment from FromPoint to ToPoint by increments of cellsize. Adds to the list of "mapPoints". 
        /// </summary>
        /// <param name="fX"></param>
        /// <param name="fY"></param>
        /// <param name="tX"></param>
        /// <param name="tY"></param>
        /// <param name="cellsize"></param>
        /// <param name="cont"></param>
        /// <param name="raster2"></param>
        /// <param name="exag"></param>
        public static void CreateMapPointsFromRaster(double fX, double fY, double tX, double tY, double cellsize, bool cont, IRaster2 raster2, double exag)
        {
            double deltaX = tX - fX;
            double deltaY = tY - fY;

            double azimuthFrom2Points = OAFunctions.GetAzimuthFrom2Points(deltaX, deltaY);
            // positiveTan is used as an angle in degrees that splits each step into its X and Y
            // parts.
            double positiveTan = OAFunctions.GetPositiveTan(deltaX, deltaY);

            // The axis with the larger extent drives the walk, so each sample moves exactly one
            // cell along it.
            bool steep = (Math.Abs(deltaY) > Math.Abs(deltaX));

            object pixelValue = null;
            if (steep)
            {
                // Steep case: one cell in Y, step is the matching distance along the segment, and
                // stepX is the X part of that distance. The values are kept in CSFunctions fields,
                // where they remain after the call.
                CSFunctions.step = cellsize / Math.Cos(positiveTan * 3.1415 / 180);
                CSFunctions.stepY = cellsize * OAFunctions.Step(fY, tY);

                CSFunctions.stepX = Math.Sin(positiveTan * 3.1415 / 180) * CSFunctions.step * OAFunctions.Step(fX, tX);

            }
            else
            {
                // Flat case: one cell in X; with cell 10 and an angle of 60 degrees, step is 10 /
                // sin 60 ≈ 11.55 and stepY ≈ 5.77, a rise of tan 30 per unit of X.
                CSFunctions.step = cellsize / Math.Sin(positiveTan * 3.1415 / 180);
                CSFunctions.stepX = cellsize * OAFunctions.Step(fX, tX);
                CSFunctions.stepY = Math.Cos(positiveTan * 3.1415 / 180) * CSFunctions.step * OAFunctions.Step(fY, tY);
            }


            // With cont true the first sample is one step along the segment from the FromPoint;
            // Convert.ToInt32 turns the flag into 0 or 1.
            double pX = fX + Convert.ToInt32(cont) * CSFunctions.stepX;
            double pY = fY + Convert.ToInt32(cont) * CSFunctions.stepY;
            double pZ = 0;

            int i = 0;
            if (steep)
            {

                // Multiplying both sides by the direction sign lets one <= test serve both
                // directions: going south the sign is -1, and the test becomes pY >= tY.
                while (pY * OAFunctions.Step(fY, tY) <= tY * OAFunctions.Step(fY, tY))                          // ("pixelValue" holds value of a RASTER CELL)                                
                {
                    pixelValue = CSBasicClass.GetPixelValue(raster2, pX, pY);
                    // Cells of 0 are skipped without a sample, and positions are rounded to three
                    // decimals at every step so that repeated additions keep a fixed precision.
                    if (Convert.ToDouble(pixelValue) == 0)
                    {
                        pY = Math.Round(pY + CSFunctions.stepY, 3);
                        pX = Math.Round(pX + CSFunctions.stepX, 3);
                        i++;
                        continue;
                    }
                    // The height is the cell value times exag, unlike the exag + 1 factor used in
                    // CreateTopoProfileBresenham.
                    pZ = Convert.ToDouble(pixelValue) * exag;
                    CSFunctions.mapPoints.Add(new double[] { pX, pY, pZ });
                    pY = Math.Round(pY + CSFunctions.stepY, 3);
                    pX = Math.Round(pX + CSFunctions.stepX, 3);
                    i++;
                }
            }
            else
            {
                // Flat case: the same sign trick applied to X; going east with sign +1 the loop
                // runs while pX <= tX.
                while (pX * OAFunctions.Step(fX, tX) <= tX * OAFunctions.Step(fX, tX))
                {
                    pixelValue = CSBasicClass.GetPixelValue(raster2, pX, pY);
                    if (Convert.ToDouble(pixelValue) == 0)
                    {
                        pY = Math.Round(pY + CSFunctions.stepY, 3);
                        pX = Math.Round(pX + CSFunctions.stepX, 3);
                        i++;
                        continue;
                    }
                    pZ = Convert.ToDouble(pixelValue) * exag;
                    CSFunctions.mapPoints.Add(new double[] { pX, pY, pZ });
                    pY = Math.Round(pY + CSFunctions.stepY, 3);
                    pX = Math.Round(pX + CSFunctions.stepX, 3);
                    i++;
                }
            }

            // The segment's ToPoint is sampled exactly as the last entry, since the fixed steps
            // seldom land on it; with no data there the segment ends at its last stepped sample.
            pixelValue = CSBasicClass.GetPixelValue(raster2, tX, tY);
            if (Convert.ToDouble(pixelValue) == 0)
            {
                return;
            }
            pZ = Convert.ToDouble(pixelValue) * exag;
            CSFunctions.mapPoints.Add(new double[] { tX, tY, pZ });
        }

        /// <summary>
        /// Builds a polyline point collection from the first two values of each entry, so every
        /// entry needs at least two values.
        /// </summary>
        public static IPointCollection CreatePointColLine(List<double[]> coordsList)
        {
            IPointCollection pCol = new PolylineClass();
            IPoint pt = new ESRI.ArcGIS.Geometry.Point();

            for (int i = 0; i < coordsList.Count; i++)
            {
                pt.X = coordsList[i][0];
                pt.Y = coordsList[i][1];
                pCol.AddPoint(pt);
            }
            return pCol;
        }

        /// <summary>
        /// Adds the given points in order to a new polyline collection.
        /// </summary>
        public static IPointCollection CreatePointColLine2(List<Point> pointList)
        {
            IPointCollection pCol = new PolylineClass();

            for (int i = 0; i < pointList.Count; i++)
            {
                pCol.AddPoint(pointList[i]);
            }
            return pCol;
        }

        /// <summary>
        /// Sets a Z value on a point, leaving null or empty points as they are.
        /// </summary>
        public void SetZValueOnPoint(IPoint point, double zValue)
        {
            if (point == null || point.IsEmpty)
                return;
            //Make sure than Z value measure is On.
            IZAware zAware = (IZAware)point;
            zAware.ZAware = true;

            //Set the Z value.
            point.Z = zValue;
        }
        /// <summary>
        /// Multipoint counterpart of CreatePointColLine that creates a new point for each entry
        /// from its X and Y.
        /// </summary>
        public static IPointCollection CreatePointColMultiPoint(List<double[]> coordsList)
        {
            IPointCollection pCol = new MultipointClass();
            IPoint pt;
            for (int i = 0; i < coordsList.Count; i++)
            {
                pt = new ESRI.ArcGIS.Geometry.PointClass();
                pt.X = coordsList[i][0];
                pt.Y = coordsList[i][1];
                pCol.AddPoint(pt);
            }
            return pCol;
        }

        /// <summary>
        /// Returns null after a message for a null or empty list, so callers must check the result.
        /// Adding stops at the first null entry: for {a, b, null, c} only a and b are added.
        /// </summary>
        public static IPointCollection CreatePointColMultiPoint(List<Point> pList)
        {
            if (pList == null || pList.Count == 0)
            {
                MessageBox.Show("Problem. Method CreatePointColMultiPoint has empty input.");
                return null;
            }
            IPointCollection pCol = new MultipointClass();
            for (int i = 0; i < pList.Count; i++)
            {
                if (pList[i] == null)
                {
                    break;
                }
                pCol.AddPoint(pList[i]);
            }
            return pCol;
        }

        /// <summary>
        /// This method uses raster layer as input and is using ReadIntersectionsToLists method that calculates coordinates of the intersections between samples
        /// and reads attribute fields from intersections feature.
        /// </summary>
        /// <param name="mxdoc"></param>
        /// <param name="csLineLayerName"></param>
        /// <param name="dmrLayerName"></param>
        /// <param name="exag"></param>
        /// <param name="outLineLayerName"></param>
        /// <param name="intersectLayerName"></param>
        /// <param name="intIdField"></param>
        public static void Intersections(IMxDocument mxdoc, string csLineLayerName, string dmrLayerName, double exag, string outLineLayerName, string intersectLayerName, string intIdField)
        {
            try
            {
                IMap map = CSBasicClass.GetMap(mxdoc);
                IFeatureLayer flayerCsLine = CSBasicClass.GetLayerByName2(csLineLayerName, map) as IFeatureLayer;

                if (flayerCsLine == null)
                {
                    MessageBox.Show("Layer with specified name wasn't found: " + csLineLayerName);
                    return;
                }

                if (flayerCsLine.FeatureClass.ShapeType != esriGeometryType.esriGeometryPolyline)
                {
                    MessageBox.Show("it is not polyline geometry, select polyline!");
                    return;
                }

                ISelectionSet pSelSet = CSBasicClass.GetSelSet(flayerCsLine);       // gets the selection set of multiple selected features
                int selFCount = CSBasicClass.SelFeatCount(pSelSet);                 // gets number of selected features


                if (selFCount != 1)
                {
                    MessageBox.Show("number of selected features must be 1!");
                    return;
                }

                IFeature pCurFeat = CSBasicClass.GetSelectedFeature(pSelSet);       // gets the selected feature

                IPolyline polyline = pCurFeat.Shape as IPolyline;        // gets the selected polyline
                double polylineLen = polyline.Length;

                ISegmentCollection segmentCol = polyline as ISegmentCollection;
                ISegment segment;
                int nSegments = segmentCol.SegmentCount;        // gets number of segments for selected polyline


                ESRI.ArcGIS.Carto.ILayer rasterLayer = CSBasicClass.GetLayerByName2(dmrLayerName, map);            // gets the layer with DMR raster
                if (rasterLayer == null)
                {
                    MessageBox.Show("Layer with specified name wasn't found: " + dmrLayerName);
                    return;
                }
                IRasterLayer raslayerDMR = rasterLayer as IRasterLayer;                 // transform to RasterLayer mode
                IRaster2 raster2 = raslayerDMR.Raster as IRaster2;                      // transform to Raster mode
                IRasterProps rastProp = raster2 as IRasterProps;
                IPnt cellSize = rastProp.MeanCellSize();

                ESRI.ArcGIS.Carto.ILayer layerInt = CSBasicClass.GetLayerByName2(intersectLayerName, map);          // gets intersected layer 
                if (layerInt == null)
                {
                    MessageBox.Show("Layer with specified name wasn't found: " + intersectLayerName);
                    return;
                }

                IFeatureLayer flayerIntMap = layerInt as IFeatureLayer;

                bool cont = true;
                CSFunctions.ClearLists();                                   // clears all static lists that are used inside CSFunctions class

                IWorkspaceFactory shpWorkspaceFactory = CSBasicClass.SHPWorkspaceFactory();
                // Output goes to the workspace on the path of the cross-section line layer,
                // whereas CreateTopoProfileBresenham uses the path of the intersections layer.
                IFeatureWorkspace pFeatureWorkspace = CSBasicClass.FeatureWorkspace(shpWorkspaceFactory, CSBasicClass.GetPathForALayer(flayerCsLine));

                //create intersections
                IFeatureClass newFC = CSBasicClass.CreatePointShapefile(pFeatureWorkspace, outLineLayerName + "_CS_points", mxdoc.FocusMap.SpatialReference);
                if (newFC == null)
                {
                    MessageBox.Show("Newshp was not created.");
                    return;
                }
                // FindField gives -1 for a missing name, so get_Field is called only for a real
                // index, and a missing ID field ends the tool with a message.
                int intIdFieldIdx = flayerIntMap.FeatureClass.Fields.FindField(intIdField);
                IField pField = intIdFieldIdx >= 0 ? flayerIntMap.FeatureClass.Fields.get_Field(intIdFieldIdx) : null;
                if (pField == null)
                {
                    MessageBox.Show("Intersections ID field was not found in the table.");
                    return;
                }
                // The ID field definition is copied from the intersections layer, so the output
                // keeps its type; intId is its index in the new class.
                CSBasicClass.AddField(newFC, pField);
                int intId = newFC.Fields.FindField(intIdField);
                CSBasicClass.AddSHPToArcMap(newFC, outLineLayerName + "_CS_points", mxdoc);
                
                List<double[]> mapIntPointsList = new List<double[]>();
                List<object> intAttsList = new List<object>();
                for (int i = 0; i < nSegments; i++)
                {
                    if (i == 0) cont = false;
                    segment = segmentCol.get_Segment(i);
                    double fX = segment.FromPoint.X;
                    double fY = segment.FromPoint.Y;
                    double tX = segment.ToPoint.X;
                    double tY = segment.ToPoint.Y;

                    double length = CSFunctions.CSLength(Math.Abs(fX - tX), Math.Abs(fY - tY));
                    
                    // Reads the intersections on this segment as [x, y, z] entries with their ID
                    // values in a parallel list, and both lists are replaced on every call.
                    ReadIntersectionsToLists(flayerIntMap, segment, raster2, exag, intIdField, out mapIntPointsList, out intAttsList);
                    
                    // A segment with no intersections on data cells adds nothing.
                    if(mapIntPointsList.Count!=0 || intAttsList.Count!=0)
                    {
                        // The segment start goes to CreateProfilePoints together with the map
                        // points, and the profile points are built in CSFunctions.profilePoints.
                        CSFunctions.CreateProfilePoints(fX, fY, mapIntPointsList);
                        mapIntPointsList.Clear();
                        // Points are written only when the number of profile points matches the
                        // number of ID values, because CreatePointsFromList2 pairs them by index;
                        // both lists are then cleared for the next segment.
                        if (CSFunctions.profilePoints.Count == intAttsList.Count)
                        {
                            CreatePointsFromList2(newFC, CSFunctions.profilePoints, intAttsList, intId);
                            intAttsList.Clear();
                            CSFunctions.profilePoints.Clear();
                        }
                        
                    }
                    
                } //END of loop trough segments
                // The static lists are cleared at the end, so the next tool starts from empty
                // lists.
                CSFunctions.ClearLists();
            }
            catch (Exception e)
            {
                // Any error is rethrown with the method name added, and the shapefile and layer
                // created earlier stay in place.
                throw new Exception(e.Message + "\r\nError in CSToolsClass.Intersections.");
            }
        }

        /// <summary>
        /// Overload for callers that already hold the line, the workspace and the raster: it skips
        /// the layer and selection checks and otherwise runs the same per-segment steps, writing
        /// the _CS_points shapefile into fws.
        /// </summary>
        public static void Intersections(IMxDocument mxdoc, IPolyline polyline, IFeatureWorkspace fws, IRaster2 raster2, double exag, string outLineLayerName, string intersectLayerName, string intIdField)
        {
            try
            {
                IMap map = CSBasicClass.GetMap(mxdoc);

                ISegmentCollection segmentCol = polyline as ISegmentCollection;
                ISegment segment;
                int nSegments = segmentCol.SegmentCount;        // gets number of segments for selected polyline

                ESRI.ArcGIS.Carto.ILayer layerInt = CSBasicClass.GetLayerByName2(intersectLayerName, map);          // gets intersected layer 
                if (layerInt == null)
                {
                    MessageBox.Show("Layer with specified name wasn't found: " + intersectLayerName);
                    return;
                }

                IFeatureLayer flayerIntMap = layerInt as IFeatureLayer;

                bool cont = true;
                CSFunctions.ClearLists();                                   // clears all static lists that are used inside CSFunctions class
                
                //create intersections
                IFeatureClass newFC = CSBasicClass.CreatePointShapefile(fws, outLineLayerName + "_CS_points", mxdoc.FocusMap.SpatialReference);
                if (newFC == null)
                {
                    MessageBox.Show("Newshp was not created.");
                    return;
                }
                // As in the first overload, a missing ID field ends the tool before any feature is
                // written.
                int intIdFieldIdx = flayerIntMap.FeatureClass.Fields.FindField(intIdField);
                IField pField = intIdFieldIdx >= 0 ? flayerIntMap.FeatureClass.Fields.get_Field(intIdFieldIdx) : null;
                if (pField == null)
                {
                    MessageBox.Show("Intersections ID field was not found in the table.");
                    return;
                }
                CSBasicClass.AddField(newFC, pField);
                int intId = newFC.Fields.FindField(intIdField);
                CSBasicClass.AddSHPToArcMap(newFC, outLineLayerName + "_CS_points", mxdoc);

                List<double[]> mapIntPointsList = new List<double[]>();
                List<object> intAttsList = new List<object>();
                for (int i = 0; i < nSegments; i++)
                {
                    if (i == 0) cont = false;
                    segment = segmentCol.get_Segment(i);
                    double fX = segment.FromPoint.X;
                    double fY = segment.FromPoint.Y;
                    double tX = segment.ToPoint.X;
                    double tY = segment.ToPoint.Y;

                    double length = CSFunctions.CSLength(Math.Abs(fX - tX), Math.Abs(fY - tY));

                    ReadIntersectionsToLists(flayerIntMap, segment, raster2, exag, intIdField, out mapIntPointsList, out intAttsList);

                    // A coordinate and an ID value are added together in ReadIntersectionsToLists,
                    // so a segment without intersections leaves both lists empty and is skipped.
                    if (mapIntPointsList.Count != 0 || intAttsList.Count != 0)
                    {
                        CSFunctions.CreateProfilePoints(fX, fY, mapIntPointsList);
                        mapIntPointsList.Clear();
                        // Profile points are written only when their count equals the number of ID
                        // values, which keeps each point paired with its own ID.
                        if (CSFunctions.profilePoints.Count == intAttsList.Count)
                        {
                            CreatePointsFromList2(newFC, CSFunctions.profilePoints, intAttsList, intId);
                            intAttsList.Clear();
                            CSFunctions.profilePoints.Clear();
                        }
                    }
                } //END of loop trough segments
                CSFunctions.ClearLists();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\nError in CSToolsClass.Intersections.");
            }
        }

        /// <summary>
        /// Returns [x, y, z] for each intersection point lying on the segment, leaving out points
        /// at its ToPoint and on cells of value 0; z is the cell value times exag. The whole layer
        /// is scanned on each call.
        /// </summary>
        private static List<double[]> ReadIntCoords(IFeatureLayer flayerIntMap, ISegment segment, IRaster2 raster2, double exag)
        {
            IFeatureCursor pIntersectionCursor = null;
            IFeature pIntersectionFeature = null;
            IPoint pIntersectionPoint = null;

            pIntersectionCursor = CSBasicClass.FeatureCursor(flayerIntMap.FeatureClass, null, false);
            object pixelValue = null;
            List<double[]> mapIntPointsList = new List<double[]>();
            int i = 0;
            while ((pIntersectionFeature = pIntersectionCursor.NextFeature()) != null)
            {
                pIntersectionPoint = pIntersectionFeature.Shape as IPoint;
                if (CSBasicClass.PointOnLine(segment.FromPoint, segment.ToPoint, pIntersectionPoint, 1) == true)
                {
                    if (Math.Round(pIntersectionPoint.X, 3) != Math.Round(segment.ToPoint.X, 3) ||
                       Math.Round(pIntersectionPoint.Y, 3) != Math.Round(segment.ToPoint.Y, 3))
                    {
                        
                        pixelValue = CSBasicClass.GetPixelValue(raster2, pIntersectionPoint.X, pIntersectionPoint.Y);
                        if (Convert.ToDouble(pixelValue) != 0)
                        {
                            mapIntPointsList.Add(new double[3] { pIntersectionPoint.X, 
                                                                pIntersectionPoint.Y,
                                                                Convert.ToDouble(pixelValue) * exag });
                        }
                    }
                }
                i++;
            }
            // With CSFunctions.txtYes set, the list is also written out under the name intPoints.
            if (CSFunctions.txtYes)
            {
                CSFunctions.WriteTxt2(mapIntPointsList, "intPoints");
            }
            return mapIntPointsList;
        }

        /// <summary>
        /// For a user selected cross section line, reads intersections and their attribute fields, stores them into the list.
        /// Collecion of lists is further used to create a shp file of intersections and their attributes along with the topo profile in the Map.
        /// </summary>
        /// <param name="flayerIntMap"></param>
        /// <param name="segment"></param>
        /// <param name="raster2"></param>
        /// <param name="exag"></param>
        /// <param name="intIdField"></param>
        /// <param name="mapIntPointsList"></param>
        /// <param name="intAttsList"></param>
        private static void ReadIntersectionsToLists(IFeatureLayer flayerIntMap, ISegment segment, IRaster2 raster2, double exag, string intIdField, out List<double[]> mapIntPointsList,out List<object> intAttsList)
        {
            try
            {
                // Both lists are created here, so each call returns only the data of its own
                // segment.
                mapIntPointsList = new List<double[]>();
                intAttsList = new List<object>();

                IFeatureCursor pIntersectionCursor = null;
                IFeature pIntersectionFeature = null;
                IPoint pIntersectionPoint = null;

                pIntersectionCursor = CSBasicClass.FeatureCursor(flayerIntMap.FeatureClass, null, false);
                object pixelValue = null;

                int i = 0;
                while ((pIntersectionFeature = pIntersectionCursor.NextFeature()) != null)
                {
                    pIntersectionPoint = pIntersectionFeature.Shape as IPoint;
                    if (CSBasicClass.PointOnLine(segment.FromPoint, segment.ToPoint, pIntersectionPoint, 1) == true)
                    {
                        // A point at the segment's ToPoint, to three decimals, is left to the
                        // segment that starts there.
                        if (Math.Round(pIntersectionPoint.X, 3) != Math.Round(segment.ToPoint.X, 3) ||
                           Math.Round(pIntersectionPoint.Y, 3) != Math.Round(segment.ToPoint.Y, 3))
                        {
                            
                            pixelValue = CSBasicClass.GetPixelValue(raster2, pIntersectionPoint.X, pIntersectionPoint.Y);
                            if (Convert.ToDouble(pixelValue) != 0)
                            {
                                // A coordinate entry and an ID value are added together, so both
                                // lists always have the same length.
                                mapIntPointsList.Add(new double[3] { pIntersectionPoint.X, 
                                                                pIntersectionPoint.Y,
                                                                Convert.ToDouble(pixelValue) * exag });
                                // A null ID becomes 0, so every kept point has a value; FindField
                                // runs for each feature and depends on the ID field that the
                                // Intersections methods checked first.
                                if (pIntersectionFeature.get_Value(flayerIntMap.FeatureClass.FindField(intIdField)) != System.DBNull.Value)
                                {
                                    intAttsList.Add(pIntersectionFeature.get_Value(flayerIntMap.FeatureClass.FindField(intIdField)));
                                }
                                else
                                {
                                    intAttsList.Add(0);
                                }
                            }
                        }
                    }
                    i++;
                }
                if (CSFunctions.txtYes)
                {
                    CSFunctions.WriteTxt2(mapIntPointsList, "intPoints");
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\nError in CSToolsClass.ReadIntersectionsToLists.");
            }
        }

        /// <summary>
        /// Apparent dips along the selected cross section line: the planes of the tecto layer (selected, else all)
        /// averaged within pv of samples every n map units, with their apparent dips on each segment's azimuth.
        /// </summary>
        public static void CSApparentDipsTool(IMxDocument mxdoc, string csLineLayerName, string dmrLayerName, string tectoLayerName,
            string DDfieldName, string DfieldName, double pv, double n, double exag, string outLayerName)
        {
            IMap map = CSBasicClass.GetMap(mxdoc);
            CrossSectionParams.CSPolyline = null;                   // a run without one selected line must not reuse the previous line
            // GetCSPolyline shows its own message on failure and leaves the field null, which ends
            // the tool on the next line.
            GetCSPolyline(map, csLineLayerName);
            IPolyline polyline = CrossSectionParams.CSPolyline;
            if (polyline == null) return;
            IFeatureLayer flayerCsLine = CSBasicClass.GetLayerByName2(csLineLayerName, map) as IFeatureLayer;

            IRaster2 raster2 = CSBasicClass.GetRaster(dmrLayerName, map);
            // A null raster ends the tool here without a message.
            if (raster2 == null) return;

            IFeatureLayer flayerTecto = CSBasicClass.GetLayerByName2(tectoLayerName, map) as IFeatureLayer;
            if (flayerTecto == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + tectoLayerName);
                return;
            }

            int DDfieldIdx = flayerTecto.FeatureClass.Fields.FindField(DDfieldName);
            int DfieldIdx = flayerTecto.FeatureClass.Fields.FindField(DfieldName);
            // Both orientation fields are required, and FindField returns -1 for a missing name.
            if (DDfieldIdx == -1 || DfieldIdx == -1)
            {
                MessageBox.Show("Fields: " + DDfieldName + " or " + DfieldName + " wasn't found in the input table.");
                return;
            }

            IFeatureCursor fCur = CSBasicClass.GetFeatureCursorFromSelectionOrAllFeatures(flayerTecto, null, esriSpatialRelEnum.esriSpatialRelIntersects, "");
            // A null cursor ends the tool before any output exists.
            if (fCur == null) return;
            // tectoList is built once and reused for every segment and every sample.
            List<object[]> tectoList = CSBasicClass.ListOfXYOrientations(fCur, DDfieldIdx, DfieldIdx);

            ISegmentCollection segmentCol = polyline as ISegmentCollection;
            List<object[]> csSpatialList = new List<object[]>();
            CSFunctions.ClearLists();
            for (int i = 0; i < segmentCol.SegmentCount; i++)
            {
                ISegment segment = segmentCol.get_Segment(i);
                double fX = segment.FromPoint.X;
                double fY = segment.FromPoint.Y;
                double tX = segment.ToPoint.X;
                double tY = segment.ToPoint.Y;

                CSFunctions.CSLength(Math.Abs(fX - tX), Math.Abs(fY - tY));      // keeps startLength of this segment
                // The segment azimuth sets both the sampling direction and the direction in which
                // apparent dips are taken.
                double segAz = OAFunctions.GetAzimuthFrom2Points(tX - fX, tY - fY);
                // conti is false for the first segment only, as cont in NCreateProfile.
                csSpatialList.AddRange(SpatialAveragesAlongTheCSline(tectoList, fX, fY, tX, tY, segAz, i != 0, raster2, exag, n, pv, DDfieldName, DfieldName));
            }
            CSFunctions.ClearLists();

            // The output lies on the profile: "x" is the length along the line and "y" the height.
            string[] fields = new string[8] { "mapX", "mapY", "z", "x", "y", DDfieldName, DfieldName, "appDip" };
            // Each row holds eight values in the order of fields, and the rows of all segments are
            // exported to the path of the line layer.
            CSBasicClass.ExportOutput(mxdoc, fields, csSpatialList, CSBasicClass.GetPathForALayer(flayerCsLine), outLayerName, "export");
        }//**END of CSApparentDipsTool

        /// <summary>
        /// Method for generating a list of spatial averages along the current CS polyline
        /// </summary>
        /// <param name="tectoList"></param>
        /// <param name="fX"></param>
        /// <param name="fY"></param>
        /// <param name="tX"></param>
        /// <param name="tY"></param>
        /// <param name="segAz"></param>
        /// <param name="conti"></param>
        /// <param name="raster2"></param>
        /// <param name="exag"></param>
        /// <param name="n"></param>
        /// <param name="pv"></param>
        /// <returns></returns>
        private static List<object[]> SpatialAveragesAlongTheCSline(List<object[]> tectoList, double fX, double fY, double tX, double tY, double segAz, bool conti,
                                            IRaster2 raster2, double exag, double n, double pv, string ddfieldname, string dfieldname)
        {
            List<object[]> csSpatialList = new List<object[]>();

            object pixelValue = null;

            OAFunctions oc = new OAFunctions();
            // gX and gY split a step of n map units along the azimuth, measured from the Y axis:
            // azimuth 90 with n 50 gives gX 50 and gY about 0.
            double gX = System.Math.Sin(oc.Radians(segAz)) * n;
            double gY = System.Math.Cos(oc.Radians(segAz)) * n;

            // With conti true the first sample lies one step of n along the segment; otherwise it
            // is the segment start.
            double pX = fX + Convert.ToInt32(conti) * gX;
            double pY = fY + Convert.ToInt32(conti) * gY;

            double pZ = 0;
            double outCurrLenX = 0; double outCurrLenY = 0; double outCurrLen = 0;  //length and elevation values in the segment
            int i = 0;

            PlaneStr planestr = new PlaneStr();
            
            // The axis with the larger extent decides when the walk passes the segment end, and
            // the direction sign turns it into one <= test, as in CreateMapPointsFromRaster.
            bool steep = (Math.Abs(tY - fY) > Math.Abs(tX - fX));
            while (steep ? pY * OAFunctions.Step(fY, tY) <= tY * OAFunctions.Step(fY, tY)
                         : pX * OAFunctions.Step(fX, tX) <= tX * OAFunctions.Step(fX, tX))
            {
                pixelValue = CSBasicClass.GetPixelValue(raster2, pX, pY);
                // Cells of 0 are skipped: the position advances, but no row is made.
                if (Convert.ToDouble(pixelValue) == 0)
                {
                    pY = pY + gY;
                    pX = pX + gX;
                    i++;
                    continue;
                }
                pZ = Convert.ToDouble(pixelValue) * exag;

                // The tecto planes around the sample, within pv, are summed and averaged; a null
                // result means no average at this place, and the sample adds no row.
                planestr = OAFunctions.AvearagOrientation(OAFunctions.SumOfOrMatrices(pX, pY, tectoList, pv));
                if (planestr != null)
                {
                    // The distance along the profile is the straight distance from the segment
                    // start plus CSFunctions.startLength; a sample at (30, 40) from the start
                    // after 200 of earlier length gets 250.
                    outCurrLenX = Math.Abs(fX - pX);
                    outCurrLenY = Math.Abs(fY - pY);
                    outCurrLen = Math.Sqrt(Math.Pow(outCurrLenX, 2) + Math.Pow(outCurrLenY, 2));
                    outCurrLen = Math.Round(outCurrLen + CSFunctions.startLength, 3);

                    // Apparent dip of the averaged plane in the direction of the segment azimuth.
                    double appD = oc.AppDip(segAz, planestr.dipdir, planestr.dip);
                    // Coordinates, height and distance are rounded to whole units with
                    // Math.Round's default to-even rule, and the height fills both the z and the y
                    // column.
                    csSpatialList.Add(new object[] {    Math.Round(pX),
                                                        Math.Round(pY),
                                                        Math.Round(pZ),
                                                        Math.Round(outCurrLen),
                                                        Math.Round(pZ),
                                                        planestr.dipdir,
                                                        planestr.dip,
                                                        appD
                    });
                }

                pY = pY + gY;
                pX = pX + gX;
                i++;
            }

            return csSpatialList;
        }//END of SpatialAveragesAlongTheCSline function
        


    }//END of class
}//END of namespace
