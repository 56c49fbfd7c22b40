/*
 * Maps one row of the tab_rfidscan_history table to a Dos.ORM entity, one backing field and one
 * property per column. Each property setter reports its column name to the Entity base before
 * storing the value. The base class then reads the column list from GetFields and the matching
 * values from GetValues. The nested Columns class holds one static Field per column for building
 * queries against the table.
 */
using System;
				using Dos.ORM;
			
namespace DalreNo
{
	/// <summary>
	/// Table names the database table, and each property's Field attribute names its column; the
	/// strings match the property names exactly.
	/// </summary>
	[Serializable]
	[Table("tab_rfidscan_history")]
	public class tab_rfidscan_history:Entity
	{
		#region 构造函数
        /// <summary>
        /// The constructor sets nothing, so a new instance starts with the CLR defaults: 0 for id
        /// and del, null for every string and nullable field.
        /// </summary>
        public tab_rfidscan_history()
        {}
		#endregion
		#region Model
		/// <summary>
		/// Each backing field below has a property of the same name without the underscore.
		/// GetValues reads these fields directly, so a value stored here bypasses the change
		/// reporting in the setters.
		/// </summary>
		private int _id; 
		private string _taskId; 
		private string _rfid; 
		private string _package; 
		/// <summary>
		/// scanTime, upTime and upLoaded are held as plain strings; this class does no parsing or
		/// checking of their format.
		/// </summary>
		private string _scanTime; 
		private string _deviceId; 
		private string _scanManId; 
		private string _scanSite; 
		private string _scanSiteName; 
		private string _relationSite; 
		private string _relationSiteName; 
		private string _scanType; 
		private string _upLoaded; 
		private string _upTime; 
		private string _systemSN; 
		/// <summary>
		/// del is a non-nullable int, so an entity built in code carries 0 here unless the setter
		/// is called.
		/// </summary>
		private int _del; 
		private string _heapNumber; 
		/// <summary>
		/// groupNumber is nullable, so an unset count stays null rather than defaulting to 0.
		/// </summary>
		private int? _groupNumber; 
		/// <summary>
		/// The Column_1 to Column_9 slots, like ColumnM_* and ColumnL_*, are strings that this
		/// class never reads or fills on its own.
		/// </summary>
		private string _Column_1; 
		private string _Column_2; 
		private string _Column_3; 
		private string _Column_4; 
		private string _Column_5; 
		private string _Column_6; 
		private string _Column_7; 
		private string _Column_8; 
		private string _Column_9; 
		private string _ColumnM_1; 
		private string _ColumnM_2; 
		private string _ColumnL_1; 
		private string _ColumnL_2; 
		/// <summary>
		/// The ColumnI_* slots hold int? and the ColumnD_* slots hold double?, so each can be null
		/// as well as numeric.
		/// </summary>
		private int? _ColumnI_1; 
		private int? _ColumnI_2; 
		private double? _ColumnD_1; 
		private double? _ColumnD_2; 
		/// <summary>
		/// Every property below follows one pattern: the Field attribute names the column, and the
		/// setter reports that same name.
		/// </summary>
		[Field("id")]
		public int id
		{
            // The change is reported before the assignment and with no equality check, so writing
            // the current value again is still reported.
            set{ OnPropertyValueChange("id");this._id=value;}
            get{return this._id;}
		}
		[Field("taskId")]
		public string taskId
		{
            set{ OnPropertyValueChange("taskId");this._taskId=value;}
            get{return this._taskId;}
		}
		/// <summary>
		/// rfid芯片号
		/// </summary>
		[Field("rfid")]
		public string rfid
		{
            set{ OnPropertyValueChange("rfid");this._rfid=value;}
            get{return this._rfid;}
		}
		[Field("package")]
		public string package
		{
            set{ OnPropertyValueChange("package");this._package=value;}
            get{return this._package;}
		}
		/// <summary>
		/// 扫描时间
		/// </summary>
		[Field("scanTime")]
		public string scanTime
		{
            set{ OnPropertyValueChange("scanTime");this._scanTime=value;}
            get{return this._scanTime;}
		}
		/// <summary>
		/// 设备id
		/// </summary>
		[Field("deviceId")]
		public string deviceId
		{
            set{ OnPropertyValueChange("deviceId");this._deviceId=value;}
            get{return this._deviceId;}
		}
		/// <summary>
		/// 扫描人id
		/// </summary>
		[Field("scanManId")]
		public string scanManId
		{
            set{ OnPropertyValueChange("scanManId");this._scanManId=value;}
            get{return this._scanManId;}
		}
		/// <summary>
		/// 扫描网点号
		/// </summary>
		[Field("scanSite")]
		public string scanSite
		{
            set{ OnPropertyValueChange("scanSite");this._scanSite=value;}
            get{return this._scanSite;}
		}
		/// <summary>
		/// 扫描网点名称
		/// </summary>
		[Field("scanSiteName")]
		public string scanSiteName
		{
            set{ OnPropertyValueChange("scanSiteName");this._scanSiteName=value;}
            get{return this._scanSiteName;}
		}
		/// <summary>
		/// 目的网点号
		/// </summary>
		[Field("relationSite")]
		public string relationSite
		{
            set{ OnPropertyValueChange("relationSite");this._relationSite=value;}
            get{return this._relationSite;}
		}
		/// <summary>
		/// 目的网点名称
		/// </summary>
		[Field("relationSiteName")]
		public string relationSiteName
		{
            set{ OnPropertyValueChange("relationSiteName");this._relationSiteName=value;}
            get{return this._relationSiteName;}
		}
		/// <summary>
		/// 扫描类型
		/// </summary>
		[Field("scanType")]
		public string scanType
		{
            set{ OnPropertyValueChange("scanType");this._scanType=value;}
            get{return this._scanType;}
		}
		/// <summary>
		/// 上传状态
		/// </summary>
		[Field("upLoaded")]
		public string upLoaded
		{
            set{ OnPropertyValueChange("upLoaded");this._upLoaded=value;}
            get{return this._upLoaded;}
		}
		[Field("upTime")]
		public string upTime
		{
            set{ OnPropertyValueChange("upTime");this._upTime=value;}
            get{return this._upTime;}
		}
		[Field("systemSN")]
		public string systemSN
		{
            set{ OnPropertyValueChange("systemSN");this._systemSN=value;}
            get{return this._systemSN;}
		}
		/// <summary>
		/// 删除状态
		/// </summary>
		[Field("del")]
		public int del
		{
            // Callers set del and read it back as an int; this class attaches no meaning to
            // particular values.
            set{ OnPropertyValueChange("del");this._del=value;}
            get{return this._del;}
		}
		[Field("heapNumber")]
		public string heapNumber
		{
            set{ OnPropertyValueChange("heapNumber");this._heapNumber=value;}
            get{return this._heapNumber;}
		}
		/// <summary>
		/// 捆数
		/// </summary>
		[Field("groupNumber")]
		public int? groupNumber
		{
            // Assigning null here keeps the column null, because the backing field is int? rather
            // than int.
            set{ OnPropertyValueChange("groupNumber");this._groupNumber=value;}
            get{return this._groupNumber;}
		}
		/// <summary>
		/// Each generic slot still goes through OnPropertyValueChange, so setting one is reported
		/// to the base class in the same way as a named column.
		/// </summary>
		[Field("Column_1")]
		public string Column_1
		{
            set{ OnPropertyValueChange("Column_1");this._Column_1=value;}
            get{return this._Column_1;}
		}
		[Field("Column_2")]
		public string Column_2
		{
            set{ OnPropertyValueChange("Column_2");this._Column_2=value;}
            get{return this._Column_2;}
		}
		[Field("Column_3")]
		public string Column_3
		{
            set{ OnPropertyValueChange("Column_3");this._Column_3=value;}
            get{return this._Column_3;}
		}
		[Field("Column_4")]
		public string Column_4
		{
            set{ OnPropertyValueChange("Column_4");this._Column_4=value;}
            get{return this._Column_4;}
		}
		[Field("Column_5")]
		public string Column_5
		{
            set{ OnPropertyValueChange("Column_5");this._Column_5=value;}
            get{return this._Column_5;}
		}
		[Field("Column_6")]
		public string Column_6
		{
            set{ OnPropertyValueChange("Column_6");this._Column_6=value;}
            get{return this._Column_6;}
		}
		[Field("Column_7")]
		public string Column_7
		{
            set{ OnPropertyValueChange("Column_7");this._Column_7=value;}
            get{return this._Column_7;}
		}
		[Field("Column_8")]
		public string Column_8
		{
            set{ OnPropertyValueChange("Column_8");this._Column_8=value;}
            get{return this._Column_8;}
		}
		[Field("Column_9")]
		public string Column_9
		{
            set{ OnPropertyValueChange("Column_9");this._Column_9=value;}
            get{return this._Column_9;}
		}
		[Field("ColumnM_1")]
		public string ColumnM_1
		{
            set{ OnPropertyValueChange("ColumnM_1");this._ColumnM_1=value;}
            get{return this._ColumnM_1;}
		}
		[Field("ColumnM_2")]
		public string ColumnM_2
		{
            set{ OnPropertyValueChange("ColumnM_2");this._ColumnM_2=value;}
            get{return this._ColumnM_2;}
		}
		[Field("ColumnL_1")]
		public string ColumnL_1
		{
            set{ OnPropertyValueChange("ColumnL_1");this._ColumnL_1=value;}
            get{return this._ColumnL_1;}
		}
		[Field("ColumnL_2")]
		public string ColumnL_2
		{
            set{ OnPropertyValueChange("ColumnL_2");this._ColumnL_2=value;}
            get{return this._ColumnL_2;}
		}
		/// <summary>
		/// An int? boxes to a null object when empty, so GetValues hands the ORM null for an unset
		/// ColumnI_1, not 0.
		/// </summary>
		[Field("ColumnI_1")]
		public int? ColumnI_1
		{
            set{ OnPropertyValueChange("ColumnI_1");this._ColumnI_1=value;}
            get{return this._ColumnI_1;}
		}
		[Field("ColumnI_2")]
		public int? ColumnI_2
		{
            set{ OnPropertyValueChange("ColumnI_2");this._ColumnI_2=value;}
            get{return this._ColumnI_2;}
		}
		/// <summary>
		/// The ColumnD_* values follow the same rule: empty gives null, and any other value is
		/// boxed as a double.
		/// </summary>
		[Field("ColumnD_1")]
		public double? ColumnD_1
		{
            set{ OnPropertyValueChange("ColumnD_1");this._ColumnD_1=value;}
            get{return this._ColumnD_1;}
		}
		[Field("ColumnD_2")]
		public double? ColumnD_2
		{
            set{ OnPropertyValueChange("ColumnD_2");this._ColumnD_2=value;}
            get{return this._ColumnD_2;}
		}
		#endregion
		#region Method
		/// <summary>
		/// 获取实体的主键数组
		/// </summary>
		public override Field[] GetPrimaryKeyFields()
		{
            // The array is empty, so this entity lists no primary-key columns to the base class.
            return new Field[]
			{
				};
		}
		/// <summary>
		/// 获取实体的字段数组
		/// </summary>
		public override Field[] GetFields()
		{
            // The 35 entries must stay in the same order as the array in GetValues, because the
            // two are matched by position. For example, entry 18 is groupNumber in both. A column
            // added here needs a matching value at the same index there.
            return new Field[]
			{
				Columns.id,Columns.taskId,Columns.rfid,Columns.package,Columns.scanTime,Columns.deviceId,Columns.scanManId,Columns.scanSite,Columns.scanSiteName,Columns.relationSite,Columns.relationSiteName,Columns.scanType,Columns.upLoaded,Columns.upTime,Columns.systemSN,Columns.del,Columns.heapNumber,Columns.groupNumber,Columns.Column_1,Columns.Column_2,Columns.Column_3,Columns.Column_4,Columns.Column_5,Columns.Column_6,Columns.Column_7,Columns.Column_8,Columns.Column_9,Columns.ColumnM_1,Columns.ColumnM_2,Columns.ColumnL_1,Columns.ColumnL_2,Columns.ColumnI_1,Columns.ColumnI_2,Columns.ColumnD_1,Columns.ColumnD_2};
		}
		/// <summary>
		/// 获取实体的字段值
		/// </summary>
		public override object[] GetValues()
		{
            // Values are read from the backing fields in the GetFields order, all 35 of them.
            // Value types are boxed here, so the array holds copies of id, del and the nullable
            // numbers as they stand at the moment of the call.
            return new object[]
			{_id,_taskId,_rfid,_package,_scanTime,_deviceId,_scanManId,_scanSite,_scanSiteName,_relationSite,_relationSiteName,_scanType,_upLoaded,_upTime,_systemSN,_del,_heapNumber,_groupNumber,_Column_1,_Column_2,_Column_3,_Column_4,_Column_5,_Column_6,_Column_7,_Column_8,_Column_9,_ColumnM_1,_ColumnM_2,_ColumnL_1,_ColumnL_2,_ColumnI_1,_ColumnI_2,_ColumnD_1,_ColumnD_2};
        }
		/// <summary>
		/// This override returns true on every call and reads no state.
		/// </summary>
		public override bool V1_10_5_6_Plus()
		{
            return true;
		}
		#endregion
	
