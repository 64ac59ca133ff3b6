/*
 * Checks the rules the jobs rest on: row grouping in frame order, rotation choice, plotting to a
 * non-PDF device, the merge skipping missing page files, and the warnings for missing input and
 * host failures. Some tests drive DialogHarness, while others call FrameOrderer, PlotPublisher and
 * PdfMergeHelper directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IntelliCAD.PlottingServices;
using PdfSharp.Pdf.IO;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Xunit;

namespace TeldaNo.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class PlotRuleTests
    {
        [Fact]
        public void Frames_within_a_third_of_a_frames_height_share_a_row_ordered_by_x_in_either_direction()
        {
            FrameInfo Frame(string name, double x, double y) =>
                new FrameInfo(ObjectId.Null, "PLINE", name, new Extents3d(new Point3d(x, y, 0), new Point3d(x + 100, y + 100, 0)));
            // Every frame is 100 high, so a third is about 33.3. a (y 0) and b (30) share a row, f
            // (90) is 60 above b and stands alone, and c (300) and g (330) share the top row.
            // Within a row x rises, so g (x 0) comes before c (x 100) in both orders.
            FrameInfo[] frames = { Frame("a", 0, 0), Frame("b", 200, 30), Frame("f", 300, 90), Frame("c", 100, 300), Frame("g", 0, 330) };

            Assert.Equal("g c f a b", string.Join(" ", FrameOrderer.Order(frames, PlotOrderMode.TopToBottomLeftToRight).Select(x => x.SourceName)));
            Assert.Equal("a b f g c", string.Join(" ", FrameOrderer.Order(frames, PlotOrderMode.BottomToTopLeftToRight).Select(x => x.SourceName)));
        }

        [Fact]
        public void Rotation_is_as_chosen_or_turned_when_the_frame_and_the_papers_orientation_differ()
        {
            DialogHarness.OpenSample();
            var controller = new MultiPlotController(IntelliCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument);
            // The PDF device's first paper is A3 at 420 x 297, which is landscape.
            PaperInfo a3 = controller.GetDeviceProfile("DWG To PDF.pc3").Papers[0];
            var landscape = new FrameInfo(ObjectId.Null, "PLINE", "L", new Extents3d(new Point3d(0, 0, 0), new Point3d(420, 297, 0)));
            var portrait = new FrameInfo(ObjectId.Null, "PLINE", "P", new Extents3d(new Point3d(0, 0, 0), new Point3d(297, 420, 0)));
            PlotRotation Rotation(FrameInfo frame, RotationMode mode) =>
                PlotPublisher.GetRotation(frame, new PlotJobOptions { Paper = a3, RotationMode = mode });

            Assert.Equal((420.0, 297.0), (a3.Width, a3.Height));
            Assert.Equal(PlotRotation.Degrees090, Rotation(landscape, RotationMode.Degrees90));
            Assert.Equal(PlotRotation.Degrees000, Rotation(portrait, RotationMode.Degrees0));
            // In auto mode the landscape frame on landscape paper stays at 0 and the portrait
            // frame turns 90; the fixed modes ignore the frame.
            Assert.Equal(PlotRotation.Degrees000, Rotation(landscape, RotationMode.Auto));
            Assert.Equal(PlotRotation.Degrees090, Rotation(portrait, RotationMode.Auto));
        }

        [Fact]
        public void Another_device_plots_one_file_with_every_page_or_to_the_device_without_a_path()
        {
            using var d = new DialogHarness();
            string plt = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            d.Click("_selectBlockButton", "4\n");
            d.Choose("_deviceComboBox", "DWF6 ePlot.pc3");
            d.Get<TextBox>("_outputPathTextBox").Text = plt;
            d.Click("_printButton");
            d.Get<CheckBox>("_singleFileCheckBox").Checked = false;
            d.Click("_printButton");

            Assert.Equal(new[] { "Print completed.", "Print completed." }, d.Messages);
            // With single-file output the non-PDF device writes one four-page file, under the .plt
            // extension even though a .pdf path was typed.
            using (var document = PdfReader.Open(Path.ChangeExtension(plt, ".plt"), PdfDocumentOpenMode.Import))
            {
                Assert.Equal(4, document.PageCount);
            }

            // The four windows are the frames' extents in top-down order, as PlotFrames sets them.
            Assert.Equal(
                new[] { "window (0,400)-(420,697)", "window (500,410)-(920,707)", "window (0,0)-(420,297)", "window (500,0)-(920,297)" },
                d.Output.ToString().Split('\n').Where(x => x.StartsWith("[plot] DWF6 ePlot.pc3")).Select(x => x.Split('|')[2].Trim()));
        }

        [Fact]
        public void The_merge_skips_a_missing_page_file()
        {
            string page = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            string merged = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            using (var document = new PdfSharp.Pdf.PdfDocument())
            {
                document.AddPage();
                document.Save(page);
            }

            // The missing middle path is skipped, and the same file given twice gives two pages.
            PdfMergeHelper.MergeFiles(new List<string> { page, page + ".missing", page }, merged);
            using var result = PdfReader.Open(merged, PdfDocumentOpenMode.Import);
            Assert.Equal(2, result.PageCount);
        }

        [Fact]
        public void Batch_plot_warns_of_what_is_missing_and_shows_the_hosts_failure()
        {
            using var d = new DialogHarness();
            d.Click("_printButton");
            d.Click("_selectBlockButton", "4\n");
            d.Get<TextBox>("_outputPathTextBox").Text = " ";
            d.Click("_printButton");
            d.Choose("_deviceComboBox", "None");
            d.Click("_printButton");
            // Holding an engine open makes the host report a plot in progress, so Publish stops at
            // its first check.
            using (PlotFactory.CreatePublishEngine())
            {
                d.Choose("_deviceComboBox", "Office LaserJet");
                d.Click("_printButton");
            }

            // There is one message per failed print: no frames, a whitespace path for the PDF
            // device, the None device lacking the A3 media, and the busy engine.
            Assert.Equal(
                new[]
                {
                    "Select at least one frame.",
                    "Select an output path.",
                    "eInvalidInput: 'None' has no media 'ISO_full_bleed_A3_(420.00_x_297.00_MM)'.",
                    "Another plot is in progress.",
                },
                d.Messages);
        }
    }
}
