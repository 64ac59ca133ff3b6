// Stand-in for IntelliCAD's Teigha.DatabaseServices (not the real library): a drawing read from the
// stand-in's own text file (see sample.drawing.txt), with only the members TeldaNo MultiPlot calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using IntelliCAD.PlottingServices;
using Teigha.Geometry;

namespace Teigha.GraphicsInterface
{
    public abstract class Drawable
    {
    }
}

namespace Teigha.DatabaseServices
{
    public enum OpenMode
    {
        ForRead,
        ForWrite,
    }

    public enum PlotType
    {
        Extents,
        Window,
    }

    public enum PlotRotation
    {
        Degrees000,
        Degrees090,
        Degrees180,
        Degrees270,
    }

    public enum StdScaleType
    {
        ScaleToFit,
    }

    public struct Handle
    {
        internal Handle(long value)
        {
            Value = value;
        }

        public long Value { get; }

        public override string ToString() => Value.ToString("X");
    }

    public struct ObjectId : IEquatable<ObjectId>
    {
        internal ObjectId(Database database, Handle handle)
        {
            Database = database;
            Handle = handle;
        }

        public static ObjectId Null => default;
        public Database Database { get; }
        public Handle Handle { get; }
        public bool IsNull => Database == null;

        public static bool operator ==(ObjectId left, ObjectId right) => left.Equals(right);
        public static bool operator !=(ObjectId left, ObjectId right) => !left.Equals(right);
        public bool Equals(ObjectId other) => Database == other.Database && Handle.Value == other.Handle.Value;
        public override bool Equals(object obj) => obj is ObjectId other && Equals(other);
        public override int GetHashCode() => Handle.Value.GetHashCode();
    }

