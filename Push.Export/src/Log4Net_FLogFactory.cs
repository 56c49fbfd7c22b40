/*
 * Loads the log4net configuration from the given file and keeps watching it for changes. It then
 * builds four loggers that all take this factory's type as their log4net name and differ only by
 * their message prefix.
 */
using Push.Core;
using System.IO;

namespace Push.Export
{
    public class Log4Net_FLogFactory : IFLogFactory
    {
        public Log4Net_FLogFactory(string cfgFile)
        {
            FileInfo cfg = new FileInfo(cfgFile);
            log4net.Config.XmlConfigurator.ConfigureAndWatch(cfg);

            FxLog = new Log4Net_FLog(GetType(), "FX");
            DbLog = new Log4Net_FLog(GetType(), "DB");
            ApiLog = new Log4Net_FLog(GetType(), "API");
            CustLog = new Log4Net_FLog(GetType(), "Cust");
        }


        public IFlog FxLog { get; private set; }

        public IFlog DbLog { get; private set; }

        public IFlog ApiLog { get; private set; }

        public IFlog CustLog { get; private set; }
    }
}
