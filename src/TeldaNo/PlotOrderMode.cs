/*
 * Lists two plot orders, both left to right: top to bottom or bottom to top.
 */
namespace TeldaNo
{
    internal enum PlotOrderMode
    {
        TopToBottomLeftToRight,
        BottomToTopLeftToRight,
    }
}
