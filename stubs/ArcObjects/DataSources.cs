// Stand-in for ArcObjects' file data sources, which cannot be had here: shapefile workspaces (real
// .shp/.shx/.dbf/.prj files through NetTopologySuite.IO.Esri.Shapefile), text-file workspaces
// (tables whose first line names the fields) and the export of a feature class to a shapefile.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using ShpType = NetTopologySuite.IO.Esri.ShapeType;

namespace ESRI.ArcGIS.DataSourcesFile
{
    public class ShapefileWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            if (!Directory.Exists(fileName)) throw new DirectoryNotFoundException("Folder not found: " + fileName);
            return new ShapefileWorkspace(fileName);
        }
    }

    internal class ShapefileWorkspace : IWorkspace, IWorkspace2, IFeatureWorkspace
    {
        internal ShapefileWorkspace(string path) { PathName = path; }
        public string PathName { get; }
        private string ShpPath(string name) => Path.Combine(PathName, name.EndsWith(".shp", StringComparison.OrdinalIgnoreCase) ? name : name + ".shp");

        /// <summary>
        /// The dataset type is ignored: any name is looked up only as a .shp file in the folder.
        /// </summary>
        public bool get_NameExists(esriDatasetType type, string name) => File.Exists(ShpPath(name));

        public IFeatureClass OpenFeatureClass(string name)
        {
            if (!File.Exists(ShpPath(name))) throw new FileNotFoundException("Shapefile not found: " + ShpPath(name));
            return new ShapefileTable(this, Path.GetFileNameWithoutExtension(ShpPath(name)));
        }

        public ITable OpenTable(string name) => (ITable)OpenFeatureClass(name);

        /// <summary>Writes the new shapefile at once; like ArcMap it gets an "Id" field when it would have no attribute field.</summary>
        public IFeatureClass CreateFeatureClass(string name, IFields fields, esriSystem.UID clsid, esriSystem.UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword)
        {
            if (get_NameExists(esriDatasetType.esriDTFeatureClass, name)) throw new IOException(name + " already exists in " + PathName);
            var table = new ShapefileTable(this, name, fields);
            table.Write();
            return table;
        }
    }

    internal class ShapefileTable : TableBase
    {
        private readonly ShapefileWorkspace workspace;
        private string ShpPath => Path.Combine(workspace.PathName, Name + ".shp");
        internal override string DataSourceType => "Shapefile Feature Class";

        internal ShapefileTable(ShapefileWorkspace ws, string name, IFields fields)
        {
            workspace = ws; Home = ws; Name = name;
            for (int i = 0; i < fields.FieldCount; i++)
            {
                IField f = fields.get_Field(i);
                FieldSet.AddField(new FieldClass { Name = f.Name, Type = f.Type, GeometryDef = f.GeometryDef });
                if (f.Type == esriFieldType.esriFieldTypeGeometry) SpatialRef = f.GeometryDef?.SpatialReference;
            }
            if (FieldSet.List.All(f => f.Type == esriFieldType.esriFieldTypeOID || f.Type == esriFieldType.esriFieldTypeGeometry))
                FieldSet.AddField(new FieldClass { Name = "Id", Type = esriFieldType.esriFieldTypeInteger });
        }

        /// <summary>Reads the shapefile: FID (from 0) and Shape first, then the dbf fields.</summary>
        internal ShapefileTable(ShapefileWorkspace ws, string name)
        {
            workspace = ws; Home = ws; Name = name;
            // A polygon of no area is written with no rings; it is read back empty.
            using (var reader = Shapefile.OpenRead(ShpPath, new ShapefileReaderOptions { GeometryBuilderMode = GeometryBuilderMode.IgnoreInvalidShapes }))
            {
                SpatialRef = string.IsNullOrWhiteSpace(reader.Projection) ? null : new SpatialReference(reader.Projection);
                esriGeometryType type = ToEsri(reader.ShapeType);
                FieldSet.AddField(new FieldClass { Name = "FID", Type = esriFieldType.esriFieldTypeOID });
                FieldSet.AddField(new FieldClass { Name = "Shape", Type = esriFieldType.esriFieldTypeGeometry, GeometryDef = new GeometryDefClass { GeometryType = type, SpatialReference = SpatialRef } });
                // Only string, double and integer fields come out of this mapping, so a dbf date
                // or logical field becomes an integer field, whereas ArcObjects reads dates as
                // date fields.
                foreach (DbfField f in reader.Fields)
                    FieldSet.AddField(new FieldClass { Name = f.Name, Type = f is DbfCharacterField ? esriFieldType.esriFieldTypeString : f is DbfNumericDoubleField || f is DbfFloatField ? esriFieldType.esriFieldTypeDouble : esriFieldType.esriFieldTypeInteger });
                int oid = 0;
                while (reader.Read(out bool deleted))
                {
                    if (deleted) continue;
                    var row = new Feature(this, oid++) { Stored = true };
                    row.Shape = GeometryBase.FromNts(reader.Geometry ?? GeometryBase.Factory.CreateGeometryCollection(), type);
                    row.Shape.SpatialReference = SpatialRef;
                    foreach (DbfField f in reader.Fields) row.Values[f.Name] = f.Value;
                    Rows.Add(row);
                }
            }
        }

        private static esriGeometryType ToEsri(ShpType t)
        {
            switch (t)
            {
                case ShpType.Point: return esriGeometryType.esriGeometryPoint;
                case ShpType.MultiPoint: return esriGeometryType.esriGeometryMultipoint;
                case ShpType.PolyLine: return esriGeometryType.esriGeometryPolyline;
                default: return esriGeometryType.esriGeometryPolygon;
            }
        }

        protected override void Save() => Write();

        /// <summary>Writes all rows and fields to the .shp, .shx, .dbf and .prj files.</summary>
        internal void Write()
        {
            var attrs = FieldSet.List.Where(f => f.Type != esriFieldType.esriFieldTypeOID && f.Type != esriFieldType.esriFieldTypeGeometry).ToList();
            DbfField[] dbf = attrs.Select(f =>
                f.Type == esriFieldType.esriFieldTypeString ? new DbfCharacterField(f.Name, 254) :
                f.Type == esriFieldType.esriFieldTypeDouble ? new DbfNumericDoubleField(f.Name) :
                (DbfField)new DbfNumericInt32Field(f.Name)).ToArray();
            ShpType type = ShapeType == esriGeometryType.esriGeometryPoint ? ShpType.Point :
                ShapeType == esriGeometryType.esriGeometryMultipoint ? ShpType.MultiPoint :
                ShapeType == esriGeometryType.esriGeometryPolyline ? ShpType.PolyLine : ShpType.Polygon;
            var options = new ShapefileWriterOptions(type, dbf) { Projection = (SpatialRef as SpatialReference)?.Wkt };
            using (var writer = Shapefile.OpenWrite(ShpPath, options))
            {
                foreach (Feature row in Rows)
                {
                    var g = row.Shape == null ? null : ((GeometryBase)row.Shape).ToNts();
                    // Shapefile polygons have clockwise shells, as normalising makes them.
                    if (g is NetTopologySuite.Geometries.Polygon || g is NetTopologySuite.Geometries.MultiPolygon) g.Normalize();
                    writer.Geometry = g;
                    for (int i = 0; i < attrs.Count; i++)
                    {
                        row.Values.TryGetValue(attrs[i].Name, out object v);
                        writer.Fields[i].Value = v == null ? null :
                            dbf[i] is DbfCharacterField ? Convert.ToString(v, CultureInfo.InvariantCulture) :
                            dbf[i] is DbfNumericDoubleField ? (object)Convert.ToDouble(v) : Convert.ToInt32(v);
                    }
                    writer.Write();
                }
            }
        }
    }
}

