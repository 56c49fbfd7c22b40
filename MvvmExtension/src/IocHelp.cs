using Unity;

namespace MvvmExtension
{
    /// <summary>The process's one Unity container.</summary>
    public static class IocHelp
    {
        public static readonly IUnityContainer Container = new UnityContainer();

        /// <summary>
        /// An unregistered interface cannot be built, and Resolve throws.
        /// </summary>
        public static T Resolve<T>()
        {
            return Container.Resolve<T>();
        }
    }
}
