// Stand-in for ArcObjects' maps and layers (ESRI.ArcGIS.Carto, ArcMapUI, Display), which cannot be
// had here: the map document, maps, feature and raster layers with their selections; symbols,
// renderers, colours, elements and the page layout are plain holders of what is set on them.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesRaster;

namespace ESRI.ArcGIS.Display
{
    public interface IColor { }
    public interface IRgbColor : IColor { int Red { get; set; } int Green { get; set; } int Blue { get; set; } }
    public interface ISymbol { }
    public interface ISimpleMarkerSymbol : ISymbol { IColor Color { get; set; } double Size { get; set; } }
    public interface ICharacterMarkerSymbol : ISymbol
    {
        IColor Color { get; set; } double Size { get; set; } int CharacterIndex { get; set; } double Angle { get; set; } stdole.IFontDisp Font { get; set; }
    }
    public interface ILineSymbol : ISymbol { }
    public interface ISimpleLineSymbol : ILineSymbol { IColor Color { get; set; } double Width { get; set; } }
    public interface IFillSymbol : ISymbol { }
    public interface ISimpleFillSymbol : IFillSymbol { IColor Color { get; set; } ILineSymbol Outline { get; set; } }
    public interface IAlgorithmicColorRamp { int Size { get; set; } IColor FromColor { get; set; } IColor ToColor { get; set; } void CreateRamp(out bool ok); }

    public class RgbColorClass : IRgbColor { public int Red { get; set; } public int Green { get; set; } public int Blue { get; set; } }
    public class SimpleMarkerSymbolClass : ISimpleMarkerSymbol { public IColor Color { get; set; } public double Size { get; set; } }
    public class CharacterMarkerSymbolClass : ICharacterMarkerSymbol
    {
        public IColor Color { get; set; } public double Size { get; set; } public int CharacterIndex { get; set; } public double Angle { get; set; } public stdole.IFontDisp Font { get; set; }
    }
    public class SimpleLineSymbolClass : ISimpleLineSymbol { public IColor Color { get; set; } public double Width { get; set; } }
    public class SimpleFillSymbolClass : ISimpleFillSymbol { public IColor Color { get; set; } public ILineSymbol Outline { get; set; } }
    public class AlgorithmicColorRampClass : IAlgorithmicColorRamp
    {
        public int Size { get; set; } public IColor FromColor { get; set; } public IColor ToColor { get; set; }
        /// <summary>
        /// No colours are computed here: CreateRamp only reports success when both end colours are
        /// set and Size is above zero, unlike ArcObjects, whose ramp builds its colours in this
        /// call.
        /// </summary>
        public void CreateRamp(out bool ok) => ok = FromColor != null && ToColor != null && Size > 0;
    }
}

namespace ESRI.ArcGIS.Carto
{
    public enum esriSymbolRotationType { esriRotateSymbolGeographic = 1 }
    public enum esriRasterStretchTypesEnum { esriRasterStretch_MinimumMaximum = 5 }

