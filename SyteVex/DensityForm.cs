/*
 * Collects the inputs of the pole density tool and hands them to OAToolsClass.DensityDistribution.
 * The constructor reads the map and the area-of-interest geometry once, from the layer named in
 * AOISelector2 at that moment, so later changes of the toolbar choice do not reach a form that is
 * already open. Loading lists the map's point layers. Choosing one presets the folder, the output
 * name and both field boxes, which the Calculate click then reads. FillNumericFields is shared
 * with HistogramForm.
 */
using System;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

using MelsaTor;

namespace SyteVex
{
    /// <summary>
    /// Dialog that picks a point layer with its dip-direction and dip fields, a smoothing factor
    /// and a colour, and runs the pole density raster into the chosen folder.
    /// </summary>
    public class DensityForm : Form
    {
        private IMap map;
        private IGeometry aoiGeometry = null;

        private System.ComponentModel.IContainer components = null;
        internal Label Label1;
        internal ComboBox ComboBox1;
        internal Label Label2;
        internal ComboBox ComboBox2;
        internal Label Label3;
        internal ComboBox ComboBox3;
        internal Label Label4;
        internal TextBox TextBox3;
        internal Label Label7;
        internal ComboBox ComboBox4;
        internal Label Label6;
        internal TextBox TextBox2;
        internal Label Label5;
        internal TextBox TextBox1;
        internal Button Button3;
        internal Button Button4;

        public DensityForm()
        {
            InitializeComponent();

            map = CSBasicClass.GetMap(ArcMap.Document);
            // Without a map the form still opens, but map and aoiGeometry stay null, so LayerNames
            // returns an empty list and no layer can be chosen.
            if (map is null) return;
            // The geometry is taken once here and passed unchanged to every Calculate click of
            // this form.
            aoiGeometry = CSBasicClass.GetUnionGeometryFromSelectionOrAll(map, AOISelector2.LayerName);
        }

        /// <summary>
        /// Fills the combo boxes with the numeric fields of the layer.
        /// </summary>
        internal static void FillNumericFields(IFeatureLayer layer, params ComboBox[] boxes)
        {
            // Every box is cleared first, so switching layers leaves no fields of the previous
            // layer. Double, integer and small-integer fields are then added in field order to all
            // boxes, so each box gets the same list.
            IFields fields = CSBasicClass.GetFields(layer);
            foreach (ComboBox box in boxes) box.Items.Clear();
            for (int i = 0; i < fields.FieldCount; i++)
            {
                esriFieldType type = fields.get_Field(i).Type;
                if (type == esriFieldType.esriFieldTypeDouble || type == esriFieldType.esriFieldTypeInteger ||
                    type == esriFieldType.esriFieldTypeSmallInteger)
                {
                    foreach (ComboBox box in boxes) box.Items.Add(fields.get_Field(i).Name);
                }
            }
        }

        /// <summary>
        /// Only point layers are offered, in table-of-contents order.
        /// </summary>
        private void DensityForm_Load(object sender, EventArgs e)
        {
            foreach (string name in AOISelector2.LayerNames(map, esriGeometryType.esriGeometryPoint))
                ComboBox1.Items.Add(name);
        }

        private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            IFeatureLayer selected = CSBasicClass.GetLayerByName2(ComboBox1.Text, map) as IFeatureLayer;
            if (selected == null)
            {
                MessageBox.Show("Layer with specified name wasn't found: " + ComboBox1.Text);
                return;
            }
            // The folder defaults to the layer's own path, and the name to "Density_" plus the
            // layer name, so a layer "Poles" gives "Density_Poles".
            TextBox1.Text = CSBasicClass.GetPathForALayer(selected);
            TextBox2.Text = "Density_" + ComboBox1.Text;

            FillNumericFields(selected, ComboBox2, ComboBox3);
            // Attempt to automatically select the appropriate field(s)
            if (ComboBox2.Items.Contains("DIPDIR")) ComboBox2.Text = "DIPDIR";
            if (ComboBox3.Items.Contains("DIP")) ComboBox3.Text = "DIP";
        }

