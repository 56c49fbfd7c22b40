/*
 * Exchanges records through two named Windows file mappings, A and B, each guarded by a named
 * mutex. WriteSharedMemoryA/B and ReadSharedMemoryA/B move a fixed-layout struct at offset 0;
 * WriteA/B copy raw bytes and ReadA/B parse the view as UTF-8 JSON. Writers and ReadA/B go through
 * InitA/InitB to create or open the mapping, while the struct readers only open an existing one.
 * Each call maps a view, locks, copies, then unlocks and unmaps in finally. Per-side fields hold
 * the last order number seen, so a repeated record reads as null.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

 namespace SharedMemory
{
    /// <summary>
    /// 共享内存读取
    /// </summary>
    public class ShareMem
    {
        //互斥体等待超时（毫秒）
        private const int WAIT_TIMEOUT = 100;

        //错误标志
        private const int ERROR_ALREADY_EXISTS = 183;

        //打开共享内存 文件类型
        private const int FILE_MAP_COPY = 0x0001;
        /// <summary>
        /// FILE_MAP_WRITE is the access InitA and InitB ask for when they map their view.
        /// </summary>
        private const int FILE_MAP_WRITE = 0x0002;
        private const int FILE_MAP_READ = 0x0004;
        /// <summary>
        /// This value is the bitwise OR of the write flag 0x0002 and the read flag 0x0004.
        /// ReadSharedMemoryA and ReadSharedMemoryB pass it both when opening the mapping and when
        /// mapping the view.
        /// </summary>
        private const int FILE_MAP_ALL_ACCESS = 0x0006;

        //控制共享内存只读  读写 只写
        private const int PAGE_READONLY = 0x02;
        /// <summary>
        /// PAGE_READWRITE is the page protection that InitA and InitB pass to CreateFileMapping.
        /// </summary>
        private const int PAGE_READWRITE = 0x04;
        private const int PAGE_WRITECOPY = 0x08;
        private const int PAGE_EXECUTE = 0x10;
        private const int PAGE_EXECUTE_READ = 0x20;
        private const int PAGE_EXECUTE_READWRITE = 0x40;
        private const int SEC_COMMIT = 0x8000000;
        private const int SEC_IMAGE = 0x1000000;
        private const int SEC_NOCACHE = 0x10000000;
        private const int SEC_RESERVE = 0x4000000;
        /// <summary>
        /// When -1 is passed as the file handle, CreateFileMapping backs the region with the system
        /// paging file instead of a file on disk, so only the name identifies it.
        /// </summary>
        private const int INVALID_HANDLE_VALUE = -1;

        //-------------共享内存函数引入--------------

        /// <summary>
        /// 发送窗口消息
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, IntPtr lParam);

        /// <summary>
        /// 创建共享内存文件
        /// </summary>
        /// <param name="hFile"></param>
        /// <param name="lpAttributes"></param>
        /// <param name="flProtect"></param>
        /// <param name="dwMaxSizeHi"></param>
        /// <param name="dwMaxSizeLow"></param>
        /// <param name="lpName"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr CreateFileMapping(Int32 hFile, IntPtr lpAttributes, UInt32 flProtect, UInt32 dwMaxSizeHi, UInt32 dwMaxSizeLow, string lpName);

        /// <summary>
        /// 打开共享内存文件
        /// </summary>
        /// <param name="dwDesiredAccess"></param>
        /// <param name="bInheritHandle"></param>
        /// <param name="lpName"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr OpenFileMapping(Int32 dwDesiredAccess, Boolean bInheritHandle, string lpName);

        /// <summary>
        /// 映射共享内存文件
        /// </summary>
        /// <param name="hFileMapping"></param>
        /// <param name="dwDesiredAccess"></param>
        /// <param name="dwFileOffsetHigh"></param>
        /// <param name="dwFileOffsetLow"></param>
        /// <param name="dwNumberOfBytesToMap"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr MapViewOfFile(IntPtr hFileMapping, UInt32 dwDesiredAccess, UInt32 dwFileOffsetHigh, UInt32 dwFileOffsetLow, UInt32 dwNumberOfBytesToMap);

        /// <summary>
        /// 关闭共享内存引用
        /// </summary>
        /// <param name="pvBaseAddress"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool UnmapViewOfFile(IntPtr pvBaseAddress);

        /// <summary>
        /// 关闭HANDLE
        /// </summary>
        /// <param name="handle"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// 获取错误信息
        /// </summary>
        /// <returns></returns>
        [DllImport("kernel32")]
        public static extern int GetLastError();

        /// <summary>
        /// 创建一个具名或无名的互斥量对象
        /// </summary>
        /// <param name="lpMutexAttributes"></param>
        /// <param name="bInitialOwner"></param>
        /// <param name="lpName"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        public static extern IntPtr CreateMutex(IntPtr lpMutexAttributes,
                                bool bInitialOwner, string lpName);

        /// <summary>
        /// 实现对互斥对象的独享， 必须为当前进程空间内的句柄
        /// </summary>
        /// <param name="hMutex"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        public static extern bool ReleaseMutex(IntPtr hMutex);

        /// <summary>
        /// 等待互斥对象
        /// </summary>
        /// <param name="hMutex"></param>
        /// <param name="dwMilliseconds"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll")]
        public static extern int WaitForSingleObject(IntPtr hMutex, int dwMilliseconds);


        /// <summary>
        /// 拷贝内存
        /// </summary>
        /// <param name="Destination"></param>
        /// <param name="Source"></param>
        /// <param name="Length"></param>
        [DllImport("kernel32.Dll")]
        private static extern void CopyMemory(IntPtr Destination, IntPtr Source, int Length);

        //-------------共享内存参数------------------
        /// <summary>
        /// 发往NVOCC共享内存名称
        /// </summary>
        private string SharedMemoryNameA = "SharedMemoryNameAaa";  //发往NVOCC共享内存名称
        ///<summary>
        ///从NVOCC接收共享内存名称
        ///</summary>
        private string SharedMemoryNameB = "SharedMemoryNameBbb";    //从NVOCC接收共享内存名称
        //共享内存文件句柄
        private IntPtr m_a_hSharedMemoryFile = IntPtr.Zero;   //共享内存文件句柄
        //共享内存写入指引
        private IntPtr m_a_pwData = IntPtr.Zero;    //写共享内存文件指引

        /// <summary>
        /// WriteSharedMemoryA allocates this unmanaged staging buffer to hold the marshaled struct.
        /// Its finally frees the buffer and sets this field back to zero, so a later FreeHGlobal
        /// call from another method is not handed a pointer that was already freed.
        /// </summary>
        private IntPtr a_intptr = IntPtr.Zero;
        //共享内存存在标志
        private bool m_a_bAlreadyExist = false;  //是否已经有共享内存存在标志

        //共享内存初始化标志     
        private bool m_a_bInit = false;   //初始化共享内存标志

        //共享内存大小
        private long m_a_MemSize = 0;     //共享内存大小

        //订单编号
        private long m_a_ewbNo = 0;

        /// <summary>
        /// This holds the last ewbNo string that ReadA returned. ReadA returns null when the JSON
        /// record in view A carries the same ewbNo again.
        /// </summary>
        private string m_a_oldEwbNo = "";
        //0-无箱量信息 1-有箱量信息    
        private int m_a_isHaveVol = 0;

        //共享内存文件句柄
        private IntPtr m_b_hSharedMemoryFile = IntPtr.Zero;   //共享内存文件句柄
        //共享内存写入指引
        private IntPtr m_b_pwData = IntPtr.Zero;    //写共享内存文件指引

        /// <summary>
        /// This is the side-B counterpart of a_intptr. WriteSharedMemoryB allocates it, and
        /// WriteSharedMemoryB frees it and resets it to zero.
        /// </summary>
        private IntPtr b_intptr = IntPtr.Zero;
        //共享内存存在标志
        private bool m_b_bAlreadyExist = false;  //是否已经有共享内存存在标志

        //共享内存初始化标志     
        private bool m_b_bInit = false;   //初始化共享内存标志

        //共享内存大小
        private long m_b_MemSize = 0;     //共享内存大小

        //订单编号
        private long m_b_ewbNo = 0;

        /// <summary>
        /// This holds the last ewbNo string that ReadB returned, and ReadB uses it the same way
        /// ReadA uses m_a_oldEwbNo.
        /// </summary>
        private string m_b_oldEwbNo = "";

        /// <summary>
        /// This is the view size in bytes used by the fixed-record methods. It is large enough for
        /// either structure, and it is the 1 MiB of ReadA, WriteA, ReadB and WriteB, so a mapping
        /// the record writers create first is large enough for their views.
        /// </summary>
        int lngSize = 1048576;

        /// <summary>
        /// The constructor maps nothing. Each read or write call sets up its own mapping and view
        /// when it runs.
        /// </summary>
        public ShareMem()
        {

        }

        /// <summary>
        /// The finalizer calls Close, so any mapping handles still stored in the fields are closed
        /// when the instance is collected.
        /// </summary>
        ~ShareMem()
        {
            Close();
        }
        /// <summary>
        /// 初始化共享内存
        /// </summary>
        /// <param name="strName">共享内存名称</param>
        /// <param name="lngSize">共享内存大小</param>
        /// <returns></returns>
        private int InitA(string strName, long lngSize)
        {
            // A size outside the range 1 to 8388608 becomes 8388608, which is 8 MiB. For example,
            // 0 or 10000000 becomes 8388608, while the 1048576 that every caller passes is kept as
            // it is.
            if (!((lngSize > 0) && (lngSize <= 8388608)))
                lngSize = 8388608;
            // The size is stored before the name is checked, so even the early return 1 updates
            // m_a_MemSize. ReadA and WriteA compare their range against this value.
            m_a_MemSize = lngSize;

            // The return codes are 0 for success, 1 for an empty name, 2 when CreateFileMapping
            // fails and 3 when MapViewOfFile fails. An empty name leaves the handle and view
            // fields untouched.
            if (strName.Length < 1)
                return 1; //非法输入参数
            // Each call replaces the stored handle. The previous handle is kept here so it can be
            // closed only once the new handle exists.
            IntPtr oldHandle = m_a_hSharedMemoryFile;
            // If a mapping with this name already exists, CreateFileMapping returns a handle to it
            // and does not create a new one; the existing object keeps the size it was created
            // with.
            m_a_hSharedMemoryFile = ShareMem.CreateFileMapping(ShareMem.INVALID_HANDLE_VALUE,
                System.IntPtr.Zero, ShareMem.PAGE_READWRITE, 0, (uint)lngSize, strName);
            // On failure the previous handle is still closed, and both flags are cleared so ReadA
            // and WriteA see the side as not initialized.
            if (m_a_hSharedMemoryFile == System.IntPtr.Zero)
            {
                //无法创建共享文件对象
                if (oldHandle != System.IntPtr.Zero) ShareMem.CloseHandle(oldHandle);
                m_a_bAlreadyExist = false;
                m_a_bInit = false;
                return 2;
            }
            // ERROR_ALREADY_EXISTS is read straight after CreateFileMapping because any later API
            // call could overwrite the last error. It only records whether the object existed
            // first and does not change the path taken.
            if (ShareMem.GetLastError() == ERROR_ALREADY_EXISTS)
                //共享文件对象已存在, 映射文件到当前进程
                m_a_bAlreadyExist = true;
            else
            {
                m_a_bAlreadyExist = false;
            }
            // The old handle is closed after the new one is open, so the named object never loses
            // its last handle in between and its contents survive the call.
            if (oldHandle != System.IntPtr.Zero) ShareMem.CloseHandle(oldHandle);

            // This maps the whole requested size at offset 0 with write access and stores the view
            // in m_a_pwData. Every A-side method then reads or writes through this pointer.
            m_a_pwData = ShareMem.MapViewOfFile(m_a_hSharedMemoryFile,
                 ShareMem.FILE_MAP_WRITE,
                 0,
                 0,
                 (uint)lngSize);
            // If the view cannot be mapped, the new handle is closed and the field is zeroed, so
            // Close later does not close it a second time.
            if (m_a_pwData == System.IntPtr.Zero)
            {
                m_a_bInit = false;
                ShareMem.CloseHandle(m_a_hSharedMemoryFile);
                m_a_hSharedMemoryFile = System.IntPtr.Zero;
                return 3; //无法创建共享文件对象
            }
            m_a_bInit = true;
            return 0;
        }

        /// <summary>
        /// InitB mirrors InitA step by step and uses the same return codes, but works on the side-B
        /// fields and the mapping named by SharedMemoryNameB.
        /// </summary>
        private int InitB(string strName, long lngSize)
        {
            // As in InitA, a size outside the range 1 to 8388608 is clamped to 8388608.
            if (!((lngSize > 0) && (lngSize <= 8388608)))
                lngSize = 8388608;
            m_b_MemSize = lngSize;

            if (strName.Length < 1)
                return 1; //非法输入参数
            IntPtr oldHandle = m_b_hSharedMemoryFile;
            m_b_hSharedMemoryFile = ShareMem.CreateFileMapping(ShareMem.INVALID_HANDLE_VALUE,
                System.IntPtr.Zero, ShareMem.PAGE_READWRITE, 0, (uint)lngSize, strName);
            if (m_b_hSharedMemoryFile == System.IntPtr.Zero)
            {
                //无法创建共享文件对象
                if (oldHandle != System.IntPtr.Zero) ShareMem.CloseHandle(oldHandle);
                m_b_bAlreadyExist = false;
                m_b_bInit = false;
                return 2;
            }
            // The last error is read straight after the create call, as in InitA. The flag it sets
            // does not change the path taken.
            if (ShareMem.GetLastError() == ERROR_ALREADY_EXISTS)
                //共享文件对象已存在, 映射文件到当前进程
                m_b_bAlreadyExist = true;
            else
            {
                m_b_bAlreadyExist = false;
            }
            // The previous B handle is closed only after the new one is obtained, so the named
            // object stays alive.
            if (oldHandle != System.IntPtr.Zero) ShareMem.CloseHandle(oldHandle);

            m_b_pwData = ShareMem.MapViewOfFile(m_b_hSharedMemoryFile,
                 ShareMem.FILE_MAP_WRITE,
                 0,
                 0,
                 (uint)lngSize);
            // On a mapping failure the new handle is closed and the field reset, the same way
            // InitA does.
            if (m_b_pwData == System.IntPtr.Zero)
            {
                m_b_bInit = false;
                ShareMem.CloseHandle(m_b_hSharedMemoryFile);
                m_b_hSharedMemoryFile = System.IntPtr.Zero;
                return 3; //无法创建共享文件对象
            }
            m_b_bInit = true;
            return 0;
        }

        /// <summary>
        /// 关闭共享内存引用、句柄
        /// </summary>
        public void Close()
        {
            // The views are unmapped and the mapping handles closed here. Each read and write
            // method already unmaps its own view in finally.
            ShareMem.UnmapViewOfFile(m_a_pwData);
            ShareMem.UnmapViewOfFile(m_b_pwData);
            ShareMem.CloseHandle(m_a_hSharedMemoryFile);
            // Zeroing the field means a second Close, for example the finalizer running after an
            // explicit Close, passes zero to CloseHandle and not the handle that was already
            // closed.
            m_a_hSharedMemoryFile = IntPtr.Zero;
            ShareMem.CloseHandle(m_b_hSharedMemoryFile);
            m_b_hSharedMemoryFile = IntPtr.Zero;
        }

        /// <summary>
        /// 读取共享内存中箱量信息
        /// </summary>
        /// <returns></returns>
        public SharedMemoryA ReadSharedMemoryA()
        {
            // The result stays null unless a new record is found. Null therefore covers a missing
            // mapping, an exception, an ewbNo of 0 and a record already returned.
            SharedMemoryA result = null;
            StuSharedMemoryA msg = new StuSharedMemoryA();
            IntPtr semp = System.IntPtr.Zero;
            try
            {
                // OpenFileMapping only opens a mapping that already exists, unlike InitA. If no
                // writer has created it yet, the handle is zero, MapViewOfFile fails, and the
                // block below is skipped.
                IntPtr vReadHandle = OpenFileMapping(ShareMem.FILE_MAP_ALL_ACCESS, false, SharedMemoryNameA);
                m_a_pwData = ShareMem.MapViewOfFile(vReadHandle,
                                                                ShareMem.FILE_MAP_ALL_ACCESS,
                                                                0,
                                                                0,
                                                                (uint)lngSize);
                // The mapping handle is closed as soon as the view exists. The mapped view keeps
                // the object alive on its own until the finally unmaps it.
                ShareMem.CloseHandle(vReadHandle);
                if (m_a_pwData != System.IntPtr.Zero)
                {
                    // CreateMutex is asked for initial ownership. A last error of 0 means the
                    // mutex was newly created and this thread already owns it. Otherwise the mutex
                    // existed, and the code waits up to WAIT_TIMEOUT, 100 ms. The wait's result is
                    // not checked, so the copy goes ahead either way.
                    semp = ShareMem.CreateMutex(System.IntPtr.Zero, true, "StuSharedMemoryA");
                    int err = ShareMem.GetLastError();
                    if (err == 0)
                    {
                        //1 创建锁成功
                    }
                    else
                    {
                        ShareMem.WaitForSingleObject(semp, WAIT_TIMEOUT);
                    }

                    // This reads exactly Marshal.SizeOf(StuSharedMemoryA) bytes from offset 0, the
                    // layout WriteSharedMemoryA copies there. Bytes beyond the struct are ignored.
                    object a_structobj = Marshal.PtrToStructure(m_a_pwData, typeof(StuSharedMemoryA));
                    msg = (StuSharedMemoryA)a_structobj;
                }
                // A record is new when its ewbNo is not zero and either the ewbNo or the isHaveVol
                // differs from the last one returned. For example, if the last return was ewbNo 5
                // with isHaveVol 0, then 5 with isHaveVol 1 is returned, and a second 5 with
                // isHaveVol 1 gives null.
                if (!msg.ewbNo.Equals(0) && !((m_a_ewbNo.Equals(msg.ewbNo)) && (m_a_isHaveVol.Equals(msg.isHaveVol))))
                {
                    /// 1. 避免重复读取信息 2.处理写入信息比较快时，消息无法被读取出来的情况
                    SharedMemoryA ar = new SharedMemoryA();
                    ar.ewbNo = msg.ewbNo;
                    ar.Long = msg.Long;
                    ar.Width = msg.Width;
                    ar.Height= msg.Height;
                    ar.Vol = msg.Vol;
                    ar.Weight = msg.Weight;
                    ar.Time = msg.Time;
                    ar.isHaveVol = msg.isHaveVol;
                    result = ar;
                    // Both values are remembered only after a record is returned, so skipped
                    // records never move the duplicate check.
                    m_a_ewbNo = result.ewbNo;
                    m_a_isHaveVol=result.isHaveVol;
                }
            }
            catch (Exception e)
            {
                // Any exception is swallowed and the method returns the result as it stands,
                // usually null.
                String err = e.Message;
            }
            finally
            {
                ShareMem.ReleaseMutex(semp);
                ShareMem.CloseHandle(semp);
                //释放内存
                Marshal.FreeHGlobal(a_intptr);
                // The view is unmapped on every call, so m_a_pwData is not usable after the method
                // returns. The next call maps it again.
                ShareMem.UnmapViewOfFile(m_a_pwData);
                // A full garbage collection is forced on every read.
                GC.Collect();
            }
            return result;
        }

        /// <summary>
        /// 读取共享内存中上报CCS信息
        /// </summary>
        /// <returns></returns>
        public SharedMemoryB ReadSharedMemoryB()
        {
            // This works like ReadSharedMemoryA on the side-B mapping and the StuSharedMemoryB
            // layout, but the duplicate check looks only at ewbNo.
            SharedMemoryB result = null;
            StuSharedMemoryB msg = new StuSharedMemoryB();

            IntPtr semp = System.IntPtr.Zero;
            try
            {
                // This only opens an existing mapping. A missing mapping leaves msg at its
                // default, whose ewbNo is 0, so the method returns null.
                IntPtr vReadHandle = OpenFileMapping(ShareMem.FILE_MAP_ALL_ACCESS, false, SharedMemoryNameB);
                m_b_pwData = ShareMem.MapViewOfFile(vReadHandle,
                                                                ShareMem.FILE_MAP_ALL_ACCESS,
                                                                0,
                                                                0,
                                                                (uint)lngSize);

                ShareMem.CloseHandle(vReadHandle);
                if (m_b_pwData != System.IntPtr.Zero)
                {
                    // The mutex is named separately from side A, so A and B operations never block
                    // each other. The same create-then-wait pattern with a 100 ms limit applies.
                    semp = ShareMem.CreateMutex(System.IntPtr.Zero, true, "StuSharedMemoryB");
                    int err = ShareMem.GetLastError();
                    if (err == 0)
                    {
                        //1 创建锁成功
                    }
                    else
                    {
                        ShareMem.WaitForSingleObject(semp, WAIT_TIMEOUT);
                    }

                    object b_structobj = Marshal.PtrToStructure(m_b_pwData, typeof(StuSharedMemoryB));
                    msg = (StuSharedMemoryB)b_structobj;
                }
                // Only a change of ewbNo counts as new. For example, after ewbNo 9 with isStop 0
                // has been returned, ewbNo 9 with isStop 1 gives null.
                if (!msg.ewbNo.Equals(0) && (!m_b_ewbNo.Equals(msg.ewbNo)))
                {
                    /// 2.处理写入信息比较快时，消息无法被读取出来的情况
                    SharedMemoryB ar = new SharedMemoryB();
                    ar.ewbNo = msg.ewbNo;
                    ar.isStop = msg.isStop;
                    ar.Time = msg.Time;
                    result = ar;
                    m_b_ewbNo = result.ewbNo;
                }
            }
            catch (Exception e)
            {
                String err = e.Message;
            }
         
            finally
            {
                ShareMem.ReleaseMutex(semp);
                ShareMem.CloseHandle(semp);
                //释放内存
                Marshal.FreeHGlobal(b_intptr);
                // The view is unmapped here and mapped again on the next read.
                ShareMem.UnmapViewOfFile(m_b_pwData);
                GC.Collect();
            }
            return result;
        }
        /// <summary>
        /// 写共享内存
        /// </summary>
        /// <param name="msg"></param>
        public int WriteSharedMemoryA(SharedMemoryA msg)
        {
            // This returns 1 on success and 0 on failure, which is the reverse of WriteA, where 0
            // means success.
            IntPtr semp = System.IntPtr.Zero;
            try
            {
                // The managed object is copied field by field into the blittable struct, and that
                // struct's memory layout is what ReadSharedMemoryA reads back.
                StuSharedMemoryA ms=new StuSharedMemoryA();
                ms.ewbNo=msg.ewbNo;
                ms.Long=msg.Long;
                ms.Width=msg.Width;
                ms.Height=msg.Height;
                ms.Vol=msg.Vol;
                ms.Weight=msg.Weight;
                ms.Time=msg.Time;
                ms.isHaveVol = msg.isHaveVol;

                // If InitA fails, nothing is written and the method returns 0.
                if (InitA(SharedMemoryNameA, lngSize) != 0)
                    return 0;

                // The mutex shares its name with ReadSharedMemoryA and ReadA, so any of them
                // running at the same moment contend for it, within the 100 ms wait.
                semp = ShareMem.CreateMutex(System.IntPtr.Zero, true, "StuSharedMemoryA");
                int err = ShareMem.GetLastError();
                if (err == 0)
                {
                    //1 创建锁成功
                }
                else
                {
                    ShareMem.WaitForSingleObject(semp, WAIT_TIMEOUT);
                    
                }
                //写共享内存  
                //将结构体转换为二进制数据 
                int lngContentSize = Marshal.SizeOf(ms);

                // For StuSharedMemoryA, Marshal.SizeOf is 64: 8 bytes for ewbNo, 5 doubles of 8
                // bytes, 8 bytes for Time and 4 bytes for isHaveVol make 60, rounded up to a
                // multiple of 8.
                a_intptr = Marshal.AllocHGlobal(lngContentSize);  //分配共享内存

                if (a_intptr != System.IntPtr.Zero)
                {
                    // The struct is marshaled into the unmanaged staging buffer first, because
                    // CopyMemory copies between two raw pointers.
                    Marshal.StructureToPtr(ms, a_intptr, true);

                    // Only the record's bytes at offset 0 are overwritten. The rest of the
                    // 1 MiB view is left unchanged.
                    ShareMem.CopyMemory(m_a_pwData, a_intptr, lngContentSize);
                    
                }             
                // Return 1 is reached once InitA has succeeded and no exception was thrown.
                return 1;
            }

            catch (Exception)
            {
                // Any exception gives 0. The finally block still releases the mutex, frees the
                // buffer and unmaps the view.
                return 0;
            }
            finally {
                ShareMem.ReleaseMutex(semp);
                ShareMem.CloseHandle(semp);

                //释放内存
                Marshal.FreeHGlobal(a_intptr);
                // The field is reset so other methods that pass a_intptr to FreeHGlobal do not
                // free this block again.
                a_intptr = IntPtr.Zero;
                // Only the view is unmapped. The mapping handle stays in m_a_hSharedMemoryFile, so
                // the named object and the record just written persist for readers until Close.
                ShareMem.UnmapViewOfFile(m_a_pwData);
            }
        }
        /// <summary>
        /// This mirrors WriteSharedMemoryA for the StuSharedMemoryB layout and returns 1 on success
        /// and 0 on failure.
        /// </summary>
        public int WriteSharedMemoryB(SharedMemoryB msg)
        {
            IntPtr semp = System.IntPtr.Zero;
            try
            {
                StuSharedMemoryB ms = new StuSharedMemoryB();
                ms.ewbNo = msg.ewbNo;
                ms.isStop = msg.isStop;
                ms.Time = msg.Time;
                // If InitB fails, nothing is written and the method returns 0.
                if (InitB(SharedMemoryNameB, lngSize) != 0)
                    return 0;

                semp = ShareMem.CreateMutex(System.IntPtr.Zero, true, "StuSharedMemoryB");
                int err = ShareMem.GetLastError();
                if (err == 0)
                {
                    //1 创建锁成功
                }
                else
                {
                    ShareMem.WaitForSingleObject(semp, WAIT_TIMEOUT);
                
                }
                    //写共享内存  
                    //将结构体转换为二进制数据 
                    int lngContentSize = Marshal.SizeOf(ms);

                    // For StuSharedMemoryB the size is 24 bytes: two 8-byte longs and a 4-byte int
                    // make 20, padded to a multiple of 8.
                    b_intptr = Marshal.AllocHGlobal(lngContentSize);  //分配共享内存

                    if (b_intptr != System.IntPtr.Zero)
                    {
                        Marshal.StructureToPtr(ms, b_intptr, true);

                        ShareMem.CopyMemory(m_b_pwData, b_intptr, lngContentSize);
                    }
                
                    // The record has been copied to offset 0 of view B, and the mapping handle is
                    // kept open after the view is unmapped.
                    return 1;
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                ShareMem.ReleaseMutex(semp);
                ShareMem.CloseHandle(semp);

                //释放内存
                Marshal.FreeHGlobal(b_intptr);
                b_intptr = IntPtr.Zero;
                ShareMem.UnmapViewOfFile(m_b_pwData);
            }

        }

        /// <summary>
        /// 读取共享内存 A
        /// </summary>
        /// <returns></returns>
        public resultInfo ReadA()
        {
            // The buffer covers the whole 1 MiB view, because the JSON text has no length prefix
            // and the whole view is decoded.
            byte[] bytData = new byte[1048576];
            int lngAddr = 0;            //写入地址，其实字节
            // This local lngSize hides the field of the same name but holds the same 1048576.
            int lngSize = 1048576;      //写入文件尺寸
            IntPtr semp = System.IntPtr.Zero;
            resultInfo ri = null;       //返回结果
            // Here the mapping is requested at 1048576 bytes. This does not enlarge a mapping
            // already created smaller, but the struct writers create it at this size too.
            InitA(SharedMemoryNameA, lngSize);

            if (lngAddr + lngSize > m_a_MemSize)
                return null;
            // m_a_bInit was just set by InitA, so a failure to create or map the mapping returns
            // null here.
            if (m_a_bInit)
            {
                // 创建互斥体
                try
                {
                    // The mutex is the same one the A struct methods use, with the same
                    // create-then-wait pattern and 100 ms limit.
                    semp = ShareMem.CreateMutex(System.IntPtr.Zero, true, "StuSharedMemoryA");
                    int err = ShareMem.GetLastError();
                    if (err == 0)
                    {
                        //1 创建锁成功
                    }
                    else
                    {
                        ShareMem.WaitForSingleObject(semp, WAIT_TIMEOUT);
                    }
                     Marshal.Copy(m_a_pwData, bytData, lngAddr, lngSize);  //读取共享到byte数组
                     // All 1048576 bytes are decoded, including the zero bytes after the JSON
                     // text.
                     String str = System.Text.Encoding.UTF8.GetString(bytData);
                     // The zero characters become spaces, so Json.NET sees only trailing
                     // whitespace after the object. Its properties map to ewbNo, result, reason
                     // and Time.
                     ri=JsonConvert.DeserializeObject<resultInfo>(str.Replace('\0',' '));
                     // The record is kept only when ewbNo is non-empty and differs from the last
                     // one returned. For example, if the last return was "A1", another "A1" gives
                     // null and "A2" is returned and remembered.
                     if (!(String.IsNullOrEmpty(ri.ewbNo)||m_a_oldEwbNo.Equals(ri.ewbNo)))
                     {
                         //防止重复读取
                         m_a_oldEwbNo = ri.ewbNo;
                     }
                     else 
                     {
                         ri = null;
                     }
                }
                catch (Exception )
                {
                    // Malformed JSON or a null ri lands here, and the finally block still unlocks
                    // and unmaps.
                    return null;
                }
                finally
                {
                    ShareMem.ReleaseMutex(semp);
                    ShareMem.CloseHandle(semp);

                    //释放内存
                    Marshal.FreeHGlobal(a_intptr);
                    ShareMem.UnmapViewOfFile(m_a_pwData);
                }
            }

            else
            {
                ////表明尚未初始化
                return null;
            }
            return ri;
        }
        
            /// <summary>
        /// 读取共享内存 B
        /// </summary>
        /// <returns></returns>
        public resultInfo ReadB()
        {
            byte[] bytData = new byte[1048576];
            int lngAddr = 0;            //写入地址，其实字节
            int lngSize = 1048576;      //写入文件尺寸
            IntPtr semp = System.IntPtr.Zero;
            resultInfo ri = null;       //返回结果
            // InitB is called with 1048576, so m_b_MemSize is 1048576 for the range check below.
            InitB(SharedMemoryNameB, lngSize);
            if (lngAddr + lngSize > m_b_MemSize)
                return ri;
            if (m_b_bInit)
            {
                // 创建互斥体
                try
                {
                    semp = ShareMem.CreateMutex(System.IntPtr.Zero, true, "StuSharedMemoryB");
                    int err = ShareMem.GetLastError();
                    if (err == 0)
                    {
                        //1 创建锁成功
                    }
                    else
                    {
                        ShareMem.WaitForSingleObject(semp, WAIT_TIMEOUT);
                    }

                    Marshal.Copy(m_b_pwData, bytData, lngAddr, lngSize);

                     // This builds the same text as ReadA does. Zero bytes are then turned into
                     // spaces before parsing.
                     String str = new String(System.Text.Encoding.UTF8.GetString(bytData).ToArray());
                     ri=JsonConvert.DeserializeObject<resultInfo>(str.Replace('\0',' '));
                    
                     // The duplicate rule here matches ReadA's but uses m_b_oldEwbNo.
                     if (!(String.IsNullOrEmpty(ri.ewbNo) || m_b_oldEwbNo.Equals(ri.ewbNo)))
                     {
                         m_b_oldEwbNo = ri.ewbNo;
                     }

                     else
                     {
                         ri = null;
                     }
                    
            
                }

                catch (Exception )
                {
                    // On any exception the method returns whatever ri held. That is null if
                    // deserialization threw, or the parsed object if only the ewbNo check threw.
                    return ri;
                }
                finally
                {
                    ShareMem.ReleaseMutex(semp);
                    ShareMem.CloseHandle(semp);
                    //释放内存
                    Marshal.FreeHGlobal(b_intptr);

                    ShareMem.UnmapViewOfFile(m_b_pwData);
                }
            }
            else
            {
                ////表明尚未初始化
                return ri;
            }
            return ri;
        }

        /// <summary>
        /// 写共享内存函数A
        /// </summary>
        /// <param name="bytData"></param>
        /// <returns>0 成功 1 没有初始化 2 内存空间溢出</returns>
        public int WriteA(byte[] bytData, int lngAddr)
        {
            // The return codes are 0 for success, 1 when InitA failed or an exception was thrown,
            // and 2 when the range check fails.
            IntPtr semp = System.IntPtr.Zero;
            int lngSize = 1048576;      //写入文件尺寸

            InitA(SharedMemoryNameA, lngSize);

            // InitA leaves m_a_MemSize at 1048576, so only an lngAddr of 0 or less passes. For
            // example, 0 + 1048576 is not greater than 1048576 and the write proceeds, while 1 +
            // 1048576 returns 2.
            if (lngAddr + lngSize > m_a_MemSize)
                return 2;
            if (m_a_bInit)
            {
                // 创建互斥体
                try
                {


                    semp = ShareMem.CreateMutex(System.IntPtr.Zero, true, "StuSharedMemoryA");
                    int err = ShareMem.GetLastError();
                    if (err == 0)
                    {
                        //1 创建锁成功
                    }
                    else
                    {
                        ShareMem.WaitForSingleObject(semp, WAIT_TIMEOUT);
                    }
                    // The whole view is zeroed first, so bytes left over from a longer earlier
                    // message do not trail the new one. ReadA decodes the full view, so those
                    // bytes would become part of its JSON text.
                    byte[] b = new byte[lngSize];
                    //写共享内存  
                    Marshal.Copy(b, lngAddr, m_a_pwData, lngSize);
                    // lngAddr is the start index within bytData, not an offset into the view. The
                    // bytes always land at the start of the view.
                    Marshal.Copy(bytData, lngAddr, m_a_pwData, bytData.Length);   
                }
                catch (Exception)
                {
                    // An exception returns 1, the same code as not initialized.
                    return 1;
                }
                finally
                {
                    ShareMem.ReleaseMutex(semp);
                    ShareMem.CloseHandle(semp);

                    //释放内存
                    Marshal.FreeHGlobal(a_intptr);
                    // The view is unmapped, but the mapping handle is kept, so the bytes remain in
                    // the named object for ReadA or another process.
                    ShareMem.UnmapViewOfFile(m_a_pwData);
                }
            }
            else
            {
                 //表明尚未初始化
                return 1;
            }
            return 0;
        }
       /// <summary>
       /// This mirrors WriteA on side B, with the same return codes and the same rule that only
       /// lngAddr 0 passes the range check.
       /// </summary>
       public int WriteB(byte[] bytData, int lngAddr)
        {
            IntPtr semp = System.IntPtr.Zero;
            int lngSize = 1048576;      //写入文件尺寸
            InitB(SharedMemoryNameB, lngSize);

            if (lngAddr + lngSize > m_b_MemSize)
                return 2;
            if (m_b_bInit)
            {
                // 创建互斥体
                try
                {

                    semp = ShareMem.CreateMutex(System.IntPtr.Zero, true, "StuSharedMemoryB");
                    int err = ShareMem.GetLastError();
                    if (err == 0)
                    {
                        //1 创建锁成功
                    }
                    else
                    {
                        ShareMem.WaitForSingleObject(semp, WAIT_TIMEOUT);
                    }
                    // View B is zeroed in full before the new bytes are copied, so ReadB never
                    // parses bytes left from an older message.
                    byte[] b = new byte[lngSize];
                    //写共享内存  
                    Marshal.Copy(b, lngAddr, m_b_pwData, lngSize);
                    // The bytes are taken from bytData starting at index lngAddr and copied to the
                    // start of view B.
                    Marshal.Copy(bytData, lngAddr, m_b_pwData, bytData.Length);
                }
                catch (Exception )
                {
                    return 1;
                }
                finally
                {
                    ShareMem.ReleaseMutex(semp);
                    ShareMem.CloseHandle(semp);

                    //释放内存
                    Marshal.FreeHGlobal(b_intptr);
                    ShareMem.UnmapViewOfFile(m_b_pwData);
                }
            }
            else
            {
                ////表明尚未初始化
                return 1;
            }
            return 0;
        }
    }


    /// <summary>
    /// NVOCC返回信息给TOMS共享内存结构
    /// </summary>
    public class resultInfo
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        private String m_ewbNo;
        /// <summary>
        /// ReadA and ReadB compare ewbNo as a string, and a null or empty value is treated as no
        /// record.
        /// </summary>
        public String ewbNo { get { return m_ewbNo; } set { m_ewbNo = value; } }
        /// <summary>
        /// 状态，1（测试完成），2（测试异常），0（测试未完成）
        /// </summary>
        private String m_result;
        /// <summary>
        /// Json.NET fills this from the JSON text and it is passed through unchecked. Its summary
        /// gives the expected codes as "1", "2" or "0".
        /// </summary>
        public String result { get { return m_result; } set { m_result = value; } }
        /// <summary>
        /// 失败原因
        /// </summary>
        private String m_reason;
        public String reason { get { return m_reason; } set { m_reason = value; } }
        /// <summary>
        /// 时间
        /// </summary>
        private String m_time;
        /// <summary>
        /// The public name Time differs from the backing field m_time, and the JSON text is matched
        /// against the public name.
        /// </summary>
        public String Time { get { return m_time; } set { m_time = value; } }   
    }

    /// <summary>
    /// TOMS发往NVOCC共享内存结构
    /// </summary>
    public class SharedMemoryB
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        private long m_ewbNo;
        /// <summary>
        /// ReadSharedMemoryB treats ewbNo 0 as no record. A writer that leaves it at 0 is never
        /// seen by ReadSharedMemoryB.
        /// </summary>
        public long ewbNo { get { return m_ewbNo; } set { m_ewbNo = value; } }
        /// <summary>
        /// 时间
        /// </summary>
        private long m_Time;
        public long Time { get { return m_Time; } set { m_Time = value; } }
        /// <summary>
        /// 是否是停机信号，1是，0否
        /// </summary>
        private int m_isStop;
        /// <summary>
        /// This is copied as it is to and from StuSharedMemoryB.isStop. A change in it alone does
        /// not make ReadSharedMemoryB report a record again.
        /// </summary>
        public int isStop { get { return m_isStop; } set { m_isStop = value; } }
    }

    /// <summary>
    /// NVOCC返回信息给TOMS共享内存结构
    /// </summary>
    public class SharedMemoryA
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        private long m_ewbNo;
        /// <summary>
        /// ewbNo 0 means no record to ReadSharedMemoryA. A nonzero value is the first half of its
        /// duplicate key.
        /// </summary>
        public long ewbNo { get { return m_ewbNo; } set { m_ewbNo = value; } }
        /// <summary>
        /// 重量
        /// </summary>
        private double m_Weight;
        /// <summary>
        /// The shared-memory struct lists Weight before Vol, but each field is copied by name, so
        /// the order of these properties does not matter.
        /// </summary>
        public double Weight { get { return m_Weight; } set { m_Weight = value; } }
        /// <summary>
        /// 体积
        /// </summary>
        private double m_Vol;
        public double Vol { get { return m_Vol; } set { m_Vol = value; } }
        /// <summary>
        /// 长度
        /// </summary>
        private double m_Long;
        public double Long { get { return m_Long; } set { m_Long = value; } }
        /// <summary>
        /// 宽度
        /// </summary>
        private double m_Width;
        public double Width { get { return m_Width; } set { m_Width = value; } }
        /// <summary>
        /// 高度
        /// </summary>
        private double m_Height;
        public double Height { get { return m_Height; } set { m_Height = value; } }
        /// <summary>
        /// 时间
        /// </summary>
        private long m_Time;
        /// <summary>
        /// Time is copied as a raw long, and no unit or epoch is applied here.
        /// </summary>
        public long Time { get { return m_Time; } set { m_Time = value; } }
        /// <summary>
        /// 是否获取箱量信息 0-无信息 1-有信息
        /// </summary>
        private int m_isHaveVol;
        /// <summary>
        /// 是否获取箱量信息 0-无信息 1-有信息
        /// </summary>
        public int isHaveVol { get { return m_isHaveVol; } set { m_isHaveVol = value; } }

        /// <summary>
        /// The output leaves out Weight and isHaveVol.
        /// </summary>
        public override string ToString()
        {
            return " ewbNo=" + this.ewbNo + ",Vol=" + this.Vol + ",Long=" + this.Long + ",Width=" + this.Width + ",Height=" + this.Height + ",Time=" + this.Time;
        }
    }



    /// <summary>
    /// NVOCC返回信息给TOMS共享内存结构
    /// </summary>
    internal struct StuSharedMemoryA
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        public long ewbNo;
        /// <summary>
        /// 重量
        /// </summary>
        public double Weight;
        /// <summary>
        /// 体积
        /// </summary>
        public double Vol;
        /// <summary>
        /// 长度
        /// </summary>
        public double Long;
        /// <summary>
        /// 宽度
        /// </summary>
        public double Width;
        /// <summary>
        /// 高度
        /// </summary>
        public double Height;
        /// <summary>
        /// 时间
        /// </summary>
        public long Time;
        /// <summary>
        /// 外理返回状态 0-无返回消息 1-有返回消息
        /// </summary>
        public int isHaveVol;
    }

    /// <summary>
    /// TOMS发往NVOCC共享内存结构
    /// </summary>
    public struct StuSharedMemoryB
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        public long ewbNo;
        /// <summary>
        /// 时间
        /// </summary>
        public long Time;
        /// <summary>
        /// 是否是停机信号，1是，0否
        /// </summary>
        public int isStop;
    }
}
