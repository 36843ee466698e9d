/*
 * An ArcMap add-in button that opens a new, non-modal input form on each click, leaving the active
 * tool unchanged; its update hook does nothing.
 */
using ESRI.ArcGIS.Desktop.AddIns;
using System.Windows.Forms;

namespace SyteVex
{
    public class HistogramBtn : ESRI.ArcGIS.Desktop.AddIns.Button
    {
        public HistogramBtn()
        {
        }

        protected override void OnClick()
        {          
           HistogramForm form = new HistogramForm(); // dialog box for getting input variables
           form.Show();
        }

        protected override void OnUpdate()
        {

        }
    }
}
