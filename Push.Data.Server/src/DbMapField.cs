/*
 * Exposes a database column as a map field whose map name and column name are both the column's
 * name. It carries no object values, so reading or writing a value throws NotSupportedException.
 */
using System;
using Push.Data.Mapping;

namespace Push.Data.Server
{
    
    public class DbMapField : IMapField, IMapValue
    {
        public DbMapField(DbColumn dbCol)
        {
            this.DbCol = dbCol;
        }

        public DbColumn DbCol
        {
            get;
        }

        public string MapName
        {
            get { return DbCol.Name; }
        }

        public string DbColumn
        {
            get { return DbCol.Name; }
        }

        public object GetValue(object info)
        {
            throw new NotSupportedException();
        }

        public void SetValue(object info, object value)
        {
            throw new NotSupportedException();
        }
    }
}
