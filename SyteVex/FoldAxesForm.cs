/*
 * Collects inputs for a spatial averaging run over a point layer and hands them to
 * OAToolsClass.SpatialAveragingTool2. Loading lists the valid point feature layers of the active
 * map. Choosing one fills the numeric field lists, proposes an output name that is free in the
 * layer's folder, and stores the envelope of the selection or of the whole layer. The interval and
 * radius are parsed from the text boxes into the static fields n and pv. Once a layer is chosen,
 * each valid interval edit recomputes the padded area and station counts from the stored envelope.
 * Calculate validates every input before running the tool, and two buttons save and restore the
 * chosen field pair through a text file on the desktop.
 */
using System;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Windows.Forms;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

using MelsaTor;

namespace SyteVex
{
    public class FoldAxesForm : Form
    {
        private IMap map;
        /// <summary>
        /// Stays null when there is no active map; it is passed unchanged to the tool on every
        /// Calculate.
        /// </summary>
        private IGeometry? aoiGeometry = null;
        // The chosen layer's (or selection's) envelope, kept so the grid can follow a new interval.
        private IEnvelope pEnvelope = null;
        // SpAveragForm sets these to "averages" and "Averages_".
        protected string mode = "axes", prefix = "Axes_";
        /// <summary>
        /// Static, so every instance of this form and its subclasses shares the interval; a failed
        /// TryParse sets it to 0.
        /// </summary>
        private static double n;
        /// <summary>
        /// Radius of influence, shared and parsed the same way as n, and passed with it to the
        /// averaging tool.
        /// </summary>
        private static double pv;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Roles: ComboBox1 input layer, ComboBox2 dip direction field, ComboBox3 dip field,
        /// TextBox3 interval, TextBox4 radius, TextBox1 folder, TextBox2 output name,
        /// TextBox5/TextBox6 station counts W-E/N-S, TextBox7/TextBox8 area width/height.
        /// </summary>
        internal Button Button1;
        internal TextBox TextBox3;
        internal Button Button2;
        internal Label Label10;
        internal ComboBox ComboBox3;
        internal Label Label7;
        internal ComboBox ComboBox2;
        internal Label Label3;
        internal Label Label9;
        internal Label Label2;
        internal Label Label8;
        internal TextBox TextBox4;
        internal TextBox TextBox2;
        internal Button Button3;
        internal Label Label6;
        internal TextBox TextBox5;
        internal Label Label13;
        internal Label Label5;
        internal Label Label12;
        internal TextBox TextBox8;
        internal Label Label14;
        internal TextBox TextBox1;
        internal TextBox TextBox6;
        internal Label Label15;
        internal TextBox TextBox7;
        internal Button Button5;
        internal Label Label16;
        internal Button Button4;
        internal Label Label1;
        internal ComboBox ComboBox1;
        internal Label label18;
        internal Label label17;
        private Label label11;

        /// <summary>
        /// Reads the active map once; without one the Load handler reports a missing spatial
        /// reference and lists no layers.
        /// </summary>
        public FoldAxesForm()
        {
            InitializeComponent();

            map = CSBasicClass.GetMap(ArcMap.Document);
            if (map is null) return;
            // The AOI is captured once here, so later changes to that layer are not seen while the
            // form stays open.
            aoiGeometry = CSBasicClass.GetUnionGeometryFromSelectionOrAll(map, AOISelector2.LayerName);
        }

