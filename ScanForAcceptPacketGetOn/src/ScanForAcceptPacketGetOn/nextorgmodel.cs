/*
 * Plain data shapes made of settable string properties. They cover a scan response with a car sign
 * number and a message, a next-organisation response with a result, code and name, and simple
 * code/name, ID/Name and label/value pairs. scanrequest has no members, and no type here contains
 * logic.
 */
using Newtonsoft.Json;
using System.Windows.Forms;
using HttpTransport;
using System.Windows;

using MyTcpSocket;
using System.Web.Script.Serialization;
using BizEntity;
using Global;
using common;

namespace ScanForAcceptPacketGetOn {
    public class scanrequest {
    }

    public class scanresponsemodel {
        public string carSignNum {
            get;
            set;
        }

        public string responseMsg {
            get;
            set;
        }
    }

    public class nextorgresponsemodel {
        public string result {
            get;
            set;
        }
        public string nextOrgCode {
            get;
            set;
        }
        public string nextOrgName {
            get;
            set;
        }

    }

    public class nextorgmodel {
        public string orgcode {
            get;
            set;
        }
        public string orgname {
            get;
            set;
        }
    }

    /// <summary>
    /// OrgModel and ObjectModel are internal, so they are visible only within this assembly.
    /// </summary>
    class OrgModel {
        public string ID {
            get;
            set;
        }
        public string Name {
            get;
            set;
        }
    }

    class ObjectModel {
        public string label {
            get;
            set;
        }
        public string value {
            get;
            set;
        }
    }
}
