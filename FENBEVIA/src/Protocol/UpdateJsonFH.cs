/*
 * Five string properties (status, has_new, version_name, url and descriptin) with no logic of
 * their own.
 */
namespace FENBEVIA.Protocol
{
    public class UpdateJsonFH
    {
        public string status { get; set; }
        public string has_new { get; set; }
        public string version_name { get; set; }
        public string url { get; set; }
        public string descriptin { get; set; }
    }
}
