/*
 * Process-wide value, empty until InitVal loads it from the bdfm settings.
 */
namespace Bdfm
{
    public class BdfmConfig
    {
        public static string SendPort = "";
    }
}
