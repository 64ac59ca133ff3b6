/*
 * Lists three rotation choices; Degrees90 comes first, so its value is 0.
 */
namespace TeldaNo
{
    internal enum RotationMode
    {
        Degrees90,
        Degrees0,
        Auto,
    }
}
