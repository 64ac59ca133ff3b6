/*
 * Mutable description of one plot device: its name, default file extension, file-output and PDF
 * flags, and its paper list.
 */
using System.Collections.Generic;

namespace TeldaNo
{
    internal sealed class DeviceProfile
    {
        public string Name { get; set; }
        public string DefaultExtension { get; set; }
        public bool CanPlotToFile { get; set; }
        public bool MustPlotToFile { get; set; }
        public bool IsPdf { get; set; }
        public List<PaperInfo> Papers { get; } = new List<PaperInfo>();
    }
}
