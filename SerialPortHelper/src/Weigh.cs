/*
 * Reads weight readings from a serial-port scale and returns one only after the newest readings
 * settle within a threshold. GetStableWeight holds weightLock, opens the port on first use and
 * starts one background thread. It then polls the port itself, appending the text to the shared
 * weightStringBuilder and parsing it through ParseWeight and ItemToWeight. While a weighing runs,
 * manualResetEvent is reset so ConsumeSerialData waits; once the event is set, that loop keeps
 * appending port text to the same buffer, and GetBeforeWeight trims that backlog at the start of
 * the next weighing. Results go to CommonData, and negative return values signal a timeout or a
 * changed current code.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using common;
using Global;
using Newtonsoft.Json.Linq;

namespace SerialPortHelper
{
    public class Weigh
    {
        /// <summary>
        /// Matches a raw item of two digits, a dot and four digits, before the item is reversed;
        /// GetSerialPortWeight uses it to pick out weight items.
        /// </summary>
        private static Regex weightRegex = new Regex("\\d{2}\\.\\d{4}");
        /// <summary>
        /// Shared text buffer: ConsumeSerialData appends to it between weighings, ParseWeight
        /// appends every read during one, and GetBeforeWeight or Clear trims it at the start; every
        /// access happens under weightLock.
        /// </summary>
        private static StringBuilder weightStringBuilder = new StringBuilder();

        /// <summary>
        /// Runs the action only when the WeightConfig section has a non-empty value under name, so
        /// unset serial settings keep the SerialPort defaults.
        /// </summary>
        internal static void RunIfConfigured(string name, Action action)
        {
            if (!string.IsNullOrEmpty(NorrarelSetting.Instance.Get("WeightConfig", name, null)))
            {
                action();
            }
        }

        /// <summary>
        /// Reads and parses the JSON file again on each access; a missing or malformed file throws
        /// from the getter.
        /// </summary>
        private static object Config => JObject.Parse(File.ReadAllText("config/Config.Json"));
        /// <summary>
        /// Default pattern for ParseWeight's regex branch; the two-argument GetStableWeight
        /// replaces it, and the replacement stays for later calls.
        /// </summary>
        private static Regex regex = new Regex("=\\d{2}\\.\\d{4}", RegexOptions.Multiline);
        private static string regexStr = "";


        private static SerialPort _mySerialPort;
        /// <summary>
        /// Set at class load, so the 30-second discard in GetStableWeight triggers only when a call
        /// comes 30 or more seconds after load or after the last successful weighing.
        /// </summary>
        private static DateTime? lastExecutionTime = DateTime.Now;
        private static bool isStartConsumeThread;
        private static Thread consumeThread;
        /// <summary>
        /// Starts unsignalled; GetStableWeight resets it at each weighing and sets it before each
        /// return, and ConsumeSerialData proceeds only while it is set.
        /// </summary>
        private static ManualResetEvent manualResetEvent = new ManualResetEvent(false);

        private static event Action<double> OnGetStableWeightAsync;

        public static string currentCode = string.Empty;

        public static double GetStableWeight(string key, Regex reg)
        {
            regex = reg;
            return GetStableWeight(key);
        }

        /// <summary>
        /// Blocks under weightLock until count readings settle, then returns the count-th newest;
        /// returns -1.0 once WaitTime milliseconds pass with no stable set, and -3.0 when
        /// GlobalCommonConfig.currentCode holds a different non-empty key.
        /// </summary>
        public static double GetStableWeight(string key)
        {
            lock (weightLock)
            {
                var startMs = Environment.TickCount;
                // A positive configured count keeps a short tail of buffered text, so recent
                // readings can count toward stability; otherwise the whole backlog is dropped.
                if (NorrarelCommonConfig.Default.GetBeforeWeightCount > 0)
                {
                    GetBeforeWeight(NorrarelCommonConfig.Default.GetBeforeWeightCount);
                }
                else
                {
                    weightStringBuilder.Clear();
                }

                LogHelper.WeighWriteLog("开始取重：" + key);

                // Pauses the background reader, which in any case cannot append while this method
                // holds weightLock.
                manualResetEvent.Reset();
                decimal minWeight = Convert.ToDecimal(GlobalConfig.WeighConfig.MinValue);
                if (maxWeight == 0)
                {
                    maxWeight = Convert.ToDecimal(NorrarelSetting.Instance.Get("weight", "maxweight", "10000000"));
                }

                var count = GlobalConfig.WeighConfig.SampleCount;
                var threshold = Convert.ToDecimal(GlobalConfig.WeighConfig.VarianceThreshold);
                if (threshold == 0)
                {
                    threshold = 0.02M;
                }

                if (count > 10)
                {
                    count = 10;
                }

                if (_mySerialPort?.IsOpen != true)
                {
                    _mySerialPort = new SerialPort(GlobalConfig.WeighConfig.PortName,
                        GlobalConfig.WeighConfig.BaudRate);
                    // The 2000 ms cap on WaitTime is applied only on this path, when the port is
                    // being opened.
                    if (GlobalConfig.WeighConfig.WaitTime > 2000)
                    {
                        GlobalConfig.WeighConfig.WaitTime = 2000;
                    }

                    RunIfConfigured("Parity", () => { _mySerialPort.Parity = (Parity)WeightConfig.Default.Parity; });
                    RunIfConfigured("DataBits", () => { _mySerialPort.DataBits = WeightConfig.Default.DataBits; });
                    RunIfConfigured("StopBits", () => { _mySerialPort.StopBits = (System.IO.Ports.StopBits)WeightConfig.Default.StopBits; });
                    LogHelper.WeighWriteLog(
                        $"开始开启串口:{_mySerialPort.PortName}-{_mySerialPort.BaudRate}");
                    _mySerialPort.Open();
                    LogHelper.WeighWriteLog(
                        $"成功开启串口:{_mySerialPort.PortName}-{_mySerialPort.BaudRate}");
                }

                // Started once per process; the flag is not cleared if the thread's loop ends.
                if (!isStartConsumeThread)
                {
                    consumeThread = new Thread(ConsumeSerialData);
                    consumeThread.IsBackground = true;
                    consumeThread.Start();
                    isStartConsumeThread = true;
                }


                DateTime dt = DateTime.Now;
                int readCount = 0;
                // True when the last successful weighing ended 30 or more seconds ago; the first
                // read is then thrown away and the timeout clock restarts.
                bool discardFirstRead = lastExecutionTime != null && DateTime.Now >= lastExecutionTime.Value.AddSeconds(30);
                string s;
                decimal[] samples;
                while (true)
                {
                    // Another item has become current, so this weighing is abandoned.
                    if (key != GlobalCommonConfig.currentCode &&
                        !string.IsNullOrEmpty(GlobalCommonConfig.currentCode))
                    {
                        manualResetEvent.Set();
                        return -3.0;
                    }

                    readCount++;
                    if ((DateTime.Now - dt).TotalMilliseconds >= GlobalConfig.WeighConfig
                         .WaitTime)
                    {
                        manualResetEvent.Set();
                        return -1.0;
                    }

                    s = _mySerialPort.ReadExisting();
                    if (discardFirstRead)
                    {
                        LogHelper.WeighWriteLog("30S超时，重新获取重量，废弃数据：" + s);
                        readCount = 0;
                        discardFirstRead = false;
                        dt = DateTime.Now;
                    }
                    else
                    {
                        // With SkipFirst set to "1", the first read is blanked and never reaches
                        // the buffer; after a 30-second discard, readCount restarts at 0, so the
                        // following read is blanked as well.
                        if (WeightConfig.Default.SkipFirst == "1" && readCount == 1)
                        {
                            s = string.Empty;
                        }


                        if (string.IsNullOrEmpty(s))
                        {
                            Thread.Sleep(10);
                        }
                        else
                        {
                            LogHelper.WeighWriteLog("串口数据：" + s);

                            if (maxWeight == 0)
                            {
                                maxWeight = 10000000M;
                            }

                            // ParseWeight returns the oldest reading first, so reversing puts the
                            // newest at index 0. The minimum filter runs after Take, so a reading
                            // at or below MinValue shrinks the set and fails the stability check
                            // for this read.
                            samples = ParseWeight(s).AsEnumerable().Reverse().Take(count).Skip(0)
                                .Where(f => f > minWeight && f <= decimal.MaxValue)
                                .ToArray();

                            LogHelper.WeighWriteLog("重量样本：" + string.Join<decimal>(",", samples));
                            // Stable only when at least count samples remain and the newest
                            // (samples[0]) and the count-th newest differ by no more than threshold.
                            // Example: count 3, threshold 0.02, samples 1.235,1.240,1.250 differ
                            // by 0.015 and pass.
                            if (samples.Count() >= count && Math.Abs(samples[count - 1] - samples[0]) <= threshold)
                            {
                                break;
                            }
                        }
                    }
                }

                lastExecutionTime = DateTime.Now;
                // Uses the count-th newest sample; in the example above, that is 1.250.
                var weight = Convert.ToDouble(samples[count - 1]);
                var endMs = Environment.TickCount;
                LogHelper.WeighWriteLog($"取重结果：({key}):{weight}，耗时：{endMs - startMs} ms+");
                CommonData.SetWeight(key, weight);
                CommonData.SafeTaskWeight = true;
                manualResetEvent.Set();
                return weight;
            }
        }

        /// <summary>
        /// Keeps the last count*8 + (Length % 8) characters of the buffer, or everything when the
        /// buffer is shorter. Example: length 50 and count 3 give mod 2 and num 26, so the newest
        /// 26 characters stay.
        /// </summary>
        private static void GetBeforeWeight(int count = 3)
        {
            LogHelper.WeighWriteLog($"处理过期数据({count})：{weightStringBuilder}");
            var mod = weightStringBuilder.Length % 8;
            var num = count * 8 + mod;
            if (weightStringBuilder.Length < num)
            {
                return;
            }

            var result = weightStringBuilder.ToString(weightStringBuilder.Length - num, num);
            weightStringBuilder.Clear();
            weightStringBuilder.Append(result);
        }

        /// <summary>
        /// Between weighings, drains the port into the shared buffer every 10 ms; any exception
        /// ends the loop and the thread without logging.
        /// </summary>
        private static void ConsumeSerialData()
        {
            try
            {
                while (true)
                {
                    manualResetEvent.WaitOne();
                    lock (weightLock)
                    {
                        if (_mySerialPort?.IsOpen == true)
                        {
                            var tmp = _mySerialPort.ReadExisting();
                            weightStringBuilder.Append(tmp);
                        }
                    }

                    Thread.Sleep(10);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Reads until the port returns text, then walks '='-separated items newest first, keeping
        /// those that match weightRegex and reversing each before parsing. With exactly
        /// samplesCount values at or above MinValue, it returns their maximum and true when max
        /// minus min is within threshold, otherwise all of them and false. Failing that, it returns
        /// the newest matching item alone, flagged false, or null when none exists or it is below
        /// MinValue.
        /// </summary>
        private static ValueTuple<decimal[], bool> GetSerialPortWeight(string key, int samplesCount, decimal threshold)
        {
            LogHelper.WeighWriteLog("开始取重：" + key);
            decimal minWeight = Convert.ToDecimal(GlobalConfig.WeighConfig.MinValue);

            string str;
            while (true)
            {
                str = _mySerialPort.ReadExisting();
                if (!string.IsNullOrEmpty(str))
                {
                    break;
                }

                Thread.Sleep(10);
            }


            LogHelper.WeighWriteLog("新算法串口数据：" + str);

            var items = str?.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).AsEnumerable().Reverse();
            // Example: the item 52.1000 reversed reads 0001.25 and parses as 1.25.
            var strs = items?.Where(f => weightRegex.IsMatch(f)).Select(f => new string(f.Reverse().ToArray())).Select(decimal.Parse)
                .Where(fx => fx >= minWeight)
                .Take(samplesCount);

            if (strs != null && strs.Count() == samplesCount)
            {
                var samples = strs.ToList();
                var maxo = samples.Max();
                var mino = samples.Min();
                if (maxo - mino <= threshold)
                {
                    return (new[] { maxo }, true);
                }
                else
                {
                    return (samples.ToArray(), false);
                }
            }

            var strWeight = items.FirstOrDefault(f => weightRegex.IsMatch(f));
            if (strWeight == null)
            {
                return (null, false);
            }

            strWeight = new string(strWeight.Reverse().ToArray());

            LogHelper.WeighWriteLog("称重新算法：单次获得样本重量：" + strWeight);

            decimal weight = Convert.ToDecimal(strWeight);
            if (weight < minWeight)
            {
                LogHelper.WeighWriteLog($"当前重量{weight}小于设置的最小重量{minWeight}");
                return (null, false);
            }
            else
            {
                LogHelper.WeighWriteLog($"最终重量：{key}-{weight}");
                return (new[] { weight }, false);
            }
        }

        /// <summary>
        /// Appends str to the shared buffer and parses the whole accumulated text, oldest reading
        /// first, so readings from earlier polls of the same weighing are included.
        /// </summary>
        private static decimal[] ParseWeight(string str)
        {
            weightStringBuilder.Append(str);
            if (string.IsNullOrEmpty(WeightConfig.Default.WeightRegex))
            {
                var parseSource = weightStringBuilder.ToString();
                LogHelper.WeighWriteLog($"parse source:" + parseSource);
                var strs = parseSource.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                LogHelper.WeighWriteLog($"strs length:{strs.Count}");
                // A final piece whose length differs from the one before it is taken as incomplete
                // and dropped; with a single piece, nothing is dropped.
                if (strs.Count >= 2 && strs[strs.Count - 1].Length != strs[strs.Count - 2].Length)
                {
                    strs.RemoveAt(strs.Count - 1);
                }

                var weights = strs.Select(ItemToWeight).ToArray();
                LogHelper.WeighWriteLog("重量解析结果：" + string.Join(",", weights));
                return weights;
            }
            else
            {
                // A non-empty WeightRegex setting only selects this branch; the pattern applied is
                // the static regex field.
                var weights = regex.Matches(weightStringBuilder.ToString()).OfType<Match>().Select(f => ItemToWeight(f.Value)).ToArray();
                LogHelper.WeighWriteLog("重量解析结果：" + string.Join(",", weights));
                return weights;
            }
        }

        /// <summary>
        /// Strips leading '=' characters and reverses the text before parsing with the invariant
        /// culture; text that fails to parse yields 0.
        /// </summary>
        private static decimal ItemToWeight(string str)
        {
            var reversed = new string(str.TrimStart('=').Reverse().ToArray());
            var result = default(decimal);
            decimal.TryParse(reversed, NumberStyles.Number, CultureInfo.InvariantCulture, out result);
            return result;
        }

        private static readonly object weightLock = new object();

        /// <summary>
        /// Loaded once from the weight/maxweight setting while it is still zero.
        /// </summary>
        private static decimal maxWeight;
    }
}
