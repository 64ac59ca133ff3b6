/*
 * Describes one plot medium by canonical and display name, with width and height parsed from them;
 * ToString prefers the display name.
 */
namespace TeldaNo
{
    internal sealed class PaperInfo
    {
        public string? CanonicalName { get; set; }

        public string? DisplayName { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public override string ToString()
        {
            return string.IsNullOrWhiteSpace(DisplayName)
                ? CanonicalName!
                : DisplayName!;
        }
    }
}
