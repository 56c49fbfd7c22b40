/*
 * A shared, process-wide name-to-value map that GlobalDataAspect fills on static property writes.
 */
using System.Collections.Generic;

namespace Global
{
    public static class  GlobalDataToVue
    {
        public static readonly Dictionary<string, object>   GlobalData=new Dictionary<string, object>();
    }
}
