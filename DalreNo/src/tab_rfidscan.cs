/*
 * Maps one row of the tab_rfidscan table for the Dos.ORM Entity base. Private fields hold the
 * row's values. Each property setter passes its column name to OnPropertyValueChange before
 * storing the value. The overrides give the ORM the id key, the ordered column list and a value
 * list in the same order. The nested ColumnFields class supplies the static Field objects those
 * overrides return, so GetFields, GetValues and ColumnFields must stay in step, position by
 * position.
 */
using System;
using Dos.ORM;
using Dos.ORM.Common;

namespace DalreNo
{
	/// <summary>
	/// 实体类tab_rfidscan 。
	/// </summary>
	[Serializable]
	[Table("tab_rfidscan")]
	public class tab_rfidscan : Entity
	{
		#region Model
		/// <summary>
		/// Key value; it is a plain int, so an entity that has not been assigned one reads 0.
		/// </summary>
		private int _id;
		/// <summary>
		/// Text columns start as null, and nothing in this class checks their length against the
		/// varchar sizes listed in ColumnFields.
		/// </summary>
		private string _taskId;
		private string _rfid;
		private string _package;
		/// <summary>
		/// Held as text; this class applies no date format, so the stored value is whatever string
		/// the caller set.
		/// </summary>
		private string _scanTime;
		private string _deviceId;
		private string _scanManId;
		private string _scanSite;
		private string _scanSiteName;
		private string _relationSite;
		private string _relationSiteName;
		private string _scanType;
		/// <summary>
		/// Text form of the upload flag; in the codes listed on ColumnFields.upLoaded, null is a
		/// state of its own, so an unset field already carries a meaning.
		/// </summary>
		private string _upLoaded;
		/// <summary>
		/// Text like scanTime, with no date format applied here.
		/// </summary>
		private string _upTime;
		private string _systemSN;
		/// <summary>
		/// A plain int like id, so it reads 0 until set, and 0 is the first state listed on
		/// ColumnFields.del.
		/// </summary>
		private int _del;
		private string _heapNumber;
		/// <summary>
		/// Nullable, so a count that was never set stays null instead of 0.
		/// </summary>
		private int? _groupNumber;
		/// <summary>
		/// Nine general text columns that have no fixed meaning in this class; ColumnFields sizes
		/// each one as varchar(100).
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
		/// <summary>
		/// Wider text slots than Column_1 to Column_9, at the sizes given in ColumnFields.
		/// </summary>
		private string _ColumnM_1;
		private string _ColumnM_2;
		private string _ColumnL_1;
		private string _ColumnL_2;
		/// <summary>
		/// The spare numeric columns are nullable and hold null until set.
		/// </summary>
		private int? _ColumnI_1;
		private int? _ColumnI_2;
		private double? _ColumnD_1;
		private double? _ColumnD_2;
        /// <summary>
        /// Tells the base class that id is the identity column; GetPrimaryKeyFields names the same
        /// Field, so id is both the identity and the key.
        /// </summary>
        public override Field GetIdentityField()
        {
            return ColumnFields.id;
        }
		/// <summary>
		/// Each property follows one pattern: the getter returns the backing field, and the setter
		/// passes the same string as its [Field] attribute to OnPropertyValueChange, then stores
		/// the value. Renaming a column means changing the attribute, this string and the
		/// ColumnFields entry together.
		/// </summary>
		[Field("id")]
		public int id
		{
			get{ return _id; }
			set
			{
				// Called before the assignment, so during this call the backing field still holds
				// the old value.
				this.OnPropertyValueChange("id");
				this._id = value;
			}
		}
		/// <summary>
		/// Same pattern as id; a null value is passed to the field like any other.
		/// </summary>
		[Field("taskId")]
		public string taskId
		{
			get{ return _taskId; }
			set
			{
				this.OnPropertyValueChange("taskId");
				this._taskId = value;
			}
		}
		/// <summary>
		/// Holds the tag text as a string; no trimming or validation happens in the setter.
		/// </summary>
		[Field("rfid")]
		public string rfid
		{
			get{ return _rfid; }
			set
			{
				this.OnPropertyValueChange("rfid");
				this._rfid = value;
			}
		}
		[Field("package")]
		public string package
		{
			get{ return _package; }
			set
			{
				this.OnPropertyValueChange("package");
				this._package = value;
			}
		}
		/// <summary>
		/// Setting the same value again still calls OnPropertyValueChange, because the setter never
		/// compares the old and new values.
		/// </summary>
		[Field("scanTime")]
		public string scanTime
		{
			get{ return _scanTime; }
			set
			{
				this.OnPropertyValueChange("scanTime");
				this._scanTime = value;
			}
		}
		[Field("deviceId")]
		public string deviceId
		{
			get{ return _deviceId; }
			set
			{
				this.OnPropertyValueChange("deviceId");
				this._deviceId = value;
			}
		}
		[Field("scanManId")]
		public string scanManId
		{
			get{ return _scanManId; }
			set
			{
				this.OnPropertyValueChange("scanManId");
				this._scanManId = value;
			}
		}
		/// <summary>
		/// Site code and site name are separate columns, and nothing here keeps the two consistent.
		/// </summary>
		[Field("scanSite")]
		public string scanSite
		{
			get{ return _scanSite; }
			set
			{
				this.OnPropertyValueChange("scanSite");
				this._scanSite = value;
			}
		}
		[Field("scanSiteName")]
		public string scanSiteName
		{
			get{ return _scanSiteName; }
			set
			{
				this.OnPropertyValueChange("scanSiteName");
				this._scanSiteName = value;
			}
		}
		[Field("relationSite")]
		public string relationSite
		{
			get{ return _relationSite; }
			set
			{
				this.OnPropertyValueChange("relationSite");
				this._relationSite = value;
			}
		}
		[Field("relationSiteName")]
		public string relationSiteName
		{
			get{ return _relationSiteName; }
			set
			{
				this.OnPropertyValueChange("relationSiteName");
				this._relationSiteName = value;
			}
		}
		/// <summary>
		/// A single-character code whose values are listed on ColumnFields.scanType; the setter
		/// accepts any string.
		/// </summary>
		[Field("scanType")]
		public string scanType
		{
			get{ return _scanType; }
			set
			{
				this.OnPropertyValueChange("scanType");
				this._scanType = value;
			}
		}
		/// <summary>
		/// The setter stores whatever text it is given; only the codes listed on
		/// ColumnFields.upLoaded carry a documented meaning.
		/// </summary>
		[Field("upLoaded")]
		public string upLoaded
		{
			get{ return _upLoaded; }
			set
			{
				this.OnPropertyValueChange("upLoaded");
				this._upLoaded = value;
			}
		}
		[Field("upTime")]
		public string upTime
		{
			get{ return _upTime; }
			set
			{
				this.OnPropertyValueChange("upTime");
				this._upTime = value;
			}
		}
		[Field("systemSN")]
		public string systemSN
		{
			get{ return _systemSN; }
			set
			{
				this.OnPropertyValueChange("systemSN");
				this._systemSN = value;
			}
		}
		/// <summary>
		/// Non-nullable, so an entity built without setting del still carries 0 into GetValues.
		/// </summary>
		[Field("del")]
		public int del
		{
			get{ return _del; }
			set
			{
				this.OnPropertyValueChange("del");
				this._del = value;
			}
		}
		[Field("heapNumber")]
		public string heapNumber
		{
			get{ return _heapNumber; }
			set
			{
				this.OnPropertyValueChange("heapNumber");
				this._heapNumber = value;
			}
		}
		/// <summary>
		/// Nullable int; assigning null reaches the field and GetValues like any value.
		/// </summary>
		[Field("groupNumber")]
		public int? groupNumber
		{
			get{ return _groupNumber; }
			set
			{
				this.OnPropertyValueChange("groupNumber");
				this._groupNumber = value;
			}
		}
		/// <summary>
		/// Like the other Column_n properties, it has no meaning assigned in this class; callers
		/// decide its content.
		/// </summary>
		[Field("Column_1")]
		public string Column_1
		{
			get{ return _Column_1; }
			set
			{
				this.OnPropertyValueChange("Column_1");
				this._Column_1 = value;
			}
		}
		[Field("Column_2")]
		public string Column_2
		{
			get{ return _Column_2; }
			set
			{
				this.OnPropertyValueChange("Column_2");
				this._Column_2 = value;
			}
		}
		[Field("Column_3")]
		public string Column_3
		{
			get{ return _Column_3; }
			set
			{
				this.OnPropertyValueChange("Column_3");
				this._Column_3 = value;
			}
		}
		[Field("Column_4")]
		public string Column_4
		{
			get{ return _Column_4; }
			set
			{
				this.OnPropertyValueChange("Column_4");
				this._Column_4 = value;
			}
		}
		[Field("Column_5")]
		public string Column_5
		{
			get{ return _Column_5; }
			set
			{
				this.OnPropertyValueChange("Column_5");
				this._Column_5 = value;
			}
		}
		[Field("Column_6")]
		public string Column_6
		{
			get{ return _Column_6; }
			set
			{
				this.OnPropertyValueChange("Column_6");
				this._Column_6 = value;
			}
		}
		[Field("Column_7")]
		public string Column_7
		{
			get{ return _Column_7; }
			set
			{
				this.OnPropertyValueChange("Column_7");
				this._Column_7 = value;
			}
		}
		[Field("Column_8")]
		public string Column_8
		{
			get{ return _Column_8; }
			set
			{
				this.OnPropertyValueChange("Column_8");
				this._Column_8 = value;
			}
		}
		[Field("Column_9")]
		public string Column_9
		{
			get{ return _Column_9; }
			set
			{
				this.OnPropertyValueChange("Column_9");
				this._Column_9 = value;
			}
		}
		/// <summary>
		/// ColumnFields sizes ColumnM_1 at varchar(10000) and ColumnM_2 at varchar(1000); the
		/// properties do not enforce either size.
		/// </summary>
		[Field("ColumnM_1")]
		public string ColumnM_1
		{
			get{ return _ColumnM_1; }
			set
			{
				this.OnPropertyValueChange("ColumnM_1");
				this._ColumnM_1 = value;
			}
		}
		[Field("ColumnM_2")]
		public string ColumnM_2
		{
			get{ return _ColumnM_2; }
			set
			{
				this.OnPropertyValueChange("ColumnM_2");
				this._ColumnM_2 = value;
			}
		}
		/// <summary>
		/// Maps to a longtext column; the string is stored as given.
		/// </summary>
		[Field("ColumnL_1")]
		public string ColumnL_1
		{
			get{ return _ColumnL_1; }
			set
			{
				this.OnPropertyValueChange("ColumnL_1");
				this._ColumnL_1 = value;
			}
		}
		[Field("ColumnL_2")]
		public string ColumnL_2
		{
			get{ return _ColumnL_2; }
			set
			{
				this.OnPropertyValueChange("ColumnL_2");
				this._ColumnL_2 = value;
			}
		}
		/// <summary>
		/// An int? property; null until assigned.
		/// </summary>
		[Field("ColumnI_1")]
		public int? ColumnI_1
		{
			get{ return _ColumnI_1; }
			set
			{
				this.OnPropertyValueChange("ColumnI_1");
				this._ColumnI_1 = value;
			}
		}
		[Field("ColumnI_2")]
		public int? ColumnI_2
		{
			get{ return _ColumnI_2; }
			set
			{
				this.OnPropertyValueChange("ColumnI_2");
				this._ColumnI_2 = value;
			}
		}
		/// <summary>
		/// A double? property for a column ColumnFields lists as double(22); null until assigned.
		/// </summary>
		[Field("ColumnD_1")]
		public double? ColumnD_1
		{
			get{ return _ColumnD_1; }
			set
			{
				this.OnPropertyValueChange("ColumnD_1");
				this._ColumnD_1 = value;
			}
		}
		[Field("ColumnD_2")]
		public double? ColumnD_2
		{
			get{ return _ColumnD_2; }
			set
			{
				this.OnPropertyValueChange("ColumnD_2");
				this._ColumnD_2 = value;
			}
		}

