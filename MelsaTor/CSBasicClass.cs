using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.DataSourcesOleDB;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.GeoDatabaseUI;
using stdole;


namespace MelsaTor
{
    public class CSBasicClass
    {
        public static int noFtsToProcess;

        #region map, dataframe, background color, layers, data sources

        #region map&dataframe 

        public static IMap GetMap(IMxDocument mxdoc)
        {
            return mxdoc.FocusMap;
        }

        /// <summary>
        /// returns new Map to IMaps
        /// Disclaimer - when new map is created, the mxdoc is automatically hooked on the new map
        /// </summary>
        /// <param name="mxdoc"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IMap CreateNewMap(IMxDocument mxdoc, string name)
        {
            try
            {
                IMaps maps = mxdoc.Maps;
                IMap pMap = maps.Create();//creates map in mxdoc
                pMap.Name = name;
                return pMap;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSTools.CSToolsClass.CreateNewMap.");
            }
        }

        /// <summary>
        /// method to set map sizes(overlay frame) in PageLayout view;
        /// shows up as red rectangle in Page Layout view
        /// </summary>
        /// <param name="mxdoc">mxdocument</param>
        /// <param name="pMap">map to add into</param>
        /// <param name="DFSize">4 values to describe: minx,miny,maxx,maxy</param>
        /// <returns></returns>
        public static void AddDataFrame(IMxDocument mxdoc, IMap pMap, List<int> DFSize)
        {
            try
            {
                IMapFrame newMapFrame = new MapFrameClass();
                newMapFrame.Map = pMap;
                IElement mapFrameElement = newMapFrame as IElement;
                IEnvelope env = new EnvelopeClass();
                // DFSize must hold at least 4 values in page units: minx, miny, maxx, maxy.
                env.PutCoords(DFSize[0], DFSize[1], DFSize[2], DFSize[3]);
                mapFrameElement.Geometry = env;
                IGraphicsContainer graphicCont = mxdoc.PageLayout as IGraphicsContainer;
                // Index 0 puts the frame as the first element in the container.
                graphicCont.AddElement(mapFrameElement, 0);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSTools.CSToolsClass.AddDataFrame.");
            }
        }

        /// <summary>
        /// //focus map to active  DataboundView (PageLayout || ActivatedView) because of changing
        ///  the data frame to appear on screen
        /// </summary>
        /// <param name="mxdoc"></param>
        /// <param name="pMap"></param>
        /// <param name="pActiveView"></param>
        /// <returns></returns>
        public static void FocusMap(IMxDocument mxdoc, IMap pMap, IActiveView pActiveView)
        {
            try
            {
                // In layout view the focus map is switched within the layout; otherwise the data
                // view itself is replaced by the map.
                if (pActiveView is IPageLayout)
                    mxdoc.ActiveView.FocusMap = pMap;
                else
                    mxdoc.ActiveView = pMap as IActiveView;
                mxdoc.UpdateContents();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.FocusMap.");
            }
        }

        /// <summary>
        ///Method to change mapFrame background colour;
        ///if not called, there's no color
        /// </summary>
        /// <param name="mxdoc"></param>
        /// <param name="pMap"></param>
        /// <param name="sFS">SimpleFillSymbol with defined color (IRgbColor) and at least a default outline </param>
        /// <returns></returns>
        public static void DFBackgroundColor(IMxDocument mxdoc, IMap pMap, ISimpleFillSymbol sFS)
        {
            try
            {
                // The background is set on the layout's frame of pMap, the one AddDataFrame added.
                IMapFrame mapFrame = (mxdoc.PageLayout as IGraphicsContainer).FindFrame(pMap) as IMapFrame;
                ISymbolBackground symbolBG = new SymbolBackgroundClass();
                symbolBG.FillSymbol = sFS;
                mapFrame.Background = symbolBG as IBackground;
                mxdoc.UpdateContents();
                Refresh(mxdoc);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.DFBackgroundColor.");
            }
        }

        /// <summary>
        /// Repaints the activated view in mxDocument
        /// </summary>
        /// <param name="mxDoc"></param>
        public static void Refresh(IMxDocument mxDoc)
        {
            // ActivatedView may be the layout rather than the map, so only the current view is
            // repainted.
            mxDoc.ActivatedView.Refresh();
        }
        #endregion

        #region layers and symbols

        /// <summary>
        /// Creates SimpleMarkerSymbol with defined color and size
        /// </summary>
        /// <param name="color">Color to fill in</param>
        /// <param name="size">approx size of feature</param>
        /// <returns></returns>
        public static ISimpleMarkerSymbol SimMarkerSymbol(IRgbColor color, double size)
        {
            ISimpleMarkerSymbol asms = new SimpleMarkerSymbolClass();
            asms.Color = color;
            asms.Size = size;
            return asms;
        }

        /// <summary>
        /// Creates CharacterMarkerSymbol with defined color, size, character, angle and font
        /// </summary>
        /// <param name="color"></param>
        /// <param name="size"></param>
        /// <param name="chIndex">character index in visual options </param>
        /// <param name="angle"></param>
        /// <param name="fontname"></param>
        /// <returns></returns>
        public static ICharacterMarkerSymbol CharMarkerSymbol(IRgbColor color, double size, int chIndex, double angle, string fontname)
        {
            ICharacterMarkerSymbol acms = new CharacterMarkerSymbolClass();
            try
            {
                acms.Color = color;
                acms.Size = size;
                acms.CharacterIndex = chIndex;
                acms.Angle = angle;
                stdole.StdFont font = new stdole.StdFont();
                font.Name = fontname;
                acms.Font = font as stdole.IFontDisp;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.CharMarkerSymbol.");
            }
            return acms;
        }

        /// <summary>
        /// Assignes values(angles) to GeoFeatureLayer owned by Simple renderer to rotate symbols
        /// </summary>
        /// <param name="gfl">geoFeatureLayer to assign values(angles)</param>
        /// <param name="rotField">the attribute column from table of content (implemented on added layer)</param>
        /// <returns></returns>
        public static void RotatePointSymbol(IGeoFeatureLayer gfl, string rotField)
        {
            IRotationRenderer rr = gfl.Renderer as IRotationRenderer;
            rr.RotationField = rotField;
            // Geographic rotation measures angles clockwise from north, which matches azimuth
            // values in the rotation field.
            rr.RotationType = esriSymbolRotationType.esriRotateSymbolGeographic;
        }

        /// <summary>
        /// Creates SimpleFillSymbol with defined color and border color
        /// </summary>
        /// <param name="color">of fill</param>
        /// <param name="outLine">border of symbol</param>
        /// <returns></returns>
        public static ISimpleFillSymbol SimpleFillSymbol(IRgbColor color, ISimpleLineSymbol outLine)
        {
            ISimpleFillSymbol fill = new SimpleFillSymbolClass();
            try
            {
                fill.Color = color;
                fill.Outline = outLine;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.SimpleFillSymbol.");
            }
            return fill;
        }

        /// <summary>
        /// Creates SimpleLineSymbol with defined color and width
        /// </summary>
        /// <param name="color"></param>
        /// <param name="width">pt</param>
        /// <returns></returns>
        public static ISimpleLineSymbol SimpleLineSymbol(IRgbColor color, double width)
        {
            ISimpleLineSymbol outLine = new SimpleLineSymbolClass();
            try
            {
                outLine.Color = color;
                outLine.Width = width;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.SimpleLinesymbol.");
            }
            return outLine;
        }

        /// <summary>
        /// Returns object of type IRgbColor. 0-255 values
        /// </summary>
        /// <param name="r">red</param>
        /// <param name="g">green</param>
        /// <param name="b">blue</param>
        /// <returns></returns>
        public static IRgbColor Color(int r, int g, int b)
        {
            IRgbColor color = new RgbColorClass();
            try
            {
                color.Red = r;
                color.Green = g;
                color.Blue = b;
            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.Color.");
            }
            return color;
        }

        /// <summary>
        /// Adds shp layer into mxDocument, named layerName, no checking if it is shp that you provide 
        /// </summary>
        /// <param name="fC">featureClass of shp to add</param>
        /// <param name="layerName">name of the new layer</param>
        /// <param name="mxDoc"></param>
        public static void AddSHPToArcMap(IFeatureClass fC, string layerName, IMxDocument mxDoc)
        {
            try
            {
                IFeatureLayer l = new FeatureLayerClass();
                l.FeatureClass = fC;
                l.Name = layerName;
                mxDoc.FocusMap.AddLayer(l);
                Refresh(mxDoc);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.AddSHPToArcMap.");
            }
        }
        #endregion

        #region data sources