		    /// <summary>
		    /// Columns gives query code one static Field per column, each bound to
		    /// tab_rfidscan_history. These Field objects are created once and never reassigned.
		    /// </summary>
		    public class Columns
            {
                /// <summary>
                /// All uses "*" as its column name and is built with two arguments, where every
                /// per-column Field below is given three.
                /// </summary>
                public readonly static Field All = new Field("*", "tab_rfidscan_history");

                        /// <summary>
                        /// Each per-column Field takes the column name, the table name and a third
                        /// string. The third string repeats the Chinese label from the matching
                        /// summary comment where one exists.
                        /// </summary>
                        public readonly static Field id=new Field("id","tab_rfidscan_history","");
                        public readonly static Field taskId=new Field("taskId","tab_rfidscan_history","");
                /// <summary>
						/// rfid芯片号
						/// </summary>
                        public readonly static Field rfid=new Field("rfid","tab_rfidscan_history","rfid芯片号");
                        public readonly static Field package=new Field("package","tab_rfidscan_history","");
                /// <summary>
						/// 扫描时间
						/// </summary>
                        public readonly static Field scanTime=new Field("scanTime","tab_rfidscan_history","扫描时间");
                /// <summary>
						/// 设备id
						/// </summary>
                        public readonly static Field deviceId=new Field("deviceId","tab_rfidscan_history","设备id");
                /// <summary>
						/// 扫描人id
						/// </summary>
                        public readonly static Field scanManId=new Field("scanManId","tab_rfidscan_history","扫描人id");
                /// <summary>
						/// 扫描网点号
						/// </summary>
                        public readonly static Field scanSite=new Field("scanSite","tab_rfidscan_history","扫描网点号");
                /// <summary>
						/// 扫描网点名称
						/// </summary>
                        public readonly static Field scanSiteName=new Field("scanSiteName","tab_rfidscan_history","扫描网点名称");
                /// <summary>
						/// 目的网点号
						/// </summary>
                        public readonly static Field relationSite=new Field("relationSite","tab_rfidscan_history","目的网点号");
                /// <summary>
						/// 目的网点名称
						/// </summary>
                        public readonly static Field relationSiteName=new Field("relationSiteName","tab_rfidscan_history","目的网点名称");
                /// <summary>
						/// 扫描类型
						/// </summary>
                        public readonly static Field scanType=new Field("scanType","tab_rfidscan_history","扫描类型");
                /// <summary>
						/// 上传状态
						/// </summary>
                        public readonly static Field upLoaded=new Field("upLoaded","tab_rfidscan_history","上传状态");
                        /// <summary>
                        /// The column name passed here must match both the Field attribute on the
                        /// property and the entry in GetFields, or this Field will point at a
                        /// different column.
                        /// </summary>
                        public readonly static Field upTime=new Field("upTime","tab_rfidscan_history","上传状态");
                        public readonly static Field systemSN=new Field("systemSN","tab_rfidscan_history","");
                /// <summary>
						/// 删除状态
						/// </summary>
                        public readonly static Field del=new Field("del","tab_rfidscan_history","删除状态");
                        public readonly static Field heapNumber=new Field("heapNumber","tab_rfidscan_history","");
                /// <summary>
						/// 捆数
						/// </summary>
                        public readonly static Field groupNumber=new Field("groupNumber","tab_rfidscan_history","捆数");
                        /// <summary>
                        /// The generic Column_* fields are built exactly like the named ones, so
                        /// queries can filter on them the same way.
                        /// </summary>
                        public readonly static Field Column_1=new Field("Column_1","tab_rfidscan_history","");
                        public readonly static Field Column_2=new Field("Column_2","tab_rfidscan_history","");
                        public readonly static Field Column_3=new Field("Column_3","tab_rfidscan_history","");
                        public readonly static Field Column_4=new Field("Column_4","tab_rfidscan_history","");
                        public readonly static Field Column_5=new Field("Column_5","tab_rfidscan_history","");
                        public readonly static Field Column_6=new Field("Column_6","tab_rfidscan_history","");
                        public readonly static Field Column_7=new Field("Column_7","tab_rfidscan_history","");
                        public readonly static Field Column_8=new Field("Column_8","tab_rfidscan_history","");
                        public readonly static Field Column_9=new Field("Column_9","tab_rfidscan_history","");
                        public readonly static Field ColumnM_1=new Field("ColumnM_1","tab_rfidscan_history","");
                        public readonly static Field ColumnM_2=new Field("ColumnM_2","tab_rfidscan_history","");
                        public readonly static Field ColumnL_1=new Field("ColumnL_1","tab_rfidscan_history","");
                        public readonly static Field ColumnL_2=new Field("ColumnL_2","tab_rfidscan_history","");
                        public readonly static Field ColumnI_1=new Field("ColumnI_1","tab_rfidscan_history","");
                        public readonly static Field ColumnI_2=new Field("ColumnI_2","tab_rfidscan_history","");
                        public readonly static Field ColumnD_1=new Field("ColumnD_1","tab_rfidscan_history","");
                        /// <summary>
                        /// This is the last of the 35 per-column Fields, the same set and order
                        /// that GetFields returns.
                        /// </summary>
                        public readonly static Field ColumnD_2=new Field("ColumnD_2","tab_rfidscan_history","");
            }
	}
}
