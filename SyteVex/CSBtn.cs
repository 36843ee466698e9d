/*
 * Add-in button for the cross section form. Each click builds a new CSForm and shows it without
 * blocking, so repeated clicks open separate windows. OnUpdate is empty.
 */
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using System.Windows.Forms;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Editor;

namespace SyteVex
{
    /// <summary>
    /// A button that opens the cross section form.
    /// </summary>
    public class CSBtn : ESRI.ArcGIS.Desktop.AddIns.Button
    {
		public CSBtn()
        {
        }

        protected override void OnClick()
        {
            // A fresh form per click means no state carries over from an earlier window.
            CSForm form = new CSForm();
            form.Show();
        }
        protected override void OnUpdate()
        {
        }
    }
}
