/*
 * Opens the sample drawing, builds the controller and dialog, shows the dialog non-modally, and
 * lets tests reach its private controls by field name through reflection. A timer closes any
 * message box and records its text in Messages, so code that shows one doesn't block the test.
 * Click feeds typed answers to standard input and collects standard output in Output. Test
 * parallelism is off for the assembly because the console, the settings file and the active
 * document are shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Document = IntelliCAD.ApplicationServices.Document;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TeldaNo.Tests
{
    /// <summary>MainMplot on MultiPlotController over the sample drawing, as MPP joins them; message boxes are read and closed.</summary>
    internal sealed class DialogHarness : IDisposable
    {
        public static readonly string SettingsFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TeldaNo2024", "ui-settings.txt");

        /// <summary>
        /// A WinForms timer ticks on the UI thread's message loop, including the loop a modal
        /// message box runs, so boxes are closed from inside their own modal wait.
        /// </summary>
        private readonly Timer _timer = new Timer { Interval = 50 };

        public DialogHarness(bool keepSettings = false)
        {
            Document = OpenSample(keepSettings);
            Controller = new MultiPlotController(Document);
            Form = new MainMplot(Controller);
            _timer.Tick += (s, e) => CloseMessageBoxes();
            _timer.Start();
            Form.Show();
        }

        public Document Document { get; }
        public MultiPlotController Controller { get; }
        public MainMplot Form { get; }
        public List<string> Messages { get; } = new List<string>();
        public StringWriter Output { get; } = new StringWriter();
        public DataGridView Grid => Get<DataGridView>("_grid");
        public PreviewCanvas Preview => Get<PreviewCanvas>("_previewCanvas");

        /// <summary>Opens the sample drawing as the active document, by default with no saved choices.</summary>
        public static Document OpenSample(bool keepSettings = false)
        {
            if (!keepSettings)
            {
                // Saved choices live in two stores, this file and Properties.Settings, so both are
                // cleared; File.Delete doesn't throw when the file is absent.
                File.Delete(SettingsFile);
                Properties.Settings.Default.Reset();
            }

            return IntelliCAD.ApplicationServices.Application.DocumentManager.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.drawing.txt"), false);
        }

        public static T Get<T>(MainMplot form, string field) =>
            (T)typeof(MainMplot).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        public T Get<T>(string field) => Get<T>(Form, field);

        public string Selected(string comboBox) => Get<ComboBox>(comboBox).SelectedItem?.ToString();

        public void Choose(string comboBox, string text)
        {
            ComboBox box = Get<ComboBox>(comboBox);
            // Single throws when no item, or more than one item, has the text, so a typo fails at
            // the choice.
            box.SelectedItem = box.Items.Cast<object>().Single(x => x.ToString() == text);
        }

        /// <summary>Clicks a button with the host's command line answering the editor's prompts.</summary>
        public void Click(string button, string commandLine = "")
        {
            // Output is not cleared between clicks, so it holds the console text of every click so
            // far.
            Console.SetIn(new StringReader(commandLine));
            Console.SetOut(Output);
            Get<Button>(button).PerformClick();
        }

        /// <summary>The grid's rows as "X중심,Y중심".</summary>
        public string[] Rows() =>
            Grid.Rows.Cast<DataGridViewRow>().Select(x => x.Cells[3].Value + "," + x.Cells[4].Value).ToArray();

        public void Dispose()
        {
            _timer.Dispose();
            Form.Dispose();
            // Sends console output back to the real standard output once the harness's writer is
            // no longer wanted.
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }

        private void CloseMessageBoxes()
        {
            // ToList copies the matches first, because closing a form changes OpenForms during the
            // loop.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(x => x.GetType().Name == "MessageBoxForm").ToList())
            {
                Messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.Close();
            }
        }
    }
}
