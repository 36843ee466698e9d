/*
 * Collects the rose diagram inputs and hands them to OAToolsClass.CalcHisto, following the same
 * pattern as DensityForm: the map and the area of interest are read once in the constructor, the
 * layer list is filled on load, and choosing a layer presets the folder, name and fields. Unlike
 * the density form, it lists both polyline and point layers and ticks the line or point radio
 * button from the chosen layer's shape type. Which inputs Calculate demands depends on that radio
 * button.
 */
using System;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

using MelsaTor;

namespace SyteVex
{
    /// <summary>
    /// Dialog for the rose diagram: a polyline layer (azimuths of segments, mean or from-to
    /// azimuths) or a point layer (strikes from a dip-direction field, optional weight field).
    /// </summary>
    public class HistogramForm : Form
    {
        private IMap map;
        private IGeometry aoiGeometry = null;

        private System.ComponentModel.IContainer components = null;
        internal Label Label1;
        internal ComboBox ComboBox1;
        internal RadioButton RadioButton1;
        internal RadioButton RadioButton2;
        internal Label Label4;
        internal ComboBox ComboBox4;
        internal Label Label2;
        internal ComboBox ComboBox2;
        internal Label Label3;
        internal ComboBox ComboBox3;
        internal CheckBox CheckBox1;
        internal Label Label6;
        internal TextBox TextBox2;
        internal Label Label5;
        internal TextBox TextBox1;
        internal Button Button3;
        internal Button Button4;

        public HistogramForm()
        {
            InitializeComponent();

            map = CSBasicClass.GetMap(ArcMap.Document);
            if (map is null) return;
            aoiGeometry = CSBasicClass.GetUnionGeometryFromSelectionOrAll(map, AOISelector2.LayerName);
        }

        private void HistogramForm_Load(object sender, EventArgs e)
        {
            // Polyline and point layers are listed together, in table-of-contents order.
            foreach (string name in AOISelector2.LayerNames(map, esriGeometryType.esriGeometryPolyline, esriGeometryType.esriGeometryPoint))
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
            TextBox1.Text = CSBasicClass.GetPathForALayer(selected);
            // A layer "Faults", for example, gives the default name "Rose_Faults".
            TextBox2.Text = "Rose_" + ComboBox1.Text;

            // Lines take the way of azimuth, points the dip-direction and weight fields.
            bool isLine = selected.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline;
            // The buttons are only preset and the user can still switch them. Calculate goes by
            // RadioButton1, not by the layer's actual shape type.
            RadioButton1.Checked = isLine;
            RadioButton2.Checked = !isLine;
            // Both boxes get the same numeric fields. Only the dip direction is preselected, so
            // the weight field is left for the user to choose.
            DensityForm.FillNumericFields(selected, ComboBox2, ComboBox3);
            if (ComboBox2.Items.Contains("DIPDIR")) ComboBox2.Text = "DIPDIR";
        }

        private void Button3_Click(object sender, EventArgs e)
        {
            string folder = folderBrowserDialog.GetPath(
                    folderBrowserDialog.BrowserDialog());
            if (folder != "") TextBox1.Text = folder;
        }