    public interface ILayer { string Name { get; set; } bool Valid { get; } }
    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
        string DataSourceType { get; }
        IFeatureCursor Search(IQueryFilter queryFilter, bool recycling);
    }
    public interface IFeatureRenderer { }
    public interface IGeoFeatureLayer : IFeatureLayer { IFeatureRenderer Renderer { get; set; } }
    public interface ISimpleRenderer : IFeatureRenderer { ISymbol Symbol { get; set; } }
    public interface IRotationRenderer { string RotationField { get; set; } esriSymbolRotationType RotationType { get; set; } }
    public interface IFeatureSelection
    {
        ISelectionSet SelectionSet { get; }
        void SelectFeatures(IQueryFilter filter, esriSelectionResultEnum method, bool justOne);
        void Add(IFeature feature);
        void Clear();
    }
    public interface IRasterRenderer { rstResamplingTypes ResamplingType { get; set; } IRaster Raster { get; set; } void Update(); }
    public interface IRasterStretch { esriRasterStretchTypesEnum StretchType { get; set; } }
    public interface IRasterStretchColorRampRenderer { int BandIndex { get; set; } IAlgorithmicColorRamp ColorRamp { get; set; } }
    public interface IRasterLayer : ILayer { IRaster Raster { get; } IRasterRenderer Renderer { get; set; } void CreateFromDataset(IRasterDataset dataset); }
    public interface IEnumLayer { void Reset(); ILayer Next(); }
    public interface IActiveView { IMap FocusMap { get; set; } void Refresh(); }
    public interface IMap
    {
        string Name { get; set; }
        ISpatialReference SpatialReference { get; set; }
        int LayerCount { get; }
        ILayer get_Layer(int index);
        IEnumLayer get_Layers(esriSystem.UID uid, bool recursive);
        void AddLayer(ILayer layer);
    }
    public interface IMaps { IMap Create(); }
    public interface IPageLayout { }
    public interface IElement { IGeometry Geometry { get; set; } }
    public interface IMarkerElement { ISymbol Symbol { get; set; } }
    public interface IGraphicsContainer { void AddElement(IElement element, int zorder); object FindFrame(object frameObject); }
    public interface IBackground { }
    public interface ISymbolBackground : IBackground { IFillSymbol FillSymbol { get; set; } }
    public interface IMapFrame { IMap Map { get; set; } IBackground Background { get; set; } }
    public interface IStandaloneTable { string Name { get; } ITable Table { get; set; } }
    public interface IStandaloneTableCollection { int StandaloneTableCount { get; } IStandaloneTable get_StandaloneTable(int index); void AddStandaloneTable(IStandaloneTable table); }

    public class SimpleRendererClass : ISimpleRenderer, IRotationRenderer
    {
        public ISymbol Symbol { get; set; }
        public string RotationField { get; set; }
        public esriSymbolRotationType RotationType { get; set; }
    }

    public class RasterStretchColorRampRendererClass : IRasterRenderer, IRasterStretch, IRasterStretchColorRampRenderer
    {
        public rstResamplingTypes ResamplingType { get; set; }
        public IRaster Raster { get; set; }
        public void Update() { }
        public esriRasterStretchTypesEnum StretchType { get; set; }
        public int BandIndex { get; set; }
        public IAlgorithmicColorRamp ColorRamp { get; set; }
    }

    /// <summary>A layer over a feature class; it holds the selection (OIDs) and renderer, and answers for its dataset as ArcMap's layers do.</summary>
    public class FeatureLayer : IGeoFeatureLayer, IFeatureSelection, IDataset, IGeoDataset
    {
        private ISelectionSet selection;
        public string Name { get; set; }
        public bool Valid => FeatureClass != null;
        public IFeatureClass FeatureClass { get; set; }
        private TableBase Table => (TableBase)FeatureClass;
        public string DataSourceType => Table.DataSourceType;
        public IFeatureCursor Search(IQueryFilter queryFilter, bool recycling) => FeatureClass.Search(queryFilter, recycling);
        public IFeatureRenderer Renderer { get; set; } = new SimpleRendererClass();

        public ISelectionSet SelectionSet => selection ?? (selection = new SelectionSet(Table, new int[0]));
        private IEnumerable<int> Selected => ((SelectionSet)SelectionSet).Oids;

        /// <summary>Combines the features the filter matches with the current selection.</summary>
        public void SelectFeatures(IQueryFilter filter, esriSelectionResultEnum method, bool justOne)
        {
            var found = Table.Matching(filter).Select(f => f.OID).ToList();
            if (justOne) found = found.Take(1).ToList();
            // Only esriSelectionResultAnd combines with the old selection; every other method
            // replaces it, unlike ArcObjects, where the method can also add to, subtract from or
            // toggle the selection.
            selection = new SelectionSet(Table, method == esriSelectionResultEnum.esriSelectionResultAnd ? Selected.Intersect(found) : found);
        }
        public void Add(IFeature feature) => selection = new SelectionSet(Table, Selected.Concat(new[] { feature.OID }));
        public void Clear() => selection = new SelectionSet(Table, new int[0]);

        public IWorkspace Workspace => Table.Workspace;
        public IName FullName => Table.FullName;
        public ISpatialReference SpatialReference => Table.SpatialReference;
        public IEnvelope Extent => Table.Extent;
    }
    public class FeatureLayerClass : FeatureLayer { }

    public class RasterLayer : IRasterLayer, IDataset, IGeoDataset
    {
        private IRasterDataset dataset;
        public string Name { get; set; }
        public bool Valid => dataset != null;
        public IRaster Raster => dataset?.CreateDefaultRaster();
        public IRasterRenderer Renderer { get; set; }
        /// <summary>
        /// The renderer stays null after this call, whereas an ArcObjects raster layer made from a
        /// dataset gets a default renderer.
        /// </summary>
        public void CreateFromDataset(IRasterDataset dataset)
        {
            this.dataset = dataset;
            Name = Name ?? System.IO.Path.GetFileNameWithoutExtension(((IDataset)dataset).Name);
        }
        public IWorkspace Workspace => ((IDataset)dataset).Workspace;
        public IName FullName => ((IDataset)dataset).FullName;
        public ISpatialReference SpatialReference => ((IGeoDataset)dataset).SpatialReference;
        public IEnvelope Extent => ((IGeoDataset)dataset).Extent;
    }
    public class RasterLayerClass : RasterLayer { }

    internal class EnumLayer : IEnumLayer
    {
        private readonly List<ILayer> layers;
        private int next;
        internal EnumLayer(IEnumerable<ILayer> layers) { this.layers = layers.ToList(); }
        public void Reset() => next = 0;
        public ILayer Next() => next < layers.Count ? layers[next++] : null;
    }

    /// <summary>A map: its layers, graphics and standalone tables. It takes the spatial reference of the first layer that has one.</summary>
    public class MapClass : IMap, IActiveView, IGraphicsContainer, IStandaloneTableCollection
    {
        private readonly List<ILayer> layers = new List<ILayer>();
        private readonly List<IStandaloneTable> tables = new List<IStandaloneTable>();
        internal readonly List<IElement> Elements = new List<IElement>();
        public string Name { get; set; } = "Layers";
        public ISpatialReference SpatialReference { get; set; }
        public int LayerCount => layers.Count;
        public ILayer get_Layer(int index) => layers[index];

        /// <summary>All layers for a null UID, else those of the kind the UID names (feature or raster layers).</summary>
        public IEnumLayer get_Layers(esriSystem.UID uid, bool recursive)
        {
            // The recursive flag is ignored, and a UID that names any other layer interface gives
            // an empty enumeration, unlike ArcObjects, which filters by whatever interface the UID
            // names.
            string id = Convert.ToString(uid?.Value);
            return new EnumLayer(layers.Where(l => uid == null ||
                id == "{E156D7E5-22AF-11D3-9F99-00C04F6BC78E}" && l is IGeoFeatureLayer ||
                id == "{D02371C7-35F7-11D2-B1F2-00C04F8EDEFF}" && l is IRasterLayer));
        }

        public void AddLayer(ILayer layer)
        {
            layers.Insert(0, layer);
            if (SpatialReference == null) SpatialReference = (layer as IGeoDataset)?.SpatialReference;
        }

        /// <summary>
        /// Setting FocusMap on the map is ignored here, and the getter always returns the map
        /// itself.
        /// </summary>
        public IMap FocusMap { get => this; set { } }
        /// <summary>
        /// Refresh draws nothing here, unlike ArcObjects, where it redraws the view; the page
        /// layout's Refresh is empty too.
        /// </summary>
        public void Refresh() { }
        /// <summary>
        /// The z-order argument is ignored; elements are kept only in the order they were added.
        /// </summary>
        public void AddElement(IElement element, int zorder) => Elements.Add(element);
        /// <summary>The map frame element that shows the given map, or null.</summary>
        public object FindFrame(object frameObject) => Elements.OfType<IMapFrame>().FirstOrDefault(f => f.Map == frameObject);
        public int StandaloneTableCount => tables.Count;
        public IStandaloneTable get_StandaloneTable(int index) => tables[index];
        public void AddStandaloneTable(IStandaloneTable table) => tables.Add(table);
    }

    public class StandaloneTableClass : IStandaloneTable
    {
        public ITable Table { get; set; }
        public string Name => (Table as IDataset)?.Name;
    }

    public class MarkerElementClass : IElement, IMarkerElement
    {
        public IGeometry Geometry { get; set; }
        public ISymbol Symbol { get; set; }
    }

    public class MapFrameClass : IMapFrame, IElement
    {
        public IMap Map { get; set; }
        public IBackground Background { get; set; }
        public IGeometry Geometry { get; set; }
    }

    public class SymbolBackgroundClass : ISymbolBackground { public IFillSymbol FillSymbol { get; set; } }

    internal class PageLayout : IPageLayout, IActiveView, IGraphicsContainer
    {
        private readonly ArcMapUI.MxDocumentClass document;
        internal readonly List<IElement> Elements = new List<IElement>();
        internal PageLayout(ArcMapUI.MxDocumentClass document) { this.document = document; }
        public IMap FocusMap { get => document.FocusMap; set => document.FocusMap = value; }
        public void Refresh() { }
        public void AddElement(IElement element, int zorder) => Elements.Add(element);
        /// <summary>The map frame element that shows the given map, or null.</summary>
        public object FindFrame(object frameObject) => Elements.OfType<IMapFrame>().FirstOrDefault(f => f.Map == frameObject);
    }

    internal class Maps : IMaps
    {
        internal readonly List<IMap> List = new List<IMap>();
        public IMap Create() { var m = new MapClass(); List.Add(m); return m; }
    }
}

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IMxDocument : Framework.IDocument
    {
        IMap FocusMap { get; set; }
        IMaps Maps { get; }
        IActiveView ActiveView { get; set; }
        IActiveView ActivatedView { get; }
        IPageLayout PageLayout { get; }
        void UpdateContents();
    }

    /// <summary>The map document ArcMap hands to an add-in: one map in data view to begin with.</summary>
    public class MxDocumentClass : IMxDocument
    {
        private readonly Maps maps = new Maps();
        private IActiveView activeView;
        public MxDocumentClass()
        {
            FocusMap = maps.Create();
            activeView = (IActiveView)FocusMap;
            PageLayout = new PageLayout(this);
        }
        public IMap FocusMap { get; set; }
        public IMaps Maps => maps;
        public IPageLayout PageLayout { get; }
        public IActiveView ActiveView
        {
            get => activeView;
            set { activeView = value; if (value is IMap map) FocusMap = map; }
        }
        public IActiveView ActivatedView => activeView;
        /// <summary>
        /// UpdateContents does nothing here, while ArcMap refreshes its table of contents.
        /// </summary>
        public void UpdateContents() { }
    }
}
