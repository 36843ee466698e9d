/*
 * Shows fixed help text on the add-in's tools in a read-only, multiline, vertically scrolling text
 * box that fills the form. It reads no map state and needs no setup beyond InitializeComponent.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SyteVex
{
    /// <summary>
    /// Plain window saying what each tool does and needs.
    /// </summary>
    public class HelpForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        internal TextBox TextBox1;

        public HelpForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.TextBox1 = new TextBox();
            this.SuspendLayout();
            // 
            // TextBox1
            // 
            this.TextBox1.Dock = DockStyle.Fill;
            this.TextBox1.Multiline = true;
            this.TextBox1.ReadOnly = true;
            this.TextBox1.ScrollBars = ScrollBars.Vertical;
            this.TextBox1.Name = "TextBox1";
            this.TextBox1.Text =
                "Cross Section: select one line of a polyline layer and choose a DEM raster layer and an exaggeration. " +
                "Create Profile writes the profile polyline shapefile into the line layer's folder (optionally the txt files of points). " +
                "With a point layer and its ID field, the points lying on the line are placed on the profile.\r\n\r\n" +
                "Map of Fold Axes: a point layer with dip direction and dip fields, interval and radius of influence. " +
                "Writes a txt file and a shapefile of fold-axis trend and plunge at grid nodes.\r\n\r\n" +
                "Spatial Averaging: the same inputs. Writes the mean plane (dip direction, dip) at grid nodes.\r\n\r\n" +
                "Density: a point layer with dip direction and dip fields, smoothing, colour, folder and name. " +
                "Creates a density raster of poles on the equal-area diagram.\r\n\r\n" +
                "Rose Diagram: a polyline layer (azimuths of segments, mean or from-to azimuths; weighted by length or not) " +
                "or a point layer (strikes from a dip direction field; optional weight field), folder and name. " +
                "Creates a rose diagram polygon shapefile.\r\n\r\n" +
                "AOI: choose a polygon layer in the toolbar combo box. The fold axes, averaging, density and rose tools " +
                "use only features inside its selected (else all) polygons. The empty item means no area of interest.";
            // 
            // HelpForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(420, 360);
            this.Controls.Add(this.TextBox1);
            this.Name = "HelpForm";
            this.Text = "Help";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
