/*
 * Registers the database components held in a DbSettings instance with AppRoot and writes one
 * iLog.Info line per registration. Connection builders, SQL formatters, parsers, SQL builders and
 * schemas are each registered under the string form of their Provider, so that one implementation
 * of each kind can exist per provider. The version manager, logger and data-dictionary helper are
 * then registered once each, without a key. Initialize must run before code that resolves these
 * components from AppRoot. Each of the five arrays in the settings must be non-null, because
 * foreach over a null array throws.
 */
using Push.Core;
using Push.Data.Mapping;
using Push.Data.Query;

namespace Push.Data.Server
{
    public class DbInitializer
    {
        public static void Initialize(IFlog iLog, DbSettings dbSettings)
        {
            var cTitle = R.Envir(108009001, "Db初始化");
            iLog.Info(cTitle);

            foreach (var connBuilder in dbSettings.ConnectionBuilders)
            {
                // The Provider's string form is the registration key, and the same key is also
                // written in the log line.
                string cProcessID = connBuilder.Provider.ToString();
                iLog.Info(string.Format("{0} - {1}: {2}", cTitle, R.Envir(108009003, "连接生成器"), cProcessID));
                AppRoot.Register(cProcessID, connBuilder);
            }

            foreach (var formatter in dbSettings.SqlFormatterBuilders)
            {
                string cProcessID = formatter.Provider.ToString();
                iLog.Info(string.Format("{0} - {1}: {2}", cTitle, R.Envir(108009004, "SQL格式化"), cProcessID));
                AppRoot.Register(cProcessID, formatter);
            }            

            foreach (var parser in dbSettings.SqlParserBuilders)
            {
                string cProcessID = parser.Provider.ToString();
                iLog.Info(string.Format("{0} - {1}: {2}", cTitle, R.Envir(108009005, "SQL解析器"), cProcessID));
                AppRoot.Register(cProcessID, parser);
            }

            foreach (var builder in dbSettings.SqlBuilders)
            {
                string cProcessID = builder.Provider.ToString();
                iLog.Info(string.Format("{0} - {1}: {2}", cTitle, R.Envir(108009012, "SQL生成器"), cProcessID));
                AppRoot.Register(cProcessID, builder);
            }

            foreach (var schema in dbSettings.SqlSchemas)
            {
                string cProcessID = schema.Provider.ToString();
                iLog.Info(string.Format("{0} - {1}: {2}", cTitle, R.Envir(108009013, "SQL目录视图"), cProcessID));
                AppRoot.Register(cProcessID, schema);
            }

            // The three single components are registered only after all the provider-keyed ones.
            iLog.Info(string.Format("{0} - {1}", cTitle, R.Envir(108009007, "表版本管理")));
            AppRoot.Register(dbSettings.VersionManager);

            iLog.Info(string.Format("{0} - {1}", cTitle, R.Envir(108009010, "日志记录器")));
            AppRoot.Register(dbSettings.Logger);

            iLog.Info(string.Format("{0} - {1}", cTitle, R.Envir(108009011, "数据字典")));
            AppRoot.Register(dbSettings.DDHelper);
        }
    }
}
