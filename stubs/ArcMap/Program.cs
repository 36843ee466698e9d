// Stand-in for the ArcMap host program: opens the layers named on the command line into a map document, hands the add-in its application, and shows the add-in's toolbar (see MainForm.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;

namespace ArcMapStandIn
{
    public static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            IMxDocument doc = OpenDocument(args);
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.Run(new MainForm(doc));
        }

        /// <summary>The map document with the files as layers, handed to the add-in as ArcMap does.</summary>
        public static IMxDocument OpenDocument(IEnumerable<string> files)
        {
            var doc = new MxDocumentClass();
            // Layers are added in the command line's order, so the map takes the spatial reference of the first that has one.
            foreach (string arg in files)
            {
                ILayer layer = OpenLayer(arg);
                if (layer != null) doc.FocusMap.AddLayer(layer);
            }
            // As ArcMap does: the add-in reads its application (and through it the document) from AddInHost.
            ESRI.ArcGIS.Desktop.AddIns.AddInHost.Application = new ESRI.ArcGIS.Framework.ApplicationClass(doc);
            return doc;
        }

        // "path.shp" or "path.shp#0,2" (OIDs to select) gives a feature layer; "path.tif" a raster layer.
        static ILayer OpenLayer(string arg)
        {
            string path = arg;
            var oids = new List<int>();
            int hash = arg.LastIndexOf('#');
            if (hash >= 0)
            {
                path = arg.Substring(0, hash);
                foreach (string s in arg.Substring(hash + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    oids.Add(int.Parse(s.Trim(), CultureInfo.InvariantCulture));
            }
            path = Path.GetFullPath(path);
            string folder = Path.GetDirectoryName(path);
            string name = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(path).ToLowerInvariant();

            if (ext == ".shp")
            {
                var fws = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
                IFeatureClass fc = fws.OpenFeatureClass(name);
                IFeatureLayer fl = new FeatureLayerClass();
                fl.FeatureClass = fc;
                fl.Name = name;
                foreach (int oid in oids)
                    ((IFeatureSelection)fl).Add(fc.GetFeature(oid));
                return fl;
            }
            if (ext == ".tif" || ext == ".tiff")
            {
                var rws = (IRasterWorkspace2)new RasterWorkspaceFactoryClass().OpenFromFile(folder, 0);
                IRasterDataset ds = rws.OpenRasterDataset(Path.GetFileName(path));
                IRasterLayer rl = new RasterLayerClass();
                rl.CreateFromDataset(ds);
                rl.Name = name;
                return rl;
            }
            Console.Error.WriteLine("ArcMap stand-in: not a .shp or .tif file: " + arg);
            return null;
        }
    }
}
