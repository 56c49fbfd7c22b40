/*
 * Models the selected scan task and turns it into display rows. TypeSiteInfoTGetTaskClass builds a
 * task from one of three site-info row types, and ClearTask resets it. Other code then reads it,
 * such as the upload code through IsRepairIn, IsNewPackageIn, SITE_CODE and APPLY_ID. The
 * getTCListString methods render the fields as string arrays for three list layouts, mapping
 * package type, issue state, status and business type to labels.
 */
using Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using FENBEVIA.View.Vo;

namespace FENBEVIA.Protocol
{
    public class TaskClass
    {
        public void ClearTask()
        {
            // Clears task fields, but SITE_CODE and SITE_NAME fall back to the local site from
            // Global instead of blanks. PACKAGE_TYPE, BUSINESS_TYPE, AlreadyOperatedNum,
            // AlreadyOperatedNumLocal and LastUploadTime keep their values.
            this.APPLY_ID = 0;
            this.APPLY_STATUS = 0;
            this.ROW_ID = 0;
            this.Scan_Issue = false;
            this.Scan_SelectCount = 0;
            this.Scan_Site = "";
            this.Scan_Type = default(ScanTypeItem);
            this.SITE_CODE = Global.siteCode;
            this.SITE_NAME = Global.siteName;
            this.TaskNum = 0;
            this.Task_Date = "";
            this.Task_Isup = 0;
            this.USER_SITE = "";
        }
        /// <summary>
        /// 参数只能是 SiteInfoT、SiteInfoDO和 SiteInfoDI三种类型 通过类型强转成TaskClass
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sit2"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static TaskClass TypeSiteInfoTGetTaskClass<T>(T sit2, int type)
        {
            TaskClass dw = new TaskClass();
            // Chooses the branch by full runtime type name, so a null argument throws. Any other
            // type returns a TaskClass holding only default values.
            string lx = sit2.GetType().ToString();
            if (lx.Equals("Entities.SiteInfoT"))
            {
                SiteInfoT sit = sit2 as SiteInfoT;
                dw.Scan_Type = (ScanTypeItem)type;
                dw.Task_Date = DateTime.Now.ToString("yyyyMMdd");
                dw.Scan_Issue = false;
                dw.Scan_SelectCount = 0;
                dw.Scan_Site = Global.siteCode;
                dw.SITE_CODE = sit.SITE_CODE;
                dw.SITE_NAME = sit.SITE_NAME;
                dw.USER_SITE = sit.USER_SITE;
                dw.TaskNum = int.Parse(sit.APPLY_REAL_NUM);
                dw.ROW_ID = sit.ROW_ID;
                dw.APPLY_STATUS = sit.APPLY_STATUS;
                dw.APPLY_ID = sit.APPLY_ID;
                dw.PACKAGE_TYPE = sit.PACKAGE_TYPE;
                dw.BUSINESS_TYPE = sit.BUSINESS_TYPE;
            }
            else if (lx.Equals("Entities.SiteInfoDO"))
            {
                // Here the site comes from ACCEPT_SITE_CODE and the apply id from TASK_ID.
                // BUSINESS_TYPE stays 0, which getTCListString shows as 出港.
                SiteInfoDO sit = sit2 as SiteInfoDO;
                dw.Scan_Type = (ScanTypeItem)type;
                dw.Task_Date = DateTime.Now.ToString("yyyyMMdd");
                dw.Scan_Issue = false;
                dw.APPLY_STATUS = sit.TASK_STATUS;
                dw.Scan_SelectCount = 0;
                dw.Scan_Site = Global.siteCode;
                dw.SITE_CODE = sit.ACCEPT_SITE_CODE;
                dw.SITE_NAME = sit.SITE_NAME;
                dw.USER_SITE = "";
                dw.TaskNum = int.Parse(sit.ALLOCATION_NUM);
                dw.ROW_ID = sit.ROW_ID;
                dw.APPLY_ID = sit.TASK_ID;
                dw.PACKAGE_TYPE = sit.PACKAGE_TYPE;
            }
            else if (lx.Equals("Entities.SiteInfoDI"))
            {
                // Only this branch marks the task as issued, and it takes CALL_OUT_SITE_CODE as
                // the site. PACKAGE_TYPE is not copied and stays 0.
                SiteInfoDI sit = sit2 as SiteInfoDI;
                dw.Scan_Type = (ScanTypeItem)type;
                dw.Task_Date = DateTime.Now.ToString("yyyyMMdd");
                dw.Scan_Issue = true;
                dw.APPLY_STATUS = sit.TASK_STATUS;
                dw.Scan_SelectCount = 0;
                dw.Scan_Site = Global.siteCode;
                dw.SITE_CODE = sit.CALL_OUT_SITE_CODE;
                dw.SITE_NAME = sit.SITE_NAME;
                dw.USER_SITE = "";
                dw.TaskNum = int.Parse(sit.ALLOCATION_NUM);
                dw.ROW_ID = sit.ROW_ID;
                dw.APPLY_ID = sit.TASK_ID;
            }
            return dw;
        }
        /// <summary>
        /// 获取字符串变量名称
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exp"></param>
        /// <returns></returns>
        public static string GetVarName<T>(Expression<Func<T, T>> exp)
        {
            // The lambda body must be a member access or the cast throws; GetVarName<int>(x =>
            // task.TaskNum) returns "TaskNum".
            MemberExpression outExp = (MemberExpression)exp.Body;
            return outExp.Member.Name;
        }
        public string Task_Date { get; set; }
        public bool Scan_Issue { get; set; }
        public int Task_Isup { get; set; }
        public long Scan_SelectCount { get; set; }
        /// <summary>
        /// Json.NET reads and writes this property through ScanTypeConvert.
        /// </summary>
        [JsonConverter(typeof(ScanTypeConvert))]
        public ScanTypeItem Scan_Type { get; set; }
        public string Scan_Site { get; set; }
        public String SITE_NAME { get; set; }
        public String SITE_CODE { get; set; }
        public String USER_SITE { get; set; }
        public int TaskNum { get; set; }
        public int AlreadyOperatedNum { get; set; }
        public string LastUploadTime { get; set; }
        public int ROW_ID { get; set; }
        public int APPLY_STATUS { get; set; }
        public int APPLY_ID { get; set; }
        public int PACKAGE_TYPE { get; set; }
        public int BUSINESS_TYPE { get; set; }

