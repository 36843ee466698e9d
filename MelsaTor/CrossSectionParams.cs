/*
 * Holds cross-section settings: one shared polyline, a workspace, an output name and the
 * polyline's length.
 */
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace MelsaTor 
{
    public class CrossSectionParams
    {        
               
        public static IPolyline CSPolyline;
        public string workspace  { get; set; }
        public string outputname { get; set; }

        /// <summary>
        /// Read when each instance is built, so CSPolyline must be assigned first.
        /// </summary>
        public double totLength = CSPolyline.Length;
    }
}