        private void Button4_Click(object sender, EventArgs e)
        {
            // Radio buttons that share the form are mutually exclusive, so exactly one mode is
            // passed on.
            string geometry = RadioButton1.Checked ? "line" : "point";
            // check if any parameters are empty
            if (ComboBox1.Text == "" || TextBox1.Text == "" || string.IsNullOrWhiteSpace(TextBox2.Text) ||
                (geometry == "line" && ComboBox4.SelectedIndex == -1) ||
                (geometry == "point" && (ComboBox2.Text == "" || (CheckBox1.Checked && ComboBox3.Text == ""))))
            {
                // Reached when a required input is missing. Lines need an azimuth mode. Points
                // need a dip-direction field, and a weight field only when weighted is ticked, so
                // a point run that is not weighted passes with an empty weight box.
                MessageBox.Show("Fill all parameters!");
                return;
            }

            // The azimuth mode goes as an index: 0 for segments, 1 for mean, 2 for from-to. The
            // field names and the weighted flag are passed even for lines.
            bool result = OAToolsClass.CalcHisto(ArcMap.Document, ComboBox1.Text, ComboBox2.Text, ComboBox3.Text,
                TextBox1.Text, TextBox2.Text, CheckBox1.Checked, geometry, ComboBox4.SelectedIndex, aoiGeometry);
            CSBasicClass.Refresh(ArcMap.Document);

            if (result) MessageBox.Show("Finished.");
            else MessageBox.Show("Finished. No rose diagram created.");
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
        /// RadioButton1 starts checked and ComboBox4 starts at segments, so a line run needs
        /// nothing beyond a layer, a name and a folder.
        /// </summary>
        private void InitializeComponent()
        {
            this.Label1 = new Label();
            this.ComboBox1 = new ComboBox();
            this.RadioButton1 = new RadioButton();
            this.RadioButton2 = new RadioButton();
            this.Label4 = new Label();
            this.ComboBox4 = new ComboBox();
            this.Label2 = new Label();
            this.ComboBox2 = new ComboBox();
            this.Label3 = new Label();
            this.ComboBox3 = new ComboBox();
            this.CheckBox1 = new CheckBox();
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
            this.Label1.Text = "Choose an input layer (lines or points):";
            // 
            // ComboBox1
            // 
            this.ComboBox1.FormattingEnabled = true;
            this.ComboBox1.Location = new Point(6, 36);
            this.ComboBox1.Name = "ComboBox1";
            this.ComboBox1.Size = new Size(335, 21);
            this.ComboBox1.SelectedIndexChanged += new EventHandler(this.ComboBox1_SelectedIndexChanged);
            // 
            // RadioButton1
            // 
            this.RadioButton1.AutoSize = true;
            this.RadioButton1.Checked = true;
            this.RadioButton1.Location = new Point(10, 66);
            this.RadioButton1.Name = "RadioButton1";
            this.RadioButton1.Text = "line";
            // 
            // RadioButton2
            // 
            this.RadioButton2.AutoSize = true;
            this.RadioButton2.Location = new Point(200, 66);
            this.RadioButton2.Name = "RadioButton2";
            this.RadioButton2.Text = "point";
            // 
            // Label4
            // 
            this.Label4.AutoSize = true;
            this.Label4.ForeColor = SystemColors.AppWorkspace;
            this.Label4.Location = new Point(10, 97);
            this.Label4.Name = "Label4";
            this.Label4.Text = "Azimuth of lines:";
            // 
            // ComboBox4
            // 
            this.ComboBox4.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox4.Items.AddRange(new object[] { "segments", "mean", "from-to" });
            this.ComboBox4.Location = new Point(110, 94);
            this.ComboBox4.Name = "ComboBox4";
            this.ComboBox4.Size = new Size(125, 21);
            this.ComboBox4.SelectedIndex = 0;
            // 
            // Label2
            // 
            this.Label2.AutoSize = true;
            this.Label2.ForeColor = SystemColors.AppWorkspace;
            this.Label2.Location = new Point(10, 124);
            this.Label2.Name = "Label2";
            this.Label2.Text = "Dip direction:";
            // 
            // ComboBox2
            // 
            this.ComboBox2.FormattingEnabled = true;
            this.ComboBox2.Location = new Point(110, 121);
            this.ComboBox2.Name = "ComboBox2";
            this.ComboBox2.Size = new Size(125, 21);
            // 
            // Label3
            // 
            this.Label3.AutoSize = true;
            this.Label3.ForeColor = SystemColors.AppWorkspace;
            this.Label3.Location = new Point(10, 151);
            this.Label3.Name = "Label3";
            this.Label3.Text = "Weight field:";
            // 
            // ComboBox3
            // 
            this.ComboBox3.FormattingEnabled = true;
            this.ComboBox3.Location = new Point(110, 148);
            this.ComboBox3.Name = "ComboBox3";
            this.ComboBox3.Size = new Size(125, 21);
            // 
            // CheckBox1
            // 
            this.CheckBox1.AutoSize = true;
            this.CheckBox1.Location = new Point(250, 148);
            this.CheckBox1.Name = "CheckBox1";
            this.CheckBox1.Text = "weighted";
            // 
            // Label6
            // 
            this.Label6.AutoSize = true;
            this.Label6.ForeColor = SystemColors.ControlDarkDark;
            this.Label6.Location = new Point(4, 189);
            this.Label6.Name = "Label6";
            this.Label6.Text = "Name:";
            // 
            // TextBox2
            // 
            this.TextBox2.Location = new Point(44, 186);
            this.TextBox2.Name = "TextBox2";
            this.TextBox2.Size = new Size(276, 20);
            // 
            // Label5
            // 
            this.Label5.AutoSize = true;
            this.Label5.ForeColor = SystemColors.ControlDarkDark;
            this.Label5.Location = new Point(4, 214);
            this.Label5.Name = "Label5";
            this.Label5.Text = "Workspace folder";
            // 
            // TextBox1
            // 
            this.TextBox1.Location = new Point(6, 232);
            this.TextBox1.Name = "TextBox1";
            this.TextBox1.Size = new Size(314, 20);
            // 
            // Button3
            // 
            this.Button3.Location = new Point(325, 232);
            this.Button3.Name = "Button3";
            this.Button3.Size = new Size(57, 20);
            this.Button3.Text = "Browse";
            this.Button3.UseVisualStyleBackColor = true;
            this.Button3.Click += new EventHandler(this.Button3_Click);
            // 
            // Button4
            // 
            this.Button4.Location = new Point(112, 268);
            this.Button4.Name = "Button4";
            this.Button4.Size = new Size(168, 28);
            this.Button4.Text = "Calculate";
            this.Button4.UseVisualStyleBackColor = true;
            this.Button4.Click += new EventHandler(this.Button4_Click);
            // 
            // HistogramForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(394, 308);
            this.Controls.AddRange(new Control[] { this.Label1, this.ComboBox1, this.RadioButton1, this.RadioButton2,
                this.Label4, this.ComboBox4, this.Label2, this.ComboBox2, this.Label3, this.ComboBox3, this.CheckBox1,
                this.Label6, this.TextBox2, this.Label5, this.TextBox1, this.Button3, this.Button4 });
            this.Name = "HistogramForm";
            this.Text = "Rose Diagram";
            this.TopMost = true;
            this.Load += new EventHandler(this.HistogramForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
