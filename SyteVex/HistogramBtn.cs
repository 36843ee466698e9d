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
           HistogramForm form1 = new HistogramForm(); // dialog box for getting input variables
           // Show returns at once, and each click creates a separate HistogramForm.
           form1.Show();
        }

        protected override void OnUpdate()
        {

        }
    }
}
