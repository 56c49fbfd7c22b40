/*
 * Plain data contracts that the request JSON is deserialized into. SerialDataInfo names the
 * operation, carries the port-open and per-send settings, and holds the names of the script
 * functions that each operation reports back to. The initializers supply defaults whenever a JSON
 * field is absent.
 */
using Newtonsoft.Json.Linq;

namespace SerialPortPlugin.Models
{
    public class SerialDataInfo
    {
        public string OpType { get; set; }
        public SerialInitParam SerialInitParam { get; set; }
        public SerialExecParam SerialExecParam { get; set; }

        public string InitCallback { get; set; }
        public string SendCallback { get; set; }
        public string CloseCallback { get; set; }

        public string ListCallback { get; set; }
        public string ConnectCallback { get; set; }
    }

    public class SerialExecParam
    {
        public string Mode { get; set; } = "TEXT";   
        public string Encoding { get; set; }         
        public JToken Data { get; set; }             
        public string EndSym { get; set; }           
        public bool AppendNewLine { get; set; } = false;
        /// <summary>
        /// Serves both as the reply timeout in milliseconds and as the pause between retry
        /// attempts.
        /// </summary>
        public int WaitMs { get; set; } = 100;        
        /// <summary>
        /// Counts extra attempts, so Retry = 2 gives three tries.
        /// </summary>
        public int Retry { get; set; } = 0;           
    }

    public class SerialInitParam
    {
        public string PortName { get; set; }         
        public int BaudRate { get; set; }           
        public int DataBits { get; set; } = 8;       
        /// <summary>
        /// Parsed with Enum.Parse, so it must spell a Parity or StopBits member name exactly, case
        /// included.
        /// </summary>
        public string Parity { get; set; } = "None"; 
        public string StopBits { get; set; } = "One";
        public string Encoding { get; set; } = "ASCII";
        public int ReadTimeout { get; set; } = 3000;
        public int WriteTimeout { get; set; } = 3000;
    }
}
