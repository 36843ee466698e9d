// Stand-in for ArcObjects' rasters (ESRI.ArcGIS.DataSourcesRaster), which cannot be had here:
// single-band float TIFF files with a .tfw world file beside them, through BitMiracle.LibTiff.NET.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>
    /// Only the interface members the program calls are declared here. CreateRasterDataset ignores
    /// format, numBands, pixelType and permanent: it always makes a single band written as 32-bit
    /// floats in a TIFF. ArcObjects honours those arguments.
    /// </summary>
    public interface IRaster { IPixelBlock CreatePixelBlock(IPnt size); }
    public interface IRasterDataset { IRaster CreateDefaultRaster(); }
    public interface IPixelBlock { }
}

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public enum rstPixelType { PT_FLOAT = 9, PT_DOUBLE = 10 }

    public interface IRaster2 { int ToPixelColumn(double x); int ToPixelRow(double y); object GetPixelValue(int band, int column, int row); }
    public interface IRasterProps { IPnt MeanCellSize(); int Width { get; } int Height { get; } }
    public interface IRasterEdit { void Write(IPnt tlc, IPixelBlock pixelBlock); }
    public interface IPixelBlock3 : IPixelBlock { object get_PixelData(int band); void set_PixelData(int band, object value); }
    public interface IRasterWorkspace2
    {
        IRasterDataset OpenRasterDataset(string name);
        IRasterDataset CreateRasterDataset(string name, string format, IPoint origin, int columnCount, int rowCount, double cellSizeX, double cellSizeY, int numBands, rstPixelType pixelType, ISpatialReference spatialReference, bool permanent);
    }

    public class RasterWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            if (!Directory.Exists(fileName)) throw new DirectoryNotFoundException("Folder not found: " + fileName);
            return new RasterWorkspace(fileName);
        }
    }

    internal class RasterWorkspace : IWorkspace, IRasterWorkspace2
    {
        internal RasterWorkspace(string path) { PathName = path; }
        public string PathName { get; }
        public IRasterDataset OpenRasterDataset(string name) => TiffRaster.Read(this, Path.Combine(PathName, name));

        /// <summary>A new raster of zeros; origin is its lower-left corner. It is written to disk at once.</summary>
        public IRasterDataset CreateRasterDataset(string name, string format, IPoint origin, int columnCount, int rowCount, double cellSizeX, double cellSizeY, int numBands, rstPixelType pixelType, ISpatialReference spatialReference, bool permanent)
        {
            string path = Path.Combine(PathName, name);
            if (File.Exists(path)) throw new IOException(name + " already exists in " + PathName);
            var raster = new TiffRaster(this, path, columnCount, rowCount, origin.X, origin.Y + rowCount * cellSizeY, cellSizeX, cellSizeY) { SpatialRef = spatialReference };
            raster.Save();
            return raster;
        }
    }

    internal class PixelBlock : IPixelBlock3
    {
        internal double[,] Data;
        /// <summary>
        /// The band argument is ignored, and the block always holds one double[,] for every band
        /// and pixel type. ArcObjects pixel blocks keep one array per band.
        /// </summary>
        public object get_PixelData(int band) => Data;
        public void set_PixelData(int band, object value) => Data = (double[,])value;
    }

    /// <summary>One band of values held in memory ([column, row], row 0 at the top), saved as a float TIFF and its .tfw.</summary>
    internal class TiffRaster : IRasterDataset, IRaster, IRaster2, IRasterProps, IRasterEdit, IDataset, IGeoDataset
    {
        private readonly string path;
        private readonly double left, top, cellX, cellY;
        private readonly double[,] values;
        internal ISpatialReference SpatialRef;

        internal TiffRaster(IWorkspace ws, string path, int width, int height, double left, double top, double cellX, double cellY)
        {
            Workspace = ws; this.path = path; this.left = left; this.top = top; this.cellX = cellX; this.cellY = cellY;
            values = new double[width, height];
        }

        public string Name => Path.GetFileName(path);
        public IWorkspace Workspace { get; }
        public IName FullName => new FeatureClassNameClass { Name = Name, Target = this };
        public ISpatialReference SpatialReference => SpatialRef;
        public IEnvelope Extent
        {
            get { var e = new EnvelopeClass(); e.PutCoords(left, top - Height * cellY, left + Width * cellX, top); return e; }
        }
        public int Width => values.GetLength(0);
        public int Height => values.GetLength(1);
        public IPnt MeanCellSize() => new PntClass { X = cellX, Y = cellY };
        public IRaster CreateDefaultRaster() => this;
        public int ToPixelColumn(double x) => (int)Math.Floor((x - left) / cellX);
        public int ToPixelRow(double y) => (int)Math.Floor((top - y) / cellY);

        /// <summary>The cell's value, or null off the raster.</summary>
        public object GetPixelValue(int band, int column, int row)
            => column < 0 || row < 0 || column >= Width || row >= Height ? null : (object)values[column, row];

        public IPixelBlock CreatePixelBlock(IPnt size) => new PixelBlock { Data = new double[(int)size.X, (int)size.Y] };

        public void Write(IPnt tlc, IPixelBlock pixelBlock)
        {
            double[,] data = ((PixelBlock)pixelBlock).Data;
            for (int c = 0; c < data.GetLength(0); c++)
                for (int r = 0; r < data.GetLength(1); r++)
                    if (c + (int)tlc.X < Width && r + (int)tlc.Y < Height) values[c + (int)tlc.X, r + (int)tlc.Y] = data[c, r];
            Save();
        }

        internal void Save()
        {
            using (Tiff tiff = Tiff.Open(path, "w"))
            {
                tiff.SetField(TiffTag.IMAGEWIDTH, Width);
                tiff.SetField(TiffTag.IMAGELENGTH, Height);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                tiff.SetField(TiffTag.BITSPERSAMPLE, 32);
                tiff.SetField(TiffTag.SAMPLEFORMAT, SampleFormat.IEEEFP);
                tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiff.SetField(TiffTag.ROWSPERSTRIP, Height);
                var line = new byte[Width * 4];
                for (int r = 0; r < Height; r++)
                {
                    for (int c = 0; c < Width; c++) Buffer.BlockCopy(BitConverter.GetBytes((float)values[c, r]), 0, line, c * 4, 4);
                    tiff.WriteScanline(line, r);
                }
            }
            // World file: cell sizes, then the centre of the upper-left cell.
            File.WriteAllLines(Path.ChangeExtension(path, ".tfw"), new[] { cellX, 0, 0, -cellY, left + cellX / 2, top - cellY / 2 }
                .Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
        }

        internal static TiffRaster Read(IWorkspace ws, string path)
        {
            double[] tfw = File.ReadAllLines(Path.ChangeExtension(path, ".tfw")).Select(l => double.Parse(l, CultureInfo.InvariantCulture)).ToArray();
            using (Tiff tiff = Tiff.Open(path, "r") ?? throw new FileNotFoundException("Cannot read raster " + path))
            {
                int width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                int height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                int bits = tiff.GetField(TiffTag.BITSPERSAMPLE)[0].ToInt();
                var raster = new TiffRaster(ws, path, width, height, tfw[4] - tfw[0] / 2, tfw[5] - tfw[3] / 2, tfw[0], -tfw[3]);
                var line = new byte[tiff.ScanlineSize()];
                for (int r = 0; r < height; r++)
                {
                    tiff.ReadScanline(line, r);
                    for (int c = 0; c < width; c++)
                        raster.values[c, r] = bits == 64 ? BitConverter.ToDouble(line, c * 8) : BitConverter.ToSingle(line, c * 4);
                }
                return raster;
            }
        }
    }
}
