/*
 * Carries one plot job's settings: device, style sheet, paper, the frames to plot with their order
 * and rotation modes, and whether to write a single file at OutputFilePath.
 */
using System.Collections.Generic;

namespace TeldaNo
{
    internal sealed class PlotJobOptions
    {
        public string DeviceName { get; set; }

        public string PlotStyleSheet { get; set; }

        public PaperInfo? Paper { get; set; }

        public List<FrameInfo> Frames { get; set; } = new List<FrameInfo>();

        public PlotOrderMode OrderMode { get; set; }

        public RotationMode RotationMode { get; set; }

        public bool SingleFileOutput { get; set; }

        public string OutputFilePath { get; set; }
    }
}
