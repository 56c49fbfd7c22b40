/*
 * Declares the contract of an RFID scan hub. It covers starting and stopping EPC reading (start
 * takes an IP), heap-list and task operations, uploading or abandoning scan data, and supplier or
 * repair-factory checks. Most members return ReturnMsg, while the setters and resets return
 * nothing.
 */
using FENBEVIA.Protocol;
using Entities;

namespace FENBEVIA.Services
{
    public interface IRfidSocketHub
    {
        ReturnMsg TaskReview(TaskClass tc);
        ReturnMsg UploadData(object data);
        ReturnMsg StopEpc();
        ReturnMsg StartEpc(string ip);
        void LoadTempData(TaskClass tc);
        ReturnMsg SetHeapList(int scanType);
        void SetDqsb(string log);
        void SetIp(string ip);
        ReturnMsg AbandonScanData();
        void SetReadMode(MyReadMode readMode);
        ReturnMsg AddHeapDataToTask(string[] heapNames);
        void ResetHeapFromTask(string[] heapNames);
        void AfterSelectSupplier();
        void AfterSelectRepairFactory();
        //返回错误信息，主要是用于判断扫描类型和供应商或维修工厂匹配情况
        string ValidateSupplierOrRepairFactory(bool pending);
    }
}
