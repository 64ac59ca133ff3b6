/*
 * Pairs a display text with a value; ToString returns the text, so a list control shows the label
 * while the value rides along.
 */
namespace TeldaNo
{
    internal sealed class OptionItem<T>
    {
        public OptionItem(string text, T value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; }

        public T Value { get; }

        public override string ToString()
        {
            return Text;
        }
    }
}
