/*
 * Maps ScanDataClass's columns onto the tab_rfidscan table through a ServiceStack alias.
 */
using ServiceStack.DataAnnotations;

namespace FENBEVIA.Records
{
    [Alias("tab_rfidscan")]
    public class rfidscan : ScanDataClass { }

}
