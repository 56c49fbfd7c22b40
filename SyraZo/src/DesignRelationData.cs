/*
 * Describes one parent-child link between named columns of two named tables; PTComHelper.ToDataSet
 * turns each such entry into a DataRelation.
 */
namespace SyraZo {
    public class DesignRelationData {
        public string RelationName { get; set; }

        public string ParentTableName { get; set; }

        public string ParentColumn { get; set; }

        public string ChildTableName { get; set; }

        public string ChildColumn { get; set; }
    }
}
