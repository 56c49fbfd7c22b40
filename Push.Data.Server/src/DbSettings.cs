/*
 * Holds the components that DbInitializer.Initialize registers: five arrays of provider-keyed
 * builders and schemas, each looped over there, and three single services registered without a
 * key.
 */
using Push.Data.Mapping;
using Push.Data.Query;

namespace Push.Data.Server
{
    public class DbSettings
    {
        public IDbConnectionBuilder[] ConnectionBuilders { get; set; }

        public ISqlFormatterBuilder[] SqlFormatterBuilders { get; set; }

        public ISqlParserBuilder[] SqlParserBuilders { get; set; }

        public ISqlBuilder[] SqlBuilders { get; set; }

        public ISqlSchema[] SqlSchemas { get; set; }

        public IDbVersionManager VersionManager { get; set; }

        public IDbLogger Logger { get; set; }

        public IDDHelper DDHelper { get; set; }
    }
}
