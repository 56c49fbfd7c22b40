/*
 * Maps rows of the tab_basicinfo table to a Dos.ORM entity with five string columns. Each setter
 * reports the column name through OnPropertyValueChange before storing the value. GetFields and
 * GetValues hand the columns and their values to the base Entity in the same order.
 * BasicInfoColumns supplies the shared Field descriptors that those methods return.
 */
using System;
using Dos.ORM;

namespace DalreNo
{
    [Serializable]
    [Table("tab_basicinfo")]
    public class tab_basicinfo : Entity
    {
        #region Model
        private string _basic_type;
        private string _basic_code;
        private string _basic_value;
        private string _Column_1;
        private string _Column_2;

        [Field("basic_type")]

        public string basic_type
        {
            // The change is reported before the field is written, and every setter below follows
            // the same pattern.
            set { OnPropertyValueChange("basic_type"); _basic_type = value; }
            get { return _basic_type; }
        }

        [Field("basic_code")]

        public string basic_code
        {
            set { OnPropertyValueChange("basic_code"); _basic_code = value; }
            get { return _basic_code; }
        }

        [Field("basic_value")]

        public string basic_value
        {
            set { OnPropertyValueChange("basic_value"); _basic_value = value; }
            get { return _basic_value; }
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
        #endregion

        #region Method
        /// <summary>
        /// This Table Has No PrimaryKey!
        /// 该表没有主键
        /// </summary>
        public override Field[] GetPrimaryKeyFields()
        {
            // Returns an empty array rather than null, because the table has no key columns.
            return new Field[0];
        }

        public override Field[] GetFields()
        {
            // Index order must match GetValues, since position i of each array describes the same
            // column; a new column needs a property, a Field and an entry in both arrays.
            return new[]{
                 BasicInfoColumns.basic_type,
                 BasicInfoColumns.basic_code,
                 BasicInfoColumns.basic_value,
                 BasicInfoColumns.Column_1,
                 BasicInfoColumns.Column_2};
        }

        public override object[] GetValues()
        {
            // Reads the backing fields directly, so columns that were never set come back as null.
            return new object[] { _basic_type, _basic_code, _basic_value, _Column_1, _Column_2 };
        }
        #endregion

        #region Field

        /// <summary>
        /// 字段信息
        /// </summary>
        public class BasicInfoColumns
        {
            /// <summary>
            /// Field for the whole table, named with the "*" wildcard.
            /// </summary>
            public static readonly Field All = new Field("*", "tab_basicinfo");

            /// <summary>
            /// The third argument is the column description, which is left empty for all columns of
            /// this table.
            /// </summary>
            public static readonly Field basic_type = new Field("basic_type", "tab_basicinfo", "");

            public static readonly Field basic_code = new Field("basic_code", "tab_basicinfo", "");

            public static readonly Field basic_value = new Field("basic_value", "tab_basicinfo", "");

            public static readonly Field Column_1 = new Field("Column_1", "tab_basicinfo", "");

            public static readonly Field Column_2 = new Field("Column_2", "tab_basicinfo", "");

        }

        #endregion
        /// <summary>
        /// Returns true for this entity, overriding the base Entity member.
        /// </summary>
        public override bool V1_10_5_6_Plus()
        {
            return true;
        }
    }
}
