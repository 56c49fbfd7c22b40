/*
 * Holds static shared state for image uploading. It has an enqueue task whose body is empty, an
 * initially empty list for dequeue tasks, settings for one enqueue thread taking 500 items per
 * pass, and a queue of FileInfo items. Nothing in this class starts or reads these.
 */
using common;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace NORRAREL.Automation.Business
{
    public class TaskBLL
    {
        public static System.Threading.Tasks.Task ImageUploadEnqueueThread = new System.Threading.Tasks.Task(() =>
        {
        });

        public static List<System.Threading.Tasks.Task> ImageUploadDequeueThreads = new List<System.Threading.Tasks.Task>();


        /// <summary>
        ///  0msEnqueueThread 线程数
        /// </summary>
        public static int ImageUploadEnqueueThreadCount = 1;

        /// <summary>
        /// EnqueueThread每次取出的条数
        /// </summary>
        public static int ImageUploadEnqueueThreadTakeCount = 500;

        /// <summary>
        /// 照片上传队列
        /// </summary>
        public static QueueHelp<System.IO.FileInfo> ImageUploadQueue = new QueueHelp<System.IO.FileInfo>();
    }
}