        /// <summary>
        /// Fills the layer list only when editing is off and the map has a spatial reference;
        /// either failure leaves the list empty, so no layer can be chosen.
        /// </summary>
        private void FoldAxesForm_Load(System.Object sender, System.EventArgs e)
        {
            try
            {
                // show AOI info
                if (!string.IsNullOrWhiteSpace(AOISelector2.LayerName))
                    label11.Text = $"The tool works with features within the specified area of interest ({AOISelector2.LayerName}).";
                else
                    label11.Text = "No area of interest.";

                // Check the editor
                bool editorEnabled = CSBasicClass.EditorEnabled(CSBasicClass.Editor(ArcMap.Document, ArcMap.Application));

                if (editorEnabled)
                {
                    MessageBox.Show("Editor is enabled. Stop editing!");
                    return;
                }
                else
                {
                    // defalut values
                    n = Convert.ToDouble(TextBox3.Text);
                    pv = Convert.ToDouble(TextBox4.Text);
                }

                // Check the Spatial Reference (no active map has none either)
                if (map?.SpatialReference is null)
                {
                    MessageBox.Show("The active map has no Spatial reference!");
                    return;
                }

                // Populate the list of point feature class layers
                IEnumLayer layers = map.get_Layers(null, true);
                layers.Reset();
                ILayer lyr;
                while ((lyr = layers.Next()) is not null)
                {
                    // Invalid layers are skipped before their feature class is read.
                    if (lyr.Valid == true && CSBasicClass.IsFeatureLayer(lyr))
                    {
                        IFeatureLayer fLayer2 = lyr as IFeatureLayer;
                        if (fLayer2.FeatureClass.ShapeType == esriGeometryType.esriGeometryPoint)
                        {
                            // Point layers built from XY event tables are left out of the list.
                            if (fLayer2.DataSourceType != "XY Event Source")
                            {
                                ComboBox1.Items.Add(lyr.Name);
                            }
                        }
                    }
                }
                layers = null;
            }
            catch (Exception ex)
            {
                // Rethrown as a plain Exception whose message names this handler; the original
                // exception type is not kept.
                throw new Exception(ex.Message + "\r\nError in FoldAxesForm_Load.");
            }
        }

        /// <summary>
        /// Runs on every layer choice in a fixed order: folder, fields, output name, selection
        /// label, envelope, then the parse of radius and interval and the area fields. The envelope
        /// is stored before either parse, so a bad value stops only the area display, and a later
        /// interval edit can still fill it.
        /// </summary>
        private void ComboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                string strLayerName = ComboBox1.Text;
                IFeatureLayer selected = CSBasicClass.GetLayerByName2(strLayerName, map) as IFeatureLayer;
                // Null when no layer has that name or the layer is not a feature layer.
                if (selected == null)
                {
                    MessageBox.Show("Layer with specified name wasn't found: " + ComboBox1.Text);
                    return;
                }
                TextBox1.Text = CSBasicClass.GetPathForALayer(selected);

                // Populate the dropdown with fields from the selected layer
                IFields fields = CSBasicClass.GetFields(selected);
                ComboBox2.Items.Clear();
                ComboBox3.Items.Clear();
                int noFields = fields.FieldCount;
                for (int i = 0; i < noFields; i++)
                {
                    // Only double, integer and small-integer fields qualify, and both dropdowns
                    // get the same list.
                    if (fields.get_Field(i).Type == esriFieldType.esriFieldTypeDouble ||
                        fields.get_Field(i).Type == esriFieldType.esriFieldTypeInteger ||
                        fields.get_Field(i).Type == esriFieldType.esriFieldTypeSmallInteger)
                    {
                        if (fields.get_Field(i).Type != esriFieldType.esriFieldTypeOID &&
                            fields.get_Field(i).Type != esriFieldType.esriFieldTypeGeometry)
                        {
                            ComboBox2.Items.Add(fields.get_Field(i).Name);
                            ComboBox3.Items.Add(fields.get_Field(i).Name);
                        }
                    }
                }

                // Attempt to automatically select the appropriate field(s)
                int DIP = fields.FindField("DIP");
                int DIPDIR = fields.FindField("DIPDIR");
                // Each dropdown is preset only when its field name exists in the layer.
                if (DIP != -1)
                {
                    ComboBox3.Text = "DIP";
                }
                if (DIPDIR != -1)
                {
                    ComboBox2.Text = "DIPDIR";
                }

                // Name clashes are checked among feature classes of the shapefile workspace at the
                // layer's folder.
                IWorkspaceFactory workspaceFactory = CSBasicClass.SHPWorkspaceFactory();
                IFeatureWorkspace currentWorkspace = CSBasicClass.FeatureWorkspace(
                    workspaceFactory, TextBox1.Text);
                IWorkspace2 workspace2 = currentWorkspace as IWorkspace2;
                string nameOutputSurface = prefix + ComboBox1.Text;
                // With layer Stations and prefix Axes_, if Axes_Stations exists, Axes_Stations_1
                // is tried, then Axes_Stations_1_1, until a free name is found.
                while (workspace2.get_NameExists(esriDatasetType.esriDTFeatureClass, nameOutputSurface))
                {
                    nameOutputSurface += "_1";
                }
                TextBox2.Text = nameOutputSurface;

