/*
 * Converts between structs and byte arrays by marshalling through a temporary block of unmanaged
 * memory sized by Marshal.SizeOf. StructToBytes copies a struct out to bytes. The ByteToStruct
 * extension rebuilds a struct from the start of an array, and returns default(T) instead of
 * throwing when the array is too short or marshalling fails.
 */
using System;
using System.Runtime.InteropServices;

namespace Tools
{
    /// <summary>
    /// Sizes and byte order of fields follow the marshalled layout of T, including any StructLayout
    /// settings, not the managed layout.
    /// </summary>
    public static class StructHelper
    {
        /// <summary>
        /// 结构体转Bytes
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="structObj"></param>
        /// <returns></returns>
        public static byte[] StructToBytes<T>(T structObj) where T : struct
        {
            //得到结构体的大小
            int size = Marshal.SizeOf(typeof(T));
            //创建byte数组
            byte[] bytes = new byte[size];
            //分配结构体大小的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //将结构体拷到分配好的内存空间
            Marshal.StructureToPtr(structObj, structPtr, false);
            //从内存空间拷贝到byte数组
            Marshal.Copy(structPtr, bytes, 0, size);
            //释放内存空间
            Marshal.FreeHGlobal(structPtr);
            //返回byte数组
            return bytes;
        }

        /// <summary>
        /// Bytes转结构体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static T ByteToStruct<T>(this byte[] bytes) where T : struct
        {
            // Bytes past the struct size are ignored, so a 20-byte array read as a 16-byte struct
            // uses bytes 0 to 15. An array that is too short, or null, gives default(T), which
            // callers cannot tell apart from real data that is all default.
            try
            {
                //得到结构体的大小
                int size = Marshal.SizeOf(typeof(T));
                //byte数组长度小于结构体的大小
                if (size > bytes.Length)
                {
                    //返回空
                    return new T();
                }
                //分配结构体大小的内存空间
                IntPtr structPtr = Marshal.AllocHGlobal(size);
                // The finally frees the unmanaged block on both the success and the failure path.
                try
                {
                    //将byte数组拷到分配好的内存空间
                    Marshal.Copy(bytes, 0, structPtr, size);
                    //将内存空间转换为目标结构体
                    return (T)Marshal.PtrToStructure(structPtr, typeof(T));
                }
                finally
                {
                    //释放内存空间
                    Marshal.FreeHGlobal(structPtr);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and turned into default(T), so ByteToStruct never throws to
                // its caller.
                Log3DCamera.LogError(ex.ToString());
                return new T();
            }
        }
    }
}