        private void Button3_Click(object sender, EventArgs e)
        {
            string folder = folderBrowserDialog.GetPath(
                    folderBrowserDialog.BrowserDialog());
            // An empty result from the dialog leaves the current folder unchanged.
            if (folder != "") TextBox1.Text = folder;
        }

        private void Button4_Click(object sender, EventArgs e)
        {
            // check if any parameters are empty
            if (ComboBox1.Text == "" || ComboBox2.Text == "" || ComboBox3.Text == "" ||
                TextBox3.Text == "" || ComboBox4.Text == "" || TextBox1.Text == "" ||
                string.IsNullOrWhiteSpace(TextBox2.Text))
            {
                MessageBox.Show("Fill all parameters!");
                return;
            }

            double smoothing;
            // TryParse uses the current culture, so the decimal separator follows the system
            // settings. The box starts at 50.
            if (!double.TryParse(TextBox3.Text, out smoothing))
            {
                MessageBox.Show("Smoothing must be a real number (type double)");
                return;
            }

            // The colour goes as its name (black, blue, red or green), and the layer and fields go
            // by name. A false result means no raster was written.
            bool result = OAToolsClass.DensityDistribution(ArcMap.Document, ComboBox1.Text, ComboBox2.Text, ComboBox3.Text,
                smoothing, TextBox1.Text, TextBox2.Text, ComboBox4.Text, aoiGeometry);
            // The map is refreshed whether or not a raster was made.
            CSBasicClass.Refresh(ArcMap.Document);

            if (result) MessageBox.Show("Finished.");
            else MessageBox.Show("Finished. No density raster created.");
        }

