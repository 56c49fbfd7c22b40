/*
 * Maps rows of the tab_heapbasic table to a Dos.ORM entity; each row pairs a heap number (heapId)
 * with its capacity (heapSize) and has seven spare string columns. Setters report each change
 * through OnPropertyValueChange before storing it. GetPrimaryKeyFields, GetFields and GetValues
 * give the base Entity the key, the column list and the current values. The key is the pair id and
 * heapId, and HeapBasicColumns holds the Field descriptors shared by those methods.
 */
using System;
using Dos.ORM;

namespace DalreNo
{
    [Serializable]
    [Table("tab_heapbasic")]
    public class tab_heapbasic : Entity
    {
        #region Model
        /// <summary>
        /// The int fields default to 0, so an unset id or heapSize is sent as 0 rather than null.
        /// </summary>
        private int _id;
        private string _heapId;
        private int _heapSize;
        private string _Column_1;
        private string _Column_2;
        private string _Column_3;
        private string _Column_4;
        private string _Column_5;
        private string _Column_6;
        private string _Column_7;

        [Field("id")]

        public int id
        {
            // Like every setter in this class, reports the change before the new value is stored.
            set { OnPropertyValueChange("id"); _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 堆号
        /// </summary>
        [Field("heapId")]

        public string heapId
        {
            set { OnPropertyValueChange("heapId"); _heapId = value; }
            get { return _heapId; }
        }
        /// <summary>
        /// 堆容量
        /// </summary>
        [Field("heapSize")]

        public int heapSize
        {
            set { OnPropertyValueChange("heapSize"); _heapSize = value; }
            get { return _heapSize; }
        }

        [Field("Column_1")]

        public string Column_1
        {
            set { OnPropertyValueChange("Column_1"); _Column_1 = value; }
            get { return _Column_1; }
        }

        [Field("Column_2")]

        public string Column_2
        {
            set { OnPropertyValueChange("Column_2"); _Column_2 = value; }
            get { return _Column_2; }
        }

        [Field("Column_3")]

        public string Column_3
        {
            set { OnPropertyValueChange("Column_3"); _Column_3 = value; }
            get { return _Column_3; }
        }

        [Field("Column_4")]

        public string Column_4
        {
            set { OnPropertyValueChange("Column_4"); _Column_4 = value; }
            get { return _Column_4; }
        }

        [Field("Column_5")]

        public string Column_5
        {
            set { OnPropertyValueChange("Column_5"); _Column_5 = value; }
            get { return _Column_5; }
        }

        [Field("Column_6")]

        public string Column_6
        {
            set { OnPropertyValueChange("Column_6"); _Column_6 = value; }
            get { return _Column_6; }
        }

        [Field("Column_7")]

        public string Column_7
        {
            set { OnPropertyValueChange("Column_7"); _Column_7 = value; }
            get { return _Column_7; }
        }
        #endregion

        #region Method
        /// <summary>
        /// 该表的主键
        /// </summary>
        public override Field[] GetPrimaryKeyFields()
        {
            // A composite key made of id and heapId, in that order.
            return new Field[] {
                HeapBasicColumns.id,
                HeapBasicColumns.heapId};
        }

        public override Field[] GetFields()
        {
            // Ten entries whose order must line up with GetValues index by index.
            return new[]{
                 HeapBasicColumns.id,
                 HeapBasicColumns.heapId,
                 HeapBasicColumns.heapSize,
                 HeapBasicColumns.Column_1,
                 HeapBasicColumns.Column_2,
                 HeapBasicColumns.Column_3,
                 HeapBasicColumns.Column_4,
                 HeapBasicColumns.Column_5,
                 HeapBasicColumns.Column_6,
                 HeapBasicColumns.Column_7};
        }

        public override object[] GetValues()
        {
            // For example, id 3, heapId "H1" and heapSize 50 give 3, "H1" and 50 at indexes 0 to
            // 2, with the ints boxed as objects; the seven spare columns follow and are null if
            // never set.
            return new object[] { _id, _heapId, _heapSize, _Column_1, _Column_2, _Column_3, _Column_4, _Column_5, _Column_6, _Column_7 };
        }
        #endregion

        #region Field

        /// <summary>
        /// 字段信息
        /// </summary>
        public class HeapBasicColumns
        {
            /// <summary>
            /// Wildcard Field covering every column of the table.
            /// </summary>
            public static readonly Field All = new Field("*", "tab_heapbasic");

            /// <summary>
            /// Only heapId and heapSize carry a description in their third argument; the
            /// descriptions for the other columns are empty.
            /// </summary>
            public static readonly Field id = new Field("id", "tab_heapbasic", "");

            /// <summary>
            /// 堆号
            /// </summary>
            public static readonly Field heapId = new Field("heapId", "tab_heapbasic", "堆号");

            /// <summary>
            /// 堆容量
            /// </summary>
            public static readonly Field heapSize = new Field("heapSize", "tab_heapbasic", "堆容量");

            public static readonly Field Column_1 = new Field("Column_1", "tab_heapbasic", "");

            public static readonly Field Column_2 = new Field("Column_2", "tab_heapbasic", "");

            public static readonly Field Column_3 = new Field("Column_3", "tab_heapbasic", "");

            public static readonly Field Column_4 = new Field("Column_4", "tab_heapbasic", "");

            public static readonly Field Column_5 = new Field("Column_5", "tab_heapbasic", "");

            public static readonly Field Column_6 = new Field("Column_6", "tab_heapbasic", "");

            public static readonly Field Column_7 = new Field("Column_7", "tab_heapbasic", "");

        }

        #endregion
        /// <summary>
        /// Returns true, overriding the base Entity member, just as tab_basicinfo does.
        /// </summary>
        public override bool V1_10_5_6_Plus()
        {
            return true;
        }
    }
}
