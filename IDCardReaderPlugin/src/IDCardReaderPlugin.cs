/*
 * Drives a native ID-card reader for a script host. Execute receives a dynamic object whose data
 * is a JSON command and whose callback is an async delegate, and it picks a handler by Action.
 * Every handler reports back only through CallJs, as a JSON payload with success, code and msg.
 * The instance-level _opened flag is shared by all handlers: open must succeed before the read
 * actions, and each read authenticates, then loads card content, then pulls text fields, the
 * in-memory photo or the front/back image files. Each native call is wrapped so that an exception
 * becomes a failure payload, and most steps write to a size-capped log file that keeps one rotated
 * backup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace IDCardReaderPlugin
{
    /// <summary>
    /// Shape of the JSON command in p.data. Json.NET fills these by name without regard to case,
    /// and properties missing from the JSON keep their defaults, so NoJudge stays true unless the
    /// caller sends false.
    /// </summary>
    public class IdCardParam
    {
        /// <summary>
        /// Selects the handler in Execute. An unknown or missing value falls to the default branch
        /// and produces an error payload.
        /// </summary>
        public string Action { set; get; }
        /// <summary>
        /// Name of a page-level function. When it is set, CallJs sends a window[...](json) script
        /// instead of bare JSON.
        /// </summary>
        public string CallbackName { set; get; }
        /// <summary>
        /// true（默认）: 使用 CVR_AuthenticateForNoJudge 进行认证；
        /// false: 使用 CVR_Authenticate 走正常认证流程。
        /// </summary>
        public bool NoJudge { set; get; } = true;
    }

    public class IDCardReaderPlugin
    {
        /// <summary>
        /// Set only when CVR_InitComm returns 1 on some port. It is cleared by close whatever that
        /// call returns, and before a forced reconnect, and the read handlers refuse to run while
        /// it is false.
        /// </summary>
        private bool _opened = false;
        /// <summary>
        /// Checked before every log write. The value is 5 * 1024 * 1024 = 5,242,880 bytes, and the
        /// file must exceed it, not merely reach it, to be rotated.
        /// </summary>
        private const long MaxLogSizeBytes = 5 * 1024 * 1024; // 5MB，超过时轮转
        private static readonly string LogPath = @"C:\idcard_debug.log";

        #region DLL

        /// <summary>
        /// The code treats a return of 1 from these imports as success. The Get* field functions
        /// take a caller buffer plus a length passed in as its capacity, and the code decodes as
        /// many bytes as the updated length says.
        /// </summary>
        [DllImport("Termb.dll", EntryPoint = "CVR_InitComm")]
        private static extern int CVR_InitComm(int port);

        [DllImport("Termb.dll", EntryPoint = "CVR_CloseComm")]
        private static extern int CVR_CloseComm();

        [DllImport("Termb.dll", EntryPoint = "CVR_Authenticate")]
        private static extern int CVR_Authenticate();

        [DllImport("Termb.dll", EntryPoint = "CVR_AuthenticateForNoJudge")]
        private static extern int CVR_AuthenticateForNoJudge();

        /// <summary>
        /// Both read paths call this with 1 only after authentication succeeds, and read fields,
        /// photo or images only after it returns 1.
        /// </summary>
        [DllImport("Termb.dll", EntryPoint = "CVR_Read_Content")]
        private static extern int CVR_Read_Content(int active);

        [DllImport("Termb.dll", EntryPoint = "CVR_GetStatus")]
        private static extern int CVR_GetStatus();

        [DllImport("Termb.dll", EntryPoint = "GetPeopleName")]
        private static extern int GetPeopleName(Byte[] strTmp, ref int strLen);

        [DllImport("Termb.dll", EntryPoint = "GetPeopleSex")]
        private static extern int GetPeopleSex(Byte[] strTmp, ref int strLen);

        [DllImport("Termb.dll", EntryPoint = "GetPeopleNation")]
        private static extern int GetPeopleNation(Byte[] strTmp, ref int strLen);

        [DllImport("Termb.dll", EntryPoint = "GetPeopleBirthday")]
        private static extern int GetPeopleBirthday(Byte[] strTmp, ref int strLen);

        [DllImport("Termb.dll", EntryPoint = "GetPeopleAddress")]
        private static extern int GetPeopleAddress(Byte[] strTmp, ref int strLen);

        [DllImport("Termb.dll", EntryPoint = "GetPeopleIDCode")]
        private static extern int GetPeopleIDCode(Byte[] strTmp, ref int strLen);

        [DllImport("Termb.dll", EntryPoint = "GetDepartment")]
        private static extern int GetDepartment(Byte[] strTmp, ref int strLen);

        [DllImport("Termb.dll", EntryPoint = "GetStartDate")]
        private static extern int GetStartDate(Byte[] strTmp, ref int strLen);

        [DllImport("Termb.dll", EntryPoint = "GetEndDate")]
        private static extern int GetEndDate(Byte[] strTmp, ref int strLen);

        [DllImport("Termb.dll", EntryPoint = "GetLicensePath")]
        private static extern int GetLicensePath(Byte[] strTmp, ref int strLen);

        /// <summary>
        /// 直接从内存中拿取照片的 base64 数据（base64 形式的 jpg）。
        /// </summary>
        [DllImport("Termb.dll", EntryPoint = "Getbase64JpgData")]
        private static extern int Getbase64JpgData(Byte[] pData, ref int pLen);

        #endregion

        #region execute

        /// <summary>
        /// Entry point for the host. The return value is always null, and all results travel
        /// through p.callback instead. A parse failure is reported with no callback name, because
        /// none could be read, so the host receives bare JSON.
        /// </summary>
        public async Task<object> Execute(dynamic p)
        {
            Func<object, Task<object>> callback = p.callback;
            string data = (string)p.data;
            IdCardParam param = null;
            try
            {
                param = JsonConvert.DeserializeObject<IdCardParam>(data);
            }
            catch (Exception ex)
            {
                LogError("解析参数失败 raw data=" + data, ex);
                if (callback != null)
                {
                    await CallJs(null, callback, Fail("参数解析失败: " + ex.Message));
                }
                return null;
            }

            Log($"[Execute] action={param.Action}, NoJudge={param.NoJudge}, raw data={data}");

            try
            {
                // read and readWithPhoto share ReadCard and differ only in the "N"/"Y" photo flag.
                // The NoJudge value passes through unchanged to authentication.
                switch (param.Action)
                {
                    case "open":
                        await OpenDevice(param.CallbackName, callback);
                        break;
                    case "readWithPhoto":
                        await ReadCard(param.CallbackName, callback, "Y", param.NoJudge);
                        break;
                    case "readFrontAndBack":
                        await ReadFrontAndBack(param.CallbackName, callback, param.NoJudge);
                        break;
                    case "read":
                        await ReadCard(param.CallbackName, callback, "N", param.NoJudge);
                        break;
                    case "close":
                        await CloseDevice(param.CallbackName, callback);
                        break;
                    case "status":
                        await GetStatus(param.CallbackName, callback);
                        break;
                    default:
                        Log("[Execute] 未知 action=" + param.Action);
                        await CallJs(param.CallbackName, callback, Fail("未知操作: " + param.Action));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Reports anything that escaped a handler under the caller's callback name, so the
                // page still receives an answer.
                LogError("[Execute] action=" + param.Action + " 处理异常", ex);
                await CallJs(param.CallbackName, callback, Fail("异常: " + ex.Message));
            }

            return null;
        }

        #endregion

        #region open

        /// <summary>
        /// Connects by probing ports, and reuses an existing connection only while the device still
        /// reports status 1. For example, if _opened is true but CVR_GetStatus returns 0 or throws,
        /// the old connection is closed, the flag is cleared and the full port scan runs again.
        /// </summary>
        private async Task OpenDevice(string callbackName, Func<object, Task<object>> callback)
        {
            if (_opened)
            {
                // 复用旧连接前先确认设备状态，避免USB被拔插过导致旧连接失效却还声称"已连接"
                int statusOld;
                try { statusOld = CVR_GetStatus(); }
                catch (Exception ex)
                {
                    LogError("[OpenDevice] 复用旧连接前 CVR_GetStatus 调用异常，判定连接已失效", ex);
                    // -1 is not 1, so a throwing status check falls through to a reconnect.
                    statusOld = -1;
                }

                if (statusOld == 1)
                {
                    Log("[OpenDevice] 设备已打开且状态正常，跳过重复打开");
                    await CallJs(callbackName, callback, Ok("设备已打开"));
                    return;
                }

                Log($"[OpenDevice] 检测到旧连接状态异常(status={statusOld})，可能是USB被拔插过，执行强制重连");
                // Close errors are ignored, because the scan below opens a fresh connection
                // regardless.
                try { CVR_CloseComm(); } catch { }
                _opened = false;
            }

            // Ports are tried in this order, and the scan stops at the first one whose
            // CVR_InitComm returns 1; later ports are not touched.
            int[] ports = new int[] { 1001, 1002, 1003, 1004, 1, 2, 3, 4 };
            // Records each attempt, with its return code or EXCEPTION plus the message, so the
            // failure payload can show what was tried.
            var tried = new List<object>();
            foreach (var port in ports)
            {
                int ret;
                try { ret = CVR_InitComm(port); }
                catch (Exception ex)
                {
                    LogError($"[OpenDevice] CVR_InitComm(port={port}) 调用异常", ex);
                    tried.Add(new { port, ret = "EXCEPTION", msg = ex.Message });
                    continue;
                }
                tried.Add(new { port, ret });
                Log($"[OpenDevice] 尝试端口 {port}, 返回值={ret}");
                if (ret == 1)
                {
                    _opened = true;
                    Log($"[OpenDevice] 连接成功，端口: {port}");
                    await CallJs(callbackName, callback, Ok("连接成功，端口: " + port));
                    return;
                }
            }

            LogError("[OpenDevice] 未找到读卡设备，全部端口尝试: " + JsonConvert.SerializeObject(tried), null);
            // Unlike Fail, this payload adds the tried list. _opened stays false.
            await CallJs(callbackName, callback, new { success = false, code = "ERROR", msg = "未找到读卡设备", tried = tried });
        }

        #endregion

        #region close

        /// <summary>
        /// Closing when not opened is reported as a failure without calling the library. Once
        /// CVR_CloseComm returns, _opened is cleared even for a non-1 code, so a later open does a
        /// full scan; if the call throws, the flag is left as it was.
        /// </summary>
        private async Task CloseDevice(string callbackName, Func<object, Task<object>> callback)
        {
            if (!_opened)
            {
                Log("[CloseDevice] 设备未打开，无需关闭");
                await CallJs(callbackName, callback, Fail("设备未打开"));
                return;
            }
            int ret;
            try { ret = CVR_CloseComm(); }
            catch (Exception ex)
            {
                LogError("[CloseDevice] CVR_CloseComm 调用异常", ex);
                await CallJs(callbackName, callback, Fail("关闭异常: " + ex.Message));
                return;
            }
            _opened = false;
            if (ret == 1)
            {
                Log("[CloseDevice] 关闭成功");
                await CallJs(callbackName, callback, Ok("关闭成功"));
            }
            else
            {
                LogError($"[CloseDevice] 关闭失败，code={ret}", null);
                await CallJs(callbackName, callback, Fail("关闭失败，code=" + ret));
            }
        }

        #endregion

        #region status

        private async Task GetStatus(string callbackName, Func<object, Task<object>> callback)
        {
            int ret;
            try { ret = CVR_GetStatus(); }
            catch (Exception ex)
            {
                LogError("[GetStatus] CVR_GetStatus 调用异常", ex);
                await CallJs(callbackName, callback, Fail("获取状态异常: " + ex.Message));
                return;
            }
            Log($"[GetStatus] 返回值={ret}");
            // Status is queried without checking _opened. success is true only for 1, and code
            // carries the raw integer rather than the OK/ERROR strings used by the other handlers.
            await CallJs(callbackName, callback, new { success = ret == 1, code = ret, msg = (ret == 1 ? "状态正常" : "状态异常") });
        }

        #endregion

        #region read card

        /// <summary>
        /// DoReadCard runs synchronously before the first await, so the native calls complete
        /// before the callback is invoked.
        /// </summary>
        private async Task ReadCard(string callbackName, Func<object, Task<object>> callback, string withPhoto = "N", bool noJudge = true)
        {
            var result = DoReadCard(withPhoto, noJudge);
            await CallJs(callbackName, callback, result);
        }

        /// <summary>
        /// 读取身份证正反面照片：从临时目录下的 chinaidcard 文件夹读取 front.jpg（正面）和 back.jpg（背面），
        /// 返回 base64 编码的文件内容。
        /// </summary>
        private async Task ReadFrontAndBack(string callbackName, Func<object, Task<object>> callback, bool noJudge = true)
        {
            var result = DoReadFrontAndBack(noJudge);
            await CallJs(callbackName, callback, result);
        }

        /// <summary>
        /// Runs its steps in a fixed order: opened check, authentication, content load, then nine
        /// text fields and optionally the photo. Each of the first three steps can stop the read
        /// with a Fail payload. A failing field does not fail the read, because ReadField returns
        /// an empty string and that field is simply sent empty.
        /// </summary>
        private object DoReadCard(string withPhoto = "N", bool noJudge = true)
        {
            if (!_opened)
            {
                Log("[DoReadCard] 设备未打开");
                return Fail("设备未打开，请先调用open");
            }

            int authRet;
            try { authRet = Authenticate(noJudge); }
            catch (Exception ex)
            {
                LogError($"[DoReadCard] 认证调用异常(noJudge={noJudge})", ex);
                return Fail("认证调用异常: " + ex.Message);
            }
            if (authRet != 1)
            {
                string errMsg;
                // Maps the known authentication codes to messages. For example, 2 gives the
                // place-the-card hint, while an unlisted code such as 5 gives the generic text
                // with the number.
                switch (authRet)
                {
                    case 2: errMsg = "寻卡失败，请确认身份证已放置到感应区"; break;
                    case 3: errMsg = "选卡失败"; break;
                    case 4: errMsg = "未连接读卡器"; break;
                    case 0: errMsg = "动态库未加载"; break;
                    default: errMsg = "认证失败，code=" + authRet; break;
                }
                LogError($"[DoReadCard] 认证失败 code={authRet}, msg={errMsg}", null);
                return Fail(errMsg);
            }

            int readRet;
            try { readRet = CVR_Read_Content(1); }
            catch (Exception ex)
            {
                LogError("[DoReadCard] CVR_Read_Content 调用异常", ex);
                return Fail("读卡调用异常: " + ex.Message);
            }
            if (readRet != 1)
            {
                string errMsg;
                // Content-load codes use a different mapping from authentication. Here 0 means the
                // card was not read, and 99 is the library-not-loaded case.
                switch (readRet)
                {
                    case 0: errMsg = "读取失败：请确认身份证已正确放置"; break;
                    case 4: errMsg = "身份证读卡器未连接"; break;
                    case 99: errMsg = "动态库未加载"; break;
                    default: errMsg = "读卡失败，code=" + readRet; break;
                }
                LogError($"[DoReadCard] 读卡失败 code={readRet}, msg={errMsg}", null);
                return Fail(errMsg);
            }

            string name = ReadField(GetPeopleName, "Name");
            string sex = ReadField(GetPeopleSex, "Sex");
            string nation = ReadField(GetPeopleNation, "Nation");
            string birthday = ReadField(GetPeopleBirthday, "Birthday");
            string address = ReadField(GetPeopleAddress, "Address");
            string idNumber = ReadField(GetPeopleIDCode, "IDCode");
            string department = ReadField(GetDepartment, "Department");
            string startDate = ReadField(GetStartDate, "StartDate");
            string endDate = ReadField(GetEndDate, "EndDate");
            string photoBase64 = "";

            // Only the exact string "Y" requests the photo, and anything else leaves photoBase64
            // empty. If the photo read fails, the field becomes null rather than empty.
            if (withPhoto == "Y")
            {
                photoBase64 = ReadPhotoFromMemory();
            }

            // The log receives only the masked ID number from MaskId, never the full value.
            Log("[DoReadCard] 读卡成功, withPhoto=" + withPhoto + ", idNumber=" + MaskId(idNumber) + ", photo=" + (string.IsNullOrEmpty(photoBase64) ? "无" : "有"));

            return new
            {
                success = true,
                code = "OK",
                data = new
                {
                    name,
                    sex,
                    nation,
                    birthday,
                    address,
                    idNumber,
                    department,
                    startDate,
                    endDate,
                    photoBase64
                }
            };
        }

        /// <summary>
        /// Follows the same open, authenticate and load sequence as DoReadCard, but reports any
        /// non-1 code generically instead of mapping it. The result is success even when one or
        /// both images are missing; missing images are null in data, and the reason appears only in
        /// the log.
        /// </summary>
        private object DoReadFrontAndBack(bool noJudge = true)
        {
            if (!_opened)
            {
                Log("[DoReadFrontAndBack] 设备未打开");
                return Fail("设备未打开，请先调用open");
            }

            int authRet;
            try { authRet = Authenticate(noJudge); }
            catch (Exception ex)
            {
                LogError($"[DoReadFrontAndBack] 认证调用异常(noJudge={noJudge})", ex);
                return Fail("认证调用异常: " + ex.Message);
            }
            if (authRet != 1)
            {
                LogError($"[DoReadFrontAndBack] 认证失败，code={authRet}", null);
                return Fail("认证失败，code=" + authRet);
            }

            int readRet;
            try { readRet = CVR_Read_Content(1); }
            catch (Exception ex)
            {
                LogError("[DoReadFrontAndBack] CVR_Read_Content 调用异常", ex);
                return Fail("读卡调用异常: " + ex.Message);
            }
            if (readRet != 1)
            {
                LogError($"[DoReadFrontAndBack] 读卡失败，code={readRet}", null);
                return Fail("读卡失败，code=" + readRet);
            }

            // The images are taken from files in the temp folder after the content read above
            // has refreshed them.
            string dir = GetIdCardTempDir();
            string frontPath = Path.Combine(dir, "front.jpg");
            string backPath = Path.Combine(dir, "back.jpg");
            string frontBase64 = TryReadFileAsBase64(frontPath);
            string backBase64 = TryReadFileAsBase64(backPath);
            if (frontBase64 == null)
            {
                LogError("[DoReadFrontAndBack] 正面照片读取失败或不存在: " + frontPath, null);
            }
            if (backBase64 == null)
            {
                LogError("[DoReadFrontAndBack] 背面照片读取失败或不存在: " + backPath, null);
            }

            return new
            {
                success = true,
                code = "OK",
                data = new
                {
                    frontBase64,
                    backBase64
                }
            };
        }

        /// <summary>
        /// Resolves to a chinaidcard folder inside the current user's temp directory, as returned
        /// by Path.GetTempPath.
        /// </summary>
        private string GetIdCardTempDir()
        {
            return Path.Combine(Path.GetTempPath(), "chinaidcard");
        }

        /// <summary>
        /// 直接从内存读取照片的 base64 数据，去掉末尾的 \0 后返回。
        /// </summary>
        private string ReadPhotoFromMemory()
        {
            // Fixed capacity handed to the library as the in/out length. The string is built from
            // the length the library reports, not from the whole buffer.
            var buffer = new byte[77724];
            int bufferLen = buffer.Length;
            int readRet;
            try { readRet = Getbase64JpgData(buffer, ref bufferLen); }
            catch (Exception ex)
            {
                LogError("[ReadPhotoFromMemory] Getbase64JpgData 调用异常", ex);
                return null;
            }
            if (readRet != 1 || bufferLen <= 0)
            {
                LogError($"[ReadPhotoFromMemory] 读取照片失败，ret={readRet}, len={bufferLen}", null);
                return null;
            }
            // Base64 text is pure ASCII, so ASCII decoding suffices. Trailing NUL bytes within the
            // reported length are removed.
            string base64 = Encoding.ASCII.GetString(buffer, 0, bufferLen).TrimEnd('\0');
            // A buffer containing only NULs trims to empty and is treated as a failure, returning
            // null.
            if (string.IsNullOrWhiteSpace(base64))
            {
                LogError("[ReadPhotoFromMemory] 解析后的base64为空", null);
                return null;
            }
            return base64;
        }

        /// <summary>
        /// 读取磁盘文件并返回其 base64 编码，文件不存在或读取失败时返回 null。
        /// </summary>
        private string TryReadFileAsBase64(string path)
        {
            try
            {
                // Reads the whole file into memory at once. A missing file and an I/O error both
                // give null, and only the log distinguishes them.
                if (File.Exists(path))
                {
                    return Convert.ToBase64String(File.ReadAllBytes(path));
                }
                LogError("[TryReadFileAsBase64] 文件不存在: " + path, null);
            }
            catch (Exception ex)
            {
                LogError("[TryReadFileAsBase64] 读取文件失败: " + path, ex);
            }
            return null;
        }


        /// <summary>
        /// Matches the signature shared by all the Get* field imports, so ReadField can call any of
        /// them.
        /// </summary>
        private delegate int GetFieldDelegate(Byte[] strTmp, ref int strLen);

        /// <summary>
        /// 使用 GB2312 解码二代证姓名/地址等字段，解码失败时回退 ASCII。
        /// </summary>
        private string ReadField(GetFieldDelegate func, string fieldName = "")
        {
            // Each field gets a 256-byte buffer, and the library's reported length decides how
            // much of it is decoded.
            Byte[] temp = new Byte[256];
            int tempLen = temp.Length;
            int ret;
            try { ret = func(temp, ref tempLen); }
            catch (Exception ex)
            {
                LogError($"[ReadField:{fieldName}] 调用异常", ex);
                return "";
            }
            // A non-1 return or a zero or negative length yields an empty string, so one bad field
            // never aborts the card read.
            if (ret != 1 || tempLen <= 0)
            {
                LogError($"[ReadField:{fieldName}] 返回失败，ret={ret}, len={tempLen}", null);
                return "";
            }
            try
            {
                // If the runtime cannot supply GB2312, GetEncoding throws and the catch decodes
                // the same bytes as ASCII. Non-ASCII bytes then come out as '?'.
                var content = Encoding.GetEncoding("GB2312").GetString(temp, 0, tempLen);
                // Removes trailing NULs and then the surrounding whitespace, so padded fields come
                // back bare.
                return content.TrimEnd('\0').Trim();
            }
            catch (Exception ex)
            {
                LogError($"[ReadField:{fieldName}] GB2312解码失败，回退ASCII", ex);
                return Encoding.ASCII.GetString(temp, 0, tempLen).TrimEnd('\0').Trim();
            }
        }

        #endregion

        #region utils

        /// <summary>
        /// Ok and Fail build the common payload shape that the page reads: a success flag, an
        /// OK/ERROR code string and a message.
        /// </summary>
        private object Ok(string msg)
        {
            return new { success = true, code = "OK", msg = msg };
        }

        private object Fail(string msg)
        {
            return new { success = false, code = "ERROR", msg = msg };
        }

        /// <summary>
        /// 根据 noJudge 选择认证方式：false 走 CVR_Authenticate，true 走 CVR_AuthenticateForNoJudge。
        /// </summary>
        private int Authenticate(bool noJudge)
        {
            // Chooses the import from the flag. Callers wrap this in try/catch, because a library
            // that fails to load or bind surfaces as an exception from this call.
            int ret = noJudge ? CVR_AuthenticateForNoJudge() : CVR_Authenticate();
            Log($"[Authenticate] noJudge={noJudge}, 调用{(noJudge ? "CVR_AuthenticateForNoJudge" : "CVR_Authenticate")}, 返回值={ret}");
            return ret;
        }

        /// <summary>
        /// 调用 JS 回调，结果序列化为 JSON 字符串后传入。
        /// 未指定 cbName 时直接传 json；指定 cbName 时传 window['cbName'](json) 形式的脚本。
        /// </summary>
        private async Task CallJs(string cbName, Func<object, Task<object>> callback, object data)
        {
            // With no callback, the result is dropped after a log line. The handlers call CallJs
            // without testing the delegate themselves.
            if (callback == null)
            {
                Log("[CallJs] callback为null，跳过回调");
                return;
            }

            string json;
            // If the payload cannot be serialized, nothing at all is sent to the caller.
            try { json = JsonConvert.SerializeObject(data); }
            catch (Exception ex)
            {
                LogError("[CallJs] 序列化结果失败", ex);
                return;
            }

            try
            {
                if (string.IsNullOrWhiteSpace(cbName))
                {
                    await callback(json);
                }
                else
                {
                    // The name is JSON-encoded, so quotes or backslashes in it stay inside the
                    // string literal. For example, cbName onRead sends window["onRead"]({...}).
                    await callback("window[" + JsonConvert.SerializeObject(cbName) + "](" + json + ")");
                }
            }
            catch (Exception ex)
            {
                // Errors from the host callback are logged and swallowed, so Execute still
                // completes normally.
                LogError("[CallJs] 调用callback失败, cbName=" + cbName, ex);
            }
        }

        /// <summary>
        /// Keeps the first and last four characters and stars the middle. For example, "ABCDEFGHIJ"
        /// becomes "ABCD**GHIJ", and an 8-character value gets no stars at all.
        /// </summary>
        private string MaskId(string id)
        {
            // Null, empty or shorter than 8 characters yields "***", which also keeps the
            // Substring calls in range.
            if (string.IsNullOrEmpty(id) || id.Length < 8) return "***";
            return id.Substring(0, 4) + new string('*', id.Length - 8) + id.Substring(id.Length - 4);
        }

        private void Log(string message)
        {
            // The timestamp uses local time with milliseconds, in the same format that LogError
            // uses.
            WriteToLogFile($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] {message}");
        }

        private void LogError(string message, Exception ex)
        {
            // When an exception is given, its type, message and stack trace are appended on
            // separate indented lines.
            string msg = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] [ERROR] {message}";
            if (ex != null)
                msg += $"\n    Exception: {ex.GetType().Name}: {ex.Message}\n    StackTrace: {ex.StackTrace}";
            WriteToLogFile(msg);
        }

        /// <summary>
        /// 写日志到 C:\idcard_debug.log，写入前按需轮转。
        /// </summary>
        private void WriteToLogFile(string content)
        {
            // Logging failures are swallowed, so a log problem never changes a handler's result.
            try
            {
                RotateLogIfNeeded();
                File.AppendAllText(LogPath, content + "\n");
            }
            catch { }
        }

        /// <summary>
        /// 日志超过 MaxLogSizeBytes 时重命名为 .old（覆盖旧的 .old）。
        /// </summary>
        private void RotateLogIfNeeded()
        {
            try
            {
                var info = new FileInfo(LogPath);
                // Rotation happens only when the file exists and exceeds the threshold. The
                // previous .old is deleted first because the two-argument File.Move throws when
                // the destination exists, so only one backup is kept.
                if (!info.Exists || info.Length <= MaxLogSizeBytes) return;
                string oldPath = LogPath + ".old";
                if (File.Exists(oldPath))
                {
                    File.Delete(oldPath);
                }
                File.Move(LogPath, oldPath);
            }
            catch { }
        }

        #endregion
    }
}
