/*
 * Plain data classes describing a device, its connection protocol and run settings, mapped to JSON
 * keys through Newtonsoft.Json attributes. One2XoperateConfigModel is the root and holds one
 * Device and one Protocol as nested objects, plus a list of FsConfigItem entries. Every property
 * simply reads or writes its backing field, with no validation, defaults or change tracking. Any
 * range checks or fallback values are therefore the caller's concern.
 */
using AlteFen;
using System;
using System.Collections.Generic;

namespace Norrarel.SyncConfig
{
   /// <summary>
   /// Nested under the "device" key. On deserialization a missing "type" or "maxLength" leaves 0,
   /// and a missing "supplier" leaves null.
   /// </summary>
   public class Device
    {
        private int type;
        private string supplier;
        private int maxLength;
        [Newtonsoft.Json.JsonProperty("type")]
        public int Type {
            get {
                return type;
            }
            set {
                type =value;
            }
        }
        [Newtonsoft.Json.JsonProperty("supplier")]
        public string Supplier {
            get {
                return supplier;
            }
            set {
                supplier =value;
            }
        }
        [Newtonsoft.Json.JsonProperty("maxLength")]
        public int MaxLength {
            get {
                return maxLength;
            }
            set {
                maxLength =value;
            }
        }
    }
    /// <summary>
    /// Nested under the "protocol" key. The serial fields (comName, baudRate) and the TCP field
    /// (tcpPort) are all kept side by side, and nothing here links them to Type. An absent key
    /// leaves 0 for ints and null for strings.
    /// </summary>
    public class Protocol
    {

        private string type;
        private string comName;
        private int tcpPort;
        private int baudRate;
        [Newtonsoft.Json.JsonProperty("type")]
        public string Type {
            get {
                return type;
            }
            set {
                type =value;
            }
        }
        [Newtonsoft.Json.JsonProperty("comName")]
        public string ComName {
            get {
                return comName;
            }
            set {
                comName =value;
            }
        }
        [Newtonsoft.Json.JsonProperty("tcpPort")]
        public int TcpPort {
            get {
                return tcpPort;
            }
            set {
                tcpPort =value;
            }
        }
        [Newtonsoft.Json.JsonProperty("baudRate")]
        public int BaudRate {
            get {
                return baudRate;
            }
            set {
                baudRate =value;
            }
        }
    }
    /// <summary>
    /// Root of the JSON document. When the "device", "protocol" or "sortChannel" keys are missing,
    /// those properties stay null, so readers must check for null before dereferencing.
    /// </summary>
    public class One2XoperateConfigModel
    {
        private string speed;
        private Device device;
        private Protocol protocol;
        /// <summary>
        /// Stored as a byte, so only values from 0 to 255 fit.
        /// </summary>
        private byte runinterval;
        /// <summary>
        /// The setter replaces the whole list reference rather than copying its items.
        /// </summary>
        private List<FsConfigItem> sortChannel;
        private int  timeinterval;
        [Newtonsoft.Json.JsonProperty("speed")]
        public string Speed {
            get {
                return speed;
            }
            set {
                speed =value;
            }
        }
        [Newtonsoft.Json.JsonProperty("device")]
        public Device Device {
            get {
                return device;
            }
            set {
                device =value;
            }
        }
        [Newtonsoft.Json.JsonProperty("protocol")]
        public Protocol Protocol {
            get {
                return protocol;
            }
            set {
                protocol =value;
            }
        }
        [Newtonsoft.Json.JsonProperty("runinterval")]
        public byte Runinterval {
            get {
                return runinterval;
            }
            set {
                runinterval =value;
            }
        }

        [Newtonsoft.Json.JsonProperty("sortChannel")]
        public List<FsConfigItem> SortChannel {
            get {
                return sortChannel;
            }
            set {
                sortChannel =value;
            }
        }
        /// <summary>
        /// Unlike Runinterval, this value is an int, so it can hold values above 255 and also
        /// negative values.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeinterval")]
        public int Timeinterval {
            get {
                return timeinterval;
            }
            set {
                timeinterval =value;
            }
        }
    }
}
