/*
 * Declares producing a sign from sk, ak and ts, and checking one against a target.
 */
namespace SyraZo
{
    public interface IYonyouPlmUtil
    {
        string Sign(string sk, string ak, string ts);

        bool CheckSign(string sk, string ak, string ts, string target);
    }
}