    public struct Extents2d
    {
        public Extents2d(double minX, double minY, double maxX, double maxY)
        {
            MinPoint = new Point2d(minX, minY);
            MaxPoint = new Point2d(maxX, maxY);
        }

        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
    }

    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max)
        {
            MinPoint = min;
            MaxPoint = max;
        }

        public Point3d MinPoint { get; }
        public Point3d MaxPoint { get; }

        public override string ToString() => MinPoint + "-" + MaxPoint;

        internal static Extents3d Of(IEnumerable<Point2d> points)
        {
            List<Point2d> list = points.ToList();
            return new Extents3d(
                new Point3d(list.Min(p => p.X), list.Min(p => p.Y), 0),
                new Point3d(list.Max(p => p.X), list.Max(p => p.Y), 0));
        }
    }

    /// <summary>A drawing opened from the stand-in's text file: one line a layout or an entity, handles given in order.</summary>
    public sealed class Database
    {
        private readonly List<DBObject> _objects = new List<DBObject>();

        /// <summary>
        /// This stub reads its own text format instead of a DWG file. Handles count from 1 in the
        /// order objects are added: model space is 1, the Model layout is 2, then come the file's
        /// block records, entities and vertices in line order. They are unlike a real drawing's
        /// handles.
        /// </summary>
        internal Database(string fileName)
        {
            Filename = Path.GetFullPath(fileName);
            var modelSpace = new BlockTableRecord("*Model_Space");
            CurrentSpaceId = Add(modelSpace);
            CurrentLayout = new Layout("Model", true);
            Add(CurrentLayout);
            var blocks = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
            foreach (string text in File.ReadAllLines(fileName).Select(x => x.Trim()).Where(x => x.Length > 0 && x[0] != '#'))
            {
                string[] field = text.Split('|').Select(x => x.Trim()).ToArray();
                switch (field[0])
                {
                    case "layout":
                        CurrentLayout.PlotConfigurationName = field[1];
                        CurrentLayout.CanonicalMediaName = field[2];
                        CurrentLayout.CurrentStyleSheet = field[3];
                        break;
                    case "insert":
                        if (!blocks.TryGetValue(field[1], out ObjectId block))
                        {
                            blocks[field[1]] = block = Add(new BlockTableRecord(field[1]));
                        }

                        Point2d min = ReadVertices(field[2])[0].Point, max = ReadVertices(field[3])[0].Point;
                        modelSpace.Entities.Add(Add(new BlockReference(block, field[1], min, max)));
                        break;
                    case "line":
                        modelSpace.Entities.Add(Add(new Line(ReadVertices(field[1] + " " + field[2]))));
                        break;
                    case "pline":
                        modelSpace.Entities.Add(Add(new Polyline(field[1] == "closed", ReadVertices(field[2]))));
                        break;
                    case "pline2d":
                        var polyline2d = new Polyline2d(field[1] == "closed");
                        modelSpace.Entities.Add(Add(polyline2d));
                        foreach ((Point2d point, double bulge) in ReadVertices(field[2]))
                        {
                            polyline2d.Vertices.Add(new Vertex2d(new Point3d(point.X, point.Y, 0), bulge));
                            Add(polyline2d.Vertices.Last());
                        }

                        break;
                    default:
                        throw new InvalidDataException("Unknown drawing line: " + text);
                }
            }
        }

        public string Filename { get; }
        public TransactionManager TransactionManager { get; } = new TransactionManager();
        public ObjectId CurrentSpaceId { get; }
        internal static Database Working { get; set; }
        internal Layout CurrentLayout { get; }

        internal IEnumerable<Entity> ModelSpace =>
            ((BlockTableRecord)GetObject(CurrentSpaceId.Handle)).Entities.Select(x => (Entity)GetObject(x.Handle));

        public bool TryGetObjectId(Handle handle, out ObjectId id)
        {
            id = handle.Value >= 1 && handle.Value <= _objects.Count ? new ObjectId(this, handle) : ObjectId.Null;
            return !id.IsNull;
        }

        internal DBObject GetObject(Handle handle) =>
            TryGetObjectId(handle, out _) ? _objects[(int)handle.Value - 1] : throw new ArgumentException("eUnknownHandle: " + handle);

        private ObjectId Add(DBObject dbObject)
        {
            _objects.Add(dbObject);
            return dbObject.ObjectId = new ObjectId(this, new Handle(_objects.Count));
        }

        // "x,y[,bulge] x,y[,bulge] ..."
        private static List<(Point2d Point, double Bulge)> ReadVertices(string text)
        {
            return text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray())
                .Select(v => (new Point2d(v[0], v[1]), v.Length > 2 ? v[2] : 0.0))
                .ToList();
        }
    }

    public sealed class TransactionManager
    {
        public Transaction StartTransaction() => new Transaction();
    }

    /// <summary>Objects opened for write are put back as they were when the transaction ends without Commit.</summary>
    public sealed class Transaction : IDisposable
    {
        private readonly List<DBObject> _opened = new List<DBObject>();
        private readonly List<(DBObject Object, object State)> _saved = new List<(DBObject, object)>();

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            DBObject dbObject = id.IsNull ? throw new ArgumentException("eNullObjectId") : id.Database.GetObject(id.Handle);
            _opened.Add(dbObject);
            dbObject.Open(this, mode);
            return dbObject;
        }

        public void Commit()
        {
            _saved.Clear();
            Dispose();
        }

        public void Dispose()
        {
            for (int i = _saved.Count - 1; i >= 0; i--)
            {
                _saved[i].Object.RestoreState(_saved[i].State);
            }

            _saved.Clear();
            _opened.ForEach(x => x.Open(null, OpenMode.ForRead));
            _opened.Clear();
        }

        internal void Track(DBObject dbObject) => _saved.Add((dbObject, dbObject.SaveState()));
    }

    public abstract class DBObject : Teigha.GraphicsInterface.Drawable
    {
        private Transaction _transaction;

        public ObjectId ObjectId { get; internal set; }
        public Handle Handle => ObjectId.Handle;
        public bool IsWriteEnabled { get; private set; }

        public void UpgradeOpen()
        {
            if (!IsWriteEnabled)
            {
                IsWriteEnabled = true;
                _transaction?.Track(this);
            }
        }

        internal void Open(Transaction transaction, OpenMode mode)
        {
            _transaction = transaction;
            IsWriteEnabled = false;
            if (mode == OpenMode.ForWrite)
            {
                UpgradeOpen();
            }
        }

        /// <summary>
        /// Only PlotSettings keeps a copy here. An uncommitted transaction therefore puts back plot
        /// settings alone, whereas a host transaction that is not committed undoes every change
        /// made through it.
        /// </summary>
        internal virtual object SaveState() => null;

        internal virtual void RestoreState(object state)
        {
        }
    }

    public sealed class BlockTableRecord : DBObject, IEnumerable<ObjectId>
    {
        internal BlockTableRecord(string name)
        {
            Name = name;
        }

        public string Name { get; }
        internal List<ObjectId> Entities { get; } = new List<ObjectId>();

        public IEnumerator<ObjectId> GetEnumerator() => Entities.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class Entity : DBObject
    {
        /// <summary>
        /// BlockName is fixed to *Model_Space in this stub, whatever block holds the entity; the
        /// host gives the name of the owning block.
        /// </summary>
        public string BlockName => "*Model_Space";
        /// <summary>
        /// The box is taken from the points of Paths only, with Z always 0. Bulges are not followed
        /// as arcs, and a block reference is its stored rectangle, so the box can differ from the
        /// host's, which covers the real curves and the block's geometry.
        /// </summary>
        public Extents3d GeometricExtents => Extents3d.Of(Paths.SelectMany(x => x));
        /// <summary>
        /// Bounds is never null in this stub; the host gives null for an entity whose extents
        /// cannot be found.
        /// </summary>
        public Extents3d? Bounds => GeometricExtents;

        /// <summary>The entity as the point chains that draw it.</summary>
        internal abstract IEnumerable<Point2d[]> Paths { get; }
    }

    /// <summary>A block reference holds its block's name and extents; its block's geometry is not kept.</summary>
    public sealed class BlockReference : Entity
    {
        private readonly Point2d _min;
        private readonly Point2d _max;

        internal BlockReference(ObjectId blockTableRecord, string name, Point2d min, Point2d max)
        {
            BlockTableRecord = blockTableRecord;
            Name = name;
            _min = min;
            _max = max;
        }

        public ObjectId BlockTableRecord { get; }
        public string Name { get; }

        internal override IEnumerable<Point2d[]> Paths => new[]
        {
            new[] { _min, new Point2d(_max.X, _min.Y), _max, new Point2d(_min.X, _max.Y), _min },
        };
    }

    public sealed class Line : Entity
    {
        private readonly Point2d[] _points;

        internal Line(List<(Point2d Point, double Bulge)> points)
        {
            _points = points.Select(x => x.Point).ToArray();
        }

        internal override IEnumerable<Point2d[]> Paths => new[] { _points };
    }

    public sealed class Polyline : Entity
    {
        private readonly List<(Point2d Point, double Bulge)> _vertices;

        internal Polyline(bool closed, List<(Point2d Point, double Bulge)> vertices)
        {
            Closed = closed;
            _vertices = vertices;
        }

        public bool Closed { get; }
        public int NumberOfVertices => _vertices.Count;

        /// <summary>
        /// Bulges are kept but not drawn: each segment is a straight chord, so arcs plot and
        /// measure as chords here. Polyline2d is drawn the same way.
        /// </summary>
        internal override IEnumerable<Point2d[]> Paths =>
            new[] { _vertices.Select(x => x.Point).Concat(Closed ? new[] { _vertices[0].Point } : new Point2d[0]).ToArray() };

        public Point2d GetPoint2dAt(int index) => _vertices[index].Point;

        public double GetBulgeAt(int index) => _vertices[index].Bulge;
    }

    public sealed class Polyline2d : Entity, IEnumerable<ObjectId>
    {
        internal Polyline2d(bool closed)
        {
            Closed = closed;
        }

        public bool Closed { get; }
        internal List<Vertex2d> Vertices { get; } = new List<Vertex2d>();

        internal override IEnumerable<Point2d[]> Paths =>
            new[] { Vertices.Concat(Closed ? Vertices.Take(1) : new Vertex2d[0]).Select(x => new Point2d(x.Position.X, x.Position.Y)).ToArray() };

        public IEnumerator<ObjectId> GetEnumerator() => Vertices.Select(x => x.ObjectId).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Vertex2d : DBObject
    {
        internal Vertex2d(Point3d position, double bulge)
        {
            Position = position;
            Bulge = bulge;
        }

        public Point3d Position { get; }
        public double Bulge { get; }
    }

    public class PlotSettings : DBObject
    {
        public PlotSettings(bool modelType)
        {
            ModelType = modelType;
        }

        public bool ModelType { get; private set; }
        public string PlotConfigurationName { get; internal set; } = "None";
        public string CanonicalMediaName { get; internal set; }
        public string CurrentStyleSheet { get; internal set; }
        internal Extents2d PlotWindowArea { get; set; }
        internal PlotType PlotType { get; set; }
        internal PlotRotation PlotRotation { get; set; }
        internal bool UseStandardScale { get; set; }
        internal StdScaleType StdScaleType { get; set; }
        internal bool PlotCentered { get; set; }

        public void CopyFrom(PlotSettings other)
        {
            ModelType = other.ModelType;
            PlotConfigurationName = other.PlotConfigurationName;
            CanonicalMediaName = other.CanonicalMediaName;
            CurrentStyleSheet = other.CurrentStyleSheet;
            PlotWindowArea = other.PlotWindowArea;
            PlotType = other.PlotType;
            PlotRotation = other.PlotRotation;
            UseStandardScale = other.UseStandardScale;
            StdScaleType = other.StdScaleType;
            PlotCentered = other.PlotCentered;
        }

        internal override object SaveState()
        {
            var state = new PlotSettings(ModelType);
            state.CopyFrom(this);
            return state;
        }

        internal override void RestoreState(object state) => CopyFrom((PlotSettings)state);
    }

    public sealed class Layout : PlotSettings
    {
        internal Layout(string layoutName, bool modelType)
            : base(modelType)
        {
            LayoutName = layoutName;
        }

        public string LayoutName { get; }
    }

    /// <summary>The layouts of the working drawing (the active document's).</summary>
    public sealed class LayoutManager
    {
        public static LayoutManager Current { get; } = new LayoutManager();

        public string CurrentLayout => Database.Working.CurrentLayout.LayoutName;

        /// <summary>
        /// This stub knows only the working drawing's single Model layout, while the host looks the
        /// name up among all layouts of the drawing.
        /// </summary>
        public ObjectId GetLayoutId(string name) =>
            string.Equals(name, CurrentLayout, StringComparison.OrdinalIgnoreCase) ? Database.Working.CurrentLayout.ObjectId : ObjectId.Null;
    }

    /// <summary>Sets plot settings against the stand-in's plot devices (PlotConfigManager).</summary>
    public sealed class PlotSettingsValidator
    {
        public static PlotSettingsValidator Current { get; } = new PlotSettingsValidator();

        public void SetPlotConfigurationName(PlotSettings settings, string plotDeviceName, string mediaName)
        {
            // Devices and media are checked only against the stub's fixed list in
            // PlotConfigManager, not against the plotter configurations installed on the machine.
            PlotConfigInfo device = PlotConfigManager.Find(plotDeviceName)
                ?? throw new ArgumentException("eInvalidInput: no plot device '" + plotDeviceName + "'.");
            mediaName = mediaName ?? (device.FindMedia(settings.CanonicalMediaName) ?? device.Media.FirstOrDefault())?.CanonicalName;
            if (mediaName != null && device.FindMedia(mediaName) == null)
            {
                throw new ArgumentException("eInvalidInput: '" + device.DeviceName + "' has no media '" + mediaName + "'.");
            }

            settings.PlotConfigurationName = device.DeviceName;
            settings.CanonicalMediaName = mediaName;
        }

        // The media lists are read from the device whenever they are asked for.
        public void RefreshLists(PlotSettings settings)
        {
        }

        public StringCollection GetCanonicalMediaNameList(PlotSettings settings)
        {
            var names = new StringCollection();
            names.AddRange(PlotConfigManager.Find(settings.PlotConfigurationName).Media.Select(x => x.CanonicalName).ToArray());
            return names;
        }

        public string GetLocaleMediaName(PlotSettings settings, string canonicalName) =>
            PlotConfigManager.Find(settings.PlotConfigurationName).FindMedia(canonicalName)?.LocaleName;

        public StringCollection GetPlotStyleSheetList()
        {
            var names = new StringCollection();
            names.AddRange(PlotConfigManager.StyleSheets);
            return names;
        }

        public void SetCurrentStyleSheet(PlotSettings settings, string styleSheetName) =>
            settings.CurrentStyleSheet = PlotConfigManager.StyleSheets.Contains(styleSheetName, StringComparer.OrdinalIgnoreCase)
                ? styleSheetName
                : throw new ArgumentException("eInvalidInput: no plot style table '" + styleSheetName + "'.");

        public void SetPlotWindowArea(PlotSettings settings, Extents2d window) => settings.PlotWindowArea = window;

        public void SetPlotType(PlotSettings settings, PlotType plotType) => settings.PlotType = plotType;

        public void SetPlotRotation(PlotSettings settings, PlotRotation rotation) => settings.PlotRotation = rotation;

        public void SetUseStandardScale(PlotSettings settings, bool useStandard) => settings.UseStandardScale = useStandard;

        public void SetStdScaleType(PlotSettings settings, StdScaleType scaleType) => settings.StdScaleType = scaleType;

        public void SetPlotCentered(PlotSettings settings, bool isCentered) => settings.PlotCentered = isCentered;
    }
}