        #endregion

        #region Method


        /// <summary>
        /// A single-column key: id is the only primary key field.
        /// </summary>
        public override Field[] GetPrimaryKeyFields()
        {
            return new Field[] { ColumnFields.id };
        }

        /// <summary>
        /// Lists the 35 columns in table order. Index i here must describe index i of GetValues,
        /// because the two arrays line up by position. Adding a column means adding a backing
        /// field, a property, a ColumnFields entry and a slot at the same index in both lists.
        /// </summary>
        public override Field[] GetFields()
        {
            // A new array is built on every call; the Field objects in it are the shared statics
            // from ColumnFields.
            return new Field[]
            {
                ColumnFields.id,
                ColumnFields.taskId,
                ColumnFields.rfid,
                ColumnFields.package,
                ColumnFields.scanTime,
                ColumnFields.deviceId,
                ColumnFields.scanManId,
                ColumnFields.scanSite,
                ColumnFields.scanSiteName,
                ColumnFields.relationSite,
                ColumnFields.relationSiteName,
                ColumnFields.scanType,
                ColumnFields.upLoaded,
                ColumnFields.upTime,
                ColumnFields.systemSN,
                ColumnFields.del,
                ColumnFields.heapNumber,
                ColumnFields.groupNumber,
                ColumnFields.Column_1,
                ColumnFields.Column_2,
                ColumnFields.Column_3,
                ColumnFields.Column_4,
                ColumnFields.Column_5,
                ColumnFields.Column_6,
                ColumnFields.Column_7,
                ColumnFields.Column_8,
                ColumnFields.Column_9,
                ColumnFields.ColumnM_1,
                ColumnFields.ColumnM_2,
                ColumnFields.ColumnL_1,
                ColumnFields.ColumnL_2,
                ColumnFields.ColumnI_1,
                ColumnFields.ColumnI_2,
                ColumnFields.ColumnD_1,
                ColumnFields.ColumnD_2
            };
        }