                ISelectionSet pSelectionSet = CSBasicClass.GetSelSet(selected);
                int iSelFeatCount = CSBasicClass.SelFeatCount(pSelectionSet);
                if (iSelFeatCount == 0) Label16.Text = "No features selected. The tool works with all features.";
                else Label16.Text = Convert.ToString(iSelFeatCount) + " features selected. The tool works with this selection.";

                IGeoDataset pGeoDataset;

                // With a selection, the extent is taken from the union of the selected geometries;
                // otherwise the whole layer extent is used.
                if (iSelFeatCount > 0)
                {
                    IEnumGeometry enumGeom = new EnumFeatureGeometryClass();
                    IEnumGeometryBind enumGeomBind = enumGeom as IEnumGeometryBind;
                    enumGeomBind.BindGeometrySource(null, pSelectionSet);
                    IGeometryFactory geoFactory = new GeometryEnvironmentClass() as IGeometryFactory;
                    IGeometry unionedGeom = geoFactory.CreateGeometryFromEnumerator(enumGeom);
                    pEnvelope = unionedGeom.Envelope;
                }
                else
                {
                    pGeoDataset = selected as IGeoDataset;
                    pEnvelope = pGeoDataset.Extent;

                }

                // Radius and interval are re-read so the counts use the current texts; a failed
                // parse leaves the static field at 0 before returning.
                bool isfloat = double.TryParse(TextBox4.Text, out pv);
                if (!isfloat)
                {
                    MessageBox.Show("Radius of influence parameter must be a real number (type double)");
                    return;
                }

                // calculate and show number of rows in output shp
                bool isNum = double.TryParse(TextBox3.Text, out n);
                if (!isNum)
                {
                    MessageBox.Show("Interval parameter must be a real number (type double)");
                    return;
                }

                // Pads the envelope by one interval on every side: XMin 0 to XMax 10,500 with n
                // 1000 gives -1000 to 11,500, width 12,500 and Math.Ceiling(12.5) = 13 stations.
                double xmin = pEnvelope.XMin - n;
                double ymin = pEnvelope.YMin - n;
                double xmax = pEnvelope.XMax + n;
                double ymax = pEnvelope.YMax + n;

                double w = xmax - xmin;
                double h = ymax - ymin;
                TextBox7.Text = Convert.ToString(Math.Round(w, 0));
                TextBox8.Text = Convert.ToString(Math.Round(h, 0));