namespace ESRI.ArcGIS.DataSourcesOleDB
{
    public class TextFileWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            if (!Directory.Exists(fileName)) throw new DirectoryNotFoundException("Folder not found: " + fileName);
            return new TextFileWorkspace(fileName);
        }
    }

    internal class TextFileWorkspace : IWorkspace, IFeatureWorkspace
    {
        internal TextFileWorkspace(string path) { PathName = path; }
        public string PathName { get; }
        public ITable OpenTable(string name) => new TextTable(this, name);
        public IFeatureClass OpenFeatureClass(string name) => throw new NotSupportedException("A text file workspace holds tables only.");
        public IFeatureClass CreateFeatureClass(string name, IFields fields, esriSystem.UID clsid, esriSystem.UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword)
            => throw new NotSupportedException("A text file workspace holds tables only.");
    }

    /// <summary>A text file whose first line names the fields, split on ";" (or on spaces); columns of numbers are double fields.</summary>
    internal class TextTable : TableBase
    {
        internal override string DataSourceType => "Text File";

        internal TextTable(TextFileWorkspace ws, string name)
        {
            Home = ws; Name = name;
            string[] lines = File.ReadAllLines(Path.Combine(ws.PathName, name)).Where(l => l.Trim() != "").ToArray();
            // Fields are split on semicolons, or else on spaces and tabs, and never on commas,
            // whereas ArcObjects reads comma-delimited text files.
            char[] sep = lines[0].Contains(";") ? new[] { ';' } : new[] { ' ', '\t' };
            string[] header = lines[0].Split(sep, StringSplitOptions.RemoveEmptyEntries);
            string[][] cells = lines.Skip(1).Select(l => l.Split(sep, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            FieldSet.AddField(new FieldClass { Name = "OID", Type = esriFieldType.esriFieldTypeOID });
            bool[] numeric = header.Select((h, i) => cells.All(c => i < c.Length && double.TryParse(c[i], NumberStyles.Float, CultureInfo.CurrentCulture, out _))).ToArray();
            for (int i = 0; i < header.Length; i++)
                FieldSet.AddField(new FieldClass { Name = header[i], Type = numeric[i] ? esriFieldType.esriFieldTypeDouble : esriFieldType.esriFieldTypeString });
            for (int r = 0; r < cells.Length; r++)
            {
                var row = new Feature(this, r + 1) { Stored = true };
                for (int i = 0; i < header.Length && i < cells[r].Length; i++)
                    row.Values[header[i]] = numeric[i] ? (object)double.Parse(cells[r][i], CultureInfo.CurrentCulture) : cells[r][i];
                Rows.Add(row);
            }
        }
    }
}

namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public interface IExportOperation
    {
        void ExportFeatureClass(IDatasetName inputDatasetName, IQueryFilter queryFilter, ISelectionSet selectionSet, IGeometryDef outputGeometryDef, IFeatureClassName outputFeatureClassName, int hWnd);
    }

    /// <summary>Copies a feature class, with its attribute fields and rows, into a new shapefile.</summary>
    public class ExportOperationClass : IExportOperation
    {
        public void ExportFeatureClass(IDatasetName inputDatasetName, IQueryFilter queryFilter, ISelectionSet selectionSet, IGeometryDef outputGeometryDef, IFeatureClassName outputFeatureClassName, int hWnd)
        {
            var input = (IFeatureClass)((IName)inputDatasetName).Open();
            var outName = (IDatasetName)outputFeatureClassName;
            var ws = (IFeatureWorkspace)((IName)outName.WorkspaceName).Open();
            var fields = new FieldsClass();
            fields.AddField(new FieldClass { Name = "FID", Type = esriFieldType.esriFieldTypeOID });
            fields.AddField(new FieldClass { Name = "Shape", Type = esriFieldType.esriFieldTypeGeometry, GeometryDef = outputGeometryDef });
            for (int i = 0; i < input.Fields.FieldCount; i++)
            {
                IField f = input.Fields.get_Field(i);
                if (f.Type != esriFieldType.esriFieldTypeOID && f.Type != esriFieldType.esriFieldTypeGeometry) fields.AddField(f);
            }
            var output = (TableBase)ws.CreateFeatureClass(outName.Name, fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            IFeatureCursor cursor = selectionSet != null ? null : input.Search(queryFilter, false);
            if (selectionSet != null) { selectionSet.Search(queryFilter, false, out ICursor c); cursor = (IFeatureCursor)c; }
            IFeature f0;
            while ((f0 = cursor.NextFeature()) != null)
            {
                // Shapes are copied unchanged rather than projected into the output geometry
                // definition's spatial reference as ArcObjects does, and the window handle is
                // ignored.
                var copy = new Feature(output, output.Rows.Count) { Stored = true, Shape = f0.Shape };
                foreach (var kv in ((Feature)f0).Values) copy.Values[kv.Key] = kv.Value;
                output.Rows.Add(copy);
            }
            output.Flush();
        }
    }
}