        /// <summary>
        /// Opens the shp file for use - for Shapefile extension only, needs to be
        /// in the diretory (set of 4 files)
        /// </summary>
        /// <param name="path">directory with shp files</param>
        /// <param name="shpname">if you include the .shp, it won't read the shp (fc)</param>
        /// <returns></returns>
        public static IFeatureClass FeatureClass(string path, string shpname)
        {
            // The shapefile name must be given without .shp, as the summary states.
            if (!Directory.Exists(path))
            {
                MessageBox.Show("Specified workspace doesn't exist.");
                return null;
            }

            IFeatureClass fC = null;
            try
            {
                // FeatureWorkspace returns null for a missing folder, but that case was already
                // caught above.
                fC = FeatureWorkspace(SHPWorkspaceFactory(), path).OpenFeatureClass(shpname);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.FeatureClass. Cannot read from the direcory: "+ path +".");
            }
            return fC;
        }

        /// <summary>
        /// new IFeatureWorkspace from wF and workspace string
        /// </summary>
        /// <param name="wF">IWorkspacefactory (this class) for shapefiles (ArcObjects 9.3)</param>
        /// <param name="path">directory with shp files</param>
        /// <returns></returns>
        public static IFeatureWorkspace FeatureWorkspace(IWorkspaceFactory wF, string path)
        {
            if (!Directory.Exists(path))
            {
                MessageBox.Show("Specified workspace doesn't exist.");
                return null;
            }

            IFeatureWorkspace FWS = null;
            try
            {
                FWS = wF.OpenFromFile(path, 0) as IFeatureWorkspace;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.FeatureWorkspace Cannot read from the direcory: " + path + ".");
            }
            return FWS;
        }

        /// <summary>
        /// CreateRasterWorkspace
        /// </summary>
        /// <param name="wF">IWorkspacefactory (this class) for rasters</param>
        /// <param name="path">directory with raster</param>
        /// <returns></returns>
        public static IRasterWorkspace2 RasterWorkspace(IWorkspaceFactory wF, string path)
        {
            if (!Directory.Exists(path))
            {
                MessageBox.Show("Specified workspace doesn't exist.");
                return null;
            }
            IRasterWorkspace2 raFWS = null;
            try
            {
                raFWS = wF.OpenFromFile(path, 0) as IRasterWorkspace2;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSTools.CSBasicClass.RasterWorkspace Cannot read from the direcory: " + path + ".");
            }
            return raFWS;
        }

        /// <summary>
        /// IWorkspaceFactory with txt files structure
        /// </summary>
        /// <returns></returns>
        public static IWorkspaceFactory TextFileWorkspaceFactory()
        {
            return new TextFileWorkspaceFactoryClass();
        }

        /// <summary>
        /// IWorkspaceFact with shp files structure
        /// </summary>
        /// <returns></returns>
        public static IWorkspaceFactory SHPWorkspaceFactory()
        {
            return new ShapefileWorkspaceFactoryClass();
        }

        /// <summary>
        /// IWorkspaceFactory with raster structure
        /// </summary>
        /// <returns></returns>
        public static IWorkspaceFactory RasterWorkspaceFactory()
        {
            return new RasterWorkspaceFactoryClass();
        }
        #endregion

        #endregion

        #region layer getter + DMR getter + feature cursor + selection set + shape area

        /// <summary>
        /// Method to return all vector layers in a map
        /// </summary>
        /// <param name="map">map from hooked mxDocument</param>
        /// <returns></returns>
        public static IEnumLayer GetVectorLayers(IMap map)
        {
            IEnumLayer layers = null;

            try
            {
                UID uid = new UIDClass();
                // This UID filters get_Layers to feature layers. With true, layers inside group
                // layers are included.
                uid.Value = "{E156D7E5-22AF-11D3-9F99-00C04F6BC78E}"; //all FeatureLayers
                layers = map.get_Layers(uid, true);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetVectorLayers.");
            }
            return layers;
        }

        /// <summary>
        /// Method to return all raster layers in a map
        /// </summary>
        /// <param name="map">map from hooked mxDocument</param>
        /// <returns></returns>
        public static IEnumLayer GetRasterLayers(IMap map)
        {
            IEnumLayer layers = null;

            try
            {
                UID uid = new UIDClass();
                uid.Value = "{D02371C7-35F7-11D2-B1F2-00C04F8EDEFF}"; //all rasterLayers
                layers = map.get_Layers(uid, true);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetVectorLayers.");
            }
            return layers;
        }

        /// <summary>
        /// returns the fields of specified layer
        /// </summary>
        /// <param name="flayer">feature layer from the map - input</param>
        /// <returns></returns>
        public static IFields GetFields(IFeatureLayer flayer)
        {
            IFields fields = null;
            try
            {
                IFeatureClass fClass = flayer.FeatureClass;
                fields = fClass.Fields;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetFields.");
            }
            return fields;
        }

        /// <summary>
        /// returns true if layer is feature layer
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public static bool IsFeatureLayer(ILayer layer)
        {
            if (layer is FeatureLayer)
                return true;
            return false;
        }

        /// <summary>
        /// returns true if layer is raster layer
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public static bool IsRasterLayer(ILayer layer)
        {
            if (layer is RasterLayer)
                return true;
            return false;
        }

        /// <summary>
        /// returns array of row and column of raster for the x and y coordinates
        /// </summary>
        /// <param name="raster"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        public static int[] GetRowColumn(IRaster2 raster, double X, double Y)
        {
            int[] rowColumn = new int[2];
            try
            {
                rowColumn[0] = raster.ToPixelRow(Y);
                rowColumn[1] = raster.ToPixelColumn(X);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetRowColumn.");
            }
            return rowColumn;
        }

        /// <summary>
        /// returnes the DM Z value from raster row and column
        /// </summary>
        /// <param name="raster"></param>
        /// <param name="col"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public static object GetPixelValue2(IRaster2 raster, int col, int row)
        {
            object Z = 0;
            try
            {
                // Band 0 is the first band. GetPixelValue returns null for NoData or off-raster
                // cells, which callers convert to 0.
                Z = raster.GetPixelValue(0, col, row);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetPixelValue2.");
            }
            return Z;
        }

        /// <summary>
        /// Gets pixel value from raster. Uses geographic coordinates as input
        /// </summary>
        /// <param name="raster"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        public static object GetPixelValue(IRaster2 raster, double X, double Y)
        {
            object Z = 0;
            try
            {
                // A coordinate outside the raster gives a row or column outside the pixel range,
                // and the value for it is then null.
                int col = raster.ToPixelColumn(X);
                int row = raster.ToPixelRow(Y);

                Z = raster.GetPixelValue(0, col, row);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetPixelValue.");
            }
            return Z;
        }

