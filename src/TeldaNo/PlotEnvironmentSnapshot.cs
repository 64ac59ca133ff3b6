/*
 * Holds what GetEnvironment reads: sorted device and .ctb style names, plus the device, media and
 * style sheet set on the current layout.
 */
using System.Collections.Generic;

namespace TeldaNo
{
    internal sealed class PlotEnvironmentSnapshot
    {
        public List<string> DeviceNames { get; } = new List<string>();

        public List<string> PlotStyleNames { get; } = new List<string>();

        public string? CurrentDeviceName { get; set; }

        public string? CurrentMediaName { get; set; }

        public string? CurrentStyleSheet { get; set; }
    }
}
