using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

// The tools keep static state and message boxes are found among all open forms, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Inputs the tests make on disk, and the map document built from them as the host builds it.</summary>
    internal static class Data
    {
        internal const string Wkt = "PROJCS[\"S-JTSK_Krovak_East_North\",GEOGCS[\"S-JTSK\",DATUM[\"S_JTSK\",SPHEROID[\"Bessel 1841\",6377397.155,299.1528128]],PRIMEM[\"Greenwich\",0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Krovak\"],UNIT[\"Meter\",1],AUTHORITY[\"EPSG\",\"5514\"]]";

        /// <summary>The desktop folder of the tests (Mono takes it from XDG_DESKTOP_DIR).</summary>
        internal static readonly string Desktop = NewFolder();

        static Data()
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Desktop);
        }

        internal static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "geology-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A new shapefile with FID, Shape and the given double fields.</summary>
        internal static IFeatureClass Shapefile(string dir, string name, esriGeometryType type, params string[] doubleFields)
        {
            var fields = new FieldsClass();
            fields.AddField(new FieldClass { Name = "FID", Type = esriFieldType.esriFieldTypeOID });
            fields.AddField(new FieldClass { Name = "Shape", Type = esriFieldType.esriFieldTypeGeometry, GeometryDef = new GeometryDefClass { GeometryType = type, SpatialReference = new SpatialReference(Wkt) } });
            foreach (string f in doubleFields) fields.AddField(new FieldClass { Name = f, Type = esriFieldType.esriFieldTypeDouble });
            var ws = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(dir, 0);
            return ws.CreateFeatureClass(name, fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
        }

        /// <summary>Stores a feature; values go to the fields after FID and Shape, in order.</summary>
        internal static void Add(IFeatureClass fc, IGeometry shape, params object[] values)
        {
            IFeature f = fc.CreateFeature();
            f.Shape = shape;
            for (int i = 0; i < values.Length; i++) f.set_Value(2 + i, values[i]);
            f.Store();
        }

        internal static IPoint Pt(double x, double y) => new PointClass { X = x, Y = y };

        internal static IGeometry Line(params double[] xy)
        {
            IPointCollection line = new PolylineClass();
            for (int i = 0; i < xy.Length; i += 2) line.AddPoint(Pt(xy[i], xy[i + 1]));
            return (IGeometry)line;
        }

        internal static IGeometry Square(double x0, double y0, double x1, double y1)
        {
            IPointCollection p = new PolygonClass();
            foreach (var c in new[] { (x0, y0), (x0, y1), (x1, y1), (x1, y0) }) p.AddPoint(Pt(c.Item1, c.Item2));
            return (IGeometry)p;
        }

        /// <summary>A DEM of width x height cells of size 1 with its lower-left corner at 0,0 and z(x, y) at cell centres.</summary>
        internal static void Dem(string dir, string file, int width, int height, Func<double, double, double> z)
        {
            var ws = (IRasterWorkspace2)new RasterWorkspaceFactoryClass().OpenFromFile(dir, 0);
            IRaster raster = ws.CreateRasterDataset(file, "TIFF", Pt(0, 0), width, height, 1, 1, 1, rstPixelType.PT_FLOAT, null, true).CreateDefaultRaster();
            var block = (IPixelBlock3)raster.CreatePixelBlock(new PntClass { X = width, Y = height });
            var values = (double[,])block.get_PixelData(0);
            for (int c = 0; c < width; c++)
                for (int r = 0; r < height; r++) values[c, r] = z(c + 0.5, height - r - 0.5);
            ((IRasterEdit)raster).Write(new PntClass(), (IPixelBlock)block);
        }

        /// <summary>A map document with the files (in dir) as layers, made by the host: "name.shp#0,2" selects FIDs 0 and 2.</summary>
        internal static IMxDocument Document(string dir, params string[] files)
            => ArcMapStandIn.Program.OpenDocument(files.Select(f => Path.Combine(dir, f)));

        /// <summary>Reads a shapefile back from disk: per feature, its values by field name ("Shape" the geometry).</summary>
        internal static List<Dictionary<string, object>> Read(string dir, string name)
        {
            IFeatureClass fc = ((IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(dir, 0)).OpenFeatureClass(name);
            IFeatureCursor cur = fc.Search(null, false);
            var rows = new List<Dictionary<string, object>>();
            IFeature f;
            while ((f = cur.NextFeature()) != null)
            {
                var row = new Dictionary<string, object>();
                for (int i = 0; i < fc.Fields.FieldCount; i++) row[fc.Fields.get_Field(i).Name] = f.get_Value(i);
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>Runs the action and closes each message box it shows; gives their texts.</summary>
        internal static List<string> Boxes(Action action)
        {
            var texts = new List<string>();
            var timer = new Timer { Interval = 30 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name != "MessageBoxForm") continue;
                    texts.Add((string)f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f));
                    f.Close();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return texts;
        }
    }
}
