/*
 * Wraps one serial port for request/response exchanges. The constructor configures the port from
 * the open settings, and Open checks the name against the system port list before opening it.
 * SendAsync holds a semaphore while it clears pending input, writes the payload in hex, raw or
 * text form, and then polls for the reply. The string builder holds decoded reply text between
 * polls. Dispose closes the port and sets it to null, after which IsOpen reports false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SerialPortPlugin
{
    internal class SerialConnection : IDisposable
    {
        private SerialPort _port;
        public bool IsOpen => _port != null && _port.IsOpen;
        /// <summary>
        /// Holds decoded reply text. Text that arrives after a terminator stays here, but SendAsync
        /// clears it before every write, so leftovers never reach the next reply.
        /// </summary>
        private readonly StringBuilder _buffer = new StringBuilder();
        private readonly SemaphoreSlim _sendGate = new SemaphoreSlim(1, 1);

        public SerialConnection(Models.SerialInitParam p)
        {
            _port = new SerialPort
            {
                PortName = p.PortName,
                BaudRate = p.BaudRate,
                DataBits = p.DataBits,
                Parity = (Parity)Enum.Parse(typeof(Parity), p.Parity),
                StopBits = (StopBits)Enum.Parse(typeof(StopBits), p.StopBits),
                Encoding = ResolveEncoding(p.Encoding),
                ReadTimeout = p.ReadTimeout,
                WriteTimeout = p.WriteTimeout,
                Handshake = Handshake.None
            };
        }

        public void Open()
        {
            // A case-sensitive exact match against the names the system reports.
            if (!SerialPort.GetPortNames().Contains(_port.PortName))
                throw new Exception("串口不存在");

            _port.Open();
        }

        public async Task<string> SendAsync(Models.SerialExecParam param)
        {
            if (!IsOpen)
                throw new Exception("串口未打开");

            // The whole exchange, clearing the input, writing and the read that follows, runs one
            // at a time.
            await _sendGate.WaitAsync();
            try
            {
                // Drops stale bytes from earlier traffic so the read sees only the reply to this
                // request.
                _port.DiscardInBuffer();
                _buffer.Clear();
                Write(param);

                return await ReadAsync(param.EndSym, param.WaitMs, param.Encoding);
            }
            finally
            {
                _sendGate.Release();
            }
        }

        private void Write(Models.SerialExecParam param)
        {
            // The mode is matched case-insensitively, and any unrecognized mode is written as
            // text.
            switch ((param.Mode ?? "TEXT").ToUpper())
            {
                case "HEX":
                    var hex = param.Data?.ToString();
                    var bytes = HexToBytes(hex);
                    _port.Write(bytes, 0, bytes.Length);
                    break;

                case "RAW":
                    // Json.NET converts either a JSON array of byte values or a Base64 string into
                    // the byte array.
                    var raw = param.Data.ToObject<byte[]>();
                    _port.Write(raw, 0, raw.Length);
                    break;

                default:
                    // Assigns the port encoding, and it stays set for later text writes.
                    _port.Encoding = ResolveEncoding(param.Encoding);
                    _port.Write(param.Data?.ToString() ?? "");
                    break;
            }
        }

        /// <summary>
        /// Polls every 5 ms until the terminator shows up or the timeout runs out, which then
        /// throws. With no terminator it always waits the full timeout and then returns
        /// everything buffered.
        /// </summary>
        private async Task<string> ReadAsync(string end, int timeout, string encoding)
        {
            var enc = ResolveEncoding(encoding);
            // The timeout comes from WaitMs. Because the loop sleeps 5 ms between checks, the
            // actual wait can run slightly past it.
            var cts = new CancellationTokenSource(timeout);

            while (!cts.IsCancellationRequested)
            {
                if (_port.BytesToRead > 0)
                {
                    var buf = new byte[_port.BytesToRead];
                    _port.Read(buf, 0, buf.Length);
                    _buffer.Append(enc.GetString(buf));
                }

                if (!string.IsNullOrEmpty(end))
                {
                    var current = _buffer.ToString();
                    int idx = current.IndexOf(end);
                    if (idx >= 0)
                    {
                        // Example: buffer "OK\r\nXY" with terminator "\r\n" gives idx 2, returns
                        // "OK\r\n" and keeps "XY" buffered.
                        var msg = current.Substring(0, idx + end.Length);
                        _buffer.Remove(0, idx + end.Length);
                        return msg;
                    }
                }

                await Task.Delay(5);
            }

            // With a terminator set, a reply that has not shown it by the timeout is a timeout,
            // so the caller retries or reports TIMEOUT; without one the buffer is returned but
            // not cleared.
            if (!string.IsNullOrEmpty(end))
                throw new TimeoutException("等待结束符超时");
            return _buffer.ToString();
        }

        private Encoding ResolveEncoding(string enc)
            => string.IsNullOrEmpty(enc) || enc.ToUpper() == "ASCII" ? Encoding.ASCII : Encoding.UTF8;

        private byte[] HexToBytes(string hex)
        {
            // Example: "0x0A 0x1B" becomes "0A1B" and then bytes 0x0A and 0x1B. Uppercase "0X" is
            // not stripped, and a non-hex pair makes Convert.ToByte throw.
            hex = hex.Replace(" ", "").Replace("0x", "");
            if (hex.Length % 2 != 0)
                throw new Exception("HEX 长度错误");

            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);

            return bytes;
        }

        public void Dispose()
        {
            // Each step swallows its own exception, and the null checks let Dispose run twice
            // without throwing.
            try { _port?.Close(); } catch { }
            try { _port?.Dispose(); } catch { }
            _port = null;
        }
    }
}