        /// <summary>
        /// Returns the backing fields, not the properties, in the GetFields order. Value types are
        /// boxed, and unset nullable ones appear as null. Example: an entity with only rfid set
        /// yields 0 at index 0 (id), the tag at index 2, 0 at index 15 (del) and null everywhere
        /// else.
        /// </summary>
        public override object[] GetValues()
        {
            // Read at call time, so the array reflects every setter call made so far.
            return new object[]
            {
                this._id,
                this._taskId,
                this._rfid,
                this._package,
                this._scanTime,
                this._deviceId,
                this._scanManId,
                this._scanSite,
                this._scanSiteName,
                this._relationSite,
                this._relationSiteName,
                this._scanType,
                this._upLoaded,
                this._upTime,
                this._systemSN,
                this._del,
                this._heapNumber,
                this._groupNumber,
                this._Column_1,
                this._Column_2,
                this._Column_3,
                this._Column_4,
                this._Column_5,
                this._Column_6,
                this._Column_7,
                this._Column_8,
                this._Column_9,
                this._ColumnM_1,
                this._ColumnM_2,
                this._ColumnL_1,
                this._ColumnL_2,
                this._ColumnI_1,
                this._ColumnI_2,
                this._ColumnD_1,
                this._ColumnD_2
            };
        }

