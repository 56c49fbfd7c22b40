// Stand-in for FastReport .NET: data sources, relations and the report dictionary that holds them.
using System.Collections.ObjectModel;
using System.Data;

namespace FastReport.Data
{
    public class DataSourceBase : Base
    {
        public bool Enabled { get; set; }

        /// <summary>The table registered under this name (null until data is registered).</summary>
        internal DataTable Table { get; set; }

        /// <summary>The table name the template refers to (ReferenceName "Data.Table" or the Name).</summary>
        internal string ReferenceName { get; set; }

        public void Clear()
        {
            Table = null;
        }

        public void Delete()
        {
            if (Report != null) Report.Dictionary.DataSources.Remove(this);
        }
    }

    public class TableDataSource : DataSourceBase
    {
    }

    public class Relation : Base
    {
        public DataSourceBase ParentDataSource { get; set; }

        public DataSourceBase ChildDataSource { get; set; }

        public string[] ParentColumns { get; set; }

        public string[] ChildColumns { get; set; }
    }

    public class DataSourceCollection : Collection<DataSourceBase>
    {
        public DataSourceBase FindByName(string name)
        {
            foreach (var item in this)
                if (item.Name == name) return item;
            return null;
        }
    }

    public class RelationCollection : Collection<Relation>
    {
        public Relation FindByName(string name)
        {
            foreach (var item in this)
                if (item.Name == name) return item;
            return null;
        }
    }

    public class Dictionary
    {
        public DataSourceCollection DataSources { get; } = new DataSourceCollection();

        public RelationCollection Relations { get; } = new RelationCollection();
    }
}
