using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;

namespace FENBEVIA.Protocol
{
    /// <summary>
    /// 扫描数据管理类 (tab_rfidscan, connection string AuthContextS)
    /// </summary>
    public class DbScan : DBHelper
    {
        /// <summary>
        /// Created on first use; the AuthContextS app setting must exist, or ToString throws there.
        /// </summary>
        private static DbScan s_instance;
        private DbScan()
        {

        }
        public static DbScan InsScan
        {
            get
            {
                if (s_instance == null)
                    s_instance = new DbScan()
                    {
                        ConnStr = System.Configuration.ConfigurationManager.AppSettings["AuthContextS"].ToString()
                    };
                return s_instance;
            }
        }

        /// <summary>
        /// 堆在扫描表中的数量
        /// </summary>
        public long GetHeapTableCount(string heapName)
        {
            // Rows with del = 1 are not counted; a null heap name is matched as an empty one.
            return Convert.ToInt64(ExecuteScalar("select count(*) from tab_rfidscan where heapNumber=@heapNumber AND del<>1",
                new MySqlParameter("@heapNumber", heapName ?? string.Empty)));
        }

        /// <summary>
        /// 堆的数量：扫描表中的数量加缓存中的堆数据
        /// </summary>
        public long GetHeapCount(string heapName)
        {
            // For example 40 table rows plus 10 cached set members give 50.
            return GetHeapTableCount(heapName) + DbUtils.Database.SetLength(DbUtils.Heap + heapName);
        }

        /// <summary>
        /// 已有其它扫描类型数据的堆（加载堆时过滤）
        /// </summary>
        public List<string> GetDataToFilterHeap(int scanType)
        {
            // Heaps already holding another scan type; blank heap names are excluded.
            return Column(ExcuteDataTable("select distinct heapNumber from tab_rfidscan where scanType<>@scanType AND del<>1 AND heapNumber<>''",
                new MySqlParameter("@scanType", scanType.ToString())));
        }

        /// <summary>
        /// 已加入任务（验收锁定）的堆
        /// </summary>
        public List<string> GetDataToFilterTaskLock()
        {
            // Column_8 values of rows whose Column_1 is set; callers compare them against heap
            // names.
            return Column(ExcuteDataTable("select distinct Column_8 from tab_rfidscan where Column_1<>'' AND Column_8<>'' AND del<>1"));
        }

        /// <summary>
        /// 堆中是否有该扫描类型的数据
        /// </summary>
        public bool countScanTypeHistory(int scanType, string heapName)
        {
            return Convert.ToInt64(ExecuteScalar("select count(*) from tab_rfidscan where scanType=@scanType AND heapNumber=@heapNumber AND del<>1",
                new MySqlParameter("@scanType", scanType.ToString()), new MySqlParameter("@heapNumber", heapName ?? string.Empty))) > 0;
        }

        /// <summary>
        /// Takes only the first column of each row, as text.
        /// </summary>
        private static List<string> Column(DataTable dt)
        {
            return dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
        }
    }
}