        #endregion

        #region Persistence

        /// <summary>
        /// Override of the Entity member with this name; it returns true every time.
        /// </summary>
        public override bool V1_10_5_6_Plus()
        {
            return true;
        }



        #endregion

        #region _Field

        /// <summary>
        /// 字段信息
        /// </summary>
        public class ColumnFields
        {
            /// <summary>
            /// *
            /// </summary>
            public readonly static Field All = new Field("*", "tab_rfidscan");

            /// <summary>
            /// id。int(10)
            /// </summary>
            public readonly static Field id = new Field("id", "tab_rfidscan", "");

            /// <summary>
            /// taskId。varchar(50)
            /// </summary>
            public readonly static Field taskId = new Field("taskId", "tab_rfidscan", "");

            /// <summary>
            /// rfid芯片号。varchar(30)
            /// </summary>
            public readonly static Field rfid = new Field("rfid", "tab_rfidscan", "rfid芯片号");

            /// <summary>
            /// package。varchar(30)
            /// </summary>
            public readonly static Field package = new Field("package", "tab_rfidscan", "");

            /// <summary>
            /// 扫描时间。datetime(23)
            /// </summary>
            public readonly static Field scanTime = new Field("scanTime", "tab_rfidscan", "扫描时间");

            /// <summary>
            /// 设备id。varchar(30)
            /// </summary>
            public readonly static Field deviceId = new Field("deviceId", "tab_rfidscan", "设备id");

            /// <summary>
            /// 扫描人id。varchar(30)
            /// </summary>
            public readonly static Field scanManId = new Field("scanManId", "tab_rfidscan", "扫描人id");

            /// <summary>
            /// 扫描网点号。varchar(8)
            /// </summary>
            public readonly static Field scanSite = new Field("scanSite", "tab_rfidscan", "扫描网点号");

            /// <summary>
            /// 扫描网点名称。varchar(20)
            /// </summary>
            public readonly static Field scanSiteName = new Field("scanSiteName", "tab_rfidscan", "扫描网点名称");

            /// <summary>
            /// 目的网点号。varchar(8)
            /// </summary>
            public readonly static Field relationSite = new Field("relationSite", "tab_rfidscan", "目的网点号");

            /// <summary>
            /// 目的网点名称。varchar(20)
            /// </summary>
            public readonly static Field relationSiteName = new Field("relationSiteName", "tab_rfidscan", "目的网点名称");

