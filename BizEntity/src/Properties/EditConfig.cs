/*
 * Holds the application version as a compile-time string constant.
 */
namespace BizEntity.Properties
{
    public static class EditConfig
    {
        public const string AppVersion = "4.1.9.0";
    }
}
