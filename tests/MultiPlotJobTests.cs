/*
 * Drives each user job through the dialog with DialogHarness, picking frames by typing handles at
 * the stub host's prompt. Results are read back from grid rows, the preview's state and pixels,
 * message-box texts, the captured console and the written PDF. Expected centres and orders follow
 * the sample drawing's handles listed on the class.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PdfSharp.Pdf.IO;
using Teigha.DatabaseServices;
using Xunit;

namespace TeldaNo.Tests
{
    /// <summary>One test a job of ../shared/JOBS.md, on the sample drawing (handles: blocks 4-7 FRAME_A3, 9 TITLE;
    /// polylines A portrait, B inside A, C closed by a repeated vertex, D open, E with a bulge, F a Polyline2d, 14 a parallelogram; 15 a line).</summary>
    public class MultiPlotJobTests
    {
        /// <summary>
        /// These are the centres of the four FRAME_A3 references, top row first, then left to
        /// right. 548.5 and 558.5 differ by 10, well within a third of the 297 frame height (99),
        /// so those two share the top row.
        /// </summary>
        private static readonly string[] TopDownBlocks = { "210,548.5", "710,558.5", "210,148.5", "710,148.5" };

        [Fact]
        public void Mpp_opens_the_dialog_with_the_hosts_devices_and_the_layouts_choices_and_close_closes_it()
        {
            IntelliCAD.ApplicationServices.Document document = DialogHarness.OpenSample();
            using (Transaction tr = document.Database.TransactionManager.StartTransaction())
            {
                var layout = (Layout)tr.GetObject(LayoutManager.Current.GetLayoutId(LayoutManager.Current.CurrentLayout), OpenMode.ForWrite);
                PlotSettingsValidator.Current.SetPlotConfigurationName(layout, "DWG To PDF.pc3", "ISO_full_bleed_A4_(210.00_x_297.00_MM)");
                tr.Commit();
            }

            string[] seen = null;
            // MultiPlot returns only after the dialog closes, so the dialog is read and closed
            // from a timer tick inside its loop. The tick stops the timer once it finds the
            // dialog.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                MainMplot dialog = Application.OpenForms.OfType<MainMplot>().SingleOrDefault();
                if (dialog == null)
                {
                    return;
                }

                timer.Stop();
                string[] combos = { "_deviceComboBox", "_paperComboBox", "_styleComboBox", "_orderComboBox", "_rotationComboBox" };
                seen = combos.Select(x => DialogHarness.Get<ComboBox>(dialog, x))
                    .Select(x => x.Items.Count + " " + x.SelectedItem).ToArray();
                seen[0] += ": " + string.Join(", ", DialogHarness.Get<ComboBox>(dialog, "_deviceComboBox").Items.Cast<object>());
                DialogHarness.Get<Button>(dialog, "_closeButton").PerformClick();
            };
            timer.Start();

            new MultiPlotCommands().MultiPlot();

            timer.Dispose();
            // Each entry is a combo's item count and its selection; the paper shows the layout's
            // canonical media in readable form.
            Assert.Equal(
                new[]
                {
                    "4 DWG To PDF.pc3: DWF6 ePlot.pc3, DWG To PDF.pc3, None, Office LaserJet",
                    "3 ISO full bleed A4 (210.00 x 297.00 MM)",
                    "5 monochrome.ctb",
                    "2 Y 감소 -> X 증가",
                    "3 90 deg",
                },
                seen);
            Assert.Empty(Application.OpenForms.OfType<MainMplot>());
        }

        [Fact]
        public void Picking_a_printer_loads_its_papers_and_sets_the_output_controls()
        {
            using var d = new DialogHarness();
            string Output() => string.Join(" ", d.Get<CheckBox>("_singleFileCheckBox").Checked, d.Get<CheckBox>("_singleFileCheckBox").Enabled, d.Get<TextBox>("_outputPathTextBox").Enabled);
            string Papers() => string.Join(", ", d.Get<ComboBox>("_paperComboBox").Items.Cast<object>());

            // The three values are checked, enabled and path-enabled. A PDF device keeps
            // single-file on and locked, DWF6 unlocks it, and a printer turns all three off.
            Assert.Equal("True False True", Output());
            Assert.Equal(Path.Combine(Path.GetDirectoryName(d.Document.Name), "sample.drawing_MultiPlot.pdf"), d.Get<TextBox>("_outputPathTextBox").Text);
            d.Choose("_deviceComboBox", "DWF6 ePlot.pc3");
            Assert.Equal("True True True", Output());
            // The default path follows the drawing name and takes the device's extension.
            Assert.EndsWith("sample.drawing_MultiPlot.plt", d.Get<TextBox>("_outputPathTextBox").Text);
            d.Choose("_deviceComboBox", "Office LaserJet");
            Assert.Equal("False False False", Output());
            Assert.Equal("A4 (210.00 x 297.00 MM), A3 (297.00 x 420.00 MM)", Papers());
            d.Choose("_deviceComboBox", "None");
            Assert.Equal("ISO_full_bleed_A3_(420.00_x_297.00_MM)", Papers());
            // Choosing devices in the dialog leaves the environment's current device as it was.
            Assert.Equal("DWG To PDF.pc3", d.Controller.GetEnvironment().CurrentDeviceName);
        }

        [Fact]
        public void Block_frames_are_every_reference_of_the_picked_block_and_other_picks_change_nothing()
        {
            using var d = new DialogHarness();
            // Picking one reference brings in every reference of its block, and the stub host logs
            // the highlighted handles.
            d.Click("_selectBlockButton", "4\n");
            Assert.Equal(TopDownBlocks, d.Rows());
            Assert.Contains("Highlighted: 4 5 6 7", d.Output.ToString());

            // A polyline pick gives one message and an empty pick gives none; neither changes the
            // four rows.
            d.Click("_selectBlockButton", "A\n");
            d.Click("_selectBlockButton", "\n");
            Assert.Equal(new[] { "선택한 객체가 블록이 아닙니다." }, d.Messages);
            Assert.Equal(TopDownBlocks, d.Rows());
        }

        [Fact]
        public void Polyline_frames_are_the_closed_straight_rectangles_not_inside_another()
        {
            using var d = new DialogHarness();
            // B lies inside A, D is open, E has a bulge, 14 is a parallelogram, 15 is a line and 9
            // is a block, which leaves C, F and A. Cells[2] holds the source name, listed in plot
            // order.
            d.Click("_selectPolylineButton", "A B C D E F 14 15 9\n");
            Assert.Equal(new[] { "C", "F", "A" }, d.Grid.Rows.Cast<DataGridViewRow>().Select(x => x.Cells[2].Value));

            d.Click("_selectPolylineButton", "D E 14 15\n");
            // A pick with no rectangle leaves the earlier frames in place.
            Assert.Equal(new[] { "선택한 객체 안에서 사각 폴리선 도곽을 찾지 못했습니다." }, d.Messages);
            Assert.Equal(3, d.Grid.Rows.Count);
        }

        [Fact]
        public void Frames_are_listed_and_previewed_in_plot_order_with_the_selected_rows_highlighted()
        {
            using var d = new DialogHarness();
            d.Click("_selectBlockButton", "4\n");
            d.Choose("_orderComboBox", "Y 증가 -> X 증가");
            string[] bottomUp = { "210,148.5", "710,148.5", "210,548.5", "710,558.5" };
            Assert.Equal(bottomUp, d.Rows());
            Assert.Equal(bottomUp, d.Preview.Frames.Select(x => x.CenterX + "," + x.CenterY));

            d.Grid.ClearSelection();
            d.Grid.Rows[0].Selected = true;
            Assert.Equal(new[] { 0 }, d.Preview.HighlightedIndices);
            using var bitmap = new System.Drawing.Bitmap(d.Preview.Width, d.Preview.Height);
            d.Preview.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height));
            // Points 60 pixels left of centre, a quarter of the height from the bottom and from
            // the top, fall on the left column's lower and upper frames: the highlighted lower one
            // is red and the upper one is blue.
            System.Drawing.Color bottomLeft = bitmap.GetPixel(bitmap.Width / 2 - 60, bitmap.Height * 3 / 4);
            System.Drawing.Color topLeft = bitmap.GetPixel(bitmap.Width / 2 - 60, bitmap.Height / 4);
            Assert.True(bottomLeft.R > bottomLeft.B && topLeft.B > topLeft.R, bottomLeft + " / " + topLeft);
        }

        [Fact]
        public void Delete_removes_the_selected_rows_frames()
        {
            using var d = new DialogHarness();
            // Invoking the protected OnKeyDown runs the grid's key handling as a Delete press
            // would.
            void PressDelete() => typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(d.Grid, new object[] { new KeyEventArgs(Keys.Delete) });
            d.Click("_selectBlockButton", "4\n");
            d.Grid.ClearSelection();
            d.Grid.Rows[0].Selected = true;
            d.Grid.Rows[2].Selected = true;
            PressDelete();

            // Rows 0 and 2 in top-down order were the two frames at X 210.
            Assert.Equal(new[] { "710,558.5", "710,148.5" }, d.Rows());
            Assert.Equal(2, d.Preview.Frames.Count);
            Assert.Equal("선택 프레임: 2", d.Get<Label>("_selectedCountLabel").Text);

            // After sorting by the Y column, displayed row 0 is 710,148.5, which is frame index 1
            // in plot order. Highlighting and deletion follow the frame, not the row's display
            // position.
            d.Grid.Sort(d.Grid.Columns[4], System.ComponentModel.ListSortDirection.Ascending);
            d.Grid.ClearSelection();
            d.Grid.Rows[0].Selected = true;
            Assert.Equal(new[] { 1 }, d.Preview.HighlightedIndices);
            PressDelete();
            Assert.Equal(new[] { "710,558.5" }, d.Rows());
        }

        [Fact]
        public void Refresh_reloads_the_devices_and_styles_and_keeps_the_choices()
        {
            using var d = new DialogHarness();
            d.Choose("_deviceComboBox", "Office LaserJet");
            d.Choose("_styleComboBox", "acad.ctb");
            d.Click("_refreshButton");

            Assert.Equal(4, d.Get<ComboBox>("_deviceComboBox").Items.Count);
            Assert.Equal(new[] { "Office LaserJet", "acad.ctb" }, new[] { d.Selected("_deviceComboBox"), d.Selected("_styleComboBox") });
            Assert.Empty(d.Messages);
        }

        [Fact]
        public void Batch_plot_to_a_pdf_device_writes_one_pdf_a_page_a_frame_in_the_previews_order()
        {
            using var d = new DialogHarness();
            string pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            // This is the same C, F, A plot order as the polyline test, and A, the portrait frame,
            // gives the one portrait page.
            d.Click("_selectPolylineButton", "A C F\n");
            d.Choose("_rotationComboBox", "자동");
            d.Get<TextBox>("_outputPathTextBox").Text = pdf;
            d.Click("_printButton");

            Assert.Equal(new[] { "Print completed." }, d.Messages);
            // No temporary page files are left after the merge.
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "TeldaNo_*.pdf"));
            using var document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
            Assert.Equal(new[] { "landscape", "landscape", "portrait" }, document.Pages.Cast<PdfSharp.Pdf.PdfPage>()
                .Select(x => x.Width.Point > x.Height.Point ? "landscape" : "portrait"));
        }

        [Fact]
        public void Every_choice_is_saved_when_it_changes_and_restored_from_either_store()
        {
            string[] combos = { "_deviceComboBox", "_paperComboBox", "_styleComboBox", "_orderComboBox", "_rotationComboBox" };
            // The device is chosen first, since the paper list changes with it.
            string[] chosen = { "Office LaserJet", "A3 (297.00 x 420.00 MM)", "acad.ctb", "Y 증가 -> X 증가", "자동" };
            using (var d = new DialogHarness())
            {
                for (int i = 0; i < combos.Length; i++)
                {
                    d.Choose(combos[i], chosen[i]);
                }
            }

            // The harness was disposed with no explicit save, so the file must already hold each
            // change. The first restore below reads Properties.Settings with the file removed; the
            // second reads the file with the settings reset.
            string persisted = File.ReadAllText(DialogHarness.SettingsFile);
            File.Delete(DialogHarness.SettingsFile);
            Properties.Settings.Default.Reload();
            using (var d = new DialogHarness(keepSettings: true))
            {
                Assert.Equal(chosen, combos.Select(d.Selected));
            }

            Properties.Settings.Default.Reset();
            File.WriteAllText(DialogHarness.SettingsFile, persisted);
            using (var d = new DialogHarness(keepSettings: true))
            {
                Assert.Equal(chosen, combos.Select(d.Selected));
            }
        }
    }
}
