/*
 * Immutable snapshot of one frame entity: its object id, source type and name, and 3D extents.
 * Bounds, size, center and a display label are all computed on read from these, so nothing is
 * stored twice. Null type or name become empty strings, so the label code never deals with null.
 */
using Teigha.DatabaseServices;

namespace TeldaNo
{
    internal sealed class FrameInfo
    {
        public FrameInfo(
            ObjectId entityId,
            string sourceType,
            string sourceName,
            Extents3d extents)
        {
            EntityId = entityId;
            SourceType = sourceType ?? string.Empty;
            SourceName = sourceName ?? string.Empty;
            Extents = extents;
        }

        public ObjectId EntityId { get; }
        public string SourceType { get; }
        public string SourceName { get; }
        public Extents3d Extents { get; }

        public double MinX => Extents.MinPoint.X;
        public double MinY => Extents.MinPoint.Y;
        public double MaxX => Extents.MaxPoint.X;
        public double MaxY => Extents.MaxPoint.Y;

        public double Width => MaxX - MinX;
        public double Height => MaxY - MinY;
        public double CenterX => (MinX + MaxX) * 0.5;
        public double CenterY => (MinY + MaxY) * 0.5;

        /// <summary>
        /// A null id gives an empty handle rather than reading Handle from it.
        /// </summary>
        public string HandleText => EntityId.IsNull ? string.Empty : EntityId.Handle.ToString();

        public string DisplayName
        {
            get
            {
                // With no usable name, the label falls back to the handle, for example "Block
                // #1A2"; a null id then gives just "Block #".
                if (string.IsNullOrWhiteSpace(SourceName))
                    return SourceType + " #" + HandleText;

                return SourceType + " " + SourceName;
            }
        }
    }
}
