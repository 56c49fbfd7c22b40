/*
 * Pairs a text string with a one-byte color value, with no checks on either.
 */
namespace ElectronicScreen
{
    public class TextObject
    {
        private string _text;
        private byte _color;

        public string Text { get => _text; set => _text = value; }
        public byte Color { get => _color; set => _color = value; }
    }
}
