// Stand-in for IntelliCAD's IntelliCAD.PlottingServices (not the real library): a few fixed plot devices
// and style tables, and a plot engine that writes a PDF (PDFsharp) to a file or a line a page to a device.
using System;
using System.Collections.Specialized;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Teigha.DatabaseServices;
using Teigha.Geometry;

namespace IntelliCAD.PlottingServices
{
    public enum RefreshCode
    {
        NoRefresh,
    }

    public enum ProcessPlotState
    {
        NotPlotting,
        ForegroundPlotting,
    }

    public enum MatchingPolicy
    {
        MatchEnabled,
    }

    internal sealed class PlotMedia
    {
        public PlotMedia(string canonicalName, double width, double height)
        {
            CanonicalName = canonicalName;
            Width = width;
            Height = height;
        }

        public string CanonicalName { get; }
        public string LocaleName => CanonicalName.Replace('_', ' ');
        public double Width { get; }
        public double Height { get; }
    }

    public sealed class PlotConfigInfo
    {
        internal PlotConfigInfo(string deviceName, params PlotMedia[] media)
        {
            DeviceName = deviceName;
            Media = media;
        }

        public string DeviceName { get; }
        internal PlotMedia[] Media { get; }

        internal PlotMedia FindMedia(string canonicalName) =>
            Media.FirstOrDefault(x => string.Equals(x.CanonicalName, canonicalName, StringComparison.OrdinalIgnoreCase));
    }

    public sealed class PlotConfigInfoCollection
    {
        private readonly PlotConfigInfo[] _items;

        internal PlotConfigInfoCollection(PlotConfigInfo[] items)
        {
            _items = items;
        }

        public int Count => _items.Length;
        public PlotConfigInfo this[int index] => _items[index];
    }

    public static class PlotConfigManager
    {
        private static readonly PlotMedia A3 = new PlotMedia("ISO_full_bleed_A3_(420.00_x_297.00_MM)", 420, 297);

        internal static readonly string[] StyleSheets = { "monochrome.ctb", "acad.ctb", "Grayscale.ctb", "Screening 50%.ctb", "acad.stb" };

        public static PlotConfigInfoCollection Devices { get; } = new PlotConfigInfoCollection(new[]
        {
            new PlotConfigInfo("None"),
            new PlotConfigInfo(
                "DWG To PDF.pc3",
                A3,
                new PlotMedia("ISO_full_bleed_A4_(297.00_x_210.00_MM)", 297, 210),
                new PlotMedia("ISO_full_bleed_A4_(210.00_x_297.00_MM)", 210, 297)),
            new PlotConfigInfo("DWF6 ePlot.pc3", A3, new PlotMedia("ISO_full_bleed_A1_(841.00_x_594.00_MM)", 841, 594)),
            new PlotConfigInfo(
                "Office LaserJet",
                new PlotMedia("A4_(210.00_x_297.00_MM)", 210, 297),
                new PlotMedia("A3_(297.00_x_420.00_MM)", 297, 420)),
        });

        public static StringCollection ColorDependentPlotStyles
        {
            get
            {
                var names = new StringCollection();
                names.AddRange(StyleSheets.Where(x => x.EndsWith(".ctb", StringComparison.OrdinalIgnoreCase)).ToArray());
                return names;
            }
        }

        // The stand-in's devices are fixed: there is nothing to look for again.
        public static void RefreshList(RefreshCode refreshCode)
        {
        }

        internal static PlotConfigInfo Find(string deviceName) =>
            Enumerable.Range(0, Devices.Count).Select(i => Devices[i])
                .FirstOrDefault(x => string.Equals(x.DeviceName, deviceName, StringComparison.OrdinalIgnoreCase));
    }

    public sealed class PlotInfo
    {
        public ObjectId Layout { get; set; }
        public PlotSettings OverrideSettings { get; set; }
        public PlotSettings ValidatedSettings { get; internal set; }
    }

    public sealed class PlotInfoValidator
    {
        public MatchingPolicy MediaMatchingPolicy { get; set; }

        /// <summary>
        /// This stub only takes the override settings, or else the layout itself, with no check of
        /// device, media or window, and MediaMatchingPolicy is ignored. The host's validator checks
        /// the settings against the device.
        /// </summary>
        public void Validate(PlotInfo info)
        {
            var layout = (Layout)info.Layout.Database.GetObject(info.Layout.Handle);
            info.ValidatedSettings = info.OverrideSettings ?? layout;
        }
    }

    public sealed class PlotPageInfo
    {
    }

