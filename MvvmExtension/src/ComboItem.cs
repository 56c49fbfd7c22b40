namespace MvvmExtension
{
    /// <summary>A combo box entry: Value is kept, Text is shown.</summary>
    public class ComboItem<TValue, TText>
    {
        public ComboItem(TValue value, TText text)
        {
            Value = value;
            Text = text;
        }

        public TValue Value { get; set; }

        public TText Text { get; set; }

        public override string ToString()
        {
            return Text?.ToString() ?? "";
        }
    }
}
