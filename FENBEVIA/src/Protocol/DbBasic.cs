/*
 * Stores and reads tab_basicinfo rows keyed by basic_type and basic_code, plus heap records in
 * tab_heapbasic, on top of DBHelper. There is one lazily created instance, reached through
 * InsBasic, and its connection string comes from the AuthContextB app setting. Saves replace a row
 * by running a DELETE and then an INSERT as two separate statements without a transaction. The
 * Save variants build a bacicinfoClass and pass it to Savebasicinfo, while reads go through
 * GetList, ReadTab_basicinfo or the inherited scalar and reader helpers. Several methods turn
 * failures into false, null, -1 or an empty string instead of rethrowing.
 */
using FENBEVIA.Protocol;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace FENBEVIA.Protocol
{
    /// <summary>
    /// 基础信息管理类
    /// </summary>
    public class DbBasic : DBHelper
    {
        /// <summary>
        /// Holds the single instance. Because the constructor is private, InsBasic is the only way
        /// to get one.
        /// </summary>
        private static DbBasic b_instance;
        private DbBasic()
        {

        }
        public static DbBasic InsBasic
        {
            get
            {
                // The instance is created on first access only, and the connection string read
                // then is kept from that point on. If the AuthContextB setting is absent, the
                // ToString call throws.
                if (b_instance == null)
                    b_instance = new DbBasic()
                    {
                        ConnStr = System.Configuration.ConfigurationManager.AppSettings["AuthContextB"].ToString()
                    };
                return b_instance;
            }
        }
        /// <summary>
        /// 保存基础信息
        /// </summary>
        /// <param name="basicinfC"></param>
        /// <returns>bool</returns>
        public bool Savebasicinfo(bacicinfoClass basicinfC)
        {
            // Replaces the row for the (basic_type, basic_code) pair: the DELETE removes any
            // existing row for the pair and the INSERT writes the new one. Both statements get the
            // same five parameters, although the DELETE refers to only two of them. The method
            // returns true when the INSERT affects at least one row; any exception gives false.
            try
            {

                var param = new List<MySqlParameter>() { };
                param.Add(new MySqlParameter("@basic_code", basicinfC.basic_code));
                param.Add(new MySqlParameter("@basic_type", basicinfC.basic_type));
                param.Add(new MySqlParameter("@basic_value", basicinfC.basic_value));
                param.Add(new MySqlParameter("@Column_1", basicinfC.Column_1));
                param.Add(new MySqlParameter("@Column_2", basicinfC.Column_2));
                String sql = String.Format(" DELETE FROM tab_basicinfo WHERE  (basic_type=@basic_type  AND basic_code =@basic_code )");
                InsBasic.ExecuteNonquery(sql, param.ToArray());
                sql = String.Format(" INSERT INTO tab_basicinfo  (basic_type,basic_code, basic_value,Column_1,Column_2 ) VALUES " +
                    "  (@basic_type, @basic_code, @basic_value, @Column_1, @Column_2 )");
                return (InsBasic.ExecuteNonquery(sql, param.ToArray()) > 0);
            }
            catch (Exception )
            {
                return false;
            }
        }
        /// <summary>
        /// 保存basic_code与basic_value对应
        /// </summary>
        /// <param name="bc">如果basic_code与basic_type不为null则保存单条数据，以basic_code与basic_type为联合键，如果存在则删除返回true；否则保存，返回true。</param>
        public bool Save(bacicinfoClass bc)
        {
            // Only nulls are rejected. A new bacicinfoClass starts with empty strings, which pass
            // this check and are saved as empty keys.
            if (bc.basic_code == null || bc.basic_type == null)
                return false;
            return (Savebasicinfo(bc));
        }
        /// <summary>
        /// 保存登录用户信息
        /// </summary>
        /// <param name="bc"></param>
        /// <returns></returns>
        public bool SaveUserMsg(bacicinfoClass bc)
        {
            if (bc.basic_code == null || bc.basic_type == null)
                return false;

            try
            {
                var param = new List<MySqlParameter>() { };
                param.Add(new MySqlParameter("@basic_code", bc.basic_code));
                param.Add(new MySqlParameter("@basic_type", bc.basic_type));
                param.Add(new MySqlParameter("@basic_value", bc.basic_value));
                param.Add(new MySqlParameter("@Column_1", bc.Column_1));
                param.Add(new MySqlParameter("@Column_2", bc.Column_2));
                // Unlike Savebasicinfo, this DELETE matches on basic_type alone, so every row of
                // that type is removed before the insert. If rows of the type with codes A and B
                // exist, both are deleted and only the new row remains.
                String sql = String.Format(" DELETE FROM tab_basicinfo WHERE  (basic_type=@basic_type)");
                InsBasic.ExecuteNonquery(sql, param.ToArray());
                sql = String.Format(" INSERT INTO tab_basicinfo  (basic_type,basic_code, basic_value,Column_1,Column_2 ) VALUES " +
                    "  (@basic_type, @basic_code, @basic_value, @Column_1, @Column_2 )");
                return (InsBasic.ExecuteNonquery(sql, param.ToArray()) > 0);
            }
            catch (Exception )
            {
                return false;
            }
        }
        /// <summary>
        /// 保存设置信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="bc"></param>
        /// <returns></returns>
        public bool Save(String code, Object bc)
        {
            if (bc == null)
                return false;
            // The value is stored as its ToString text under the fixed type "Setting", and
            // Column_1 and Column_2 keep their empty defaults. For example, Save("Port", 8080)
            // writes basic_value "8080".
            var bc1 = new bacicinfoClass()
            {
                basic_code = code,
                basic_type = "Setting",
                basic_value = bc.ToString()
            };
            return (Savebasicinfo(bc1));
        }
        /// <summary>
        /// 保存其它信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="bc"></param>
        /// <returns></returns>
        public bool SaveType(String code, String type, Object bc)
        {
            if (bc == null)
                return false;
            // Same as Save(code, bc), but uses the caller's type instead of "Setting".
            var bc1 = new bacicinfoClass()
            {
                basic_code = code,
                basic_type = type,
                basic_value = bc.ToString()

            };

            return (Savebasicinfo(bc1));
        }
        /// <summary>
        /// 读取特定条件
        /// </summary>
        /// <param name="type"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bacicinfoClass ReadTypeCode(String type, String code)
        {
            var list = new List<bacicinfoClass>();
            // Starting from 1=1 lets each non-empty filter be appended with AND. With both
            // arguments empty, the query matches every row.
            var where = " 1=1 ";
            if (!String.IsNullOrEmpty(type))
                where += " and basic_type=@basic_type ";
            if (!String.IsNullOrEmpty(code))
                where += " and basic_code=@basic_code ";
            var param = new List<MySqlParameter>() { };
            // Both parameters are always added, even when their filter was left out of the WHERE
            // text.
            param.Add(new MySqlParameter("@basic_type", type));
            param.Add(new MySqlParameter("@basic_code", code));
            list = GetList(where, param);
            // GetList gives null for zero rows, and that null is passed on. Otherwise the first
            // row the server returned is used, since the query has no ORDER BY.
            if (list == null)
                return null;
            return list[0];
        }
        public List<bacicinfoClass> GetList(String where, List<MySqlParameter> param)
        {
            // Starts as null and becomes a list only when at least one row comes back, so callers
            // get null, not an empty list, when nothing matches.
            List<bacicinfoClass> list = null;
            var sql1 = String.Format(" select * from tab_basicinfo ");
            if (!String.IsNullOrEmpty(where))
                sql1 += " where " + where;
            var dt = InsBasic.ExcuteDataTable(sql1, param.ToArray());
            if (dt.Rows.Count > 0)
                list = new List<bacicinfoClass>();
            foreach (DataRow dr in dt.Rows)
            {
                var p = new bacicinfoClass();
                p.basic_code = dr["basic_code"].ToString();
                p.basic_type = dr["basic_type"].ToString();
                p.basic_value = dr["basic_value"].ToString();
                p.Column_1 = dr["Column_1"].ToString();
                p.Column_2 = dr["Column_2"].ToString();
                list.Add(p);
            }
            return list;
        }
        public List<bacicinfoClass> ReadTab_basicinfo(String basic_type)
        {
            // Reads every row of one basic_type. Unlike GetList, it returns an empty list when
            // nothing matches and null only when the query throws.
            String cmd = String.Format("SELECT basic_code,basic_type, Column_1, Column_2,  basic_value   " +
              "  FROM  tab_basicinfo  WHERE (basic_type=@basic_type) ");
            try
            {

                var dt = InsBasic.ExcuteDataTable(cmd, new MySqlParameter("@basic_type", basic_type));
                var temp = new List<bacicinfoClass>();
                foreach (DataRow rdr in dt.Rows)
                {
                    var tue = new bacicinfoClass();
                    tue.basic_code = rdr["basic_code"].ToString();
                    tue.basic_type = rdr["basic_type"].ToString();
                    tue.basic_value = rdr["basic_value"].ToString();
                    tue.Column_1 = rdr["Column_1"].ToString();
                    tue.Column_2 = rdr["Column_2"].ToString();

                    temp.Add(tue);
                }
                return temp;
            }
            catch
            {
                return null;
            }

        }
        public int SaveHeap(String Name, int MaxCount, out String msg)
        {
            msg = "";
            try
            {
                // Inserts a heap name with its maximum size and returns the affected-row count,
                // normally 1.
                String sql = String.Format(" INSERT INTO tab_heapbasic  (heapId, heapSize) " +
                                                "VALUES(@heapId, @heapSize)");
                // The logged text is the SQL with its placeholders, not the bound values.
                Console.WriteLine("------------------------------------------------------------Insert:|  " + sql);
                Log.InfoOper("AddHeadp_SaveHeap()", "Insert:|  " + sql + " ");
                // The cast to object makes the call bind to MySqlParameter's name-and-value
                // constructor.
                return ExecuteNonquery(sql, new MySqlParameter("@heapId", Name), new MySqlParameter("@heapSize", (object)MaxCount));
            }
            catch (MySqlException ex)
            {
                // Error 1062 is the case reported to the caller as a heap that already exists; any
                // other MySqlException leaves msg empty. Both cases return -1, and other exception
                // types propagate.
                if (ex.Number.Equals(1062))
                {
                    msg = "已存在堆号:" + Name + "信息!";
                }
                return -1;
            }
        }
        /// <summary>
        /// 获取数据库的ID的索引值
        /// </summary>
        /// <param name="name"></param>
        /// <param name="maxSize"></param>
        /// <returns></returns>
        public int GetId(String name, int maxSize)
        {
            String sql = String.Format("select id from tab_heapbasic where heapId=@heapId AND heapSize=@heapSize");

            // Convert.ToInt32 turns the null that ExecuteScalar gives for no matching row into 0,
            // so 0 means not found. Both the name and the size must match.
            return Convert.ToInt32(ExecuteScalar(sql, new MySqlParameter("@heapId", name), new MySqlParameter("@heapSize", (object)maxSize)));
        }
        public String GetMaxCount(String name)
        {
            String sql = String.Format("select heapSize from tab_heapbasic where heapId=@heapId");
            // Returns heapSize as text, such as "500", or an empty string when no row matches or
            // the value is NULL. This query call sits outside the try, so its errors propagate.
            var o = ExecuteScalar(sql, new MySqlParameter("@heapId", name));

            try
            {
                if (o == null)
                    return "";
                return o.ToString();
            }
            catch (Exception ex)
            {
                Log.Error("GetMaxCount(string name)", ex.Message);
                return "";
            }

        }
        public List<HeapInfo> GetListHeap()
        {
            String sql = String.Format("select id,heapId,heapSize  from tab_heapbasic ");
            List<HeapInfo> list = null;
            try
            {
                // After a failure of its own, ExecuteReader returns null. The Read call then
                // throws, and the catch below returns null as well.
                var rdr = ExecuteReader(sql);
                list = new List<HeapInfo>();
                while (rdr.Read())
                {
                    var hp = new HeapInfo();
                    hp.id = Convert.ToInt32(rdr["id"]);
                    hp.u_name = rdr["heapId"].ToString();
                    hp.u_MaxCount = Convert.ToInt32(rdr["heapSize"]);
                    bool flag = DbUtils.Database.KeyTimeToLive("norrarel:heap:" + hp.u_name).HasValue;
                    list.Add(hp);
                }
                // Closing the reader also closes its connection, because ExecuteReader opened it
                // with CloseConnection.
                rdr?.Close();
                return list;
            }
            catch (Exception ex)
            {
                Log.Error("GetListHeap()", ex.Message + "SQL:" + sql);
                return null;
            }
        }
    }
}