                // Station count as the grid of the tool makes it, from xmin while below xmax:
                // 12,000 / 1000 gives 12 stations.
                TextBox5.Text = Convert.ToString(Math.Ceiling(w / n));
                // A zero interval parses, and dividing by it gives a non-finite double, not an
                // exception.
                TextBox6.Text = Convert.ToString(Math.Ceiling(h / n));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in FoldAxesForm.ComboBox1.SelectedIndexChanged.");
            }
        }

        /// <summary>
        /// An empty result from the browser keeps the current folder; a new folder does not
        /// re-check the output name for clashes.
        /// </summary>
        private void Button3_Click(object sender, EventArgs e)
        {
            string folder = folderBrowserDialog.GetPath(
                    folderBrowserDialog.BrowserDialog());
            if (folder != "") TextBox1.Text = folder;
        }

        /// <summary>
        /// Passes the layer name, the dip-direction field (ComboBox2), the dip field (ComboBox3),
        /// n, pv, folder, output name, mode and the constructor's AOI to the tool.
        /// </summary>
        private void Button4_Click(object sender, EventArgs e)
        {
            // check if any parameters are empty
            if (ComboBox1.Text == "" || ComboBox2.Text == "" || ComboBox3.Text == "" ||
                TextBox3.Text == "" || TextBox4.Text == "" || TextBox1.Text == "" ||
                TextBox2.Text == "")
            {
                MessageBox.Show("Fill all parameters!");
                return;
            }
            // The first check catches only empty texts; this one also rejects a name made only of
            // spaces.
            if (string.IsNullOrWhiteSpace(TextBox2.Text))
            { MessageBox.Show("Fill the name of the output topo shp!"); return; }

            // Parse Interval and Radius of influence
            bool isfloat = double.TryParse(TextBox3.Text, out n);
            if (!isfloat)
            {
                MessageBox.Show("Interval must be a real number (type double)");
                return;
            }

            isfloat = double.TryParse(TextBox4.Text, out pv);
            if (!isfloat)
            {
                MessageBox.Show("Radius of influence must be a real number (type double)");
                return;
            }

            // =====  Calculate the fold axes points  ========
            //
            //     Create map of fold axes (for dip and dip direction )  
            bool result = OAToolsClass.SpatialAveragingTool2(ArcMap.Document, ComboBox1.Text, ComboBox2.Text, ComboBox3.Text,
                n, pv, TextBox1.Text, TextBox2.Text, mode, aoiGeometry);
            // The map is refreshed whether or not the tool reports success.
            CSBasicClass.Refresh(ArcMap.Document);

            // The count comes from CSBasicClass.noFtsToProcess; a false result is reported as zero
            // input features.
            if (result) MessageBox.Show($"Succeeded! ({CSBasicClass.noFtsToProcess} input features.)");
            else MessageBox.Show($"Finished. 0 input features.");
        }

        /// <summary>
        /// Fires on every keystroke, so an empty or partly typed value such as "-" fails the parse,
        /// sets n to 0 and shows the message.
        /// </summary>
        private void TextBox3_TextChanged(System.Object sender, System.EventArgs e)
        {
            bool isfloat = double.TryParse(TextBox3.Text, out n);
            if (!isfloat)
            {
                MessageBox.Show("Interval must be a real number (type double)");
                return;
            }

            // The envelope is only kept once a layer has been chosen. Until then this stops
            // silently.
            if (pEnvelope is null) return;

            // Pads the envelope by the new interval on each side, as the layer choice does.
            double width = pEnvelope.XMax - pEnvelope.XMin + 2 * n;
            double height = pEnvelope.YMax - pEnvelope.YMin + 2 * n;
            TextBox7.Text = Convert.ToString(Math.Round(width, 0));
            TextBox8.Text = Convert.ToString(Math.Round(height, 0));
            // A 10,000-wide envelope with n = 500 gives width 11,000 and 22 stations.
            TextBox5.Text = Convert.ToString(Math.Ceiling(width / n));
            TextBox6.Text = Convert.ToString(Math.Ceiling(height / n));
        }
        /// <summary>
        /// Only stores pv; no area or count on the form depends on the radius.
        /// </summary>
        private void TextBox4_TextChanged(System.Object sender, System.EventArgs e)
        {
            bool isfloat = double.TryParse(TextBox4.Text, out pv);
            if (!isfloat)
            {
                MessageBox.Show("Radius of influence must be a real number (type double)");
                return;
            }
        }

        /// <summary>
        /// Restores the field pair written by Button1 from CStoolsFields.txt on the desktop, and
        /// does nothing when the file is missing. With several lines the last one wins. A line
        /// without a comma throws IndexOutOfRangeException, which the catch wraps.
        /// </summary>
        private void Button2_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                string desktop = CSFunctions.GetDesktopAdress();
                string path = desktop + "\\CStoolsFields.txt";
                if (File.Exists(path))
                {
                    string text;
                    using (StreamReader reader = new StreamReader(File.OpenRead(path)))
                    {
                        while ((text = reader.ReadLine()) is not null)
                        {
                            string[] input_text = text.Split(',');
                            // Values go into Text, so they show even when the current layer has no
                            // such field.
                            ComboBox2.Text = input_text[0];
                            ComboBox3.Text = input_text[1];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in FoldAxesForm.ReadRememberedFields.");
            }
        }

        /// <summary>
        /// Overwrites the file with one comma-separated line: dip-direction field, dip field and
        /// two single-space placeholders; Button2 reads only the first two.
        /// </summary>
        private void Button1_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                string desktop = CSFunctions.GetDesktopAdress();
                string dipdir = ComboBox2.Text;
                string dip = ComboBox3.Text;
                string angle = " ";
                string real_dip = " ";
                // A missing desktop folder raises an exception, which the catch wraps.
                if (!Directory.Exists(desktop)) { throw new Exception("Cannot save on desktop."); }
                string savePath = desktop + "\\CStoolsFields.txt";
                using (StreamWriter writer = new StreamWriter(savePath, false))
                {
                    writer.Write(dipdir + "," + dip + "," + angle + "," + real_dip);
                    writer.Flush();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\r\nError in SpAvForm.rememberFields.");
            }
        }

        /// <summary>
        /// The help form is shown modally and disposed when closed.
        /// </summary>
        private void Button5_Click(System.Object sender, System.EventArgs e)
        {
            using (HelpForm hlp = new HelpForm())
                hlp.ShowDialog();
        }

        private void Label4_Click(System.Object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Disposes the container only when it exists; base.Dispose disposes the controls held in
        /// the Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls. The TextChanged handlers on TextBox3 and TextBox4 are
        /// attached after the default texts 1000 and 2000 are set, so building the form fires
        /// neither. TextBox5 to TextBox8 are disabled and only show computed values, and TopMost
        /// keeps the form above other windows.
        /// </summary>
        private void InitializeComponent()
        {
            this.Button1 = new Button();
            this.TextBox3 = new TextBox();
            this.Button2 = new Button();
            this.Label10 = new Label();
            this.ComboBox3 = new ComboBox();
            this.Label7 = new Label();
            this.ComboBox2 = new ComboBox();
            this.Label3 = new Label();
            this.Label9 = new Label();
            this.Label2 = new Label();
            this.Label8 = new Label();
            this.TextBox4 = new TextBox();
            this.TextBox2 = new TextBox();
            this.Button3 = new Button();
            this.Label6 = new Label();
            this.TextBox5 = new TextBox();
            this.Label13 = new Label();
            this.Label5 = new Label();
            this.Label12 = new Label();
            this.TextBox8 = new TextBox();
            this.Label14 = new Label();
            this.TextBox1 = new TextBox();
            this.TextBox6 = new TextBox();
            this.Label15 = new Label();
            this.TextBox7 = new TextBox();
            this.Button5 = new Button();
            this.Label16 = new Label();
            this.Button4 = new Button();
            this.Label1 = new Label();
            this.ComboBox1 = new ComboBox();
            this.label18 = new Label();
            this.label17 = new Label();
            this.label11 = new Label();
            this.SuspendLayout();
            // 
            // Button1
            // 
            this.Button1.Font = new Font("Times New Roman", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Button1.Location = new Point(112, 128);
            this.Button1.Name = "Button1";
            this.Button1.Size = new Size(95, 21);
            this.Button1.TabIndex = 83;
            this.Button1.Text = "Remember Fields";
            this.Button1.UseVisualStyleBackColor = true;
            this.Button1.Click += new EventHandler(this.Button1_Click);
            // 
            // TextBox3
            // 
            this.TextBox3.Location = new Point(72, 179);
            this.TextBox3.Name = "TextBox3";
            this.TextBox3.Size = new Size(57, 20);
            this.TextBox3.TabIndex = 74;
            this.TextBox3.Text = "1000";
            this.TextBox3.TextAlign = HorizontalAlignment.Right;
            this.TextBox3.TextChanged += new EventHandler(this.TextBox3_TextChanged);
            // 
            // Button2
            // 
            this.Button2.Font = new Font("Times New Roman", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Button2.Location = new Point(6, 128);
            this.Button2.Name = "Button2";
            this.Button2.Size = new Size(100, 21);
            this.Button2.TabIndex = 86;
            this.Button2.Text = "Load Remembered";
            this.Button2.UseVisualStyleBackColor = true;
            this.Button2.Click += new EventHandler(this.Button2_Click);
            // 
            // Label10
            // 
            this.Label10.AutoSize = true;
            this.Label10.ForeColor = SystemColors.ControlDarkDark;
            this.Label10.Location = new Point(200, 169);
            this.Label10.MaximumSize = new Size(70, 0);
            this.Label10.Name = "Label10";
            this.Label10.Size = new Size(62, 26);
            this.Label10.TabIndex = 89;
            this.Label10.Text = "Radius \r\nof influence";
            // 
            // ComboBox3
            // 
            this.ComboBox3.FormattingEnabled = true;
            this.ComboBox3.Location = new Point(82, 102);
            this.ComboBox3.Name = "ComboBox3";
            this.ComboBox3.Size = new Size(124, 21);
            this.ComboBox3.TabIndex = 82;
            // 
            // Label7
            // 
            this.Label7.AutoSize = true;
            this.Label7.ForeColor = SystemColors.ControlDarkDark;
            this.Label7.Location = new Point(6, 181);
            this.Label7.Name = "Label7";
            this.Label7.Size = new Size(42, 13);
            this.Label7.TabIndex = 72;
            this.Label7.Text = "Interval";
            // 
            // ComboBox2
            // 
            this.ComboBox2.FormattingEnabled = true;
            this.ComboBox2.Location = new Point(82, 75);
            this.ComboBox2.Name = "ComboBox2";
            this.ComboBox2.Size = new Size(125, 21);
            this.ComboBox2.TabIndex = 78;
            // 
            // Label3
            // 
            this.Label3.AutoSize = true;
            this.Label3.ForeColor = SystemColors.AppWorkspace;
            this.Label3.Location = new Point(10, 102);
            this.Label3.Name = "Label3";
            this.Label3.Size = new Size(26, 13);
            this.Label3.TabIndex = 75;
            this.Label3.Text = "Dip:";
            // 
            // Label9
            // 
            this.Label9.AutoSize = true;
            this.Label9.ForeColor = SystemColors.AppWorkspace;
            this.Label9.Location = new Point(328, 181);
            this.Label9.Name = "Label9";
            this.Label9.Size = new Size(38, 13);
            this.Label9.TabIndex = 87;
            this.Label9.Text = "meters";
            // 
            // Label2
            // 
            this.Label2.AutoSize = true;
            this.Label2.ForeColor = SystemColors.AppWorkspace;
            this.Label2.Location = new Point(10, 77);
            this.Label2.Name = "Label2";
            this.Label2.Size = new Size(69, 13);
            this.Label2.TabIndex = 70;
            this.Label2.Text = "Dip direction:";
            // 
            // Label8
            // 
            this.Label8.AutoSize = true;
            this.Label8.ForeColor = SystemColors.AppWorkspace;
            this.Label8.Location = new Point(134, 181);
            this.Label8.Name = "Label8";
            this.Label8.Size = new Size(38, 13);
            this.Label8.TabIndex = 79;
            this.Label8.Text = "meters";
            // 
            // TextBox4
            // 
            this.TextBox4.Location = new Point(266, 179);
            this.TextBox4.Name = "TextBox4";
            this.TextBox4.Size = new Size(57, 20);
            this.TextBox4.TabIndex = 81;
            this.TextBox4.Text = "2000";
            this.TextBox4.TextAlign = HorizontalAlignment.Right;
            this.TextBox4.TextChanged += new EventHandler(this.TextBox4_TextChanged);
            // 
            // TextBox2
            // 
            this.TextBox2.Location = new Point(44, 231);
            this.TextBox2.Name = "TextBox2";
            this.TextBox2.Size = new Size(276, 20);
            this.TextBox2.TabIndex = 88;
            // 
            // Button3
            // 
            this.Button3.Font = new Font("Times New Roman", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Button3.Location = new Point(325, 274);
            this.Button3.Name = "Button3";
            this.Button3.Size = new Size(57, 20);
            this.Button3.TabIndex = 80;
            this.Button3.Text = "Browse";
            this.Button3.UseVisualStyleBackColor = true;
            this.Button3.Click += new EventHandler(this.Button3_Click);
            // 
            // Label6
            // 
            this.Label6.AutoSize = true;
            this.Label6.Font = new Font("Times New Roman", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Label6.ForeColor = SystemColors.ControlDarkDark;
            this.Label6.Location = new Point(4, 233);
            this.Label6.Name = "Label6";
            this.Label6.Size = new Size(37, 14);
            this.Label6.TabIndex = 84;
            this.Label6.Text = "Name:";
            // 
            // TextBox5
            // 
            this.TextBox5.BackColor = Color.WhiteSmoke;
            this.TextBox5.Enabled = false;
            this.TextBox5.Location = new Point(136, 314);
            this.TextBox5.Name = "TextBox5";
            this.TextBox5.Size = new Size(30, 20);
            this.TextBox5.TabIndex = 92;
            // 
            // Label13
            // 
            this.Label13.AutoSize = true;
            this.Label13.Font = new Font("Times New Roman", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Label13.ForeColor = SystemColors.AppWorkspace;
            this.Label13.Location = new Point(174, 319);
            this.Label13.Name = "Label13";
            this.Label13.Size = new Size(27, 14);
            this.Label13.TabIndex = 91;
            this.Label13.Text = "N-S:";
            // 
            // Label5
            // 
            this.Label5.AutoSize = true;
            this.Label5.Font = new Font("Times New Roman", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Label5.ForeColor = SystemColors.ControlDarkDark;
            this.Label5.Location = new Point(4, 255);
            this.Label5.Name = "Label5";
            this.Label5.Size = new Size(88, 14);
            this.Label5.TabIndex = 76;
            this.Label5.Text = "Workspace folder";
            // 
            // Label12
            // 
            this.Label12.AutoSize = true;
            this.Label12.Font = new Font("Times New Roman", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Label12.ForeColor = SystemColors.AppWorkspace;
            this.Label12.Location = new Point(4, 319);
            this.Label12.Name = "Label12";
            this.Label12.Size = new Size(125, 14);
            this.Label12.TabIndex = 90;
            this.Label12.Text = "Number of stations, W-E:";
            // 
            // TextBox8
            // 
            this.TextBox8.BackColor = Color.WhiteSmoke;
            this.TextBox8.Enabled = false;
            this.TextBox8.Location = new Point(268, 337);
            this.TextBox8.Name = "TextBox8";
            this.TextBox8.Size = new Size(72, 20);
            this.TextBox8.TabIndex = 97;
            // 
            // Label14
            // 
            this.Label14.AutoSize = true;
            this.Label14.Font = new Font("Times New Roman", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Label14.ForeColor = SystemColors.AppWorkspace;
            this.Label14.Location = new Point(4, 340);
            this.Label14.Name = "Label14";
            this.Label14.Size = new Size(106, 14);
            this.Label14.TabIndex = 94;
            this.Label14.Text = "Width of area (W-E):";
            // 
            // TextBox1
            // 
            this.TextBox1.Location = new Point(6, 274);
            this.TextBox1.Name = "TextBox1";
            this.TextBox1.Size = new Size(314, 20);
            this.TextBox1.TabIndex = 73;
            // 
            // TextBox6
            // 
            this.TextBox6.BackColor = Color.WhiteSmoke;
            this.TextBox6.Enabled = false;
            this.TextBox6.Location = new Point(207, 314);
            this.TextBox6.Name = "TextBox6";
            this.TextBox6.Size = new Size(30, 20);
            this.TextBox6.TabIndex = 93;
            // 
            // Label15
            // 
            this.Label15.AutoSize = true;
            this.Label15.Font = new Font("Times New Roman", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Label15.ForeColor = SystemColors.AppWorkspace;
            this.Label15.Location = new Point(196, 340);
            this.Label15.Name = "Label15";
            this.Label15.Size = new Size(72, 14);
            this.Label15.TabIndex = 95;
            this.Label15.Text = "Height  (N-S):";
            // 
            // TextBox7
            // 
            this.TextBox7.BackColor = Color.WhiteSmoke;
            this.TextBox7.Enabled = false;
            this.TextBox7.Location = new Point(118, 337);
            this.TextBox7.Name = "TextBox7";
            this.TextBox7.Size = new Size(72, 20);
            this.TextBox7.TabIndex = 96;
            // 
            // Button5
            // 
            this.Button5.Location = new Point(355, 11);
            this.Button5.Name = "Button5";
            this.Button5.Size = new Size(33, 20);
            this.Button5.TabIndex = 100;
            this.Button5.Text = "help";
            this.Button5.UseVisualStyleBackColor = true;
            this.Button5.Click += new EventHandler(this.Button5_Click);
            // 
            // Label16
            // 
            this.Label16.AutoSize = true;
            this.Label16.Font = new Font("Times New Roman", 7.8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Label16.ForeColor = Color.RoyalBlue;
            this.Label16.Location = new Point(217, 67);
            this.Label16.MaximumSize = new Size(180, 0);
            this.Label16.Name = "Label16";
            this.Label16.Size = new Size(134, 14);
            this.Label16.TabIndex = 99;
            this.Label16.Text = "Number of selected features";
            // 
            // Button4
            // 
            this.Button4.Font = new Font("Times New Roman", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Button4.Location = new Point(112, 370);
            this.Button4.Name = "Button4";
            this.Button4.Size = new Size(168, 28);
            this.Button4.TabIndex = 98;
            this.Button4.Text = "Calculate";
            this.Button4.UseVisualStyleBackColor = true;
            this.Button4.Click += new EventHandler(this.Button4_Click);
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.Font = new Font("Times New Roman", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Label1.ForeColor = SystemColors.ActiveCaption;
            this.Label1.Location = new Point(10, 18);
            this.Label1.Name = "Label1";
            this.Label1.Size = new Size(111, 14);
            this.Label1.TabIndex = 77;
            this.Label1.Text = "Choose an input layer:";
            // 
            // ComboBox1
            // 
            this.ComboBox1.FormattingEnabled = true;
            this.ComboBox1.Location = new Point(6, 36);
            this.ComboBox1.Name = "ComboBox1";
            this.ComboBox1.Size = new Size(335, 21);
            this.ComboBox1.TabIndex = 71;
            this.ComboBox1.SelectedIndexChanged += new EventHandler(this.ComboBox1_SelectedIndexChanged);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.ForeColor = SystemColors.AppWorkspace;
            this.label18.Location = new Point(346, 340);
            this.label18.Name = "label18";
            this.label18.Size = new Size(38, 13);
            this.label18.TabIndex = 103;
            this.label18.Text = "meters";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new Font("Times New Roman", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label17.ForeColor = SystemColors.ActiveCaption;
            this.label17.Location = new Point(4, 214);
            this.label17.Name = "label17";
            this.label17.Size = new Size(227, 14);
            this.label17.TabIndex = 104;
            this.label17.Text = "Output (txt file and Event layer will be created}";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new Font("Times New Roman", 7.8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label11.ForeColor = Color.RoyalBlue;
            this.label11.Location = new Point(217, 102);
            this.label11.Margin = new Padding(2, 0, 2, 0);
            this.label11.MaximumSize = new Size(180, 0);
            this.label11.Name = "label11";
            this.label11.Size = new Size(128, 14);
            this.label11.TabIndex = 105;
            this.label11.Text = "Info about area of interest";
            // 
            // FoldAxesForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(394, 411);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.Button1);
            this.Controls.Add(this.TextBox3);
            this.Controls.Add(this.Button2);
            this.Controls.Add(this.Label10);
            this.Controls.Add(this.ComboBox3);
            this.Controls.Add(this.Label7);
            this.Controls.Add(this.ComboBox2);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Label9);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label8);
            this.Controls.Add(this.TextBox4);
            this.Controls.Add(this.TextBox2);
            this.Controls.Add(this.Button3);
            this.Controls.Add(this.Label6);
            this.Controls.Add(this.TextBox5);
            this.Controls.Add(this.Label13);
            this.Controls.Add(this.Label5);
            this.Controls.Add(this.Label12);
            this.Controls.Add(this.TextBox8);
            this.Controls.Add(this.Label14);
            this.Controls.Add(this.TextBox1);
            this.Controls.Add(this.TextBox6);
            this.Controls.Add(this.Label15);
            this.Controls.Add(this.TextBox7);
            this.Controls.Add(this.Button5);
            this.Controls.Add(this.Label16);
            this.Controls.Add(this.Button4);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.ComboBox1);
            this.Margin = new Padding(2);
            this.Name = "FoldAxesForm";
            this.Text = "Map of Fold Axes";
            this.TopMost = true;
            this.Load += new EventHandler(this.FoldAxesForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
