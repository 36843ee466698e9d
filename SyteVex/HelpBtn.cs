/*
 * An ArcMap add-in button whose click clears the active tool and opens a new, non-modal help
 * window each time; its update hook does nothing.
 */
using ESRI.ArcGIS.Desktop.AddIns;
using System.Windows.Forms;

namespace SyteVex
{
    public class HelpBtn : ESRI.ArcGIS.Desktop.AddIns.Button // Documentation for this Add-in component is available at http://resources.arcgis.com/EN/HELP/ARCGIS-ADDINS/ArcMap/10.0/index.html#/Button/8000000r0000000/000t00000003/
    {
        public HelpBtn()
        {
        }

        protected override void OnClick()
        {
            // Setting the current tool to null leaves no ArcMap tool active.
            ArcMap.Application.CurrentTool = null; 
            HelpForm form = new HelpForm();
            form.Show();
        }

        protected override void OnUpdate()
        {
        }
    }
}
