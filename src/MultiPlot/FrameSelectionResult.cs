/*
 * Holds the outcome of a frame pick: the cancel flag, a message and the frames found.
 */
using System.Collections.Generic;

namespace TeldaNo
{
    internal sealed class FrameSelectionResult
    {
        public bool Cancelled { get; set; }
        public string Message { get; set; }
        public List<FrameInfo> Frames { get; } = new List<FrameInfo>();
    }
}