        /// <summary>
        /// 只在本地显示，每次清空重启之后都会置零
        /// </summary>
        public int AlreadyOperatedNumLocal { get; set; }

        public bool save()
        {
            return true;
        }
        public string ScanTypeName()
        {
            return Global.GetScanType((int)Scan_Type);
        }
        public static List<TaskClass> readDataTaskClass()
        {
            return null;
        }


        public string[] getTCListString()
        {
            // Columns are apply id, scan type name, issued or not, selected count, planned count,
            // site name and package label. The last column is 出港 when BUSINESS_TYPE is in
            // OutboundTypes (0 or 2) and 进港 otherwise, so 1 gives 进港.
            string[] lvi = new string[] 
            {
               this.APPLY_ID+"", this.ScanTypeName(),this.Scan_Issue?"已发放":"未发放",this.Scan_SelectCount+"",this.TaskNum+"",this.SITE_NAME,this.ConvertPackageType(this.PACKAGE_TYPE),
              OutboundTypes.Contains(this.BUSINESS_TYPE)?"出港":"进港"
            };
            return lvi;
        }
        /// <summary>
        /// Per-instance map from package type code to label. Codes without an entry, such as 2, are
        /// shown by ConvertPackageType as the bare number.
        /// </summary>
        private Dictionary<int, string> packageTypeDisplay = new Dictionary<int, string>
        {
            [1]="普通", [3]="文件", [4]="Vip", [5]="循环箱"
        };
        private string ConvertPackageType(int packageType)
        {
            if (packageTypeDisplay.ContainsKey(packageType))
            {
                return packageTypeDisplay[packageType];
            }
            else
            {
                return packageType + string.Empty;
            }
        }
        public string[] getTCListString1()
        {
            // APPLY_STATUS 2 shows 待确认 and every other value shows 已确认. The 调拨入库 label and the 拨出方
            // prefix are fixed.
            string[] lvi = new string[]
           {
                this.APPLY_ID+"", this.ScanTypeName(), this.APPLY_STATUS.Equals(2)?"待确认":"已确认","调拨入库", this.TaskNum+"","拨出方："+this.SITE_NAME
           };
            return lvi;
        }
        public string[] getTCListString2()
        {
            string[] lvi = new string[]
           {
                this.APPLY_ID+"","调入确认", this.SITE_CODE, this.SITE_NAME, this.TaskNum+""
           };
            return lvi;
        }
        /// <summary>
        /// 是否是新单入库
        /// </summary>
        public bool IsNewPackageIn => this.Scan_Type== ScanTypeItem.ADVANCE_PUT_IN_APPLY;

        /// <summary>
        /// 是否是返修入库
        /// </summary>
        public bool IsRepairIn => this.Scan_Type== ScanTypeItem.RepairIn;
        /// <summary>
        /// Business type codes that getTCListString counts as outbound. The list is static, so it
        /// is shared by all tasks.
        /// </summary>
        public static List<int> OutboundTypes = new List<int>
        {
            0,//开单出库
            2//异地出库
        };

    }
}
