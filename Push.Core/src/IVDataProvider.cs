/*
 * Source behind a VData that supplies its settings and a version string, and refills the VData on
 * Reload.
 */
namespace Push.Core
{
    public interface IVDataProvider
    {
        VDataSettings GetSettings();

        string CalcVersion();

        void Reload(VData vData);
    }
}
