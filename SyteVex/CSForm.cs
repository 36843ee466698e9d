/*
 * Collects the inputs for building a profile along one selected line over a DEM raster in the
 * active ArcMap document, then runs the MelsaTor tools. On load it lists layer names by type into
 * three combo boxes. Picking a point layer fills the ID-field list, and picking a line layer shows
 * its workspace and checks that exactly one feature is selected. The button validates the inputs
 * and calls NCreateProfile and then, if a point layer is chosen, Intersections. Layers travel
 * between these handlers only as name strings and are looked up again by name each time.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;

using MelsaTor;

namespace SyteVex
{
    public partial class CSForm : Form
    {
        /// <summary>
        /// The layer lists are filled in CSForm_Load, not here, so they reflect the map as it is
        /// when the form is shown.
        /// </summary>
        public CSForm()
        {
            InitializeComponent();
        }

        private void CSForm_Load(object sender, EventArgs e)
        {
            try
            {
                //check for editor (if running - too slow)
                bool bisEditing = CSBasicClass.EditorEnabled(CSBasicClass.Editor(ArcMap.Document, ArcMap.Application));
                // Returning here leaves every combo box empty; the user must stop editing and
                // reopen the form to get any layers listed.
                if (bisEditing == true)
                {
                    MessageBox.Show("Editor is enabled. Stop editing!");
                    return;
                }
                //get map
                ESRI.ArcGIS.Carto.IMap pMap = CSBasicClass.GetMap(ArcMap.Document);
                if (pMap == null)
                {
                    return;
                }
                //get spatial ref
                if (pMap.SpatialReference == null)
                {
                    MessageBox.Show("The active map has no Spatial reference!");
                    return;
                }
                //fill combo boxes with layers
                ESRI.ArcGIS.Carto.IEnumLayer pEnmlyr = pMap.get_Layers(null, true); //true: recursive
                pEnmlyr.Reset();
                ESRI.ArcGIS.Carto.ILayer pLayer;
                while ((pLayer = pEnmlyr.Next()) != null)
                {
                    if (pLayer.Valid)//check if layer is valid = existing...removing the layer doesn't mean it is deleted - it must be working!
                    {
                        // Only polyline feature layers go to the line list and only point feature
                        // layers go to the intersections list; other feature types are not listed,
                        // and raster layers go to the DEM list.
                        if (CSBasicClass.IsFeatureLayer(pLayer))
                        {
                            ESRI.ArcGIS.Carto.IFeatureLayer pFL = pLayer as ESRI.ArcGIS.Carto.IFeatureLayer;
                            if (pFL.FeatureClass.ShapeType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline)
                            {
                                CmbCSLine.Items.Add(pLayer.Name);
                            }
                            if (pFL.FeatureClass.ShapeType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint)
                            {
                                CmbIntersec.Items.Add(pLayer.Name);
                            }
                        }
                        else if (CSBasicClass.IsRasterLayer(pLayer))
                        {
                            CmbDMR.Items.Add(pLayer.Name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message is the original text
                // plus a tag naming the handler.
                throw new Exception(ex.Message + "\r\nError in CrossSectionTopoForm_Load.");
            }
        }

        private void CmbIntersec_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                //get pMap
                ESRI.ArcGIS.Carto.IMap pMap = CSBasicClass.GetMap(ArcMap.Document);
                if (pMap == null)
                {
                    return;
                }
                //get the layer by name
                ESRI.ArcGIS.Carto.ILayer pLayer = CSBasicClass.GetLayerByName2(CmbIntersec.Text, pMap);
                if (pLayer == null)
                {
                    MessageBox.Show("Layer with specified name wasn't found: " + CmbIntersec.Text);
                    return;
                }
                //get fields
                ESRI.ArcGIS.Carto.IFeatureLayer pFL = pLayer as ESRI.ArcGIS.Carto.IFeatureLayer;
                ESRI.ArcGIS.Geodatabase.IFeatureClass pFC = pFL.FeatureClass;
                ESRI.ArcGIS.Geodatabase.ITable pTable = pFC as ESRI.ArcGIS.Geodatabase.ITable;
                ESRI.ArcGIS.Geodatabase.IFields pFlds = pTable.Fields;
                // Clearing first keeps fields from a previously chosen layer from piling up when
                // the user switches layers.
                CmbIdInt.Items.Clear();
                // Fields at index 0 and 1 are not offered; for a table with 5 fields the list
                // shows fields 2, 3 and 4.
                for (int i = 2; i < pFlds.FieldCount; i++)
                {
                    CmbIdInt.Items.Add(pFlds.get_Field(i).Name);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CmbIntersec_SelectedIndexChanged.");
            }
        }

        private void CmbCSLine_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                //get pMap
                ESRI.ArcGIS.Carto.IMap pMap = CSBasicClass.GetMap(ArcMap.Document);
                if (pMap == null)
                {
                    return;
                }
                //get the layer by name
                ESRI.ArcGIS.Carto.IFeatureLayer pFLyr = CSBasicClass.GetLayerByName2(CmbCSLine.Text, pMap) as ESRI.ArcGIS.Carto.IFeatureLayer;
                if (pFLyr == null)
                {
                    MessageBox.Show("Layer with specified name wasn't found: " + CmbCSLine.Text);
                    return;
                }
                // The workspace is shown before the selection check, so the path appears even when
                // the count below fails.
                TxbOutPath.Text = CSBasicClass.GetPathForALayer(pFLyr);//get workspace
                //get Selected Feature
                ESRI.ArcGIS.Geodatabase.ISelectionSet SelSet;
                SelSet = CSBasicClass.GetSelSet(pFLyr);
                int nrows;
                nrows = CSBasicClass.SelFeatCount(SelSet);
                // This is only a warning: nothing is stored, and BtnCSTopo_Click does not repeat
                // the count.
                if (nrows != 1)
                {
                    MessageBox.Show("number of selected features must be 1!");
                    return;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in CmbCSLine_SelectedIndexChanged.");
            }
        }

        private void BtnCSTopo_Click(object sender, EventArgs e)
        {
            try
            {
                //check for editor (if running - too slow)
                bool bisEditing = CSBasicClass.EditorEnabled(CSBasicClass.Editor(ArcMap.Document, ArcMap.Application));
                if (bisEditing == true)
                {
                    MessageBox.Show("Editor is enabled. Stop editing!");
                    return;
                }
                //check input
                if (CmbCSLine.Text == "" || CmbDMR.Text == "" || TxbExagg.Text == "" || TxbOutLShp.Text == "")
                {
                    MessageBox.Show("Fill all parameters!");
                    return;
                }
                // The ID field is required only when an intersections layer has been chosen.
                if (CmbIntersec.Text != "" && CmbIdInt.Text == "")
                {
                    MessageBox.Show("Selectd intersections ID field!");
                    return;
                }
                // Catches names made only of spaces, such as "   ", which pass the empty-string
                // test above.
                if (string.IsNullOrWhiteSpace(TxbOutLShp.Text))
                {
                    MessageBox.Show("Fill the name of the output topo shp!");
                    return;
                }
                //check exaggeration
                double exagg;
                // Parsing uses the current culture's decimal separator, and any double passes,
                // including 0 or negative values.
                bool isNum = Double.TryParse(TxbExagg.Text, out exagg);
                if (!isNum)
                {
                    MessageBox.Show("Exaggeration parameter must be a real number (type double)");
                    return;
                }
                //set flag: a) with string b) with interpolation....
                MelsaTor.CSFunctions.txtYes = txtYesChBox.Checked; //true or false
                //profile
                MelsaTor.CSToolsClass.NCreateProfile(ArcMap.Document, CmbCSLine.Text, CmbDMR.Text, exagg, TxbOutLShp.Text);
                //intersec: only when something is selected
                //added: id field
                if (CmbIntersec.SelectedIndex != -1)
                { MelsaTor.CSToolsClass.Intersections(ArcMap.Document, CmbCSLine.Text, CmbDMR.Text, exagg, TxbOutLShp.Text, CmbIntersec.Text, CmbIdInt.Text); }

                MessageBox.Show("Finished.");

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in BtnCSTopo_Click.");
            }
        }

        /// <summary>
        /// Empty, but subscribed in InitializeComponent; remove that subscription before deleting
        /// this method.
        /// </summary>
        private void label9_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Empty, but subscribed in InitializeComponent; remove that subscription before deleting
        /// this method.
        /// </summary>
        private void CmbDMR_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
