/*
 * Declares producers of mark image bytes from a type, from a mark with lines, or from default
 * strings.
 */
namespace SyraZo
{
    public interface IIsoMark
    {
        byte[] GetSign(string type);

        byte[] GetPictureSign(string mark, string lines);
        byte[] GetDefaultPictureSign(string[] otherStrs);
    }

}
