/*
 * Adds an ArcMap toolbar button whose click creates a new DensityForm and shows it.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Desktop.AddIns;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;


namespace SyteVex
{
    /// <summary>
    /// Add-in toolbar button that opens the density form.
    /// </summary>
    public class DensityBtn : ESRI.ArcGIS.Desktop.AddIns.Button
    {
        public DensityBtn()
        {
        }

        protected override void OnClick()
        {
            //create form
            DensityForm form = new DensityForm();
            // Show is modeless, so ArcMap stays usable while the form is open, and each click
            // opens another separate form.
            form.Show();
        }

        protected override void OnUpdate()
        {
        }
    }
}