        /// <summary>
        /// components is never assigned, so only the base disposal does any work here.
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
        /// Builds the controls at fixed positions. ComboBox4 is a drop-down list preset to black,
        /// so the colour is never empty. TopMost keeps the form above other windows.
        /// </summary>
        private void InitializeComponent()
        {
            this.Label1 = new Label();
            this.ComboBox1 = new ComboBox();
            this.Label2 = new Label();
            this.ComboBox2 = new ComboBox();
            this.Label3 = new Label();
            this.ComboBox3 = new ComboBox();
            this.Label4 = new Label();
            this.TextBox3 = new TextBox();
            this.Label7 = new Label();
            this.ComboBox4 = new ComboBox();
            this.Label6 = new Label();
            this.TextBox2 = new TextBox();
            this.Label5 = new Label();
            this.TextBox1 = new TextBox();
            this.Button3 = new Button();
            this.Button4 = new Button();
            this.SuspendLayout();
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.ForeColor = SystemColors.ActiveCaption;
            this.Label1.Location = new Point(10, 18);
            this.Label1.Name = "Label1";
            this.Label1.Text = "Choose an input layer:";
            // 
            // ComboBox1
            // 
            this.ComboBox1.FormattingEnabled = true;
            this.ComboBox1.Location = new Point(6, 36);
            this.ComboBox1.Name = "ComboBox1";
            this.ComboBox1.Size = new Size(335, 21);
            this.ComboBox1.SelectedIndexChanged += new EventHandler(this.ComboBox1_SelectedIndexChanged);
            // 
            // Label2
            // 
            this.Label2.AutoSize = true;
            this.Label2.ForeColor = SystemColors.AppWorkspace;
            this.Label2.Location = new Point(10, 77);
            this.Label2.Name = "Label2";
            this.Label2.Text = "Dip direction:";
            // 
            // ComboBox2
            // 
            this.ComboBox2.FormattingEnabled = true;
            this.ComboBox2.Location = new Point(82, 75);
            this.ComboBox2.Name = "ComboBox2";
            this.ComboBox2.Size = new Size(125, 21);
            // 
            // Label3
            // 
            this.Label3.AutoSize = true;
            this.Label3.ForeColor = SystemColors.AppWorkspace;
            this.Label3.Location = new Point(10, 104);
            this.Label3.Name = "Label3";
            this.Label3.Text = "Dip:";
            // 
            // ComboBox3
            // 
            this.ComboBox3.FormattingEnabled = true;
            this.ComboBox3.Location = new Point(82, 102);
            this.ComboBox3.Name = "ComboBox3";
            this.ComboBox3.Size = new Size(125, 21);
            // 
            // Label4
            // 
            this.Label4.AutoSize = true;
            this.Label4.ForeColor = SystemColors.ControlDarkDark;
            this.Label4.Location = new Point(6, 141);
            this.Label4.Name = "Label4";
            this.Label4.Text = "Smoothing";
            // 
            // TextBox3
            // 
            this.TextBox3.Location = new Point(72, 138);
            this.TextBox3.Name = "TextBox3";
            this.TextBox3.Size = new Size(57, 20);
            this.TextBox3.Text = "50";
            this.TextBox3.TextAlign = HorizontalAlignment.Right;
            // 
            // Label7
            // 
            this.Label7.AutoSize = true;
            this.Label7.ForeColor = SystemColors.ControlDarkDark;
            this.Label7.Location = new Point(200, 141);
            this.Label7.Name = "Label7";
            this.Label7.Text = "Colour";
            // 
            // ComboBox4
            // 
            this.ComboBox4.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox4.Items.AddRange(new object[] { "black", "blue", "red", "green" });
            this.ComboBox4.Location = new Point(250, 138);
            this.ComboBox4.Name = "ComboBox4";
            this.ComboBox4.Size = new Size(91, 21);
            this.ComboBox4.SelectedIndex = 0;
            // 
            // Label6
            // 
            this.Label6.AutoSize = true;
            this.Label6.ForeColor = SystemColors.ControlDarkDark;
            this.Label6.Location = new Point(4, 183);
            this.Label6.Name = "Label6";
            this.Label6.Text = "Name:";
            // 
            // TextBox2
            // 
            this.TextBox2.Location = new Point(44, 180);
            this.TextBox2.Name = "TextBox2";
            this.TextBox2.Size = new Size(276, 20);
            // 
            // Label5
            // 
            this.Label5.AutoSize = true;
            this.Label5.ForeColor = SystemColors.ControlDarkDark;
            this.Label5.Location = new Point(4, 208);
            this.Label5.Name = "Label5";
            this.Label5.Text = "Workspace folder";
            // 
            // TextBox1
            // 
            this.TextBox1.Location = new Point(6, 226);
            this.TextBox1.Name = "TextBox1";
            this.TextBox1.Size = new Size(314, 20);
            // 
            // Button3
            // 
            this.Button3.Location = new Point(325, 226);
            this.Button3.Name = "Button3";
            this.Button3.Size = new Size(57, 20);
            this.Button3.Text = "Browse";
            this.Button3.UseVisualStyleBackColor = true;
            this.Button3.Click += new EventHandler(this.Button3_Click);
            // 
            // Button4
            // 
            this.Button4.Location = new Point(112, 262);
            this.Button4.Name = "Button4";
            this.Button4.Size = new Size(168, 28);
            this.Button4.Text = "Calculate";
            this.Button4.UseVisualStyleBackColor = true;
            this.Button4.Click += new EventHandler(this.Button4_Click);
            // 
            // DensityForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(394, 302);
            this.Controls.AddRange(new Control[] { this.Label1, this.ComboBox1, this.Label2, this.ComboBox2,
                this.Label3, this.ComboBox3, this.Label4, this.TextBox3, this.Label7, this.ComboBox4,
                this.Label6, this.TextBox2, this.Label5, this.TextBox1, this.Button3, this.Button4 });
            this.Name = "DensityForm";
            this.Text = "Density of Poles";
            this.TopMost = true;
            this.Load += new EventHandler(this.DensityForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
