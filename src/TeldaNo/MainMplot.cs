/*
 * Dialog that gathers drawing frames through the controller, orders and previews them, and sends
 * one plot job with the chosen device, paper, style, order, rotation and output file to
 * MultiPlotController.Publish. On load it restores saved settings, fills the option lists and
 * attaches handlers, then reads device and style names from the controller. The device profile it
 * fetches decides whether the file-output controls are enabled. _selectedFrames is the only store
 * of chosen frames; each change to it or to the order mode rebuilds _orderedFrames, the grid and
 * the preview from it. Each user change to a setting is saved to the application settings and to a
 * key=value text file, and the _isUpdating flag keeps programmatic list refills from triggering
 * those saves or reloads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TeldaNo
{
    /// <summary>
    /// Form whose behaviour depends on having a controller: without one (the parameterless
    /// constructor or design time) it shows only empty design data and the selection and print
    /// buttons do nothing.
    /// </summary>
    public class MainMplot : Form
    {
        /// <summary>
        /// Display text of the first style entry, whose value is null; choosing it puts null into
        /// the job's PlotStyleSheet and into the saved settings.
        /// </summary>
        private const string CurrentStyleText = "(Current layout CTB)";
        /// <summary>
        /// Mirror of the settings as one key=value pair per line, read at load and rewritten after
        /// every setting change.
        /// </summary>
        private static readonly string PersistedSettingsPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "TeldaNo2024",
            "ui-settings.txt");
        /// <summary>
        /// Shared application settings object; LoadPersistedSettings overwrites its values from the
        /// text file before any control reads them, so the file's values take precedence.
        /// </summary>
        private readonly Properties.Settings _settings = Properties.Settings.Default;
        /// <summary>
        /// Frames in the order the selector returned them; deletions and print jobs work on this
        /// list, never on the ordered copy.
        /// </summary>
        private readonly List<FrameInfo> _selectedFrames = new List<FrameInfo>();
        /// <summary>
        /// Sorted copy of _selectedFrames that backs the grid and the preview; grid row number n
        /// corresponds to index n - 1 here.
        /// </summary>
        private readonly List<FrameInfo> _orderedFrames = new List<FrameInfo>();
        private readonly PreviewCanvas _previewCanvas = new PreviewCanvas();
        private MultiPlotController _controller;
        private PlotEnvironmentSnapshot _environment;
        private DeviceProfile _currentDeviceProfile;
        /// <summary>
        /// Set while code fills or changes controls so that SelectedIndexChanged, CheckedChanged
        /// and TextChanged handlers skip reloads and saves; each block that sets it resets it in a
        /// finally.
        /// </summary>
        private bool _isUpdating;
        /// <summary>
        /// Keeps EnsureRuntimeInitialized from adding the preview canvas and event handlers a
        /// second time.
        /// </summary>
        private bool _runtimeInitialized;
        /// <summary>
        /// Controls built and laid out by InitializeComponent; their event handlers are added
        /// partly there and partly in EnsureRuntimeInitialized.
        /// </summary>
        private System.Windows.Forms.SplitContainer _mainSplitContainer;
        private System.Windows.Forms.Panel _leftPanel;
        private System.Windows.Forms.TableLayoutPanel _leftLayoutPanel;
        private System.Windows.Forms.GroupBox _setupGroupBox;
        private System.Windows.Forms.Label _deviceLabel;
        private System.Windows.Forms.Label _paperLabel;
        private System.Windows.Forms.Label _styleLabel;
        private System.Windows.Forms.Label _orderLabel;
        private System.Windows.Forms.Label _rotationLabel;
        private System.Windows.Forms.ComboBox _deviceComboBox;
        private System.Windows.Forms.ComboBox _paperComboBox;
        private System.Windows.Forms.ComboBox _styleComboBox;
        private System.Windows.Forms.ComboBox _orderComboBox;
        private System.Windows.Forms.ComboBox _rotationComboBox;
        private System.Windows.Forms.GroupBox _selectionGroupBox;
        private System.Windows.Forms.Label _selectionHintLabel;
        private System.Windows.Forms.Button _selectBlockButton;
        private System.Windows.Forms.Button _selectPolylineButton;
        private System.Windows.Forms.Label _selectedCountLabel;
        private System.Windows.Forms.Label _selectedSummaryLabel;
        private System.Windows.Forms.GroupBox _outputGroupBox;
        private System.Windows.Forms.CheckBox _singleFileCheckBox;
        private System.Windows.Forms.Label _outputFileLabel;
        private System.Windows.Forms.TextBox _outputPathTextBox;
        private System.Windows.Forms.Button _browseButton;
        private System.Windows.Forms.GroupBox _actionGroupBox;
        private System.Windows.Forms.Button _refreshButton;
        private System.Windows.Forms.Button _printButton;
        private System.Windows.Forms.Button _closeButton;
        private System.Windows.Forms.SplitContainer _rightSplitContainer;
        private System.Windows.Forms.Panel _previewPanel;
        private System.Windows.Forms.Label _previewTitleLabel;
        private System.Windows.Forms.Panel _previewHostPanel;
        private System.Windows.Forms.Panel _listPanel;
        private System.Windows.Forms.DataGridView _grid;
        private System.Windows.Forms.Label _listTitleLabel;
        private System.ComponentModel.IContainer components = null;

        public MainMplot()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runtime constructor; a null controller throws here, so the null checks elsewhere only
        /// matter for the parameterless constructor.
        /// </summary>
        internal MainMplot(MultiPlotController controller)
            : this()
        {
            _controller = controller ?? throw new ArgumentNullException(nameof(controller));
        }

        /// <summary>
        /// LicenseManager.UsageMode is checked as well as DesignMode because DesignMode is still
        /// false while the constructor and early events run inside the designer.
        /// </summary>
        private bool IsDesignerHosted
        {
            get
            {
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode;
            }
        }

        /// <summary>
        /// Order matters: settings are loaded before the order and rotation lists select their
        /// saved values, and those lists are filled before handlers are attached, so the initial
        /// selections do not trigger a save. The grid gets its columns before any RefreshFramesView
        /// adds rows.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadPersistedSettings();
            InitializeGrid();
            PopulateOrderOptions();
            PopulateRotationOptions();
            EnsureRuntimeInitialized();
            if (IsDesignerHosted || _controller == null)
            {
                LoadDesignData();
                return;
            }

            ResetUi();
            // Passing false keeps a failed environment read at load silent; the form is simply
            // left in its reset state.
            TryLoadEnvironment(false);
        }

        /// <summary>
        /// Wires the runtime handlers after the option lists are filled. Handlers on one event run
        /// in the order added, so a device change reloads the paper list before OnAnySettingChanged
        /// saves it, and an order change rebuilds the view before the order is saved.
        /// </summary>
        private void EnsureRuntimeInitialized()
        {
            if (_runtimeInitialized)
            {
                return;
            }

            _runtimeInitialized = true;
            _previewCanvas.Dock = DockStyle.Fill;
            _previewHostPanel.Controls.Add(_previewCanvas);

            _deviceComboBox.SelectedIndexChanged += _deviceComboBox_SelectedIndexChanged;
            _orderComboBox.SelectedIndexChanged += _orderComboBox_SelectedIndexChanged;
            _singleFileCheckBox.CheckedChanged += _singleFileCheckBox_CheckedChanged;
            _selectBlockButton.Click += _selectBlockButton_Click;
            // InitializeComponent already subscribes this handler, so it is removed first to leave
            // exactly one subscription and run one selection per click.
            _selectPolylineButton.Click -= _selectPolylineButton_Click;
            _selectPolylineButton.Click += _selectPolylineButton_Click;
            _browseButton.Click += _browseButton_Click;
            _refreshButton.Click += _refreshButton_Click;
            _printButton.Click += _printButton_Click;
            _closeButton.Click += _closeButton_Click;
            _grid.SelectionChanged += _grid_SelectionChanged;
            _grid.KeyDown += _grid_KeyDown;
            _deviceComboBox.SelectedIndexChanged += OnAnySettingChanged;
            _paperComboBox.SelectedIndexChanged += OnAnySettingChanged;
            _styleComboBox.SelectedIndexChanged += OnAnySettingChanged;
            _orderComboBox.SelectedIndexChanged += OnAnySettingChanged;
            _rotationComboBox.SelectedIndexChanged += OnAnySettingChanged;
            _singleFileCheckBox.CheckedChanged += OnAnySettingChanged;
            _outputPathTextBox.TextChanged += OnAnySettingChanged;
        }

        /// <summary>
        /// Columns are added here rather than in InitializeComponent, and only once; the first
        /// column holds the 1-based order number that UpdatePreviewSelection and _grid_KeyDown read
        /// back to find a frame. Rows are read-only so that number cannot be edited.
        /// </summary>
        private void InitializeGrid()
        {
            if (_grid.Columns.Count > 0)
            {
                return;
            }

            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.AllowUserToResizeRows = false;
            _grid.ReadOnly = true;
            _grid.RowHeadersVisible = false;
            _grid.MultiSelect = true;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.Columns.Add("순서", "순서");
            _grid.Columns.Add("유형", "유형");
            _grid.Columns.Add("이름", "이름");
            _grid.Columns.Add("X중심", "X중심");
            _grid.Columns.Add("Y중심", "Y중심");
            _grid.Columns.Add("폭", "폭");
            _grid.Columns.Add("높이", "높이");
        }

        /// <summary>
        /// Fills the order list once and selects the saved mode; a saved value with no matching
        /// item falls back to the first entry, top-to-bottom then left-to-right.
        /// </summary>
        private void PopulateOrderOptions()
        {
            if (_orderComboBox.Items.Count > 0)
            {
                return;
            }

            _orderComboBox.Items.Add(new OptionItem<PlotOrderMode>("Y 감소 -> X 증가", PlotOrderMode.TopToBottomLeftToRight));
            _orderComboBox.Items.Add(new OptionItem<PlotOrderMode>("Y 증가 -> X 증가", PlotOrderMode.BottomToTopLeftToRight));
            SelectOrderMode((PlotOrderMode)_settings.OrderMode);
        }

        /// <summary>
        /// Same pattern as the order list; an unmatched saved value selects the first entry, 90
        /// degrees.
        /// </summary>
        private void PopulateRotationOptions()
        {
            if (_rotationComboBox.Items.Count > 0)
            {
                return;
            }

            _rotationComboBox.Items.Add(new OptionItem<RotationMode>("90 deg", RotationMode.Degrees90));
            _rotationComboBox.Items.Add(new OptionItem<RotationMode>("0 deg", RotationMode.Degrees0));
            _rotationComboBox.Items.Add(new OptionItem<RotationMode>("자동", RotationMode.Auto));
            SelectRotationMode((RotationMode)_settings.RotationMode);
        }

        /// <summary>
        /// Used when there is no controller or at design time: empties the device, paper and style
        /// lists and the selection, then draws the empty grid and preview.
        /// </summary>
        private void LoadDesignData()
        {
            _isUpdating = true;
            try
            {
                _deviceComboBox.Items.Clear();
                _paperComboBox.Items.Clear();
                _styleComboBox.Items.Clear();
                _selectedFrames.Clear();
                _selectedCountLabel.Text = "선택 프레임: 0";
                _selectedSummaryLabel.Text = "선택한 객체없음";
            }
            finally
            {
                _isUpdating = false;
            }

            RefreshFramesView();
        }

        /// <summary>
        /// Returns the form to a state with no environment and no device profile: lists are empty,
        /// file output controls are disabled but keep the saved checkbox and path, and the frame
        /// selection is dropped. Runs under _isUpdating so the restored values are not saved back.
        /// </summary>
        private void ResetUi()
        {
            _isUpdating = true;
            try
            {
                _environment = null;
                _currentDeviceProfile = null;
                _deviceComboBox.Items.Clear();
                _paperComboBox.Items.Clear();
                _styleComboBox.Items.Clear();
                _paperComboBox.Enabled = false;
                _singleFileCheckBox.Checked = _settings.SingleFileOutput;
                _singleFileCheckBox.Enabled = false;
                _outputPathTextBox.Text = _settings.OutputFilePath ?? string.Empty;
                _outputPathTextBox.Enabled = false;
                _browseButton.Enabled = false;
                _selectedFrames.Clear();
                _selectedCountLabel.Text = "선택 프레임: 0";
                _selectedSummaryLabel.Text = "선택한 객체없음";
            }
            finally
            {
                _isUpdating = false;
            }

            RefreshFramesView();
        }

        /// <summary>
        /// Rebuilds the device and style lists from the controller, selects saved or current
        /// values, then loads the matching device profile. Any exception from the controller resets
        /// the whole UI, including the current frame selection; the message is shown only when
        /// showError is true (the refresh button).
        /// </summary>
        private void TryLoadEnvironment(bool showError)
        {
            try
            {
                _controller.ClearDeviceCache();
                _environment = _controller.GetEnvironment();
                _isUpdating = true;
                try
                {
                    _deviceComboBox.Items.Clear();
                    foreach (string deviceName in _environment.DeviceNames)
                    {
                        _deviceComboBox.Items.Add(deviceName);
                    }

                    _styleComboBox.Items.Clear();
                    // The null-valued entry is always first, so SelectStyle's fallback to index 0
                    // picks it.
                    _styleComboBox.Items.Add(new OptionItem<string>(CurrentStyleText, null));
                    foreach (string styleName in _environment.PlotStyleNames)
                    {
                        _styleComboBox.Items.Add(new OptionItem<string>(styleName, styleName));
                    }

                    // A saved device name wins; when none is saved, the environment's current
                    // device is used, and if neither is in the list SelectDevice picks the first
                    // device.
                    SelectDevice(!string.IsNullOrWhiteSpace(_settings.DeviceName) ? _settings.DeviceName : _environment.CurrentDeviceName);
                    // The saved style is matched against item values; otherwise the file name of
                    // the current style sheet is tried. With no current sheet,
                    // Path.GetFileName("") gives "", which matches nothing, so the null-valued
                    // first entry is chosen.
                    SelectStyle(!string.IsNullOrWhiteSpace(_settings.PlotStyleSheet)
                        ? _settings.PlotStyleSheet
                        : Path.GetFileName(_environment.CurrentStyleSheet ?? string.Empty));
                }
                finally
                {
                    _isUpdating = false;
                }

                // Called after _isUpdating is cleared because the device selection above did not
                // fire the device handler; this call does the profile load that the handler would
                // have done.
                LoadDeviceProfile();
                RefreshFramesView();
            }
            catch (Exception ex)
            {
                ResetUi();
                if (showError)
                {
                    ShowWarning(ex.Message);
                }
            }
        }

        /// <summary>
        /// Fetches the profile of the selected device (null when nothing is selected) and fills the
        /// paper list from it, then adjusts the file output controls to what that device supports.
        /// </summary>
        private void LoadDeviceProfile()
        {
            if (_controller == null)
            {
                return;
            }

            _currentDeviceProfile = _controller.GetDeviceProfile(_deviceComboBox.SelectedItem as string);
            _isUpdating = true;
            try
            {
                _paperComboBox.Items.Clear();
                foreach (PaperInfo paper in _currentDeviceProfile.Papers)
                {
                    _paperComboBox.Items.Add(paper);
                }

                // Paper preference: the saved canonical name, else the environment's current media
                // name; matching ignores case, and without a match the first paper is selected.
                string paperName = !string.IsNullOrWhiteSpace(_settings.PaperCanonicalName) ? _settings.PaperCanonicalName : _environment?.CurrentMediaName;
                var matchingPaper = _paperComboBox.Items.OfType<PaperInfo>()
                    .FirstOrDefault(x => string.Equals(x.CanonicalName, paperName, StringComparison.OrdinalIgnoreCase));
                if (matchingPaper != null)
                {
                    _paperComboBox.SelectedItem = matchingPaper;
                }
                else if (_paperComboBox.Items.Count > 0)
                {
                    _paperComboBox.SelectedIndex = 0;
                }

                _paperComboBox.Enabled = _paperComboBox.Items.Count > 0;
            }
            finally
            {
                _isUpdating = false;
            }

            // Runs outside the _isUpdating block, so a checkbox or path change it makes fires the
            // normal handlers and is saved.
            UpdateOutputControls();
        }

        /// <summary>
        /// Three cases from the profile: a device that must plot to file gets the checkbox checked
        /// and locked; a device that can but need not plot to file leaves the choice to the user; a
        /// device that cannot plot to file (or no profile) gets it unchecked and locked. The path
        /// box and browse button are enabled only when file output is both possible and chosen.
        /// </summary>
        private void UpdateOutputControls()
        {
            bool deviceSupportsFile = _currentDeviceProfile != null && _currentDeviceProfile.CanPlotToFile;
            bool mustUseFile = _currentDeviceProfile != null && _currentDeviceProfile.MustPlotToFile;
            _singleFileCheckBox.Enabled = deviceSupportsFile && !mustUseFile;
            if (mustUseFile)
            {
                _singleFileCheckBox.Checked = true;
            }
            else if (!deviceSupportsFile)
            {
                _singleFileCheckBox.Checked = false;
            }

            bool fileEnabled = deviceSupportsFile && (_singleFileCheckBox.Checked || mustUseFile);
            _outputPathTextBox.Enabled = fileEnabled;
            _browseButton.Enabled = fileEnabled;

            // A suggested path is filled in only when the box is empty, so a path the user typed
            // or saved is kept.
            if (fileEnabled && string.IsNullOrWhiteSpace(_outputPathTextBox.Text) && _controller != null)
            {
                _outputPathTextBox.Text = _controller.GetSuggestedOutputPath(_currentDeviceProfile);
            }

            // Forces the profile's extension onto the path, e.g. "C:\out\plan.dwf" with ".pdf"
            // becomes "C:\out\plan.pdf".
            if (fileEnabled && _currentDeviceProfile != null)
            {
                _outputPathTextBox.Text = EnsureExtension(_outputPathTextBox.Text, _currentDeviceProfile.DefaultExtension);
            }
        }

        /// <summary>
        /// Rebuilds all derived views from _selectedFrames: sorts with the current order mode,
        /// updates the count and summary labels, hands the sorted list to the preview and refills
        /// the grid. Highlights are cleared first and then recomputed from whatever grid rows are
        /// selected after the refill.
        /// </summary>
        private void RefreshFramesView()
        {
            _orderedFrames.Clear();
            _orderedFrames.AddRange(FrameOrderer.Order(_selectedFrames, GetSelectedOrderMode()));
            _selectedCountLabel.Text = "선택 프레임: " + _orderedFrames.Count;
            _selectedSummaryLabel.Text = BuildSelectionSummary(_orderedFrames);
            _previewCanvas.Frames = _orderedFrames;
            _previewCanvas.HighlightedIndices = Array.Empty<int>();

            _grid.Rows.Clear();
            for (int i = 0; i < _orderedFrames.Count; i++)
            {
                FrameInfo frame = _orderedFrames[i];
                // The first cell is the 1-based position in the sorted list; coordinates use up to
                // three decimals, e.g. 12.34567 shows as "12.346" and 5 as "5".
                _grid.Rows.Add(
                    i + 1,
                    frame.SourceType,
                    frame.SourceName,
                    frame.CenterX.ToString("0.###"),
                    frame.CenterY.ToString("0.###"),
                    frame.Width.ToString("0.###"),
                    frame.Height.ToString("0.###"));
            }

            UpdatePreviewSelection();
        }

        private void _deviceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isUpdating && _controller != null)
            {
                LoadDeviceProfile();
            }
        }

        private void _orderComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isUpdating)
            {
                RefreshFramesView();
            }
        }

        private void _singleFileCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isUpdating)
            {
                UpdateOutputControls();
            }
        }

        /// <summary>
        /// Lets the user pick the output file; without a profile extension it defaults to .pdf.
        /// DefaultExt takes the extension without its dot. The chosen name goes into the text box,
        /// whose TextChanged handler saves it.
        /// </summary>
        private void _browseButton_Click(object sender, EventArgs e)
        {
            if (_currentDeviceProfile == null)
            {
                return;
            }

            using (var dialog = new SaveFileDialog())
            {
                string extension = string.IsNullOrWhiteSpace(_currentDeviceProfile.DefaultExtension)
                    ? ".pdf"
                    : _currentDeviceProfile.DefaultExtension;
                dialog.DefaultExt = extension.TrimStart('.');
                dialog.Filter = extension.Equals(".pdf", StringComparison.OrdinalIgnoreCase)
                    ? "PDF files|*.pdf|All files|*.*"
                    : "Plot files|*" + extension + "|All files|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _outputPathTextBox.Text = dialog.FileName;
                }
            }
        }

        private void _selectBlockButton_Click(object sender, EventArgs e)
        {
            if (_controller != null)
            {
                ExecuteSelection(_controller.SelectBlockFrames);
            }
        }

        private void _selectPolylineButton_Click(object sender, EventArgs e)
        {
            if (_controller != null)
            {
                ExecuteSelection(_controller.SelectPolylineFrames);
            }
        }

        /// <summary>
        /// Hides the form while the selector runs, passing the form handle, and always shows and
        /// activates it again, even if the selector throws. A cancelled selection leaves the
        /// current frames untouched; an empty result shows the selector's message and also keeps
        /// them; a non-empty result replaces the whole selection rather than adding to it.
        /// </summary>
        private void ExecuteSelection(Func<IntPtr, FrameSelectionResult> selector)
        {
            Hide();
            FrameSelectionResult result;
            try
            {
                result = selector(Handle);
            }
            finally
            {
                Show();
                Activate();
            }

            if (result.Cancelled)
            {
                return;
            }

            if (result.Frames.Count == 0)
            {
                ShowWarning(result.Message);
                return;
            }

            _selectedFrames.Clear();
            _selectedFrames.AddRange(result.Frames);
            RefreshFramesView();
        }

        private void _refreshButton_Click(object sender, EventArgs e)
        {
            if (_controller != null)
            {
                TryLoadEnvironment(true);
            }
        }

        /// <summary>
        /// Validates in order: at least one frame, then a device and a paper, then an output path
        /// when plotting to file. The job gets a copy of _selectedFrames in selection order plus
        /// the chosen order mode. On failure the controller's message is shown and the form stays
        /// open with its selection intact.
        /// </summary>
        private void _printButton_Click(object sender, EventArgs e)
        {
            if (_controller == null)
            {
                return;
            }

            if (_selectedFrames.Count == 0)
            {
                ShowWarning("Select at least one frame.");
                return;
            }

            string deviceName = _deviceComboBox.SelectedItem as string;
            PaperInfo paper = _paperComboBox.SelectedItem as PaperInfo;
            if (string.IsNullOrWhiteSpace(deviceName) || paper == null)
            {
                ShowWarning("Select printer and paper.");
                return;
            }

            // Plotting to file needs a profile and either a device that must plot to file or the
            // checkbox; with a null profile the output path is left empty.
            bool plotToFile = _currentDeviceProfile != null && (_currentDeviceProfile.MustPlotToFile || _singleFileCheckBox.Checked);
            if (plotToFile && string.IsNullOrWhiteSpace(_outputPathTextBox.Text))
            {
                ShowWarning("Select an output path.");
                return;
            }

            var options = new PlotJobOptions
            {
                Frames = new List<FrameInfo>(_selectedFrames),
                DeviceName = deviceName,
                PlotStyleSheet = (_styleComboBox.SelectedItem as OptionItem<string>)?.Value,
                Paper = paper,
                OrderMode = GetSelectedOrderMode(),
                RotationMode = GetSelectedRotationMode(),
                SingleFileOutput = _singleFileCheckBox.Checked,
                OutputFilePath = plotToFile ? EnsureExtension(_outputPathTextBox.Text, _currentDeviceProfile.DefaultExtension) : string.Empty
            };

            try
            {
                UseWaitCursor = true;
                _controller.Publish(options);
                MessageBox.Show(this, "Print completed.", "mpp", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "mpp", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                UseWaitCursor = false;
            }
        }

        private void _closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void _grid_SelectionChanged(object sender, EventArgs e)
        {
            UpdatePreviewSelection();
        }

        /// <summary>
        /// Delete removes the selected rows' frames. Row numbers are turned back into indices,
        /// out-of-range and duplicate indices dropped, and the frames looked up before any removal
        /// so the indices stay valid. Removal is from _selectedFrames by SameFrame, so every stored
        /// copy equal to a chosen frame goes; RefreshFramesView then renumbers the rows.
        /// </summary>
        private void _grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete || _grid.SelectedRows.Count == 0)
            {
                return;
            }

            var toRemove = _grid.SelectedRows.Cast<DataGridViewRow>()
                .Select(x => Convert.ToInt32(x.Cells[0].Value) - 1)
                .Where(x => x >= 0 && x < _orderedFrames.Count)
                .Distinct()
                .OrderByDescending(x => x)
                .Select(x => _orderedFrames[x])
                .ToList();

            if (toRemove.Count == 0)
            {
                return;
            }

            foreach (FrameInfo frame in toRemove)
            {
                _selectedFrames.RemoveAll(x => SameFrame(x, frame));
            }

            // Marks the key handled so the grid does not act on Delete itself.
            e.Handled = true;
            e.SuppressKeyPress = true;
            RefreshFramesView();
        }

        /// <summary>
        /// Takes a full snapshot of all controls, not just the sender, and saves it to both stores.
        /// It fires once per change event, so a single action that changes several controls saves
        /// several times.
        /// </summary>
        private void OnAnySettingChanged(object sender, EventArgs e)
        {
            if (IsDesignerHosted || _isUpdating)
            {
                return;
            }

            _settings.DeviceName = _deviceComboBox.SelectedItem as string;
            _settings.PaperCanonicalName = (_paperComboBox.SelectedItem as PaperInfo)?.CanonicalName;
            _settings.PlotStyleSheet = (_styleComboBox.SelectedItem as OptionItem<string>)?.Value;
            _settings.OrderMode = (int)GetSelectedOrderMode();
            _settings.RotationMode = (int)GetSelectedRotationMode();
            _settings.SingleFileOutput = _singleFileCheckBox.Checked;
            _settings.OutputFilePath = _outputPathTextBox.Text;
            _settings.Save();
            SavePersistedSettings();
        }

        /// <summary>
        /// Applies the text file over the application settings. Each line is split at its first
        /// '=': the key is trimmed, the value is not, so a path containing '=' survives. Lines
        /// without '=' or starting with it, unknown keys and unparsable numbers or booleans are
        /// skipped, leaving the earlier value. Any I/O error is ignored, so a missing or unreadable
        /// file just keeps the stored settings.
        /// </summary>
        private void LoadPersistedSettings()
        {
            try
            {
                if (!File.Exists(PersistedSettingsPath))
                {
                    return;
                }

                string[] lines = File.ReadAllLines(PersistedSettingsPath);
                foreach (string line in lines)
                {
                    if (string.IsNullOrWhiteSpace(line))
                    {
                        continue;
                    }

                    int index = line.IndexOf('=');
                    if (index <= 0)
                    {
                        continue;
                    }

                    string key = line.Substring(0, index).Trim();
                    string value = line.Substring(index + 1);
                    switch (key)
                    {
                        case "DeviceName":
                            _settings.DeviceName = value;
                            break;
                        case "PaperCanonicalName":
                            _settings.PaperCanonicalName = value;
                            break;
                        case "PlotStyleSheet":
                            _settings.PlotStyleSheet = value;
                            break;
                        case "OrderMode":
                            int orderMode;
                            if (int.TryParse(value, out orderMode))
                            {
                                _settings.OrderMode = orderMode;
                            }
                            break;
                        case "RotationMode":
                            int rotationMode;
                            if (int.TryParse(value, out rotationMode))
                            {
                                _settings.RotationMode = rotationMode;
                            }
                            break;
                        case "SingleFileOutput":
                            bool singleFileOutput;
                            if (bool.TryParse(value, out singleFileOutput))
                            {
                                _settings.SingleFileOutput = singleFileOutput;
                            }
                            break;
                        case "OutputFilePath":
                            _settings.OutputFilePath = value;
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes every setting in the format LoadPersistedSettings reads; null strings become
        /// empty values, which read back as empty and count as unset where IsNullOrWhiteSpace is
        /// checked. Booleans are written as "True"/"False", which bool.TryParse accepts. Write
        /// errors are ignored.
        /// </summary>
        private void SavePersistedSettings()
        {
            try
            {
                string directory = Path.GetDirectoryName(PersistedSettingsPath);
                if (!string.IsNullOrWhiteSpace(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                string[] lines =
                {
                    "DeviceName=" + (_settings.DeviceName ?? string.Empty),
                    "PaperCanonicalName=" + (_settings.PaperCanonicalName ?? string.Empty),
                    "PlotStyleSheet=" + (_settings.PlotStyleSheet ?? string.Empty),
                    "OrderMode=" + _settings.OrderMode,
                    "RotationMode=" + _settings.RotationMode,
                    "SingleFileOutput=" + _settings.SingleFileOutput,
                    "OutputFilePath=" + (_settings.OutputFilePath ?? string.Empty)
                };
                File.WriteAllLines(PersistedSettingsPath, lines);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Converts the selected grid rows to distinct, ascending indices into _orderedFrames for
        /// the preview; e.g. selected rows numbered 3 and 1 give highlights {0, 2}.
        /// </summary>
        private void UpdatePreviewSelection()
        {
            if (_grid.SelectedRows.Count == 0)
            {
                _previewCanvas.HighlightedIndices = Array.Empty<int>();
                return;
            }

            var selectedIndices = _grid.SelectedRows.Cast<DataGridViewRow>()
                .Select(x => Convert.ToInt32(x.Cells[0].Value) - 1)
                .Where(x => x >= 0 && x < _orderedFrames.Count)
                .Distinct()
                .OrderBy(x => x)
                .ToArray();
            _previewCanvas.HighlightedIndices = selectedIndices;
        }

        /// <summary>
        /// Picks one of three summary forms. Only BLOCK frames sharing one non-blank name (case
        /// ignored) give the block-name form with a count; only PLINE frames give the polyline
        /// count; everything else, e.g. blocks with two names, gives the block and polyline counts.
        /// Frames of any other type are counted in neither.
        /// </summary>
        private static string BuildSelectionSummary(IReadOnlyCollection<FrameInfo> frames)
        {
            if (frames == null || frames.Count == 0)
            {
                return "선택한 객체없음";
            }

            var blockFrames = frames.Where(x => x.SourceType == "BLOCK").ToList();
            var polylineFrames = frames.Where(x => x.SourceType == "PLINE").ToList();
            if (blockFrames.Count > 0 && polylineFrames.Count == 0)
            {
                List<string> distinctBlockNames = blockFrames
                    .Select(x => x.SourceName)
                    .Where(x => !string.IsNullOrWhiteSpace(x))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToList();
                if (distinctBlockNames.Count == 1)
                {
                    return "선택 블록: " + distinctBlockNames[0] + " / 개수: " + blockFrames.Count;
                }
            }

            if (polylineFrames.Count > 0 && blockFrames.Count == 0)
            {
                return "폴리선 개수: " + polylineFrames.Count;
            }

            return "블록 " + blockFrames.Count + " / 폴리선 " + polylineFrames.Count;
        }

        /// <summary>
        /// Returns the enum's default value when nothing is selected.
        /// </summary>
        private PlotOrderMode GetSelectedOrderMode()
        {
            var item = _orderComboBox.SelectedItem as OptionItem<PlotOrderMode>;
            return item != null ? item.Value : default(PlotOrderMode);
        }

        private RotationMode GetSelectedRotationMode()
        {
            var item = _rotationComboBox.SelectedItem as OptionItem<RotationMode>;
            return item != null ? item.Value : default(RotationMode);
        }

        /// <summary>
        /// Selects the device whose name matches ignoring case, else the first device; an empty
        /// list leaves nothing selected.
        /// </summary>
        private void SelectDevice(string deviceName)
        {
            foreach (object item in _deviceComboBox.Items)
            {
                if (string.Equals(item as string, deviceName, StringComparison.OrdinalIgnoreCase))
                {
                    _deviceComboBox.SelectedItem = item;
                    return;
                }
            }

            if (_deviceComboBox.Items.Count > 0)
            {
                _deviceComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Matches on the item value, ignoring case; a null name matches the null-valued first
        /// entry. Without a match the first entry, the current-layout style, is chosen.
        /// </summary>
        private void SelectStyle(string styleName)
        {
            foreach (OptionItem<string> item in _styleComboBox.Items.OfType<OptionItem<string>>())
            {
                if (string.Equals(item.Value, styleName, StringComparison.OrdinalIgnoreCase))
                {
                    _styleComboBox.SelectedItem = item;
                    return;
                }
            }

            if (_styleComboBox.Items.Count > 0)
            {
                _styleComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Exact enum match, else the first item.
        /// </summary>
        private void SelectOrderMode(PlotOrderMode orderMode)
        {
            foreach (OptionItem<PlotOrderMode> item in _orderComboBox.Items.OfType<OptionItem<PlotOrderMode>>())
            {
                if (item.Value == orderMode)
                {
                    _orderComboBox.SelectedItem = item;
                    return;
                }
            }

            if (_orderComboBox.Items.Count > 0)
            {
                _orderComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Exact enum match, else the first item.
        /// </summary>
        private void SelectRotationMode(RotationMode rotationMode)
        {
            foreach (OptionItem<RotationMode> item in _rotationComboBox.Items.OfType<OptionItem<RotationMode>>())
            {
                if (item.Value == rotationMode)
                {
                    _rotationComboBox.SelectedItem = item;
                    return;
                }
            }

            if (_rotationComboBox.Items.Count > 0)
            {
                _rotationComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns blank paths and blank extensions unchanged. A path already ending with the
        /// extension, ignoring case, is kept; otherwise Path.ChangeExtension replaces or appends
        /// it, e.g. "plan" with ".pdf" gives "plan.pdf".
        /// </summary>
        private static string EnsureExtension(string path, string extension)
        {
            if (string.IsNullOrWhiteSpace(path) || string.IsNullOrWhiteSpace(extension))
            {
                return path;
            }

            try
            {
                return path.EndsWith(extension, StringComparison.OrdinalIgnoreCase)
                    ? path
                    : Path.ChangeExtension(path, extension.TrimStart('.'));
            }
            catch (ArgumentException)
            {
                // 경로에 쓸 수 없는 문자(예: 따옴표)는 그대로 두고, 출력할 때 오류로 알림.
                return path;
            }
        }

        /// <summary>
        /// Two frames are the same when both have an entity id and the ids are equal. If either id
        /// is null, type and name must match ignoring case and all four bounds must differ by less
        /// than 0.0001, e.g. MinX 10.00005 and 10.0 match. A null frame never matches.
        /// </summary>
        private static bool SameFrame(FrameInfo left, FrameInfo right)
        {
            if (left == null || right == null)
            {
                return false;
            }

            if (!left.EntityId.IsNull && !right.EntityId.IsNull)
            {
                return left.EntityId == right.EntityId;
            }

            return string.Equals(left.SourceType, right.SourceType, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(left.SourceName, right.SourceName, StringComparison.OrdinalIgnoreCase) &&
                Math.Abs(left.MinX - right.MinX) < 0.0001 &&
                Math.Abs(left.MinY - right.MinY) < 0.0001 &&
                Math.Abs(left.MaxX - right.MaxX) < 0.0001 &&
                Math.Abs(left.MaxY - right.MaxY) < 0.0001;
        }

        /// <summary>
        /// All warnings use the same "mpp" caption as the print result messages.
        /// </summary>
        private void ShowWarning(string message)
        {
            MessageBox.Show(this, message, "mpp", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void _selectBlockButton_Click_1(object sender, EventArgs e)
        {

        }

        private void _browseButton_Click_1(object sender, EventArgs e)
        {

        }

        private void _refreshButton_Click_1(object sender, EventArgs e)
        {

        }

        private void _actionGroupBox_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Disposes the component container when one exists, then the form's controls through the
        /// base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree with layout suspended until every size and position is set. It
        /// also subscribes click handlers on the polyline, block, browse and refresh buttons and
        /// the action group's Enter event; the close and print buttons get their handlers only in
        /// EnsureRuntimeInitialized.
        /// </summary>
        private void InitializeComponent()
        {
            _mainSplitContainer = new SplitContainer();
            _leftPanel = new Panel();
            _leftLayoutPanel = new TableLayoutPanel();
            _setupGroupBox = new GroupBox();
            _rotationComboBox = new ComboBox();
            _orderComboBox = new ComboBox();
            _styleComboBox = new ComboBox();
            _paperComboBox = new ComboBox();
            _deviceComboBox = new ComboBox();
            _rotationLabel = new Label();
            _orderLabel = new Label();
            _styleLabel = new Label();
            _paperLabel = new Label();
            _deviceLabel = new Label();
            _selectionGroupBox = new GroupBox();
            _selectedSummaryLabel = new Label();
            _selectedCountLabel = new Label();
            _selectPolylineButton = new Button();
            _selectBlockButton = new Button();
            _selectionHintLabel = new Label();
            _outputGroupBox = new GroupBox();
            _browseButton = new Button();
            _outputPathTextBox = new TextBox();
            _outputFileLabel = new Label();
            _singleFileCheckBox = new CheckBox();
            _actionGroupBox = new GroupBox();
            _closeButton = new Button();
            _printButton = new Button();
            _refreshButton = new Button();
            _rightSplitContainer = new SplitContainer();
            _previewPanel = new Panel();
            _previewHostPanel = new Panel();
            _previewTitleLabel = new Label();
            _listPanel = new Panel();
            _grid = new DataGridView();
            _listTitleLabel = new Label();
            ((System.ComponentModel.ISupportInitialize)_mainSplitContainer).BeginInit();
            _mainSplitContainer.Panel1.SuspendLayout();
            _mainSplitContainer.Panel2.SuspendLayout();
            _mainSplitContainer.SuspendLayout();
            _leftPanel.SuspendLayout();
            _leftLayoutPanel.SuspendLayout();
            _setupGroupBox.SuspendLayout();
            _selectionGroupBox.SuspendLayout();
            _outputGroupBox.SuspendLayout();
            _actionGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_rightSplitContainer).BeginInit();
            _rightSplitContainer.Panel1.SuspendLayout();
            _rightSplitContainer.Panel2.SuspendLayout();
            _rightSplitContainer.SuspendLayout();
            _previewPanel.SuspendLayout();
            _listPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_grid).BeginInit();
            SuspendLayout();
            // 
            // _mainSplitContainer
            // 
            _mainSplitContainer.Dock = DockStyle.Fill;
            _mainSplitContainer.FixedPanel = FixedPanel.Panel1;
            _mainSplitContainer.Location = new Point(16, 11);
            _mainSplitContainer.Margin = new Padding(3, 2, 3, 2);
            _mainSplitContainer.Name = "_mainSplitContainer";
            // 
            // _mainSplitContainer.Panel1
            // 
            _mainSplitContainer.Panel1.Controls.Add(_leftPanel);
            _mainSplitContainer.Panel1.Padding = new Padding(0, 0, 10, 0);
            // 
            // _mainSplitContainer.Panel2
            // 
            _mainSplitContainer.Panel2.Controls.Add(_rightSplitContainer);
            _mainSplitContainer.Size = new Size(1088, 470);
            _mainSplitContainer.SplitterDistance = 360;
            _mainSplitContainer.TabIndex = 0;
            // 
            // _leftPanel
            // 
            _leftPanel.AutoScroll = true;
            _leftPanel.Controls.Add(_leftLayoutPanel);
            _leftPanel.Location = new Point(0, 0);
            _leftPanel.Margin = new Padding(3, 2, 3, 2);
            _leftPanel.Name = "_leftPanel";
            _leftPanel.Size = new Size(350, 470);
            _leftPanel.TabIndex = 0;
            // 
            // _leftLayoutPanel
            // 
            _leftLayoutPanel.AutoSize = true;
            _leftLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _leftLayoutPanel.ColumnCount = 1;
            _leftLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _leftLayoutPanel.Controls.Add(_setupGroupBox, 0, 1);
            _leftLayoutPanel.Controls.Add(_selectionGroupBox, 0, 2);
            _leftLayoutPanel.Controls.Add(_outputGroupBox, 0, 3);
            _leftLayoutPanel.Controls.Add(_actionGroupBox, 0, 4);
            _leftLayoutPanel.Dock = DockStyle.Top;
            _leftLayoutPanel.Location = new Point(0, 0);
            _leftLayoutPanel.Margin = new Padding(0);
            _leftLayoutPanel.Name = "_leftLayoutPanel";
            _leftLayoutPanel.RowCount = 5;
            _leftLayoutPanel.RowStyles.Add(new RowStyle());
            _leftLayoutPanel.RowStyles.Add(new RowStyle());
            _leftLayoutPanel.RowStyles.Add(new RowStyle());
            _leftLayoutPanel.RowStyles.Add(new RowStyle());
            _leftLayoutPanel.RowStyles.Add(new RowStyle());
            _leftLayoutPanel.Size = new Size(350, 463);
            _leftLayoutPanel.TabIndex = 0;
            // 
            // _setupGroupBox
            // 
            _setupGroupBox.Controls.Add(_rotationComboBox);
            _setupGroupBox.Controls.Add(_orderComboBox);
            _setupGroupBox.Controls.Add(_styleComboBox);
            _setupGroupBox.Controls.Add(_paperComboBox);
            _setupGroupBox.Controls.Add(_deviceComboBox);
            _setupGroupBox.Controls.Add(_rotationLabel);
            _setupGroupBox.Controls.Add(_orderLabel);
            _setupGroupBox.Controls.Add(_styleLabel);
            _setupGroupBox.Controls.Add(_paperLabel);
            _setupGroupBox.Controls.Add(_deviceLabel);
            _setupGroupBox.Dock = DockStyle.Top;
            _setupGroupBox.ForeColor = Color.FromArgb(0, 0, 64);
            _setupGroupBox.Location = new Point(0, 0);
            _setupGroupBox.Margin = new Padding(0, 0, 0, 8);
            _setupGroupBox.Name = "_setupGroupBox";
            _setupGroupBox.Padding = new Padding(10, 7, 10, 7);
            _setupGroupBox.Size = new Size(350, 138);
            _setupGroupBox.TabIndex = 1;
            _setupGroupBox.TabStop = false;
            _setupGroupBox.Text = "출력 설정";
            // 
            // _rotationComboBox
            // 
            _rotationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _rotationComboBox.FormattingEnabled = true;
            _rotationComboBox.Location = new Point(78, 107);
            _rotationComboBox.Margin = new Padding(3, 2, 3, 2);
            _rotationComboBox.Name = "_rotationComboBox";
            _rotationComboBox.Size = new Size(259, 20);
            _rotationComboBox.TabIndex = 9;
            // 
            // _orderComboBox
            // 
            _orderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _orderComboBox.FormattingEnabled = true;
            _orderComboBox.Location = new Point(78, 86);
            _orderComboBox.Margin = new Padding(3, 2, 3, 2);
            _orderComboBox.Name = "_orderComboBox";
            _orderComboBox.Size = new Size(259, 20);
            _orderComboBox.TabIndex = 8;
            // 
            // _styleComboBox
            // 
            _styleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _styleComboBox.FormattingEnabled = true;
            _styleComboBox.Location = new Point(78, 65);
            _styleComboBox.Margin = new Padding(3, 2, 3, 2);
            _styleComboBox.Name = "_styleComboBox";
            _styleComboBox.Size = new Size(259, 20);
            _styleComboBox.TabIndex = 7;
            // 
            // _paperComboBox
            // 
            _paperComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _paperComboBox.FormattingEnabled = true;
            _paperComboBox.Location = new Point(78, 44);
            _paperComboBox.Margin = new Padding(3, 2, 3, 2);
            _paperComboBox.Name = "_paperComboBox";
            _paperComboBox.Size = new Size(259, 20);
            _paperComboBox.TabIndex = 6;
            // 
            // _deviceComboBox
            // 
            _deviceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _deviceComboBox.FormattingEnabled = true;
            _deviceComboBox.Location = new Point(78, 23);
            _deviceComboBox.Margin = new Padding(3, 2, 3, 2);
            _deviceComboBox.Name = "_deviceComboBox";
            _deviceComboBox.Size = new Size(259, 20);
            _deviceComboBox.TabIndex = 5;
            // 
            // _rotationLabel
            // 
            _rotationLabel.Location = new Point(14, 109);
            _rotationLabel.Name = "_rotationLabel";
            _rotationLabel.Size = new Size(63, 12);
            _rotationLabel.TabIndex = 4;
            _rotationLabel.Text = "회전";
            // 
            // _orderLabel
            // 
            _orderLabel.Location = new Point(14, 88);
            _orderLabel.Name = "_orderLabel";
            _orderLabel.Size = new Size(63, 12);
            _orderLabel.TabIndex = 3;
            _orderLabel.Text = "출력 순서";
            // 
            // _styleLabel
            // 
            _styleLabel.Location = new Point(14, 67);
            _styleLabel.Name = "_styleLabel";
            _styleLabel.Size = new Size(63, 12);
            _styleLabel.TabIndex = 2;
            _styleLabel.Text = "CTB ";
            // 
            // _paperLabel
            // 
            _paperLabel.Location = new Point(14, 46);
            _paperLabel.Name = "_paperLabel";
            _paperLabel.Size = new Size(63, 12);
            _paperLabel.TabIndex = 1;
            _paperLabel.Text = "용지";
            // 
            // _deviceLabel
            // 
            _deviceLabel.Location = new Point(14, 25);
            _deviceLabel.Name = "_deviceLabel";
            _deviceLabel.Size = new Size(84, 18);
            _deviceLabel.TabIndex = 0;
            _deviceLabel.Text = "프린터";
            // 
            // _selectionGroupBox
            // 
            _selectionGroupBox.Controls.Add(_selectedSummaryLabel);
            _selectionGroupBox.Controls.Add(_selectedCountLabel);
            _selectionGroupBox.Controls.Add(_selectPolylineButton);
            _selectionGroupBox.Controls.Add(_selectBlockButton);
            _selectionGroupBox.Controls.Add(_selectionHintLabel);
            _selectionGroupBox.Dock = DockStyle.Top;
            _selectionGroupBox.ForeColor = Color.FromArgb(64, 64, 64);
            _selectionGroupBox.Location = new Point(0, 146);
            _selectionGroupBox.Margin = new Padding(0, 0, 0, 8);
            _selectionGroupBox.Name = "_selectionGroupBox";
            _selectionGroupBox.Padding = new Padding(10, 7, 10, 7);
            _selectionGroupBox.Size = new Size(350, 139);
            _selectionGroupBox.TabIndex = 2;
            _selectionGroupBox.TabStop = false;
            _selectionGroupBox.Text = "도곽 선택";
            // 
            // _selectedSummaryLabel
            // 
            _selectedSummaryLabel.AutoSize = true;
            _selectedSummaryLabel.Location = new Point(15, 109);
            _selectedSummaryLabel.Name = "_selectedSummaryLabel";
            _selectedSummaryLabel.Size = new Size(85, 12);
            _selectedSummaryLabel.TabIndex = 4;
            _selectedSummaryLabel.Text = "도곽 선택 내용";
            // 
            // _selectedCountLabel
            // 
            _selectedCountLabel.AutoSize = true;
            _selectedCountLabel.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            _selectedCountLabel.Location = new Point(15, 85);
            _selectedCountLabel.Name = "_selectedCountLabel";
            _selectedCountLabel.Size = new Size(83, 19);
            _selectedCountLabel.TabIndex = 3;
            _selectedCountLabel.Text = "선택된 도곽";
            // 
            // _selectPolylineButton
            // 
            _selectPolylineButton.Location = new Point(150, 52);
            _selectPolylineButton.Margin = new Padding(3, 2, 3, 2);
            _selectPolylineButton.Name = "_selectPolylineButton";
            _selectPolylineButton.Size = new Size(133, 28);
            _selectPolylineButton.TabIndex = 2;
            _selectPolylineButton.Text = "폴리선 도곽 선택";
            _selectPolylineButton.UseVisualStyleBackColor = true;
            _selectPolylineButton.Click += _selectPolylineButton_Click;
            // 
            // _selectBlockButton
            // 
            _selectBlockButton.Location = new Point(15, 52);
            _selectBlockButton.Margin = new Padding(3, 2, 3, 2);
            _selectBlockButton.Name = "_selectBlockButton";
            _selectBlockButton.Size = new Size(130, 28);
            _selectBlockButton.TabIndex = 1;
            _selectBlockButton.Text = "블록 도곽 선택";
            _selectBlockButton.UseVisualStyleBackColor = true;
            _selectBlockButton.Click += _selectBlockButton_Click_1;
            // 
            // _selectionHintLabel
            // 
            _selectionHintLabel.Location = new Point(15, 25);
            _selectionHintLabel.Name = "_selectionHintLabel";
            _selectionHintLabel.Size = new Size(268, 20);
            _selectionHintLabel.TabIndex = 0;
            _selectionHintLabel.Text = "블록 1개를 선택하거나 폴리선을 한번에 선택";
            // 
            // _outputGroupBox
            // 
            _outputGroupBox.Controls.Add(_browseButton);
            _outputGroupBox.Controls.Add(_outputPathTextBox);
            _outputGroupBox.Controls.Add(_outputFileLabel);
            _outputGroupBox.Controls.Add(_singleFileCheckBox);
            _outputGroupBox.Dock = DockStyle.Top;
            _outputGroupBox.Location = new Point(0, 293);
            _outputGroupBox.Margin = new Padding(0, 0, 0, 8);
            _outputGroupBox.Name = "_outputGroupBox";
            _outputGroupBox.Padding = new Padding(10, 7, 10, 7);
            _outputGroupBox.Size = new Size(350, 96);
            _outputGroupBox.TabIndex = 3;
            _outputGroupBox.TabStop = false;
            _outputGroupBox.Text = "PDF / 파일 출력";
            // 
            // _browseButton
            // 
            _browseButton.Location = new Point(258, 34);
            _browseButton.Margin = new Padding(3, 2, 3, 2);
            _browseButton.Name = "_browseButton";
            _browseButton.Size = new Size(79, 28);
            _browseButton.TabIndex = 3;
            _browseButton.Text = "파일지정";
            _browseButton.UseVisualStyleBackColor = true;
            _browseButton.Click += _browseButton_Click_1;
            // 
            // _outputPathTextBox
            // 
            _outputPathTextBox.Location = new Point(13, 64);
            _outputPathTextBox.Margin = new Padding(3, 2, 3, 2);
            _outputPathTextBox.Name = "_outputPathTextBox";
            _outputPathTextBox.Size = new Size(324, 21);
            _outputPathTextBox.TabIndex = 2;
            // 
            // _outputFileLabel
            // 
            _outputFileLabel.Location = new Point(14, 45);
            _outputFileLabel.Name = "_outputFileLabel";
            _outputFileLabel.Size = new Size(61, 12);
            _outputFileLabel.TabIndex = 1;
            _outputFileLabel.Text = "출력 파일";
            // 
            // _singleFileCheckBox
            // 
            _singleFileCheckBox.AutoSize = true;
            _singleFileCheckBox.Location = new Point(16, 24);
            _singleFileCheckBox.Margin = new Padding(3, 2, 3, 2);
            _singleFileCheckBox.Name = "_singleFileCheckBox";
            _singleFileCheckBox.Size = new Size(131, 16);
            _singleFileCheckBox.TabIndex = 0;
            _singleFileCheckBox.Text = "PDF 한 파일로 저장";
            _singleFileCheckBox.UseVisualStyleBackColor = true;
            // 
            // _actionGroupBox
            // 
            _actionGroupBox.Controls.Add(_closeButton);
            _actionGroupBox.Controls.Add(_printButton);
            _actionGroupBox.Controls.Add(_refreshButton);
            _actionGroupBox.Dock = DockStyle.Top;
            _actionGroupBox.Location = new Point(0, 397);
            _actionGroupBox.Margin = new Padding(0);
            _actionGroupBox.Name = "_actionGroupBox";
            _actionGroupBox.Padding = new Padding(10, 7, 10, 7);
            _actionGroupBox.Size = new Size(350, 66);
            _actionGroupBox.TabIndex = 4;
            _actionGroupBox.TabStop = false;
            _actionGroupBox.Text = "실행";
            _actionGroupBox.Enter += _actionGroupBox_Enter;
            // 
            // _closeButton
            // 
            _closeButton.Location = new Point(224, 18);
            _closeButton.Margin = new Padding(3, 2, 3, 2);
            _closeButton.Name = "_closeButton";
            _closeButton.Size = new Size(80, 32);
            _closeButton.TabIndex = 2;
            _closeButton.Text = "닫기";
            _closeButton.UseVisualStyleBackColor = true;
            // 
            // _printButton
            // 
            _printButton.Location = new Point(131, 18);
            _printButton.Margin = new Padding(3, 2, 3, 2);
            _printButton.Name = "_printButton";
            _printButton.Size = new Size(84, 32);
            _printButton.TabIndex = 1;
            _printButton.Text = "일괄 출력";
            _printButton.UseVisualStyleBackColor = true;
            // 
            // _refreshButton
            // 
            _refreshButton.Location = new Point(37, 18);
            _refreshButton.Margin = new Padding(3, 2, 3, 2);
            _refreshButton.Name = "_refreshButton";
            _refreshButton.Size = new Size(88, 32);
            _refreshButton.TabIndex = 0;
            _refreshButton.Text = "장치새로고침";
            _refreshButton.UseVisualStyleBackColor = true;
            _refreshButton.Click += _refreshButton_Click_1;
            // 
            // _rightSplitContainer
            // 
            _rightSplitContainer.Dock = DockStyle.Fill;
            _rightSplitContainer.Location = new Point(0, 0);
            _rightSplitContainer.Margin = new Padding(3, 2, 3, 2);
            _rightSplitContainer.Name = "_rightSplitContainer";
            _rightSplitContainer.Orientation = Orientation.Horizontal;
            // 
            // _rightSplitContainer.Panel1
            // 
            _rightSplitContainer.Panel1.Controls.Add(_previewPanel);
            _rightSplitContainer.Panel1.Padding = new Padding(0, 0, 0, 5);
            // 
            // _rightSplitContainer.Panel2
            // 
            _rightSplitContainer.Panel2.Controls.Add(_listPanel);
            _rightSplitContainer.Panel2.Padding = new Padding(0, 5, 0, 0);
            _rightSplitContainer.Size = new Size(724, 470);
            _rightSplitContainer.SplitterDistance = 275;
            _rightSplitContainer.SplitterWidth = 2;
            _rightSplitContainer.TabIndex = 0;
            // 
            // _previewPanel
            // 
            _previewPanel.Controls.Add(_previewHostPanel);
            _previewPanel.Controls.Add(_previewTitleLabel);
            _previewPanel.Dock = DockStyle.Fill;
            _previewPanel.Location = new Point(0, 0);
            _previewPanel.Margin = new Padding(3, 2, 3, 2);
            _previewPanel.Name = "_previewPanel";
            _previewPanel.Padding = new Padding(10, 7, 10, 7);
            _previewPanel.Size = new Size(724, 270);
            _previewPanel.TabIndex = 0;
            // 
            // _previewHostPanel
            // 
            _previewHostPanel.Dock = DockStyle.Fill;
            _previewHostPanel.Location = new Point(10, 24);
            _previewHostPanel.Margin = new Padding(3, 2, 3, 2);
            _previewHostPanel.Name = "_previewHostPanel";
            _previewHostPanel.Size = new Size(704, 239);
            _previewHostPanel.TabIndex = 1;
            // 
            // _previewTitleLabel
            // 
            _previewTitleLabel.Dock = DockStyle.Top;
            _previewTitleLabel.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            _previewTitleLabel.ForeColor = SystemColors.ControlDarkDark;
            _previewTitleLabel.Location = new Point(10, 7);
            _previewTitleLabel.Name = "_previewTitleLabel";
            _previewTitleLabel.Size = new Size(704, 17);
            _previewTitleLabel.TabIndex = 0;
            _previewTitleLabel.Text = "출력 순서 미리보기";
            // 
            // _listPanel
            // 
            _listPanel.Controls.Add(_grid);
            _listPanel.Controls.Add(_listTitleLabel);
            _listPanel.Dock = DockStyle.Fill;
            _listPanel.Location = new Point(0, 5);
            _listPanel.Margin = new Padding(3, 2, 3, 2);
            _listPanel.Name = "_listPanel";
            _listPanel.Padding = new Padding(10, 7, 10, 7);
            _listPanel.Size = new Size(724, 188);
            _listPanel.TabIndex = 0;
            // 
            // _grid
            // 
            _grid.BackgroundColor = Color.FromArgb(224, 224, 224);
            _grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _grid.Dock = DockStyle.Fill;
            _grid.Location = new Point(10, 24);
            _grid.Margin = new Padding(3, 2, 3, 2);
            _grid.Name = "_grid";
            _grid.RowHeadersWidth = 51;
            _grid.RowTemplate.Height = 27;
            _grid.Size = new Size(704, 157);
            _grid.TabIndex = 1;
            // 
            // _listTitleLabel
            // 
            _listTitleLabel.Dock = DockStyle.Top;
            _listTitleLabel.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            _listTitleLabel.ForeColor = Color.FromArgb(64, 64, 64);
            _listTitleLabel.Location = new Point(10, 7);
            _listTitleLabel.Name = "_listTitleLabel";
            _listTitleLabel.Size = new Size(704, 17);
            _listTitleLabel.TabIndex = 0;
            _listTitleLabel.Text = "도곽 목록";
            // 
            // MainMplot
            // 
            AutoScaleDimensions = new SizeF(7F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1120, 492);
            Controls.Add(_mainSplitContainer);
            Margin = new Padding(3, 2, 3, 2);
            MinimumSize = new Size(1034, 472);
            Name = "MainMplot";
            Padding = new Padding(16, 11, 16, 11);
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "멀티플롯 - 한 파일에 여러도면";
            _mainSplitContainer.Panel1.ResumeLayout(false);
            _mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)_mainSplitContainer).EndInit();
            _mainSplitContainer.ResumeLayout(false);
            _leftPanel.ResumeLayout(false);
            _leftPanel.PerformLayout();
            _leftLayoutPanel.ResumeLayout(false);
            _setupGroupBox.ResumeLayout(false);
            _selectionGroupBox.ResumeLayout(false);
            _selectionGroupBox.PerformLayout();
            _outputGroupBox.ResumeLayout(false);
            _outputGroupBox.PerformLayout();
            _actionGroupBox.ResumeLayout(false);
            _rightSplitContainer.Panel1.ResumeLayout(false);
            _rightSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)_rightSplitContainer).EndInit();
            _rightSplitContainer.ResumeLayout(false);
            _previewPanel.ResumeLayout(false);
            _listPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)_grid).EndInit();
            ResumeLayout(false);
        }
    }
}
