namespace NORRAREL.Automation.Model.DBModel
{
    /// <summary>
    /// Row of t_exp_device_status (030 SQLiteHelper); Status 1 marks a row still to upload.
    /// </summary>
    public class ExpDeviceStatusModel
    {
        public string Id { get; set; }

        public string SaveTime { get; set; }

        public int? Status { get; set; }

        public string Request { get; set; }

        public string Response { get; set; }

        public string EXTEND1 { get; set; }
        public string EXTEND2 { get; set; }
        public string EXTEND3 { get; set; }
    }
}
