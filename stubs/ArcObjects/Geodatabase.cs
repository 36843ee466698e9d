// Stand-in for ArcObjects (ESRI.ArcGIS.Geodatabase), which cannot be had here: fields, query and
// spatial filters, tables of rows kept in memory and written through to their files, cursors,
// dataset names and the XY event source over a text table.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriFieldType { esriFieldTypeSmallInteger = 0, esriFieldTypeInteger = 1, esriFieldTypeDouble = 3, esriFieldTypeString = 4, esriFieldTypeOID = 6, esriFieldTypeGeometry = 7 }
    public enum esriDatasetType { esriDTFeatureClass = 5 }
    public enum esriFeatureType { esriFTSimple = 1 }
    public enum esriSpatialRelEnum { esriSpatialRelIntersects = 1 }
    public enum esriSelectionResultEnum { esriSelectionResultNew = 0, esriSelectionResultAnd = 3 }
    public enum esriSchemaLock { esriSharedSchemaLock = 1, esriExclusiveSchemaLock = 2 }
    public enum rstResamplingTypes { RSP_BilinearInterpolation = 1 }

    public interface IGeometryDef { esriGeometryType GeometryType { get; } ISpatialReference SpatialReference { get; } }
    public interface IGeometryDefEdit : IGeometryDef { new esriGeometryType GeometryType { get; set; } new ISpatialReference SpatialReference { get; set; } }
    public interface IField { string Name { get; } esriFieldType Type { get; } IGeometryDef GeometryDef { get; } }
    public interface IFieldEdit : IField
    {
        new string Name { get; set; }
        new esriFieldType Type { get; set; }
        new IGeometryDef GeometryDef { get; set; }
        bool IsNullable { get; set; }
        bool Editable { get; set; }
    }
    public interface IFields { int FieldCount { get; } IField get_Field(int index); int FindField(string name); }
    public interface IFieldsEdit : IFields { void AddField(IField field); }

    public interface IQueryFilter { string WhereClause { get; set; } }
    public interface IQueryFilterDefinition { string PostfixClause { get; set; } }
    public interface ISpatialFilter : IQueryFilter
    {
        IGeometry Geometry { get; set; }
        string GeometryField { get; set; }
        esriSpatialRelEnum SpatialRel { get; set; }
    }

    public interface IRow { }
    public interface IFeature : IRow
    {
        IGeometry Shape { get; set; }
        int OID { get; }
        IEnvelope Extent { get; }
        object get_Value(int index);
        void set_Value(int index, object value);
        void Store();
    }
    public interface ICursor { }
    public interface IFeatureCursor { IFeature NextFeature(); }
    public interface ITable { IFields Fields { get; } }
    public interface IFeatureClass
    {
        esriGeometryType ShapeType { get; }
        string ShapeFieldName { get; }
        string OIDFieldName { get; }
        IFields Fields { get; }
        int FindField(string name);
        IFeature CreateFeature();
        IFeature GetFeature(int oid);
        IFeatureCursor Search(IQueryFilter filter, bool recycling);
        int FeatureCount(IQueryFilter filter);
        void AddField(IField field);
    }
    public interface ISchemaLock { void ChangeSchemaLock(esriSchemaLock schemaLock); }
    public interface ISelectionSet { int Count { get; } void Search(IQueryFilter queryFilter, bool recycling, out ICursor cursor); }

    public interface IWorkspace { string PathName { get; } }
    public interface IWorkspace2 { bool get_NameExists(esriDatasetType type, string name); }
    public interface IFeatureWorkspace
    {
        IFeatureClass OpenFeatureClass(string name);
        ITable OpenTable(string name);
        IFeatureClass CreateFeatureClass(string name, IFields fields, esriSystem.UID clsid, esriSystem.UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword);
    }
    public interface IWorkspaceFactory { IWorkspace OpenFromFile(string fileName, int hWnd); }
    public interface IDataset { string Name { get; } IWorkspace Workspace { get; } IName FullName { get; } }
    public interface IGeoDataset { ISpatialReference SpatialReference { get; } IEnvelope Extent { get; } }

    public interface IName { object Open(); }
    public interface IWorkspaceName { string PathName { get; set; } string WorkspaceFactoryProgID { get; set; } }
    public interface IDatasetName { string Name { get; set; } IWorkspaceName WorkspaceName { get; set; } }
    public interface IFeatureClassName { }
    public interface IXYEventProperties { }
    public interface IXYEvent2FieldsProperties : IXYEventProperties { string XFieldName { get; set; } string YFieldName { get; set; } }
    public interface IXYEventSourceName
    {
        IXYEventProperties EventProperties { get; set; }
        ISpatialReference SpatialReference { get; set; }
        IName EventTableName { get; set; }
    }
    public interface IXYEventSource { }
    public interface IEnumGeometryBind { void BindGeometrySource(IQueryFilter outputFilter, object source); }

    public interface IPnt { double X { get; set; } double Y { get; set; } void SetCoords(double x, double y); }
    public class PntClass : IPnt
    {
        public double X { get; set; }
        public double Y { get; set; }
        public void SetCoords(double x, double y) { X = x; Y = y; }
    }

    public class GeometryDefClass : IGeometryDefEdit
    {
        public esriGeometryType GeometryType { get; set; }
        public ISpatialReference SpatialReference { get; set; }
    }

    public class FieldClass : IFieldEdit
    {
        public string Name { get; set; }
        public esriFieldType Type { get; set; }
        public IGeometryDef GeometryDef { get; set; }
        public bool IsNullable { get; set; } = true;
        public bool Editable { get; set; } = true;
    }

    public class FieldsClass : IFieldsEdit
    {
        internal readonly List<IField> List = new List<IField>();
        public int FieldCount => List.Count;
        public IField get_Field(int index) => List[index];
        /// <summary>Case-insensitive, as in a geodatabase; -1 when the name is missing.</summary>
        public int FindField(string name) => List.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        public void AddField(IField field) => List.Add(field);
    }

    public class QueryFilterClass : IQueryFilter, IQueryFilterDefinition
    {
        public string WhereClause { get; set; } = "";
        public string PostfixClause { get; set; } = "";
    }

    public class SpatialFilterClass : QueryFilterClass, ISpatialFilter
    {
        public IGeometry Geometry { get; set; }
        public string GeometryField { get; set; }
        public esriSpatialRelEnum SpatialRel { get; set; }
    }

    /// <summary>A feature: its OID, shape and the values of the non-OID, non-geometry fields.</summary>
    internal class Feature : IFeature
    {
        internal readonly TableBase Table;
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal bool Stored;
        internal Feature(TableBase table, int oid) { Table = table; OID = oid; }
        public int OID { get; }
        public IGeometry Shape { get; set; }
        public IEnvelope Extent => Shape?.Envelope;

        public object get_Value(int index)
        {
            IField f = Table.FieldSet.get_Field(index);
            if (f.Type == esriFieldType.esriFieldTypeOID) return OID;
            if (f.Type == esriFieldType.esriFieldTypeGeometry) return Shape;
            return Values.TryGetValue(f.Name, out object v) && v != null ? v : DBNull.Value;
        }

        public void set_Value(int index, object value)
        {
            IField f = Table.FieldSet.get_Field(index);
            if (f.Type == esriFieldType.esriFieldTypeGeometry) Shape = (IGeometry)value;
            else if (f.Type != esriFieldType.esriFieldTypeOID) Values[f.Name] = value == DBNull.Value ? null : value;
        }

        public void Store() => Table.Store(this);
    }

    /// <summary>Cursor over a snapshot of rows; as ICursor it is what ISelectionSet.Search gives.</summary>
    internal class FeatureCursor : IFeatureCursor, ICursor
    {
        private readonly IEnumerator<IFeature> rows;
        internal FeatureCursor(IEnumerable<IFeature> rows) { this.rows = rows.ToList().GetEnumerator(); }
        public IFeature NextFeature() => rows.MoveNext() ? rows.Current : null;
    }

    /// <summary>A table or feature class kept in memory; subclasses load it from and save it to their files.</summary>
    internal abstract class TableBase : ITable, IFeatureClass, IDataset, IGeoDataset, ISchemaLock
    {
        internal readonly FieldsClass FieldSet = new FieldsClass();
        internal readonly List<Feature> Rows = new List<Feature>();
        internal IWorkspace Home;
        internal ISpatialReference SpatialRef;
        public string Name { get; internal set; }
        internal abstract string DataSourceType { get; }
        protected virtual void Save() { }
        internal void Flush() => Save();

        public IFields Fields => FieldSet;
        public IWorkspace Workspace => Home;
        public IName FullName => new FeatureClassNameClass { Name = Name, Target = this };
        public ISpatialReference SpatialReference => SpatialRef;
        public IEnvelope Extent
        {
            get
            {
                var env = new EnvelopeClass();
                var shapes = Rows.Where(r => r.Shape != null && !r.Shape.IsEmpty).Select(r => r.Shape.Envelope).ToList();
                if (shapes.Count > 0) env.PutCoords(shapes.Min(e => e.XMin), shapes.Min(e => e.YMin), shapes.Max(e => e.XMax), shapes.Max(e => e.YMax));
                env.SpatialReference = SpatialRef;
                return env;
            }
        }

        private IField ShapeField => FieldSet.List.FirstOrDefault(f => f.Type == esriFieldType.esriFieldTypeGeometry);
        public esriGeometryType ShapeType => ShapeField?.GeometryDef?.GeometryType ?? esriGeometryType.esriGeometryNull;
        public string ShapeFieldName => ShapeField?.Name;
        public string OIDFieldName => FieldSet.List.FirstOrDefault(f => f.Type == esriFieldType.esriFieldTypeOID)?.Name;
        public int FindField(string name) => FieldSet.FindField(name);

        /// <summary>
        /// ArcObjects adds the row and gives it a fresh OID as soon as CreateFeature is called.
        /// This stub adds the row only when Store is called, so two features created before either
        /// is stored get the same OID.
        /// </summary>
        public IFeature CreateFeature() => new Feature(this, Rows.Count == 0 ? 0 : Rows.Max(r => r.OID) + 1);
        public IFeature GetFeature(int oid) => Rows.FirstOrDefault(r => r.OID == oid) ?? throw new ArgumentException("No feature with OID " + oid + " in " + Name + ".");

        internal void Store(Feature f)
        {
            if (!f.Stored) { f.Stored = true; Rows.Add(f); }
            Save();
        }

        public void AddField(IField field)
        {
            if (FieldSet.FindField(field.Name) >= 0) throw new ArgumentException("Field " + field.Name + " already exists.");
            FieldSet.AddField(new FieldClass { Name = field.Name, Type = field.Type, GeometryDef = field.GeometryDef });
            Save();
        }

        /// <summary>
        /// Does nothing here. ArcObjects takes or releases the lock, and it throws when another
        /// holder blocks an exclusive lock.
        /// </summary>
        public void ChangeSchemaLock(esriSchemaLock schemaLock) { }

        /// <summary>Rows that meet the filter: a spatial filter keeps shapes that intersect its geometry.</summary>
        internal IEnumerable<IFeature> Matching(IQueryFilter filter)
        {
            // Only the filter's geometry is used here. WhereClause, PostfixClause and SpatialRel
            // are ignored, so every spatial filter tests intersection and a where clause keeps
            // every row, whereas ArcObjects applies each of them.
            var geometry = (filter as ISpatialFilter)?.Geometry as GeometryBase;
            if (geometry == null) return Rows;
            var area = geometry.ToNts();
            return Rows.Where(r => r.Shape != null && area.Intersects(((GeometryBase)r.Shape).ToNts()));
        }

        /// <summary>
        /// The recycling flag is ignored, so every call gives the stored feature object itself. A
        /// recycling ArcObjects cursor instead reuses one feature object for each row it returns.
        /// </summary>
        public IFeatureCursor Search(IQueryFilter filter, bool recycling) => new FeatureCursor(Matching(filter));
        public int FeatureCount(IQueryFilter filter) => Matching(filter).Count();
    }

    /// <summary>The selected OIDs of one feature class.</summary>
    internal class SelectionSet : ISelectionSet
    {
        internal readonly TableBase Table;
        internal readonly SortedSet<int> Oids;
        internal SelectionSet(TableBase table, IEnumerable<int> oids) { Table = table; Oids = new SortedSet<int>(oids); }
        public int Count => Oids.Count;
        public void Search(IQueryFilter queryFilter, bool recycling, out ICursor cursor)
        {
            cursor = new FeatureCursor(Table.Matching(queryFilter).Where(f => Oids.Contains(f.OID)));
        }
    }

    /// <summary>Enumerates the shapes of the features in a selection set.</summary>
    public class EnumFeatureGeometryClass : IEnumGeometry, IEnumGeometryBind
    {
        private List<IGeometry> shapes = new List<IGeometry>();
        private int next;
        /// <summary>
        /// Only a selection set is taken as the source here, whereas ArcObjects also accepts a
        /// feature class.
        /// </summary>
        public void BindGeometrySource(IQueryFilter outputFilter, object source)
        {
            ((ISelectionSet)source).Search(outputFilter, false, out ICursor cursor);
            shapes = new List<IGeometry>();
            IFeature f;
            while ((f = ((IFeatureCursor)cursor).NextFeature()) != null) shapes.Add(f.Shape);
            next = 0;
        }
        public void Reset() => next = 0;
        public IGeometry Next() => next < shapes.Count ? shapes[next++] : null;
    }

    public class WorkspaceNameClass : IWorkspaceName, IName
    {
        public string PathName { get; set; }
        public string WorkspaceFactoryProgID { get; set; }
        /// <summary>
        /// WorkspaceFactoryProgID is ignored and a shapefile workspace is always opened, whereas
        /// ArcObjects opens the workspace with the factory that the ProgID names.
        /// </summary>
        public object Open() => new DataSourcesFile.ShapefileWorkspaceFactoryClass().OpenFromFile(PathName, 0);
    }

    /// <summary>Name of a dataset: opens the dataset it was taken from, else the shapefile it names.</summary>
    public class FeatureClassNameClass : IFeatureClassName, IDatasetName, IName
    {
        internal object Target;
        public string Name { get; set; }
        public IWorkspaceName WorkspaceName { get; set; }
        public object Open() => Target ?? ((IFeatureWorkspace)((IName)WorkspaceName).Open()).OpenFeatureClass(Name);
    }

    public class XYEvent2FieldsPropertiesClass : IXYEvent2FieldsProperties
    {
        public string XFieldName { get; set; }
        public string YFieldName { get; set; }
    }

    public class XYEventSourceNameClass : IXYEventSourceName, IName
    {
        public IXYEventProperties EventProperties { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public IName EventTableName { get; set; }
        public object Open() => new XYEventSource((TableBase)EventTableName.Open(), (IXYEvent2FieldsProperties)EventProperties, SpatialReference);
    }

    /// <summary>Point feature class over a table, each point at the row's x and y fields.</summary>
    internal class XYEventSource : TableBase, IXYEventSource
    {
        internal XYEventSource(TableBase table, IXYEvent2FieldsProperties props, ISpatialReference sr)
        {
            Name = table.Name;
            Home = table.Home;
            SpatialRef = sr;
            FieldSet.List.AddRange(table.FieldSet.List);
            FieldSet.AddField(new FieldClass { Name = "Shape", Type = esriFieldType.esriFieldTypeGeometry, GeometryDef = new GeometryDefClass { GeometryType = esriGeometryType.esriGeometryPoint, SpatialReference = sr } });
            // The rows are copied once, when the source is opened, so later changes to the table
            // are not seen. An ArcObjects XY event source reads its table each time it is queried.
            foreach (Feature row in table.Rows)
            {
                var f = new Feature(this, row.OID) { Stored = true };
                foreach (var kv in row.Values) f.Values[kv.Key] = kv.Value;
                f.Shape = new PointClass { X = Convert.ToDouble(row.Values[props.XFieldName]), Y = Convert.ToDouble(row.Values[props.YFieldName]), SpatialReference = sr };
                Rows.Add(f);
            }
        }
        internal override string DataSourceType => "XY Event Source";
    }
}
