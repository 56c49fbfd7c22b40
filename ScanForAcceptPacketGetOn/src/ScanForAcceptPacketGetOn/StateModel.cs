/*
 * Holds a title, a name and a status as three settable strings, with no logic.
 */
namespace ScanForAcceptPacketGetOn {
    public class StateModel {
        public string title {
            get;
            set;
        }

        public string name {
            get;
            set;
        }

        public string status {
            get;
            set;
        }
    }
}
