/*
 * Drives a multi-frame plotting workflow in the current drawing. It reports the plot devices, the
 * style tables and the current layout's plot settings, and builds and caches a paper list for each
 * device. It lets the user pick plot frames, either as every insert of a chosen block or as
 * rectangular closed polylines within a selection, and highlights the picked frames through the
 * implied selection. Device capabilities are guessed from the device name, while paper lists are
 * read by pointing the current layout at the device inside a transaction. Publish looks up the
 * device profile and hands it, with the job options, to PlotPublisher.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using IntelliCAD.ApplicationServices;
using IntelliCAD.EditorInput;
using IntelliCAD.PlottingServices;
using Teigha.DatabaseServices;
using Teigha.Geometry;

namespace TeldaNo
{
    internal sealed class MultiPlotController
    {
        private readonly Document _document;
        private readonly Editor _editor;
        private readonly Database _database;
        /// <summary>
        /// Device profiles cached by name, compared case-insensitively; filled by GetDeviceProfile
        /// and emptied only by ClearDeviceCache.
        /// </summary>
        private readonly Dictionary<string, DeviceProfile> _deviceProfiles =
            new Dictionary<string, DeviceProfile>(StringComparer.OrdinalIgnoreCase);

        public MultiPlotController(Document document)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
            _editor = _document.Editor;
            _database = _document.Database;
        }

        /// <summary>
        /// Unsaved drawings have an empty database file name, so the document's own name is used
        /// instead; GetSuggestedOutputPath derives the output file stem and folder from this value.
        /// </summary>
        public string DocumentName =>
            string.IsNullOrWhiteSpace(_database.Filename) ? _document.Name : _database.Filename;

        /// <summary>
        /// Makes the next GetDeviceProfile call for each device read its paper list again.
        /// </summary>
        public void ClearDeviceCache()
        {
            _deviceProfiles.Clear();
        }

        /// <summary>
        /// Returns sorted device names, the .ctb style names from GetDistinctStyles, and the
        /// device, media and style sheet currently set on the active layout.
        /// </summary>
        public PlotEnvironmentSnapshot GetEnvironment()
        {
            var snapshot = new PlotEnvironmentSnapshot();

            PlotConfigManager.RefreshList(
                RefreshCode.NoRefresh);

            PlotConfigInfoCollection devices =
                PlotConfigManager.Devices;

            for (int i = 0; i < devices.Count; i++)
            {
                string name = devices[i].DeviceName;
                // Devices with blank names are dropped before sorting.
                if (!string.IsNullOrWhiteSpace(name))
                {
                    snapshot.DeviceNames.Add(name);
                }
            }

            snapshot.DeviceNames.Sort(StringComparer.CurrentCultureIgnoreCase);

            foreach (string styleName in GetDistinctStyles())
            {
                snapshot.PlotStyleNames.Add(styleName);
            }

            using Transaction tr = _database.TransactionManager.StartTransaction();
            // The current layout is only read here; the commit just ends the transaction, since
            // nothing is changed.
            ObjectId layoutId = LayoutManager.Current.GetLayoutId(LayoutManager.Current.CurrentLayout);
            Layout layout = (Layout)tr.GetObject(layoutId, OpenMode.ForRead);
            snapshot.CurrentDeviceName = layout.PlotConfigurationName;
            snapshot.CurrentMediaName = layout.CanonicalMediaName;
            snapshot.CurrentStyleSheet = layout.CurrentStyleSheet;
            tr.Commit();

            return snapshot;
        }

        /// <summary>
        /// Empty or blank names get a fresh default profile that is neither filled nor cached.
        /// Otherwise the profile is built once per name: capability flags come from the name, then
        /// the device's media list is read, and the result is cached even when it holds only the
        /// fallback paper.
        /// </summary>
        public DeviceProfile GetDeviceProfile(string deviceName)
        {
            if (string.IsNullOrWhiteSpace(deviceName))
            {
                return new DeviceProfile();
            }

            if (_deviceProfiles.TryGetValue(deviceName, out DeviceProfile? cached))
            {
                return cached;
            }

            var profile = new DeviceProfile { Name = deviceName };
            // Flags are set before the layout is touched, so they survive even if reading the
            // media list fails.
            ApplyHeuristicDeviceCapabilities(profile, deviceName);

            try
            {
                PlotConfigManager.RefreshList(
                    RefreshCode.NoRefresh);

                // This transaction is never committed, so disposing it aborts and rolls back the
                // device switch made on the layout below; it is used only to make the validator
                // list that device's media.
                using (Transaction tr = _database.TransactionManager.StartTransaction())
                {
                    ObjectId layoutId = LayoutManager.Current.GetLayoutId(LayoutManager.Current.CurrentLayout);
                    Layout layout = (Layout)tr.GetObject(layoutId, OpenMode.ForRead);
                    PlotSettingsValidator validator = PlotSettingsValidator.Current;

                    // SetPlotConfigurationName needs the layout open for write.
                    if (!layout.IsWriteEnabled)
                    {
                        layout.UpgradeOpen();
                    }

                    validator.SetPlotConfigurationName(layout, deviceName, null);
                    validator.RefreshLists(layout);

                    StringCollection canonicalNames = validator.GetCanonicalMediaNameList(layout);
                    foreach (string canonicalName in canonicalNames)
                    {
                        if (string.IsNullOrWhiteSpace(canonicalName))
                        {
                            continue;
                        }

                        // Each canonical media name gets a locale name for display, falling back
                        // to the canonical name when the locale name is blank.
                        string localeName = validator.GetLocaleMediaName(layout, canonicalName);
                        var paper = new PaperInfo
                        {
                            CanonicalName = canonicalName,
                            DisplayName = string.IsNullOrWhiteSpace(localeName) ? canonicalName : localeName,
                        };

                        ApplyPaperSizeFromName(paper, paper.DisplayName);
                        // Size parsing is tried on the display name first, and on the canonical
                        // name only when no positive width and height came out of it.
                        if (paper.Width <= 0.0 || paper.Height <= 0.0)
                        {
                            ApplyPaperSizeFromName(paper, paper.CanonicalName);
                        }

                        profile.Papers.Add(paper);
                    }
                }
            }
            catch
            {
                // Any failure discards the partial list, so the profile never carries only some of
                // a device's media.
                profile.Papers.Clear();
            }

            // When the device lists no media or reading failed, the current layout's paper is
            // used, so the profile still offers one choice if that layout has a media name.
            if (profile.Papers.Count == 0)
            {
                PaperInfo? currentPaper = GetCurrentLayoutPaper();
                if (currentPaper != null)
                {
                    profile.Papers.Add(currentPaper);
                }
            }

            _deviceProfiles[deviceName] = profile;
            return profile;
        }

        /// <summary>
        /// Sets the name-based flags only, with no layout access, no paper list and no caching.
        /// </summary>
        public DeviceProfile GetSafeDeviceProfile(string deviceName)
        {
            var profile = new DeviceProfile { Name = deviceName };
            ApplyHeuristicDeviceCapabilities(profile, deviceName);
            return profile;
        }

        /// <summary>
        /// Returns null when the current layout has no media name; otherwise width and height come
        /// from the numbers in that name, and stay zero when fewer than two numbers are found.
        /// </summary>
        public PaperInfo? GetCurrentLayoutPaper()
        {
            using Transaction tr = _database.TransactionManager.StartTransaction();
            ObjectId layoutId = LayoutManager.Current.GetLayoutId(LayoutManager.Current.CurrentLayout);
            Layout layout = (Layout)tr.GetObject(layoutId, OpenMode.ForRead);

            string mediaName = layout.CanonicalMediaName;
            var paper = new PaperInfo
            {
                CanonicalName = mediaName,
                DisplayName = mediaName,
            };
            ApplyPaperSizeFromName(paper, mediaName);
            tr.Commit();

            return string.IsNullOrWhiteSpace(mediaName) ? null : paper;
        }

        /// <summary>
        /// Asks the user to pick one block insert, then collects every block reference in the
        /// current space whose resolved block name matches it, ignoring case; the picked insert is
        /// found again by the same scan. A cancelled prompt sets Cancelled, and a pick that is not
        /// a block sets Message and returns no frames.
        /// </summary>
        public FrameSelectionResult SelectBlockFrames(IntPtr ownerHandle)
        {
            var result = new FrameSelectionResult();
            var blockPrompt = new PromptEntityOptions("\n도곽 블록을 선택하세요: ")
            {
                AllowNone = false,
            };

            PromptEntityResult blockSelection = _editor.GetEntity(blockPrompt);
            if (blockSelection.Status != PromptStatus.OK)
            {
                result.Cancelled = true;
                return result;
            }

            using Transaction tr = _database.TransactionManager.StartTransaction();
            var seed = tr.GetObject(blockSelection.ObjectId, OpenMode.ForRead) as BlockReference;
            if (seed == null)
            {
                result.Message = "선택한 객체가 블록이 아닙니다.";
                return result;
            }

            string targetBlockName = ResolveBlockName(seed, tr);
            var currentSpace = (BlockTableRecord)tr.GetObject(_database.CurrentSpaceId, OpenMode.ForRead);

            // Scans all entities of the current space, not just a selection; entities that are not
            // block references are skipped.
            foreach (ObjectId id in currentSpace)
            {
                var blockReference = tr.GetObject(id, OpenMode.ForRead) as BlockReference;
                if (blockReference is null)
                {
                    continue;
                }

                string blockName = ResolveBlockName(blockReference, tr);
                if (!string.Equals(targetBlockName, blockName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Inserts whose extents cannot be computed are left out rather than failing the
                // whole selection.
                if (!TryGetExtents(blockReference, out Extents3d extents))
                {
                    continue;
                }

                result.Frames.Add(new FrameInfo(blockReference.ObjectId, "BLOCK", targetBlockName, extents));
            }

            tr.Commit();

            // Highlighting happens after the transaction ends and uses only the collected object
            // ids.
            ApplyImpliedSelection(result.Frames);
            if (result.Frames.Count == 0)
            {
                result.Message = "같은 이름의 블록 도곽을 찾지 못했습니다.";
            }

            return result;
        }

        /// <summary>
        /// Takes a free selection and keeps only closed, straight-edged rectangles made from
        /// lightweight or 2D polylines. It then drops any rectangle lying inside a larger one, so a
        /// border drawn inside a frame does not yield a second frame.
        /// </summary>
        public FrameSelectionResult SelectPolylineFrames(IntPtr ownerHandle)
        {
            var result = new FrameSelectionResult();
            _editor.WriteMessage("\n도곽이 포함되도록 여러 객체를 선택하세요: ");
            PromptSelectionResult selection = _editor.GetSelection();
            if (selection.Status != PromptStatus.OK)
            {
                result.Cancelled = true;
                return result;
            }

            using Transaction tr = _database.TransactionManager.StartTransaction();
            // Frames are keyed by HandleText, ignoring case, so one entity never yields two
            // entries.
            var framesByHandle = new Dictionary<string, FrameInfo>(StringComparer.OrdinalIgnoreCase);

            foreach (ObjectId id in selection.Value.GetObjectIds())
            {
                var entity = tr.GetObject(id, OpenMode.ForRead) as Entity;
                if (entity is null)
                {
                    continue;
                }

                if (entity is Polyline polyline && TryBuildFrameFromPolyline(polyline, out FrameInfo frame))
                {
                    framesByHandle[frame.HandleText] = frame;
                }
                else if (entity is Polyline2d polyline2d && TryBuildFrameFromPolyline2d(polyline2d, tr, out FrameInfo frame2d))
                {
                    framesByHandle[frame2d.HandleText] = frame2d;
                }
            }

            // Nested frames are filtered while the transaction is still open, before the commit.
            result.Frames.AddRange(FilterNestedPolylineFrames(framesByHandle.Values));
            tr.Commit();

            ApplyImpliedSelection(result.Frames);
            if (result.Frames.Count == 0)
            {
                result.Message = "선택한 객체 안에서 사각 폴리선 도곽을 찾지 못했습니다.";
            }

            return result;
        }

        /// <summary>
        /// Goes through GetDeviceProfile, so the paper list may come from the cache filled earlier.
        /// </summary>
        public void Publish(PlotJobOptions options)
        {
            DeviceProfile profile = GetDeviceProfile(options.DeviceName);
            PlotPublisher.Publish(_document, options, profile);
        }

        /// <summary>
        /// Builds the path as drawing folder, drawing name plus _MultiPlot, then the extension. For
        /// plan.dwg in an existing folder and a PDF profile, this gives plan_MultiPlot.pdf in that
        /// folder. A null profile or a blank extension gives .pdf, a blank stem gives
        /// MultiPlot_MultiPlot, and a blank or nonexistent folder is replaced by the user's
        /// Personal folder.
        /// </summary>
        public string GetSuggestedOutputPath(DeviceProfile profile)
        {
            string extension =
                profile != null && !string.IsNullOrWhiteSpace(profile.DefaultExtension)
                    ? profile.DefaultExtension
                    : ".pdf";

            string documentStem = Path.GetFileNameWithoutExtension(DocumentName);
            if (string.IsNullOrWhiteSpace(documentStem))
            {
                documentStem = "MultiPlot";
            }
            documentStem += "_MultiPlot";

            string directory = Path.GetDirectoryName(DocumentName);
            if (string.IsNullOrWhiteSpace(directory) || !Directory.Exists(directory))
            {
                directory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            return Path.Combine(directory, documentStem + extension);
        }

        /// <summary>
        /// Gathers style names from the validator's style sheet list, ignoring any failure there,
        /// and from the color-dependent style list. It keeps only .ctb names, cuts each to its file
        /// name, removes duplicates ignoring case and sorts the rest. The query is deferred and
        /// runs only when the caller enumerates it.
        /// </summary>
        private IEnumerable<string> GetDistinctStyles()
        {
            var names = new List<string>();

            try
            {
                foreach (string styleName in PlotSettingsValidator.Current.GetPlotStyleSheetList())
                {
                    if (!string.IsNullOrWhiteSpace(styleName))
                    {
                        names.Add(styleName);
                    }
                }
            }
            catch
            {
            }

            foreach (string styleName in PlotConfigManager.ColorDependentPlotStyles)
            {
                if (!string.IsNullOrWhiteSpace(styleName))
                {
                    names.Add(styleName);
                }
            }

            // The .ctb filter runs on the raw names, so a path ending in .ctb passes and is then
            // cut to its file name; a.ctb and A.CTB collapse into one entry.
            return names
                .Where(x => !string.IsNullOrWhiteSpace(x) && x.EndsWith(".ctb", StringComparison.OrdinalIgnoreCase))
                .Select(NormalizePlotStyleName)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(x => x, StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Strips any folder part, so a path ending in mono.ctb becomes mono.ctb; blank input, or a
        /// name that Path.GetFileName rejects, is returned as given.
        /// </summary>
        private static string NormalizePlotStyleName(string styleName)
        {
            if (string.IsNullOrWhiteSpace(styleName))
            {
                return styleName;
            }

            try
            {
                return Path.GetFileName(styleName.Trim());
            }
            catch
            {
                return styleName;
            }
        }

        /// <summary>
        /// Sets the editor's implied selection to the frames' non-null object ids so they show as
        /// selected; with no ids, the current selection is left alone.
        /// </summary>
        private void ApplyImpliedSelection(IEnumerable<FrameInfo> frames)
        {
            try
            {
                var ids = frames
                    .Select(x => x.EntityId)
                    .Where(x => !x.IsNull)
                    .ToArray();

                if (ids.Length > 0)
                {
                    _editor.SetImpliedSelection(ids);
                }
            }
            catch (NotImplementedException)
            {
            }
            catch
            {
                // 미리 보기 강조 실패는 무시. 저장 흐름에는 영향 주지 않음.
            }
        }

        /// <summary>
        /// Guesses capabilities from the device name alone. A name containing pdf anywhere, such as
        /// My PDF.pc3, is PDF, can and must plot to file, and defaults to .pdf. A name ending in
        /// .pc3 without pdf can plot to file but need not, and defaults to .plt. Any other name,
        /// such as a system printer, gets no file output and still defaults to .plt.
        /// </summary>
        private static void ApplyHeuristicDeviceCapabilities(DeviceProfile profile, string deviceName)
        {
            if (profile == null)
            {
                return;
            }

            string nameText = deviceName ?? string.Empty;
            bool isPdf = nameText.IndexOf("pdf", StringComparison.OrdinalIgnoreCase) >= 0;
            bool isPc3 = nameText.EndsWith(".pc3", StringComparison.OrdinalIgnoreCase);

            profile.IsPdf = isPdf;
            profile.CanPlotToFile = isPdf || isPc3;
            profile.MustPlotToFile = isPdf;
            profile.DefaultExtension = isPdf ? ".pdf" : ".plt";
        }

        /// <summary>
        /// Takes the last two numbers in the text as width and height, so ISO A4 (210.00 x 297.00
        /// MM) matches 4, 210.00 and 297.00 and sets 210 by 297. With fewer than two numbers, as in
        /// A4, the paper is left unchanged. Parsing uses the invariant culture, so the dot is
        /// always the decimal separator.
        /// </summary>
        private static void ApplyPaperSizeFromName(PaperInfo paper, string? text)
        {
            if (paper is null || string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            MatchCollection decimalMatches = Regex.Matches(text, @"\d+(?:\.\d+)?");
            if (decimalMatches.Count < 2)
            {
                return;
            }

            if (double.TryParse(decimalMatches[decimalMatches.Count - 2].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double width) &&
                double.TryParse(decimalMatches[decimalMatches.Count - 1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double height))
            {
                paper.Width = width;
                paper.Height = height;
            }
        }

        /// <summary>
        /// Prefers the name of the block table record the reference points to, then the reference's
        /// BlockName, then its Name, and finally the literal BLOCK, so the result is never blank.
        /// </summary>
        private static string ResolveBlockName(
            BlockReference blockReference,
            Transaction transaction)
        {
            if (transaction.GetObject(blockReference.BlockTableRecord, OpenMode.ForRead) is BlockTableRecord blockRecord &&
                !string.IsNullOrWhiteSpace(blockRecord.Name))
            {
                return blockRecord.Name;
            }

            if (!string.IsNullOrWhiteSpace(blockReference.BlockName))
            {
                return blockReference.BlockName;
            }

            if (!string.IsNullOrWhiteSpace(blockReference.Name))
            {
                return blockReference.Name;
            }

            return "BLOCK";
        }

        /// <summary>
        /// Accepts a closed lightweight polyline with four vertices, or five whose last repeats the
        /// first, with no arc segments and a right-angled shape.
        /// </summary>
        private static bool TryBuildFrameFromPolyline(Polyline polyline, out FrameInfo frame)
        {
            frame = null!;
            if (polyline is null || !polyline.Closed || polyline.NumberOfVertices < 4 || polyline.NumberOfVertices > 5)
            {
                return false;
            }

            var points = new List<Point2d>();
            for (int i = 0; i < polyline.NumberOfVertices; i++)
            {
                // A bulge beyond 1e-6 marks an arc segment, and a curved edge cannot be a
                // rectangle side.
                if (Math.Abs(polyline.GetBulgeAt(i)) > 1e-6)
                {
                    return false;
                }

                points.Add(polyline.GetPoint2dAt(i));
            }

            if (!NormalizeRectPoints(points) || !IsRectangle(points) || !TryGetExtents(polyline, out Extents3d extents))
            {
                return false;
            }

            frame = new FrameInfo(
                polyline.ObjectId,
                "PLINE",
                polyline.Handle.ToString(),
                extents);
            return true;
        }

        /// <summary>
        /// Applies the same test to 2D polylines, reading vertices through the transaction.
        /// Subentities that are not Vertex2d are skipped, and the vertex count is checked only
        /// after collecting.
        /// </summary>
        private static bool TryBuildFrameFromPolyline2d(
            Polyline2d polyline,
            Transaction transaction,
            out FrameInfo frame)
        {
            frame = null!;
            if (polyline is null || !polyline.Closed)
            {
                return false;
            }

            var points = new List<Point2d>();
            foreach (ObjectId id in polyline)
            {
                if (transaction.GetObject(id, OpenMode.ForRead) is not Vertex2d vertex)
                {
                    continue;
                }

                if (Math.Abs(vertex.Bulge) > 1e-6)
                {
                    return false;
                }

                points.Add(new Point2d(vertex.Position.X, vertex.Position.Y));
            }

            if (points.Count < 4 || points.Count > 5 || !NormalizeRectPoints(points) || !IsRectangle(points) || !TryGetExtents(polyline, out Extents3d extents))
            {
                return false;
            }

            frame = new FrameInfo(
                polyline.ObjectId,
                "PLINE",
                polyline.Handle.ToString(),
                extents);
            return true;
        }

        /// <summary>
        /// Changes the list in place: a fifth vertex that repeats the first within 1e-4 is removed,
        /// so an explicitly closed outline becomes four corners. Any count other than four then
        /// fails.
        /// </summary>
        private static bool NormalizeRectPoints(List<Point2d> points)
        {
            if (points.Count == 5 && IsSamePoint(points[0], points[4]))
            {
                points.RemoveAt(4);
            }

            return points.Count == 4;
        }

        /// <summary>
        /// Sorts polyline frames by area, largest first, and marks every frame that lies inside an
        /// earlier one in that order. A marked frame is not tested again as inner but still serves
        /// as outer. Frames of other source types are neither compared nor removed. For frames of
        /// 100 by 50 and 20 by 10 with the second inside the first, only the first is kept.
        /// </summary>
        private static IEnumerable<FrameInfo> FilterNestedPolylineFrames(IEnumerable<FrameInfo> frames)
        {
            List<FrameInfo> allFrames = frames?.ToList() ?? new List<FrameInfo>();
            if (allFrames.Count <= 1)
            {
                return allFrames;
            }

            List<FrameInfo> polylineFrames = allFrames
                .Where(x => string.Equals(x.SourceType, "PLINE", StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(x => x.Width * x.Height)
                .ToList();

            var excludedHandles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < polylineFrames.Count; i++)
            {
                FrameInfo outer = polylineFrames[i];
                for (int j = i + 1; j < polylineFrames.Count; j++)
                {
                    FrameInfo inner = polylineFrames[j];
                    if (excludedHandles.Contains(inner.HandleText))
                    {
                        continue;
                    }

                    if (IsContainedBy(inner, outer))
                    {
                        excludedHandles.Add(inner.HandleText);
                    }
                }
            }

            // The frames that remain keep their input order.
            return allFrames.Where(x => !excludedHandles.Contains(x.HandleText)).ToList();
        }

        /// <summary>
        /// Containment allows 0.0001 drawing units of slack on each side, and a frame never
        /// contains itself, judged by handle. Two frames with equal extents and different handles
        /// contain each other, so the later one in area order is dropped.
        /// </summary>
        private static bool IsContainedBy(FrameInfo inner, FrameInfo outer)
        {
            return inner.MinX >= outer.MinX - 0.0001 &&
                   inner.MinY >= outer.MinY - 0.0001 &&
                   inner.MaxX <= outer.MaxX + 0.0001 &&
                   inner.MaxY <= outer.MaxY + 0.0001 &&
                   !string.Equals(inner.HandleText, outer.HandleText, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Walks the four corners in order. At each corner both edges must be longer than 1e-4,
        /// their dot product must be near zero relative to their lengths (a right angle), and their
        /// cross product must not be near zero. For (0,0),(10,0),(10,5),(0,5) the first corner
        /// gives edges (10,0) and (0,5), dot 0 and cross 50, so it passes. Opposite sides must then
        /// also be parallel.
        /// </summary>
        private static bool IsRectangle(IReadOnlyList<Point2d> points)
        {
            for (int i = 0; i < 4; i++)
            {
                Point2d p0 = points[i];
                Point2d p1 = points[(i + 1) % 4];
                Point2d p2 = points[(i + 2) % 4];

                var v1 = new Vector2d(p1.X - p0.X, p1.Y - p0.Y);
                var v2 = new Vector2d(p2.X - p1.X, p2.Y - p1.Y);
                double dot = (v1.X * v2.X) + (v1.Y * v2.Y);
                double cross = (v1.X * v2.Y) - (v1.Y * v2.X);

                if (Math.Abs(v1.Length) < 1e-4 || Math.Abs(v2.Length) < 1e-4)
                {
                    return false;
                }

                if (Math.Abs(dot) > 1e-4 * Math.Max(1.0, v1.Length * v2.Length))
                {
                    return false;
                }

                if (Math.Abs(cross) < 1e-4)
                {
                    return false;
                }
            }

            var e12 = new Vector2d(points[1].X - points[0].X, points[1].Y - points[0].Y);
            var e34 = new Vector2d(points[3].X - points[2].X, points[3].Y - points[2].Y);
            var e23 = new Vector2d(points[2].X - points[1].X, points[2].Y - points[1].Y);
            var e41 = new Vector2d(points[0].X - points[3].X, points[0].Y - points[3].Y);

            return AreParallel(e12, e34, 1e-4) && AreParallel(e23, e41, 1e-4);
        }

        /// <summary>
        /// Vectors count as parallel when the cross product is within the tolerance scaled by the
        /// product of their lengths, with 1 as the smallest scale; opposite directions also count
        /// as parallel.
        /// </summary>
        private static bool AreParallel(Vector2d first, Vector2d second, double tolerance)
        {
            double crossZ = (first.X * second.Y) - (first.Y * second.X);
            return Math.Abs(crossZ) <= tolerance * Math.Max(1.0, first.Length * second.Length);
        }

        private static bool IsSamePoint(Point2d first, Point2d second)
        {
            return Math.Abs(first.X - second.X) < 1e-4 &&
                   Math.Abs(first.Y - second.Y) < 1e-4;
        }

        /// <summary>
        /// Prefers GeometricExtents, which can throw for some entities, and falls back to Bounds;
        /// returns false with default extents when neither is available.
        /// </summary>
        private static bool TryGetExtents(Entity entity, out Extents3d extents)
        {
            try
            {
                extents = entity.GeometricExtents;
                return true;
            }
            catch
            {
                if (entity.Bounds.HasValue)
                {
                    extents = entity.Bounds.Value;
                    return true;
                }
            }

            extents = default;
            return false;
        }
    }
}
