/*
 * Plain data holder for three strings; any unset property stays null.
 */
namespace ScanForAcceptPacket
{
    public class StateModel
    {

        public string title { get; set; }
        public string name { get; set; }
        public string status { get; set; }
    }
}