    public static class PlotFactory
    {
        public static ProcessPlotState ProcessPlotState { get; internal set; }

        public static PlotEngine CreatePublishEngine() => new PlotEngine();
    }

    /// <summary>Plots pages to a PDF file (one page each, entities drawn as lines) or, with no file, to the device's line on the console.</summary>
    public sealed class PlotEngine : IDisposable
    {
        private PdfDocument _document;
        private string _fileName;
        private PlotInfo _page;

        internal PlotEngine()
        {
            PlotFactory.ProcessPlotState = ProcessPlotState.ForegroundPlotting;
        }

        public void BeginPlot(object plotProgressDialog, object parameters)
        {
        }

        /// <summary>
        /// copies is ignored in this stub, which always makes a single plot.
        /// </summary>
        public void BeginDocument(PlotInfo plotInfo, string documentName, object parameters, int copies, bool plotToFile, string fileName)
        {
            _fileName = fileName;
            _document = plotToFile ? new PdfDocument() : null;
        }

        public void BeginPage(PlotPageInfo pageInfo, PlotInfo plotInfo, bool lastPage, object parameters)
        {
            _page = plotInfo.ValidatedSettings != null ? plotInfo : throw new InvalidOperationException("eInvalidPlotInfo: the plot info is not validated.");
        }

        public void BeginGenerateGraphics(object parameters)
        {
        }

        public void EndGenerateGraphics(object parameters)
        {
        }

        public void EndPage(object parameters)
        {
            PlotSettings settings = _page.ValidatedSettings;
            PlotMedia media = PlotConfigManager.Find(settings.PlotConfigurationName)?.FindMedia(settings.CanonicalMediaName)
                ?? throw new InvalidOperationException("Plot device '" + settings.PlotConfigurationName + "' cannot plot on '" + settings.CanonicalMediaName + "'.");
            Database database = _page.Layout.Database;
            Extents3d area = settings.PlotType == PlotType.Window
                ? new Extents3d(new Point3d(settings.PlotWindowArea.MinPoint.X, settings.PlotWindowArea.MinPoint.Y, 0), new Point3d(settings.PlotWindowArea.MaxPoint.X, settings.PlotWindowArea.MaxPoint.Y, 0))
                : Extents3d.Of(database.ModelSpace.SelectMany(x => x.Paths).SelectMany(x => x));
            if (_document == null)
            {
                Console.WriteLine("[plot] " + settings.PlotConfigurationName + " | " + media.CanonicalName + " | window " + area + " | " + settings.PlotRotation + " | " + settings.CurrentStyleSheet);
                return;
            }

            // Rotation here only swaps the page's width and height. Unlike a host plot, the
            // drawing itself is not turned on the page.
            bool turned = settings.PlotRotation == PlotRotation.Degrees090 || settings.PlotRotation == PlotRotation.Degrees270;
            PdfPage page = _document.AddPage();
            page.Width = XUnit.FromMillimeter(turned ? media.Height : media.Width);
            page.Height = XUnit.FromMillimeter(turned ? media.Width : media.Height);
            double width = area.MaxPoint.X - area.MinPoint.X, height = area.MaxPoint.Y - area.MinPoint.Y;
            double scale = settings.UseStandardScale && settings.StdScaleType == StdScaleType.ScaleToFit
                ? Math.Min(page.Width.Point / width, page.Height.Point / height)
                : XUnit.FromMillimeter(1).Point;
            double left = settings.PlotCentered ? (page.Width.Point - (width * scale)) / 2 : 0;
            double top = settings.PlotCentered ? (page.Height.Point - (height * scale)) / 2 : page.Height.Point - (height * scale);
            using XGraphics graphics = XGraphics.FromPdfPage(page);
            graphics.IntersectClip(new XRect(left, top, width * scale, height * scale));
            XPoint ToPage(Point2d p) => new XPoint(left + ((p.X - area.MinPoint.X) * scale), top + ((area.MaxPoint.Y - p.Y) * scale));
            foreach (Point2d[] path in database.ModelSpace.SelectMany(x => x.Paths))
            {
                // Every path is drawn with the same black pen, so the chosen style sheet has no
                // effect here, unlike a host plot made through that plot style table.
                graphics.DrawLines(XPens.Black, path.Select(ToPage).ToArray());
            }
        }

        public void EndDocument(object parameters)
        {
            _document?.Save(_fileName);
        }

        public void EndPlot(object parameters)
        {
        }

        public void Dispose()
        {
            _document?.Dispose();
            PlotFactory.ProcessPlotState = ProcessPlotState.NotPlotting;
        }
    }
}