            /// <summary>
            /// 扫描类型 0-包号扫描 1-上车扫描 2下车扫描。varchar(1)
            /// </summary>
            public readonly static Field scanType = new Field("scanType", "tab_rfidscan", "扫描类型");

            /// <summary>
            /// 上传状态 null-未上传 1已上传。varchar(1)
            /// </summary>
            public readonly static Field upLoaded = new Field("upLoaded", "tab_rfidscan", "上传状态");

            /// <summary>
            /// 上传时间。datetime(23)
            /// </summary>
            public readonly static Field upTime = new Field("upTime", "tab_rfidscan", "上传状态");

            /// <summary>
            /// systemSN。varchar(30)
            /// </summary>
            public readonly static Field systemSN = new Field("systemSN", "tab_rfidscan", "");

            /// <summary>
            /// 删除状态 0正常 1已删除。int(10)
            /// </summary>
            public readonly static Field del = new Field("del", "tab_rfidscan", "删除状态");

            /// <summary>
            /// 堆号。varchar(10)
            /// </summary>
            public readonly static Field heapNumber = new Field("heapNumber", "tab_rfidscan", "");

            /// <summary>
            /// 捆包数。int(10)
            /// </summary>
            public readonly static Field groupNumber = new Field("groupNumber", "tab_rfidscan", "捆数");

            /// <summary>
            /// Column_1。varchar(100)
            /// </summary>
            public readonly static Field Column_1 = new Field("Column_1", "tab_rfidscan", "");

            /// <summary>
            /// Column_2。varchar(100)
            /// </summary>
            public readonly static Field Column_2 = new Field("Column_2", "tab_rfidscan", "");

            /// <summary>
            /// Column_3。varchar(100)
            /// </summary>
            public readonly static Field Column_3 = new Field("Column_3", "tab_rfidscan", "");

            /// <summary>
            /// Column_4。varchar(100)
            /// </summary>
            public readonly static Field Column_4 = new Field("Column_4", "tab_rfidscan", "");

            /// <summary>
            /// Column_5。varchar(100)
            /// </summary>
            public readonly static Field Column_5 = new Field("Column_5", "tab_rfidscan", "");

            /// <summary>
            /// Column_6。varchar(100)
            /// </summary>
            public readonly static Field Column_6 = new Field("Column_6", "tab_rfidscan", "");

            /// <summary>
            /// Column_7。varchar(100)
            /// </summary>
            public readonly static Field Column_7 = new Field("Column_7", "tab_rfidscan", "");

            /// <summary>
            /// Column_8。varchar(100)
            /// </summary>
            public readonly static Field Column_8 = new Field("Column_8", "tab_rfidscan", "");

            /// <summary>
            /// Column_9。varchar(100)
            /// </summary>
            public readonly static Field Column_9 = new Field("Column_9", "tab_rfidscan", "");

            /// <summary>
            /// ColumnM_1。varchar(10000)
            /// </summary>
            public readonly static Field ColumnM_1 = new Field("ColumnM_1", "tab_rfidscan", "");

            /// <summary>
            /// ColumnM_2。varchar(1000)
            /// </summary>
            public readonly static Field ColumnM_2 = new Field("ColumnM_2", "tab_rfidscan", "");

            /// <summary>
            /// ColumnL_1。longtext(2147483647)
            /// </summary>
            public readonly static Field ColumnL_1 = new Field("ColumnL_1", "tab_rfidscan", "");

            /// <summary>
            /// ColumnL_2。longtext(2147483647)
            /// </summary>
            public readonly static Field ColumnL_2 = new Field("ColumnL_2", "tab_rfidscan", "");

            /// <summary>
            /// ColumnI_1。int(10)
            /// </summary>
            public readonly static Field ColumnI_1 = new Field("ColumnI_1", "tab_rfidscan", "");

            /// <summary>
            /// ColumnI_2。int(10)
            /// </summary>
            public readonly static Field ColumnI_2 = new Field("ColumnI_2", "tab_rfidscan", "");

            /// <summary>
            /// ColumnD_1。double(22)
            /// </summary>
            public readonly static Field ColumnD_1 = new Field("ColumnD_1", "tab_rfidscan", "");

            /// <summary>
            /// ColumnD_2。double(22)
            /// </summary>
            public readonly static Field ColumnD_2 = new Field("ColumnD_2", "tab_rfidscan", "");

        }
        #endregion
    }
}
