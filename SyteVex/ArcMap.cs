using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Desktop.AddIns;
using ESRI.ArcGIS.Framework;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace SyteVex
{
    /// <summary>
    /// The add-in's access to the host: the application and its map document.
    /// </summary>
    internal static class ArcMap
    {
        public static IApplication Application => AddInHost.Application;

        public static IMxDocument Document => Application?.Document as IMxDocument;
    }
}
