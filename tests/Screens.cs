using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Geometry;

namespace Tests
{
    /// <summary>Opens a screen through its toolbar button as the host does, fills its controls and clicks.</summary>
    internal static class Screens
    {
        internal static T Open<T>(ESRI.ArcGIS.Desktop.AddIns.Button button) where T : Form
        {
            Data.Boxes(() => button.Click());
            return Application.OpenForms.OfType<T>().Last();
        }

        internal static Control Find(Form form, string name) => form.Controls.Find(name, true).Single();

        /// <summary>Sets each control: a combo box's item is selected, a check box takes "true", other controls the text. Gives the messages shown.</summary>
        internal static List<string> Fill(Form form, params string[] nameValuePairs) => Data.Boxes(() =>
        {
            for (int i = 0; i < nameValuePairs.Length; i += 2)
            {
                Control c = Find(form, nameValuePairs[i]);
                string value = nameValuePairs[i + 1];
                if (c is ComboBox box && box.Items.Contains(value)) box.SelectedIndex = box.Items.IndexOf(value);
                else if (c is CheckBox check) check.Checked = value == "true";
                else c.Text = value;
            }
        });

        internal static List<string> Click(Form form, string button) => Data.Boxes(() => ((Button)Find(form, button)).PerformClick());

        /// <summary>Planes around the fold axis 090/30: their poles are perpendicular to it, given as dip direction and dip.</summary>
        internal static List<double[]> PlanesAroundAxis()
        {
            var planes = new List<double[]>();
            double e = System.Math.Cos(System.Math.PI / 6), d = System.Math.Sin(System.Math.PI / 6);
            foreach (double deg in new[] { 0, 40, 80, 120, 160 })
            {
                double t = deg * System.Math.PI / 180;
                double pn = System.Math.Cos(t), pe = d * System.Math.Sin(t), pd = -e * System.Math.Sin(t);
                if (pd < 0) { pn = -pn; pe = -pe; pd = -pd; }
                double trend = System.Math.Atan2(pe, pn) * 180 / System.Math.PI, plunge = System.Math.Asin(pd) * 180 / System.Math.PI;
                planes.Add(new[] { (trend + 180 + 360) % 360, 90 - plunge });
            }
            return planes;
        }

        /// <summary>Point layer "pts" on a 5 x 5 grid 25 apart, with DIPDIR and DIP from the given planes in turn, and W = 1.</summary>
        internal static string Points(List<double[]> planes)
        {
            string dir = Data.NewFolder();
            var pts = Data.Shapefile(dir, "pts", esriGeometryType.esriGeometryPoint, "DIPDIR", "DIP");
            int i = 0;
            for (int x = 0; x <= 100; x += 25)
                for (int y = 0; y <= 100; y += 25, i++)
                    Data.Add(pts, Data.Pt(x, y), planes[i % planes.Count][0], planes[i % planes.Count][1]);
            return dir;
        }
    }
}
