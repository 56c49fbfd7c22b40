/*
 * Looks up localized strings by numeric id, choosing the resource file from the id's leading
 * digits and handing the lookup to ResourceFactory.
 */
using System;
using System.Text;

namespace Push.Core
{
    public static class R
    {
        public static string G(int resId)
        {
            return G(resId, "");
        }

        public static string G(int resId, string defResContent)
        {
            string resFile = GetResFile(resId);
            return ResourceFactory.GetString(resFile, resId, defResContent);
        }

        public static string Envir(int resId, string defResContent)
        {
            string resFile = GetResFile(resId);
            return ResourceFactory.GetString(AppConfig.Environment.Culture, resFile, resId, defResContent);
        }

        private static string GetResFile(int resId)
        {
            // Integer division keeps the digits above the millions: 102000007 gives 102 and maps
            // to "Push.Data". 307003001 gives 307, which matches no case and yields null, so
            // ResourceFactory finds no manager and returns the default text.
            int assemblyId = resId / 1000 / 1000;
            switch (assemblyId)
            {
                case 101:
                    return "Push.Utils";
                case 102:
                    return "Push.Data";
                case 999:
                    return "Push.Core.Test";
            }
            return null;
        }
    }
}
