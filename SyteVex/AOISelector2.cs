using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

using MelsaTor;

namespace SyteVex
{
    /// <summary>
    /// Toolbar combo box listing the map's polygon layers. The chosen one is the area of interest
    /// of the fold-axes, averaging, density and rose tools; the first, empty item means no area.
    /// </summary>
    public class AOISelector2 : ESRI.ArcGIS.Desktop.AddIns.ComboBox
    {
        /// <summary>
        /// Name of the chosen polygon layer, "" when none.
        /// </summary>
        public static string LayerName = "";
        private string listed = null;

        public AOISelector2()
        {
        }

        /// <summary>
        /// Names of the map's valid feature layers of the given shape types, in table-of-contents
        /// order.
        /// </summary>
        internal static List<string> LayerNames(IMap map, params esriGeometryType[] types)
        {
            List<string> names = new List<string>();
            if (map is null) return names;
            IEnumLayer layers = map.get_Layers(null, true);
            layers.Reset();
            ILayer lyr;
            while ((lyr = layers.Next()) is not null)
            {
                if (lyr.Valid == true && CSBasicClass.IsFeatureLayer(lyr) &&
                    System.Array.IndexOf(types, ((IFeatureLayer)lyr).FeatureClass.ShapeType) != -1)
                {
                    names.Add(lyr.Name);
                }
            }
            return names;
        }

        protected override void OnUpdate()
        {
            if (ArcMap.Document is null) return;
            List<string> names = LayerNames(CSBasicClass.GetMap(ArcMap.Document), esriGeometryType.esriGeometryPolygon);
            // The list is refilled only when the polygon layers changed, so the choice stays.
            string joined = string.Join("\n", names);
            if (joined == listed) return;
            listed = joined;

            Clear();
            int keep = Add("");
            foreach (string name in names)
            {
                int cookie = Add(name);
                if (name == LayerName) keep = cookie;
            }
            // Keeps the chosen layer if it is still there, else falls back to no area.
            Select(keep);
        }

        protected override void OnSelChange(int cookie)
        {
            LayerName = Value;
        }
    }
}
