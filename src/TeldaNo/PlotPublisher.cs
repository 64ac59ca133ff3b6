/*
 * Plots frames through the host's publish engine, one page per frame, and each page is a window of
 * the current layout, scaled to fit and centred. Publish refuses to start while a plot is in
 * progress and orders the frames. It then plots them as one plot document, except for a PDF device
 * with a path and single-file output. In that case it plots each frame to a temporary PDF, merges
 * those into the output file and deletes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IntelliCAD.ApplicationServices;
using IntelliCAD.PlottingServices;
using Teigha.DatabaseServices;

namespace TeldaNo
{
    internal static class PlotPublisher
    {
        public static void Publish(Document document, PlotJobOptions options, DeviceProfile profile)
        {
            // Checked before anything is ordered or written, so a busy engine leaves no temporary
            // files behind.
            if (PlotFactory.ProcessPlotState != ProcessPlotState.NotPlotting)
            {
                throw new InvalidOperationException("Another plot is in progress.");
            }

            List<FrameInfo> frames = FrameOrderer.Order(options.Frames, options.OrderMode);
            // A blank or whitespace path counts as no path, which sends the plot to the device.
            string outputFile = string.IsNullOrWhiteSpace(options.OutputFilePath) ? null : options.OutputFilePath;
            // Any of these gives one plot document with every frame as a page, to the file or to
            // the device: no path, a device that isn't PDF, or single-file output turned off. Only
            // the remaining case splits and merges.
            if (outputFile == null || !profile.IsPdf || !options.SingleFileOutput)
            {
                PlotFrames(document, options, frames, outputFile);
                return;
            }

            // Each path is added before its plot runs, so the finally block also deletes a file
            // whose plot threw partway.
            var pageFiles = new List<string>();
            try
            {
                foreach (FrameInfo frame in frames)
                {
                    pageFiles.Add(Path.Combine(Path.GetTempPath(), "TeldaNo_" + Guid.NewGuid().ToString("N") + ".pdf"));
                    // A one-frame list makes a one-page document, so the merged pages keep the
                    // order FrameOrderer gave.
                    PlotFrames(document, options, new List<FrameInfo> { frame }, pageFiles[pageFiles.Count - 1]);
                }

                PdfMergeHelper.MergeFiles(pageFiles, outputFile);
            }
            finally
            {
                // Runs whether or not the merge succeeded; File.Delete does not throw for a path
                // with no file.
                pageFiles.ForEach(File.Delete);
            }
        }

        internal static PlotRotation GetRotation(FrameInfo frame, PlotJobOptions options)
        {
            switch (options.RotationMode)
            {
                case RotationMode.Degrees90:
                    return PlotRotation.Degrees090;
                case RotationMode.Degrees0:
                    return PlotRotation.Degrees000;
                default:
                    bool frameIsLandscape = frame.Width >= frame.Height;
                    // Square frames and a missing paper count as landscape. Example: on A3 at 420
                    // x 297, a 297 x 420 frame differs in orientation and turns 90 degrees, while
                    // a 420 x 297 frame stays at 0.
                    bool paperIsLandscape = options.Paper == null || options.Paper.Width >= options.Paper.Height;
                    return frameIsLandscape == paperIsLandscape ? PlotRotation.Degrees000 : PlotRotation.Degrees090;
            }
        }

        // One plot document: every frame a page, to the file, or to the device when fileName is null.
        private static void PlotFrames(
            Document document,
            PlotJobOptions options,
            List<FrameInfo> frames,
            string fileName)
        {
            using Transaction tr = document.Database.TransactionManager.StartTransaction();
            ObjectId layoutId = LayoutManager.Current.GetLayoutId(LayoutManager.Current.CurrentLayout);
            Layout layout = (Layout)tr.GetObject(layoutId, OpenMode.ForRead);
            PlotSettingsValidator validator = PlotSettingsValidator.Current;

            using PlotEngine engine = PlotFactory.CreatePublishEngine();
            // Engine call order: BeginPlot, then BeginDocument once before the first page, then
            // each page's begin/end pairs nested inside, then EndDocument and EndPlot.
            engine.BeginPlot(null, null);
            for (int i = 0; i < frames.Count; i++)
            {
                FrameInfo frame = frames[i];
                // A fresh copy per frame keeps one page's window and rotation out of the next, and
                // leaves the layout itself unchanged.
                var settings = new PlotSettings(layout.ModelType);
                settings.CopyFrom(layout);
                validator.SetPlotConfigurationName(settings, options.DeviceName, options.Paper?.CanonicalName);
                validator.SetPlotWindowArea(settings, new Extents2d(frame.MinX, frame.MinY, frame.MaxX, frame.MaxY));
                validator.SetPlotType(settings, PlotType.Window);
                validator.SetUseStandardScale(settings, true);
                validator.SetStdScaleType(settings, StdScaleType.ScaleToFit);
                validator.SetPlotCentered(settings, true);
                validator.SetPlotRotation(settings, GetRotation(frame, options));
                if (!string.IsNullOrWhiteSpace(options.PlotStyleSheet))
                {
                    validator.SetCurrentStyleSheet(settings, options.PlotStyleSheet);
                }

                var plotInfo = new PlotInfo { Layout = layoutId, OverrideSettings = settings };
                // A device lacking the chosen media fails here with eInvalidInput, before any
                // document is begun.
                new PlotInfoValidator { MediaMatchingPolicy = MatchingPolicy.MatchEnabled }.Validate(plotInfo);
                if (i == 0)
                {
                    // Plots to a file exactly when a name is given, with one copy.
                    engine.BeginDocument(plotInfo, document.Name, null, 1, fileName != null, fileName);
                }

                engine.BeginPage(new PlotPageInfo(), plotInfo, i == frames.Count - 1, null);
                engine.BeginGenerateGraphics(null);
                engine.EndGenerateGraphics(null);
                engine.EndPage(null);
            }

            engine.EndDocument(null);
            engine.EndPlot(null);
        }
    }
}
