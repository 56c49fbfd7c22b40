/*
 * Contract for startup modules that expose a SortIndex, a Register step and an Init step taking an
 * Env and a log.
 */
namespace Push.Core
{
    public interface IEnvStartup
    {
        int SortIndex { get;  }
        void Register();
        void Init(Env env, IFlog iLog);
    }
}
