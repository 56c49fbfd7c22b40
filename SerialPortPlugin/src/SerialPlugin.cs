/*
 * Entry point for a host that passes an object holding a JSON string in data and an optional async
 * callback. Execute deserializes the request and dispatches on OpType to open, send, close, list
 * or query a port. Open connections persist between calls in a dictionary keyed by port name, so
 * Init must run before Send can reach that port. Each operation reports its result by passing the
 * callback a script line that calls the window function named in the matching callback field.
 * Execute itself returns null.
 */
using Newtonsoft.Json;
using SerialPortPlugin.Models;
using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Threading.Tasks;

namespace SerialPortPlugin
{
    public class SerialPlugin
    {
        /// <summary>
        /// 每个串口一条连接
        /// key = PortName（COM3 / /dev/ttyUSB0）
        /// </summary>
        private readonly ConcurrentDictionary<string, SerialConnection>
            _connections = new ConcurrentDictionary<string, SerialConnection>();

        public async Task<object> Execute(object p)
        {
            dynamic input = p;

            // Any non-null callback must be exactly this delegate type, or the cast throws.
            Func<object, Task<object>> callback = input.callback != null
                ? (Func<object, Task<object>>)input.callback
                : null;
            string data = (string)input.data;

            SerialDataInfo param = JsonConvert.DeserializeObject<SerialDataInfo>(data);

            // An OpType matching no case does nothing and reports nothing.
            switch (param.OpType)
            {
                case "Init":
                    await Init(param, callback);
                    break;

                case "Send":
                    await Send(param, callback);
                    break;

                case "Close":
                    await Close(param, callback);
                    break;

                case "List":
                    await ListPorts(param, callback);
                    break;

                case "IsOpen":
                    await IsOpen(param, callback);
                    break;
            }

            return null;
        }

        #region 打开串口（持久）

        private async Task Init(
            SerialDataInfo param,
            Func<object, Task<object>> callback)
        {
            SerialInitParam p = param.SerialInitParam;

            string key = p.PortName;

            // An already open port returns success without reconfiguring it, and the settings in
            // this request are ignored. A closed entry is disposed and removed so it can be
            // reopened.
            if (_connections.TryGetValue(key, out var existing))
            {
                if (existing.IsOpen)
                {
                    await CallJs(param.InitCallback, callback,
                        Ok("串口已存在且已打开"));
                    return;
                }

                existing.Dispose();
                _connections.TryRemove(key, out _);
            }

            try
            {
                // Failures from the constructor or Open, such as a bad parity name or a missing
                // port, reach the catch and are reported with their message.
                var conn = new SerialConnection(p);
                conn.Open();
                // The connection is stored only after Open succeeds.
                _connections[key] = conn;

                await CallJs(param.InitCallback, callback,
                    Ok("串口打开成功 " + key));
            }
            catch (Exception ex)
            {
                await CallJs(param.InitCallback, callback,
                    Fail(ex.Message));
            }
        }

        #endregion

        #region 发送数据（RequestResponse）

        private async Task Send(
            SerialDataInfo param,
            Func<object, Task<object>> callback)
        {
            SerialExecParam exec = param.SerialExecParam;
            SerialInitParam init = param.SerialInitParam;

            // Send reads SerialInitParam only to find the port name.
            string key = init.PortName;

            if (!_connections.TryGetValue(key, out var conn))
            {
                await CallJs(param.SendCallback, callback,
                    Fail("串口不存在"));
                return;
            }

            if (!conn.IsOpen)
            {
                await CallJs(param.SendCallback, callback,
                    Fail("串口未打开"));
                return;
            }

            // A negative Retry still yields one attempt.
            int maxTry = Math.Max(1, exec.Retry + 1);
            Exception lastEx = null;

            for (int i = 1; i <= maxTry; i++)
            {
                try
                {
                    string response = await conn.SendAsync(exec);

                    await CallJs(param.SendCallback, callback,
                        new
                        {
                            Success = true,
                            ErrorCode = "OK",
                            Try = i,
                            Response = response
                        });

                    return;
                }
                catch (Exception ex)
                {
                    lastEx = ex;

                    // The pause reuses WaitMs and is skipped after the last attempt.
                    if (i < maxTry)
                        await Task.Delay(exec.WaitMs);
                }
            }

            // Every exhausted attempt is reported as TIMEOUT, including non-timeout errors such as
            // bad hex. Response then carries the last exception message.
            await CallJs(param.SendCallback, callback,
                new
                {
                    Success = false,
                    ErrorCode = "TIMEOUT",
                    Response = lastEx?.Message
                });
        }

        #endregion

        #region 关闭串口

        private async Task Close(
            SerialDataInfo param,
            Func<object, Task<object>> callback)
        {
            string key = param.SerialInitParam.PortName;

            // Success is reported even when no connection existed for the name.
            if (_connections.TryRemove(key, out var conn))
            {
                conn.Dispose();
            }

            await CallJs(param.CloseCallback, callback, Ok("串口已关闭"));
        }

        #endregion

        private async Task ListPorts(
            SerialDataInfo param,
            Func<object, Task<object>> callback)
        {
            // Lists every port the system reports, not only those held in the dictionary.
            string[] list = SerialPort.GetPortNames();

            await CallJs(param.ListCallback, callback, new
            {
                Success = true,
                ErrorCode = "OK",
                Ports = list
            });
        }
        private async Task IsOpen(
        SerialDataInfo param,
        Func<object, Task<object>> callback)
        {
            string key = param.SerialInitParam.PortName;

            bool open = false;

            // An unknown port reports IsOpen false while Success stays true.
            if (_connections.TryGetValue(key, out var conn))
                open = conn.IsOpen;

            await CallJs(param.ConnectCallback, callback, new
            {
                Success = true,
                ErrorCode = "OK",
                IsOpen = open
            });
        }

        private object Ok(string msg) => new { Success = true, ErrorCode = "OK", Message = msg };
        private object Fail(string msg) => new { Success = false, ErrorCode = "ERROR", Message = msg };

        private async Task CallJs(string cbName,
                                  Func<object, Task<object>> callback,
                                  object data)
        {
            // Without a callback or a function name, the operation still runs, but no result is
            // delivered.
            if (callback == null || string.IsNullOrWhiteSpace(cbName))
                return;

            var json = JsonConvert.SerializeObject(data);
            // Quotes the name in single quotes and escapes it so it stays one string literal. For
            // example, onInit becomes window['onInit']({...}).
            var name = JsonConvert.ToString(cbName, '\'', StringEscapeHandling.EscapeNonAscii);
            await callback($"window[{name}]({json})");
        }
    }
}