        /// <summary>
        /// Returns the layer by name or null
        /// </summary>
        /// <param name="name">specified layer name</param>
        /// <param name="map">map to search for layer</param>
        /// <returns></returns>
        public static ILayer GetLayerByName2(string name, IMap map) //name must not have .shp at the end
        {
            int index = 0;
            try
            {
                // A null UID returns layers of every type, so a raster and a feature layer sharing
                // a name are told apart only by order.
                IEnumLayer enumLayer = map.get_Layers(null, true);
                enumLayer.Reset();
                ILayer layer;
                while ((layer = enumLayer.Next()) != null)
                {
                    // The first match wins; duplicate names later in the table of contents are
                    // never reached.
                    if (layer.Name == name) //case sensitive compare
                    {
                        return layer;
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetLayerByName2.");
            }
            return null;
        }

        /// <summary>
        /// Gets layer's index from its name
        /// </summary>
        /// <param name="name">names with .shp/.tif, no checking - must be set</param>
        /// <param name="map">current map</param>
        /// <returns></returns>
        public static int GetLayerByName(string name, IMap map)
        {
            // A null map or name gives -1, the same as a name that wasn't found.
            if (map == null || name == null)
            {
                return -1;
            }

            int total = map.LayerCount;
            try
            {
                // Only top-level layers are checked here; layers inside groups are not, unlike
                // GetLayerByName2.
                for (int i = 0; i < total; i++)
                {
                    if (name == map.get_Layer(i).Name)
                    {
                        return i;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetLayerByName.");
            }

            return -1;
        }

        /// <summary>
        /// returns the source directory of the layer
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public static string GetLayerSource(ILayer layer)
        {
            string layerSource = null;
            try
            {
                IFeatureLayer layer2 = layer as IFeatureLayer;
                IFeatureClass layerClass = layer2.FeatureClass;
                IDataset layerDataset = layerClass as IDataset;
                IWorkspace layerWorkspace = layerDataset.Workspace;
                layerSource = layerWorkspace.PathName;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetLayerSource.");
            }
            return layerSource;
        }

        /// <summary>
        /// Gets source of layers - include shp at the end
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public static string GetLayerSourceName(ILayer layer)
        {
            string layerSourceName = null;
            try
            {
                IFeatureLayer layer2 = layer as IFeatureLayer;
                IFeatureClass layerClass = layer2.FeatureClass;
                IDataset layerDataset = layerClass as IDataset;
                layerSourceName = layerDataset.Name;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetLayerSourceName.");
            }
            return layerSourceName;
        }

        /// <summary>
        /// Gets area of the selected polygon
        /// </summary>
        /// <param name="map"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>
        public static double AreaOfPolygon(IMap map, string layerName)
        {
            ILayer layer = GetLayerByName2(layerName, map); //post, layer or line shapefile
            if (layer == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + layerName);
                return 0d;
            }

            // The layer cast gives null for a non-feature layer, and GetSelSet then throws.
            ISelectionSet selSet = GetSelSet(layer as IFeatureLayer);
            int selSetCount = SelFeatCount(selSet);
            // Zero or several selected features both give 0, which can't be told apart from a real
            // zero area.
            if (selSetCount != 1)
            {
                MessageBox.Show("number of selected features must be 1!");
                return 0d;
            }

            IFeature feat = GetSelectedFeature(selSet);
            IArea area = feat.Shape as IArea;
            return area.Area;
        }

        /// <summary>
        /// Gets selected feature's geometry from all of them in SelSet.
        /// The number of selected features must be 1 !
        /// </summary>
        /// <param name="map"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>
        public static IGeometry GetSelectedFeatureGeometry(IMap map, string layerName)
        {
            ILayer layer = GetLayerByName2(layerName, map); //post, layer or line shapefile
            if (layer == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + layerName);
                return null;
            }

            ISelectionSet selSet = GetSelSet(layer as IFeatureLayer);
            int selSetCount = SelFeatCount(selSet);
            if (selSetCount != 1)
            {
                MessageBox.Show("number of selected features must be 1!");
                return null;
            }

            IFeature feat = GetSelectedFeature(selSet);
            if (feat.Shape == null)
            {
                MessageBox.Show("feature geometry is null!");
                return null;
            }

            return feat.Shape;
        }

        /// <summary>
        /// This method gets union of the geometry in the FeatureLayer in TOC.
        /// If features are selected, only their union is taken, otherwise the union of all features is returned.
        /// </summary>
        /// <param name="map"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>
        public static IGeometry GetUnionGeometryFromSelectionOrAll(IMap map, string layerName)
        {
            ILayer layer = GetLayerByName2(layerName, map);
            if (layer == null) return null;
            IFeatureLayer flayer = layer as IFeatureLayer;

            IGeoDataset geoDataset = flayer.FeatureClass as IGeoDataset;
            // A geometry bag collects the shapes so they can be unioned in one call, which is
            // faster than unioning pairwise.
            IGeometry unionGeom = new GeometryBag();
            // The bag takes the layer's reference, so shapes are combined in the layer's
            // coordinates, not the map's.
            unionGeom.SpatialReference = geoDataset.SpatialReference;

            // When nothing is selected this reads every feature and also clears the layer's
            // selection.
            ISelectionSet selSet = ReadSelectionOrAll(flayer);
            int selSetCount = SelFeatCount(selSet);

            //iterate and union all geometries
            selSet.Search(null, false, out ICursor selCursor);
            IFeatureCursor fCurUnion = selCursor as IFeatureCursor;

            IGeometryCollection gc = unionGeom as IGeometryCollection;
            IFeature ft = null;
            while ((ft = fCurUnion.NextFeature()) != null)
            {
                object missing = Type.Missing;
                gc.AddGeometry(ft.Shape, ref missing, ref missing);
            }

            // The union is built into a polygon, so the layer must contain polygons; other types
            // fail here.
            ITopologicalOperator to = new PolygonClass(); //polygon for the union
            to.ConstructUnion(unionGeom as IEnumGeometry);

            return to as IGeometry;
        }

        /// <summary>
        /// This method gets the geometry of any(=first) feature in feature layer provided.
        /// </summary>
        /// <param name="map"></param>
        /// <param name="aoiLayerName"></param>
        /// <returns></returns>
        public static IGeometry GetFirstFeatureGeometry(IMap map, string aoiLayerName)
        {
            IGeometry featureGeometry = null;
            if (!string.IsNullOrWhiteSpace(aoiLayerName))
            {
                IFeatureLayer fLayer = GetLayerByName2(aoiLayerName, map) as IFeatureLayer;
                if (fLayer == null)
                {
                    //layer couldn't be found, so don't work with it
                    MessageBox.Show("AOI Layer with specified name wasn't found: " + aoiLayerName);
                    return featureGeometry;
                }
                //check if layer has features
                if (fLayer.FeatureClass.FeatureCount(null) > 0)
                {
                    // A recycling cursor is used. The shape is taken straight away and no other
                    // row is read, so that is acceptable.
                    IFeatureCursor fCursor = fLayer.Search(null, true);
                    IFeature feature = fCursor.NextFeature();
                    featureGeometry = feature.Shape;
                }
                else
                {
                    MessageBox.Show("Specified AOI Layer has no features in the feature class.");
                }
            }

            return featureGeometry;
        }

        /// <summary>
        /// This method gets the geometry of any (=first) feature in feature layer provided.
        /// </summary>
        /// <param name="aoiLayerPath"></param>
        /// <param name="aoiLayerName"></param>
        /// <returns></returns>
        public static IGeometry GetFirstFeatureGeometry(string aoiLayerPath, string aoiLayerName)
        {
            IGeometry featureGeometry = null;
            if (!string.IsNullOrWhiteSpace(aoiLayerName) && !string.IsNullOrWhiteSpace(aoiLayerPath))
            {
                IFeatureClass fc = FeatureClass(aoiLayerPath, aoiLayerName);
                if (fc == null)
                {
                    //layer couldn't be found, so don't work with it
                    MessageBox.Show("AOI Feature Class with specified name wasn't found: " + aoiLayerName);
                    return featureGeometry;
                }
                //check if layer has features
                if (fc.FeatureCount(null) > 0)
                {
                    IFeatureCursor fCursor = fc.Search(null, true);
                    IFeature feature = fCursor.NextFeature();
                    featureGeometry = feature.Shape;
                }
                else
                {
                    MessageBox.Show("Specified AOI Layer has no features in the feature class.");
                }
            }

            return featureGeometry;
        }

        /// <summary>
        /// returns the selection set of a feature layer
        /// </summary>
        /// <param name="flayer"></param>
        /// <returns></returns>
        public static ISelectionSet GetSelSet(IFeatureLayer flayer)
        {
            ISelectionSet selSet = null;
            try
            {
                IFeatureSelection fSel = flayer as IFeatureSelection;
                selSet = fSel.SelectionSet;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetSelSet.");
            }
            return selSet;
        }

        /// <summary>
        /// returns number of selected rows
        /// </summary>
        /// <param name="selset"></param>
        /// <returns></returns>
        public static int SelFeatCount(ISelectionSet selset)
        {
            return selset.Count;
        }

        /// <summary>
        /// This method performs a spatial search on the given feature class and returns a cursor to iterate over the resulting features
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="searchGeometry"></param>
        /// <param name="spatialRelation"></param>
        /// <param name="whereClause"></param>
        /// <returns></returns>
        public static IFeatureCursor PerformSpatialQuery(IFeatureClass featureClass, IGeometry searchGeometry, esriSpatialRelEnum spatialRelation, string whereClause)
        {
            ISpatialFilter sFilter = new SpatialFilterClass();
            sFilter.Geometry = searchGeometry;
            string shapeFieldName = featureClass.ShapeFieldName;
            sFilter.GeometryField = shapeFieldName;
            sFilter.SpatialRel = spatialRelation;
            sFilter.WhereClause = whereClause;

            return featureClass.Search(sFilter, false);
        }

        /// <summary>
        /// Method to get the IFeature that should be selected - only one selected feature should be in selection set
        /// Avoid using on MultiPointFeatureLayers, use forEach methods instead
        /// </summary>
        /// <param name="selset"></param>
        /// <returns></returns>
        public static IFeature GetSelectedFeature(ISelectionSet selset)
        {
            // With an empty set the result is null.
            IFeature feat = null;
            try
            {
                // A recycling cursor is used; the feature returned may be reused if the cursor is
                // read further.
                selset.Search(null, true, out ICursor cur);
                IFeatureCursor selFeatureCursor = cur as IFeatureCursor;
                feat = selFeatureCursor.NextFeature();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetSelectedFeature.");
            }
            return feat;
        }
        #endregion

        #region raster getter

        /// <summary>
        /// Method to return a provided layer from dmrlayerName, bad with something else
        /// </summary>
        /// <param name="dmrLayerName">input - name of layer with dmr</param>
        /// <param name="map">input - map to search for layer</param>
        public static IRaster2 GetRaster(string dmrLayerName, IMap map)
        {
            ILayer l = GetLayerByName2(dmrLayerName, map);
            if (l == null)
            {
                MessageBox.Show("Raster layer with specified name wasn't found: " + dmrLayerName);
                return null;
            }

            if (!IsRasterLayer(l))
            {
                MessageBox.Show("Specified layer is not raster layer: " + dmrLayerName);
                return null;
            }

            IRasterLayer rl = l as IRasterLayer;
            return rl.Raster as IRaster2;
        }
        #endregion

        #region Vector operations - azimuth, create layer from txt

        /// <summary>
        /// Gets the azimuth of ILine provided
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static double Get_Azimuth(ILine line)
        {
            double azimuth = 0;
            try
            {
                IVector3D startToEndVector = new Vector3DClass();
                // The vector points from FromPoint to ToPoint, so the azimuth is that of the
                // line's direction.
                startToEndVector.ConstructDifference(line.ToPoint, line.FromPoint);
                azimuth = startToEndVector.Azimuth;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.Get_Azimuth.");
            }
            return azimuth;
        }

        /// <summary>
        /// Gets the azimuth from the first point to the second point
        /// </summary>
        /// <param name="frPoint"></param>
        /// <param name="toPoint"></param>
        /// <returns></returns>
        public static double Get_Azimuth(IPoint frPoint, IPoint toPoint)
        {
            double azimuth = 0;
            try
            {
                IVector3D startToEndVector = new Vector3DClass();
                startToEndVector.ConstructDifference(toPoint, frPoint);
                azimuth = startToEndVector.Azimuth;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.Get_Azimuth.");
            }
            return azimuth;
        }

        public static IFeatureClass CreatePolylineShapefile(IFeatureWorkspace fws, string fcName, ISpatialReference spRef)
        {
            IFeatureClass fCls = null;

            try
            {
                // A null name passes this check, because only the empty string is rejected.
                if (fcName == "" || fws == null || spRef == null) return null;

                IWorkspace2 fws2 = fws as IWorkspace2; //check if a file with the specified name and type already exists
                // An existing dataset is never overwritten; the caller gets null and must choose
                // another name.
                if (fws2.get_NameExists(esriDatasetType.esriDTFeatureClass, fcName))
                {
                    // The opened class is discarded, because null is returned just below.
                    fCls = fws.OpenFeatureClass(fcName);
                    MessageBox.Show("'" + fcName + "'" + " already exists in the given file path."); //message to use try again
                    return null;
                }

                /**********creates SHP**********/
                IFields fieldsCollection = new FieldsClass(); //the parent container for all the fileds
                IFieldsEdit fieldsEdit = fieldsCollection as IFieldsEdit; //bridge

                /****ID FIELD****/
                IField fieldOID = new FieldClass(); //each attribute table has to have an Object ID field
                IFieldEdit oidEdit = fieldOID as IFieldEdit;
                // FID and Shape are the names shapefiles expect; the OID is filled in by the
                // workspace.
                oidEdit.Name = "FID";
                oidEdit.Type = esriFieldType.esriFieldTypeOID;
                fieldsEdit.AddField(fieldOID);

                /****SHAPE FIELD****/
                IField fieldShape = new FieldClass(); //the shape field
                IFieldEdit shapeEdit = fieldShape as IFieldEdit;
                shapeEdit.Name = "Shape";
                shapeEdit.Type = esriFieldType.esriFieldTypeGeometry; //ST_GEOMETRY
                IGeometryDef geometryDef = new GeometryDefClass(); //geometry definition
                IGeometryDefEdit geomDefEdit = geometryDef as IGeometryDefEdit;
                geomDefEdit.GeometryType = esriGeometryType.esriGeometryPolyline;
                geomDefEdit.SpatialReference = spRef;

                shapeEdit.GeometryDef = geometryDef;
                fieldsEdit.AddField(fieldShape);

                /*
                 * open featureclass, create what there is according to specified "containers"
                 */
                fCls = fws.CreateFeatureClass(fcName, fieldsCollection, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.CreateNewShapefile.");
            }
            return fCls;
        }

        public static IFeatureClass CreatePointShapefile(IFeatureWorkspace fws, string fcName, ISpatialReference spRef)
        {
            IFeatureClass fCls = null;

            try
            {
                if (fcName == "" || fws == null || spRef == null) return null;

                IWorkspace2 fws2 = fws as IWorkspace2; //check if a file with the specified name and type already exists
                if (fws2.get_NameExists(esriDatasetType.esriDTFeatureClass, fcName))
                {
                    fCls = fws.OpenFeatureClass(fcName);
                    MessageBox.Show("'" + fcName + "'" + " already exists in the given file path."); //message to use try again
                    return null;
                }

                /**********creates SHP**********/
                IFields fieldsCollection = new FieldsClass(); //the parent container for all the fileds
                IFieldsEdit fieldsEdit = fieldsCollection as IFieldsEdit; //bridge

                /****ID FIELD****/
                IField fieldOID = new FieldClass(); //each attribute table has to have an Object ID field
                IFieldEdit oidEdit = fieldOID as IFieldEdit;
                oidEdit.Name = "FID";
                oidEdit.Type = esriFieldType.esriFieldTypeOID;
                fieldsEdit.AddField(fieldOID);

                /****SHAPE FIELD****/
                IField fieldShape = new FieldClass(); //the shape field
                IFieldEdit shapeEdit = fieldShape as IFieldEdit;
                shapeEdit.Name = "Shape";
                shapeEdit.Type = esriFieldType.esriFieldTypeGeometry; //ST_GEOMETRY
                IGeometryDef geometryDef = new GeometryDefClass(); //geometry definition
                IGeometryDefEdit geomDefEdit = geometryDef as IGeometryDefEdit;
                geomDefEdit.GeometryType = esriGeometryType.esriGeometryPoint;
                geomDefEdit.SpatialReference = spRef;

                shapeEdit.GeometryDef = geometryDef;
                fieldsEdit.AddField(fieldShape);

                /*
                 * open featureclass, create what there is according to specified "containers"
                 */
                fCls = fws.CreateFeatureClass(fcName, fieldsCollection, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.CreateNewShapefile.");
            }
            return fCls;
        }

        public static IFeatureClass CreateMultiPointShapefile(IFeatureWorkspace fws, string fcName, ISpatialReference spRef)
        {
            IFeatureClass fCls = null;

            try
            {
                if (fcName == "" || fws == null || spRef == null) return null;

                IWorkspace2 fws2 = fws as IWorkspace2; //check if a file with the specified name and type already exists
                if (fws2.get_NameExists(esriDatasetType.esriDTFeatureClass, fcName))
                {
                    fCls = fws.OpenFeatureClass(fcName);
                    MessageBox.Show("'" + fcName + "'" + " already exists in the given file path."); //message to use try again
                    return null;
                }

                /**********creates SHP**********/
                IFields fieldsCollection = new FieldsClass(); //the parent container for all the fileds
                IFieldsEdit fieldsEdit = fieldsCollection as IFieldsEdit; //bridge

                /****ID FIELD****/
                IField fieldOID = new FieldClass(); //each attribute table has to have an Object ID field
                IFieldEdit oidEdit = fieldOID as IFieldEdit;
                oidEdit.Name = "FID";
                oidEdit.Type = esriFieldType.esriFieldTypeOID;
                fieldsEdit.AddField(fieldOID);

                /****SHAPE FIELD****/
                IField fieldShape = new FieldClass(); //the shape field
                IFieldEdit shapeEdit = fieldShape as IFieldEdit;
                shapeEdit.Name = "Shape";
                shapeEdit.Type = esriFieldType.esriFieldTypeGeometry; //ST_GEOMETRY
                IGeometryDef geometryDef = new GeometryDefClass(); //geometry definition
                IGeometryDefEdit geomDefEdit = geometryDef as IGeometryDefEdit;
                geomDefEdit.GeometryType = esriGeometryType.esriGeometryMultipoint;
                geomDefEdit.SpatialReference = spRef;

                shapeEdit.GeometryDef = geometryDef;
                fieldsEdit.AddField(fieldShape);

                /*
                 * open featureclass, create what there is according to specified "containers"
                 */
                fCls = fws.CreateFeatureClass(fcName, fieldsCollection, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.CreateNewShapefile.");
            }
            return fCls;
        }

        public static IFeatureClass CreatePolygonShapefile(IFeatureWorkspace fws, string fcName, ISpatialReference spRef)
        {
            IFeatureClass fCls = null;

            try
            {
                if (fcName == "" || fws == null || spRef == null) return null;

                IWorkspace2 fws2 = fws as IWorkspace2; //check if a file with the specified name and type already exists
                if (fws2.get_NameExists(esriDatasetType.esriDTFeatureClass, fcName))
                {
                    MessageBox.Show("'" + fcName + "'" + " already exists in the given file path."); //message to use try again
                    return null;
                }

                /**********creates SHP**********/
                IFields fieldsCollection = new FieldsClass(); //the parent container for all the fileds
                IFieldsEdit fieldsEdit = fieldsCollection as IFieldsEdit; //bridge

                /****ID FIELD****/
                IField fieldOID = new FieldClass(); //each attribute table has to have an Object ID field
                IFieldEdit oidEdit = fieldOID as IFieldEdit;
                oidEdit.Name = "FID";
                oidEdit.Type = esriFieldType.esriFieldTypeOID;
                fieldsEdit.AddField(fieldOID);

                /****SHAPE FIELD****/
                IField fieldShape = new FieldClass(); //the shape field
                IFieldEdit shapeEdit = fieldShape as IFieldEdit;
                shapeEdit.Name = "Shape";
                shapeEdit.Type = esriFieldType.esriFieldTypeGeometry; //ST_GEOMETRY
                IGeometryDef geometryDef = new GeometryDefClass(); //geometry definition
                IGeometryDefEdit geomDefEdit = geometryDef as IGeometryDefEdit;
                geomDefEdit.GeometryType = esriGeometryType.esriGeometryPolygon;
                geomDefEdit.SpatialReference = spRef;

                shapeEdit.GeometryDef = geometryDef;
                fieldsEdit.AddField(fieldShape);

                /*
                 * open featureclass, create what there is according to specified "containers"
                 */
                fCls = fws.CreateFeatureClass(fcName, fieldsCollection, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.CreateNewShapefile.");
            }
            return fCls;
        }

        /// <summary>
        /// returns the workspace path of a layer that is a dataset, otherwise null
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public static string GetPathForALayer(ILayer layer)
        {
            // Feature layers don't normally implement IDataset, so for most layers this returns
            // null.
            if (layer == null || !(layer is IDataset))
            {
                return null;
            }

            IDataset dataset = layer as IDataset;
            return dataset.Workspace.PathName;
        }

        /// <summary>
        /// creates a nullable and editable field of specified type and name
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IField CreateField(esriFieldType type, string name)
        {
            try
            {
                // The throwaway fields collection only hosts the field while it is built; the
                // field itself is what is returned.
                IFields fieldsCollection = new FieldsClass();
                IFieldsEdit fieldsEdit = fieldsCollection as IFieldsEdit;
                IField field = new FieldClass();
                IFieldEdit fieldEdit = field as IFieldEdit;
                fieldEdit.Name = name;
                fieldEdit.Type = type;
                fieldEdit.IsNullable = true;
                fieldEdit.Editable = true;
                fieldsEdit.AddField(field);
                return field;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.CreateField.");
            }
        }

        /// <summary>
        /// adds field to feature class under an exclusive schema lock, if the field is not present yet
        /// </summary>
        /// <param name="fc"></param>
        /// <param name="field"></param>
        public static void AddField(IFeatureClass fc, IField field)
        {
            ISchemaLock schemaLock = fc as ISchemaLock;
            try
            {
                // An exclusive lock fails if another consumer, such as an open layer or editor,
                // holds the class. The finally block then still tries to downgrade.
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
                // A field whose name already exists is silently skipped, even if its type differs.
                if (fc.Fields.FindField(field.Name) == -1)
                {
                    fc.AddField(field);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.AddField.");
            }
            finally
            {
                // Returning to a shared lock always runs, so the class doesn't stay exclusively
                // locked after a failure.
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
            }
        }
        #endregion

        #region QueryFilter + fCursor + PointOnLine() + getBearing()

        /// <summary>
        /// returns feature cursor of feature class filtered by query filter
        /// </summary>
        /// <param name="fc"></param>
        /// <param name="qfilter"></param>
        /// <param name="rec">recycling cursor</param>
        /// <returns></returns>
        public static IFeatureCursor FeatureCursor(IFeatureClass fc, IQueryFilter qfilter, bool rec)
        {
            IFeatureCursor fCursor = null;
            try
            {
                fCursor = fc.Search(qfilter, rec);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.FeatureCursor.");
            }
            return fCursor;
        }

        /// <summary>
        /// Returns a feature cursor that contains only features that should be processed
        /// </summary>
        /// <param name="flayer"></param>
        /// <param name="aoiGeometry"></param>
        /// <param name="spatialRelation"></param>
        /// <param name="whereClause"></param>
        /// <param name="rec"></param>
        /// <returns></returns>
        public static IFeatureCursor SelectFeaturesInAOIOrAll (IFeatureLayer flayer, IGeometry aoiGeometry, esriSpatialRelEnum spatialRelation, string whereClause, bool rec)
        {
            try
            {
                IFeatureSelection fSel = flayer as IFeatureSelection;
                var selSet = fSel.SelectionSet;
                if (selSet.Count == 0)
                {
                    // With nothing selected, every feature is selected first, so the AND with the
                    // spatial filter below narrows the whole layer. This changes the layer's
                    // visible selection, and the selection stays after the method returns.
                    fSel.SelectFeatures(null, esriSelectionResultEnum.esriSelectionResultNew, false);
                }
                
                if (aoiGeometry != null)
                {
                    ISpatialFilter sFilter = new SpatialFilterClass();
                    sFilter.Geometry = aoiGeometry;
                    string shapeFieldName = flayer.FeatureClass.ShapeFieldName;
                    sFilter.GeometryField = shapeFieldName;
                    sFilter.SpatialRel = spatialRelation;
                    sFilter.WhereClause = whereClause;

                    // The AND keeps only features that are both already selected and matched by
                    // the filter. With two selected features and one of them inside the area, one
                    // remains.
                    fSel.SelectFeatures(sFilter, esriSelectionResultEnum.esriSelectionResultAnd, false);
                }

                selSet = fSel.SelectionSet;
                // This static is shared by every caller and is overwritten on each call, so it
                // only describes the most recent cursor built here or in
                // GetFeatureCursorFromSelectionOrAllFeatures.
                noFtsToProcess = selSet.Count;

                // The count is read before the null test, so a null selection set throws here and
                // is wrapped by the catch below; only an empty set reaches the message and the
                // null return.
                if (selSet.Count == 0 || selSet == null)
                {
                    MessageBox.Show("No input features. Selected features are outside the area of interest.");
                    return null;
                }

                // The rec flag is passed through, so with true the returned cursor reuses one
                // feature object; callers must copy values before the next NextFeature call.
                selSet.Search(null, rec, out ICursor cur); //returns cursor with all the selected features
                return cur as IFeatureCursor;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.SelectFeaturesInAOIOrAll.");
            }
        }

        public static IFeatureCursor GetFeatureCursorFromSelectionOrAllFeatures(IFeatureLayer flayer, IGeometry aoiGeometry, esriSpatialRelEnum spatialRelation, string whereClause)
        {
            try
            {
                ISelectionSet selSet = ReadSelectionOrAll(flayer);

                IQueryFilter queryFilter = null;
                if (aoiGeometry != null)
                {
                    ISpatialFilter sFilter = new SpatialFilterClass();
                    sFilter.Geometry = aoiGeometry;
                    string shapeFieldName = flayer.FeatureClass.ShapeFieldName;
                    sFilter.GeometryField = shapeFieldName;
                    sFilter.SpatialRel = spatialRelation;
                    sFilter.WhereClause = whereClause;

                    queryFilter = sFilter;
                }

                // A null filter searches the whole set, so without an area of interest the where
                // clause is never applied.
                selSet.Search(queryFilter, true, out ICursor cur);
                IFeatureCursor fCursor = cur as IFeatureCursor;

                //check if cursor is empty
                IFeature f;
                int i = 0;
                // Counting walks the whole cursor once, so a large layer is read twice: once here
                // and once by the fresh search below.
                while ((f = fCursor.NextFeature()) != null)
                {
                    i++;
                }

                if (i == 0)
                {
                    MessageBox.Show("No input features.");
                    return null;
                }
                // This is only set when at least one feature matches. On the empty path the static
                // keeps the count from the previous call.
                noFtsToProcess = i;

                //the counting exhausted the cursor, get a fresh one
                selSet.Search(queryFilter, true, out cur);
                return cur as IFeatureCursor;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetFeatureCursorFromSelectionOrAllFeatures.");
            }
        }

        /// <summary>
        /// return IQueryFilter with where and postfix clause(in case of specific db like SDE/Oracle/PostGIS)
        /// </summary>
        /// <param name="whereClause"></param>
        /// <param name="postfixClause"></param>
        /// <returns></returns>
        public static IQueryFilter QueryFilter(string whereClause, string postfixClause)
        {
            IQueryFilter queryFilter = new QueryFilterClass();
            try
            {
                queryFilter.WhereClause = whereClause;
                IQueryFilterDefinition queryfilterDefinition = queryFilter as IQueryFilterDefinition;
                queryfilterDefinition.PostfixClause = postfixClause;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.QueryFilter.");
            }
            return queryFilter;
        }

        /// <summary>
        /// Method to check if point P is on line AB, that is: |AP|+|PB| == |AB|
        /// the first two points are the beginning and end of a line
        /// the 'tolerance' is around 0.5 -- 0.8 since there are rounding issues
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <param name="P"></param>
        /// <param name="tolerance"></param>
        public static bool PointOnLine(IPoint A, IPoint B, IPoint P, double tolerance)
        {
            //distances between the points are computed with
            // formula sqrt( (x2 - x1)^2 + (y2 - y1)^2 )
            try
            {
                //need to round the result, since it's not very precise
                double lenAB = Math.Round(Math.Sqrt(((B.X - A.X) * (B.X - A.X)) + ((B.Y - A.Y) * (B.Y - A.Y))),3);
                double lenAP = Math.Round(Math.Sqrt(((P.X - A.X) * (P.X - A.X)) + ((P.Y - A.Y) * (P.Y - A.Y))), 3);
                double lenPB = Math.Round(Math.Sqrt(((B.X - P.X) * (B.X - P.X)) + ((B.Y - P.Y) * (B.Y - P.Y))), 3);

                // The tolerance is in map units. For example, A=(0,0), B=(10,0) and P=(5,0.5) give
                // |AP|+|PB| ≈ 10.050, which differs by 0.05 and passes with a tolerance of 0.5.
                if (Math.Abs(lenAB - (lenAP + lenPB)) <= tolerance)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.PointOnLine.");
            }
        }

        /// <summary>
        /// Conversion method for bearing
        /// </summary>
        /// <param name="azimuth"></param>
        /// <returns></returns>
        public static double GetBearing(double azimuth)
        {
            double bearing = -1;
            try
            {
                // Reduces an azimuth to an angle from the north-south axis in the range 0–90. For
                // example, 135 gives 45, 200 gives 20 and 300 gives 60. Values below 0 or above
                // 360 leave -1.
                if (azimuth <= 90 && azimuth >= 0)
                {
                    bearing = azimuth;
                }
                else if (azimuth > 90 && azimuth <= 180)
                {
                    bearing = 180 - azimuth;
                }
                else if (azimuth > 180 && azimuth <= 270)
                {
                    bearing = azimuth - 180;
                }
                else if (azimuth > 270 && azimuth <= 360)
                {
                    bearing = 360 - azimuth;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetBearing.");
            }
            return bearing;
        }
        #endregion

        #region Editor and related methods - start/stop/save editing, envelope from selection

        /// <summary>
        /// this get me the editor - from the ESRI wiki : http://forums.arcgis.com/threads/6351-How-to-start-editing-with-ArcObjects
        /// </summary>
        /// <param name="mxDoc"></param>
        /// <param name="app"></param>
        /// <returns></returns>
        public static ESRI.ArcGIS.Editor.IEditor Editor(IMxDocument mxDoc, ESRI.ArcGIS.Framework.IApplication app)
        {
            ESRI.ArcGIS.Editor.IEditor pEditor = null;
            try
            {
                ESRI.ArcGIS.esriSystem.UID uid = new ESRI.ArcGIS.esriSystem.UIDClass();
                uid.Value = "esriEditor.Editor";
                if (app == null)
                {
                    MessageBox.Show("app is null");
                    return pEditor;
                }
                // FindExtensionByCLSID with this ProgID returns the editor extension, or null if
                // it isn't loaded.
                pEditor = (ESRI.ArcGIS.Editor.IEditor)app.FindExtensionByCLSID(uid);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.Editor.");
            }
            return pEditor;
        }

        /// <summary>
        /// if editing is enabled
        /// </summary>
        /// <param name="editor"></param>
        /// <returns></returns>
        public static bool EditorEnabled(ESRI.ArcGIS.Editor.IEditor editor)
        {
            try
            {
                if (editor.EditState == ESRI.ArcGIS.Editor.esriEditState.esriStateEditing)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.StartEditing.");
            }
        }


        /// <summary>
        /// returns envelope from selection set
        /// </summary>
        /// <param name="selset"></param>
        /// <returns></returns>
        public static IEnvelope GetEnvelopeFromSelSet(ISelectionSet selset)
        {
            try
            {
                IEnumGeometry enumGeometry = new EnumFeatureGeometryClass();
                IEnumGeometryBind enumGeomBind = enumGeometry as IEnumGeometryBind;
                enumGeomBind.BindGeometrySource(null, selset);

                IGeometryFactory geomFactory = new GeometryEnvironmentClass();
                IGeometry geometry = geomFactory.CreateGeometryFromEnumerator(enumGeometry);
                return geometry.Envelope;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetEnvelopeFromSelSet.");
            }
        }

        /// <summary>
        /// Method to get IFeatureSelection, SelectionSet of a layer provided and return it.
        /// If no features are selected, it will return all the features in layer. 
        /// </summary>
        /// <param name="flayerDB"></param>
        /// <returns></returns>
        public static ISelectionSet ReadSelectionOrAll(IFeatureLayer flayerDB)
        {
            try
            {
                ISelectionSet selSet = GetSelSet(flayerDB);
                int selSetCount = SelFeatCount(selSet);
                if (selSetCount == 0)
                {
                    IFeatureSelection fSel = flayerDB as IFeatureSelection;
                    fSel.SelectFeatures(null, esriSelectionResultEnum.esriSelectionResultNew, false);
                    selSet = fSel.SelectionSet;
                    // The set was taken before Clear, so the caller still gets every feature while
                    // the map shows no selection afterwards.
                    fSel.Clear();
                }

                return selSet;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.ReadSelectionOrAll.");
            }
        }
        #endregion

        #region ArcMap 9.2 Output To Text (OK)

        /// <summary>
        /// method to create FL based on the write txt by xy
        /// </summary>
        /// <param name="mxdoc">MxDocument</param>
        /// <param name="filename">name of the txt table in the Table of Content, without .txt</param>
        /// <param name="xFieldName"></param>
        /// <param name="yFieldName"></param>
        /// <returns></returns>
        public static ESRI.ArcGIS.Carto.IFeatureLayer EventXY(IMxDocument mxdoc, string filename, string xFieldName, string yFieldName)
        {
            try
            {
                IMap pMap = mxdoc.FocusMap;
                IStandaloneTableCollection standTableCol = pMap as IStandaloneTableCollection;

                IStandaloneTable standTable = null;
                ITable standInputTable = null;
                for (int u = 0; u < standTableCol.StandaloneTableCount; u++)
                {
                    standTable = standTableCol.get_StandaloneTable(u);
                    // Standalone tables from text files carry the .txt extension in their names,
                    // so the filename is passed without it.
                    if (standTable.Name == filename + ".txt")
                    {
                        standInputTable = standTable.Table;
                        break;
                    }
                }
                if (standInputTable == null)
                {
                    MessageBox.Show("Cannot create table from specified table. Table wasn't found in Table of Content.");
                    return null;
                }

                IDataset pDS = standInputTable as IDataset;

                IName pInputTableName = pDS.FullName;
                IXYEvent2FieldsProperties pXYEvent2FieldsProps = new XYEvent2FieldsPropertiesClass();
                pXYEvent2FieldsProps.XFieldName = xFieldName;
                pXYEvent2FieldsProps.YFieldName = yFieldName;

                IXYEventSourceName pXYEvtSrcName = new XYEventSourceNameClass();
                pXYEvtSrcName.EventProperties = pXYEvent2FieldsProps as IXYEventProperties;
                // Without a spatial reference the event points would have none; the focus map's
                // reference is used, so x and y must be in that system.
                pXYEvtSrcName.SpatialReference = mxdoc.FocusMap.SpatialReference; // required - applies it for the table
                pXYEvtSrcName.EventTableName = pInputTableName;
                IName pEvtSrcName = pXYEvtSrcName as IName;
                IXYEventSource pXYEvtSrc = pEvtSrcName.Open() as IXYEventSource;

                IFeatureLayer outputFL = new FeatureLayerClass();
                outputFL.FeatureClass = pXYEvtSrc as IFeatureClass;
                outputFL.Name = filename + "_Events";

                return outputFL;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.EventXY.");
            }
        }

        /// <summary>
        /// method to create FL based on the write txt by xy
        /// </summary>
        /// <param name="mxdoc">MxDocument</param>
        /// <param name="table">table with x and y fields</param>
        /// <param name="xFieldName"></param>
        /// <param name="yFieldName"></param>
        /// <returns></returns>
        public static ESRI.ArcGIS.Carto.IFeatureLayer EventXY(IMxDocument mxdoc, ITable table, string xFieldName, string yFieldName)
        {
            try
            {
                IMap pMap = mxdoc.FocusMap;
                if (table == null)
                {
                    MessageBox.Show("Table is null");
                    return null;
                }
                IDataset pDS = table as IDataset;

                IName pInputTableName = pDS.FullName;
                IXYEvent2FieldsProperties pXYEvent2FieldsProps = new XYEvent2FieldsPropertiesClass();
                pXYEvent2FieldsProps.XFieldName = xFieldName;
                pXYEvent2FieldsProps.YFieldName = yFieldName;

                IXYEventSourceName pXYEvtSrcName = new XYEventSourceNameClass();
                pXYEvtSrcName.EventProperties = pXYEvent2FieldsProps as IXYEventProperties;
                pXYEvtSrcName.SpatialReference = mxdoc.FocusMap.SpatialReference; // required - applies it for the table
                pXYEvtSrcName.EventTableName = pInputTableName;
                IName pEvtSrcName = pXYEvtSrcName as IName;
                IXYEventSource pXYEvtSrc = pEvtSrcName.Open() as IXYEventSource;

                IFeatureLayer outputFL = new FeatureLayerClass();
                outputFL.FeatureClass = pXYEvtSrc as IFeatureClass;
                outputFL.Name = pDS.Name + "_Events";

                return outputFL;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.EventXY.");
            }
        }


        /// <summary>
        /// method to create an ITable from specified file
        /// </summary>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ESRI.ArcGIS.Geodatabase.ITable GetTableFromFolder(string path, string name)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    MessageBox.Show("Workspace doesn't exist.");
                    return null;
                }

                IWorkspaceFactory wsFact = new TextFileWorkspaceFactoryClass();
                IWorkspace ws = wsFact.OpenFromFile(path, 0);
                IFeatureWorkspace fws = ws as IFeatureWorkspace;
                // The text workspace opens files by full name, so .txt is appended here and must
                // not be in name.
                ITable table = fws.OpenTable(name + ".txt");
                if (table == null)
                {
                    throw new Exception("specified table does not exist.");
                }
                return table;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.GetTableFromFolder.");
            }
        }

        /// <summary>
        /// Method to add table to ArcMap from ITable
        /// </summary>
        /// <param name="map"></param>
        /// <param name="table"></param>
        public static void AddTable(IMap map, ITable table)
        {
            try
            {
                IStandaloneTable pStandTable = new StandaloneTableClass();
                pStandTable.Table = table;
                IStandaloneTableCollection pStandAlone = map as IStandaloneTableCollection;
                pStandAlone.AddStandaloneTable(pStandTable);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CSBasic class.AddTable.");
            }
        }

        /// <summary>
        /// outputs FeatureLayer FeatureClass
        /// </summary>
        /// <param name="fieldsnames"></param>
        /// <param name="list"></param>
        /// <param name="workspace"></param>
        /// <param name="outputName"></param>
        /// <param name="addEvent"></param>
        /// <returns></returns>
        public static IFeatureLayer EventOutput(IMxDocument mxdoc, string[] fieldsnames, List<object[]> list, string workspace, string outputName, bool addEvent)
        {
            if (!Directory.Exists(workspace))
            {
                MessageBox.Show("Workspace doesn't exist.");
                return null;
            }

            IMap pMap = GetMap(mxdoc);
            if (pMap == null) return null;

            IFeatureLayer outputFL = null;
            // The written table must contain columns named "x" and "y", because EventXY below
            // looks for those names.
            if (CSFunctions.WriteTxt3(list, workspace, outputName, fieldsnames, false, false))
            {
                {
                    ITable outputTable = GetTableFromFolder(workspace, outputName);
                    if (outputTable != null)
                    {
                        // The event layer reads the text file directly; it is not a shapefile
                        // until exported.
                        outputFL = EventXY(mxdoc, outputTable, "x", "y");
                        if (outputFL != null && addEvent == true)
                        {
                            pMap.AddLayer(outputFL);
                        }
                        Refresh(mxdoc);
                        mxdoc.UpdateContents();
                    }
                }
            }
            return outputFL;
        }

        /// <summary>
        /// outputs FeatureLayer FeatureClass
        /// </summary>
        /// <param name="fieldsnames"></param>
        /// <param name="list"></param>
        /// <param name="workspace"></param>
        /// <param name="outputName"></param>
        /// <param name="addEvent"></param>
        /// <returns></returns>
        public static IFeatureLayer EventOutput(IMxDocument mxdoc, string[] fieldsnames, List<Point> list, string workspace, string outputName, bool addEvent)
        {
            if (!Directory.Exists(workspace))
            {
                MessageBox.Show("Workspace doesn't exist.");
                return null;
            }

            IMap pMap = GetMap(mxdoc);
            if (pMap == null) return null;

            IFeatureLayer outputFL = null;
            if (CSFunctions.WriteTxt3(list, workspace, outputName, fieldsnames, false, false))
            {
                {
                    ITable outputTable = GetTableFromFolder(workspace, outputName);
                    if (outputTable != null)
                    {
                        outputFL = EventXY(mxdoc, outputTable, "x", "y");
                        if (outputFL != null && addEvent == true)
                        {
                            pMap.AddLayer(outputFL);
                        }
                        Refresh(mxdoc);
                        mxdoc.UpdateContents();
                    }
                }
            }
            return outputFL;
        }

        /// <summary>
        /// output workspace
        /// </summary>
        /// <param name="mxdoc"></param>
        /// <param name="fieldsnames"></param>
        /// <param name="list"></param>
        /// <param name="workspace"></param>
        /// <param name="outputName"></param>
        /// <param name="eventORexport"></param>
        /// <returns></returns>
        public static IFeatureLayer ExportOutput(IMxDocument mxdoc, string[] fieldsnames, List<object[]> list, string workspace, string outputName, string eventORexport)
        {
            if (!Directory.Exists(workspace))
            {
                MessageBox.Show("Workspace doesn't exist.");
                return null;
            }

            IFeatureLayer outputFL = null;
            // Any value other than "event" or "export" returns null with no message.
            if (eventORexport == "event")
            {
                outputFL = EventOutput(mxdoc, fieldsnames, list, workspace, outputName, true);
            }
            else if (eventORexport == "export")
            {
                IFeatureLayer tempFL = EventOutput(mxdoc, fieldsnames, list, workspace, outputName, false);
                if (tempFL != null)
                {
                    // With hWnd 0 the export has no parent window.
                    outputFL = CheckExportAdd(mxdoc, tempFL, workspace, outputName, 0);
                }
            }
            return outputFL;
        }

        /// <summary>
        /// output to workspace
        /// </summary>
        /// <param name="mxdoc"></param>
        /// <param name="fieldsnames"></param>
        /// <param name="list"></param>
        /// <param name="workspace"></param>
        /// <param name="outputName"></param>
        /// <param name="eventORexport"></param>
        /// <returns></returns>
        public static IFeatureLayer ExportOutput(IMxDocument mxdoc, string[] fieldsnames, List<Point> list, string workspace, string outputName, string eventORexport)
        {
            if (!Directory.Exists(workspace))
            {
                MessageBox.Show("Workspace doesn't exist.");
                return null;
            }

            IFeatureLayer outputFL = null;
            if (eventORexport == "event")
            {
                outputFL = EventOutput(mxdoc, fieldsnames, list, workspace, outputName, true);
            }
            else if (eventORexport == "export")
            {
                IFeatureLayer tempFL = EventOutput(mxdoc, fieldsnames, list, workspace, outputName, false);
                if (tempFL != null)
                {
                    outputFL = CheckExportAdd(mxdoc, tempFL, workspace, outputName, 0);
                }
            }
            return outputFL;
        }

        /// <summary>
        /// export layer and add to a map
        /// </summary>
        /// <param name="mxdoc"></param>
        /// <param name="fl"></param>
        /// <param name="workspace"></param>
        /// <param name="outputName"></param>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        public static IFeatureLayer CheckExportAdd(IMxDocument mxdoc, IFeatureLayer fl, string workspace, string outputName, int hWnd)
        {
            if (!Directory.Exists(workspace))
            {
                MessageBox.Show("Workspace doesn't exist.");
                return null;
            }

            IFeatureLayer outputFL = null;
            try
            {
                if (fl != null)
                {
                    string path = workspace + "\\" + outputName + ".shp";
                    // Only the .shp file is checked, so leftover .dbf or .shx files with the same
                    // name are not detected.
                    if (CSFunctions.FileExists(path))
                    {
                        MessageBox.Show("File already exists. Cannot create file in given workspace.");
                        return null;
                    }
                    // The result of ExportLayer is ignored; a failed export shows up as the
                    // missing feature class below.
                    ExportLayer(hWnd, fl, workspace, outputName);//add results in the current workspace
                    IFeatureClass fc = FeatureClass(workspace, outputName);
                    if (fc != null)
                    {
                        AddSHPToArcMap(fc, outputName, mxdoc);
                        // The layer is looked up again by name, so an earlier layer with the same
                        // name in the map could be returned instead.
                        outputFL = GetLayerByName2(outputName, GetMap(mxdoc)) as IFeatureLayer;
                    }
                    else
                    {
                        MessageBox.Show("New shp was not found to add to ArcMap.");
                        return null;
                    }
                }
                else
                {
                    MessageBox.Show("Output layer couldn't be exported.");
                    return null;
                }
                return outputFL;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Output layer couldn't be exported.\r\n" + ex.Message);
                return outputFL;
            }
        }

        /// <summary>
        /// export to path(workspace) and outputname (==true) - output will be added to ToC in specified workspace
        /// based on code from http://forums.arcgis.com/threads/25147
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="fLayer"></param>
        /// <param name="path"></param>
        /// <param name="outputname"></param>
        /// <returns></returns>
        public static bool ExportLayer(int hWnd, IFeatureLayer fLayer, string path, string outputname)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    MessageBox.Show("Workspace doesn't exist.");
                    return false;
                }
                IFeatureClass _inputFC = fLayer.FeatureClass;
                IDataset _ds = _inputFC as IDataset;
                IFeatureClassName _inputFeatureClassName = _ds.FullName as IFeatureClassName;
                IDatasetName _inputDSName = _inputFeatureClassName as IDatasetName;

                IFields _fields = _inputFC.Fields;
                IField _field = null;
                // If several fields are geometry fields the last one wins; with none, _field stays
                // null and the next line throws, which the catch turns into false.
                for (int i = 0; i < _fields.FieldCount; i++)
                {
                    if (_fields.get_Field(i).Type == esriFieldType.esriFieldTypeGeometry)
                    {
                        _field = _fields.get_Field(i);
                    }
                }
                IGeometryDef _geometryDef = _field.GeometryDef;

                IFeatureClassName _outputFeatureClassName = new FeatureClassNameClass();
                IDatasetName _outputDatasetName = _outputFeatureClassName as IDatasetName;
                _outputDatasetName.Name = outputname;
                IWorkspaceName _workspaceName = new WorkspaceNameClass();
                _workspaceName.PathName = path;
                // The ProgID fixes the output format to shapefile whatever the input source is.
                _workspaceName.WorkspaceFactoryProgID = "esriDataSourcesFile.ShapefileWorkspaceFactory";
                _outputDatasetName.WorkspaceName = _workspaceName;

                IExportOperation _exportOp = new ExportOperationClass();

                _exportOp.ExportFeatureClass(_inputDSName, null, null, _geometryDef, _outputFeatureClassName, hWnd);

                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region FolderBrowserDialog and its usage - OpenFileDialog + GetFileName

        public static OpenFileDialog OpenFileDialog()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            try
            {
                openFileDialog.InitialDirectory = "C:\\";
                openFileDialog.DefaultExt = "SHP";
                openFileDialog.Multiselect = false;
                openFileDialog.Title = "Select the 'diagram_outline' shapefile.";
                openFileDialog.Filter = "Soubor SHP (.shp)|*.shp";
                openFileDialog.RestoreDirectory = true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in folderBrowserDialog class.OpenFileDialog.");
            }
            return openFileDialog;
        }

        public static string GetFileName(OpenFileDialog openFileDialog)
        {
            DialogResult result = openFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // An empty string means the dialog was cancelled.
                return openFileDialog.FileName;
            }

            return "";
        }
        #endregion

        /// <summary>
        /// Method to return list of objects of X, Y and two other fields in return
        /// </summary>
        /// <param name="fCur"></param>
        /// <param name="idxDD">index of a field in feature layer(In_feature_class)</param>
        /// <param name="idxD">index of a field in feature layer(In_feature_class)</param>
        /// <returns></returns>
        public static List<object[]> ListOfXYOrientations(IFeatureCursor fCur, int idxDD, int idxD)
        {
            IFeature feat = null;
            IPoint point = null;
            List<object[]> lst = new List<object[]>();
            int index = 0;

            while ((feat = fCur.NextFeature()) != null)
            {
                point = (feat.Shape as Point);

                // Features with either attribute null are skipped without being counted, so the
                // list can be shorter than the cursor.
                if (feat.get_Value(idxDD) != System.DBNull.Value && feat.get_Value(idxD) != System.DBNull.Value)
                {
                    // The shape is cast to the Point class; a feature that isn't a point fails
                    // here on point.X, because a null point gives a NullReferenceException.
                    lst.Add(new object[] { point.X, point.Y, Convert.ToDouble(feat.get_Value(idxDD)), Convert.ToDouble(feat.get_Value(idxD)) });
                    index++;
                }
            }
            return lst;
        }

        /// <summary>
        /// Method to return list of {x, y, z} of feature cursor iterating over the shapes of a layer, where each shape means Z value from DMM
        /// Method does not accept points with Z == 0 as valid points. This is due to the fact that other values would probably cause errors.
        /// </summary>
        /// <param name="fCur"></param>
        /// <param name="dmr"></param>
        /// <param name="outOfDmr">number of omitted points</param>
        /// <returns></returns>
        public static List<Point> ListOfPoints(IFeatureCursor fCur, IRaster2 dmr, out int outOfDmr)
        {
            //points on the perimeter - they get 0 z propably due to round offs, they are thus ommited
            List<Point> lst = new List<Point>();
            int outOfDMR = 0;
            IFeature feat = null;
            Point p = null;

            while ((feat = fCur.NextFeature()) != null)
            {
                p = feat.Shape as Point;

                //get raster value | since there are problems with raster iteration - direct access
                p.Z = Convert.ToDouble(GetPixelValue(dmr, p.X, p.Y));

                //discard invalid/useless points
                if (p.Z != 0)
                {
                    //add values since raster value is z aoordinate
                    lst.Add(p);
                }
                else
                {
                    outOfDMR++;
                }
            }

            outOfDmr = outOfDMR;
            return lst;
        }

        /// <summary>
        /// Method to return list of objects of X, Y, Z and two other fields in return. Field indexes can be zero or less (999999 is then the default value)
        /// </summary>
        /// <param name="fCur"></param>
        /// <param name="idx1">index of the first attribute field</param>
        /// <param name="idx2">index of the second attribute field</param>
        /// <param name="dmr"></param>
        /// <param name="outOfDmr">number of omitted points</param>
        /// <returns></returns>
        public static List<object[]> ListOfXYZPointsAndAtts(IFeatureCursor fCur, int idx1, int idx2, IRaster2 dmr, out int outOfDmr)
        {
            IFeature feat = null;
            IPoint point = null;
            List<object[]> lst = new List<object[]>();
            int outOfDMR = 0;
            int index = 0;

            while ((feat = fCur.NextFeature()) != null)
            {
                point = feat.Shape as Point;

                //get raster value | direct access due to bad functional loops
                point.Z = Convert.ToDouble(GetPixelValue(dmr, point.X, point.Y));

                // As in ListOfPoints, zero elevation is treated as outside the raster.
                if (point.Z != 0)
                {
                    //based on indexes available------------
                    if (idx1 > 0 && idx2 > 0)
                    {
                        if (feat.get_Value(idx1) != System.DBNull.Value && feat.get_Value(idx2) != System.DBNull.Value)
                        {
                            // Attributes are stored as raw field values, not converted, unlike
                            // ListOfXYOrientations.
                            lst.Add(new object[] { point.X, point.Y, point.Z, feat.get_Value(idx1), feat.get_Value(idx2) });
                            index++;
                        }
                    }
                    else if (idx1 > 0 && idx2 <= 0)
                    {
                        if (feat.get_Value(idx1) != System.DBNull.Value)
                        {
                            lst.Add(new object[] { point.X, point.Y, point.Z, feat.get_Value(idx1), 999999 });
                            index++;
                        }
                    }
                    else if (idx1 <= 0 && idx2 > 0)
                    {
                        if (feat.get_Value(idx2) != System.DBNull.Value)
                        {
                            lst.Add(new object[] { point.X, point.Y, point.Z, 999999, feat.get_Value(idx2) });
                            index++;
                        }
                    }
                    else if (idx1 <= 0 && idx2 <= 0)//add both 999999
                    {
                        lst.Add(new object[] { point.X, point.Y, point.Z, 999999, 999999 });
                        index++;
                    }//---------------------
                }
                else
                {
                    outOfDMR++;
                }
            }
            outOfDmr = outOfDMR;
            return lst;
        }

        public static bool HasSpatialReference(string layerName, ESRI.ArcGIS.Carto.IMap map)
        {
            //get layer
            ILayer layer = GetLayerByName2(layerName, map);
            IFeatureLayer fl = layer as IFeatureLayer;
            if (fl == null || map == null)
            {
                return false;
            }
            else
            {
                IGeoDataset geoData = fl.FeatureClass as IGeoDataset;
                ISpatialReference spRef = geoData.SpatialReference;
                // A reference with factory code 0 is custom or unknown and is treated as having
                // none.
                if (spRef == null || spRef.FactoryCode == 0) return false;
                else return true;
            }
        }

    }
}
