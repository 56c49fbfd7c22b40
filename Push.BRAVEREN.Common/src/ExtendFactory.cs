/*
 * Builds ViewExtendField instances whose functions turn columns of a RecordInfo into display text:
 * the creator and modifier stamps, and an "[id]name" label for a looked-up code.
 */
namespace Push.BRAVEREN.Common
{
    using Push.Data;
    using Push.Data.Mapping;

    public class ExtendFactory
    {
        /// <summary>
        /// 操作人
        /// </summary>
        public static ViewExtendField OpData
        {
            get
            {
                // Each read of the property creates a fresh field; if OpTime holds an integer such
                // as 930, the 00:00 format prints it as 09:30.
                return new ViewExtendField(nameof(OpData), (info) =>
                {
                    return string.Format("{0} {1:yyyy-MM-dd} {2:00:00}", info[SystemFields.OpUserName], info[SystemFields.OpDate], info[SystemFields.OpTime]);
                });
            }
        }
        /// <summary>
        /// 修改人
        /// </summary>
        public static ViewExtendField ChData
        {
            get
            {
                return new ViewExtendField(nameof(ChData), (info) =>
                {
                    return string.Format("{0} {1:yyyy-MM-dd} {2:00:00}", info[SystemFields.ChUserName], info[SystemFields.ChDate], info[SystemFields.ChTime]);
                });
            }
        }
        /// <summary>
        /// 扩展联查业务
        /// </summary>
        /// <param name="idField">ID字段</param>
        /// <param name="nameField">名称字段</param>
        /// <returns></returns>
        public static ViewExtendField ExJoin(string idField, string nameField)
        {
            // The field is named "Ex" plus idField; an id "C01" with name "Shop" yields
            // "[C01]Shop", while an empty id gives null, so no bare "[]" label appears.
            return new ViewExtendField($"Ex{idField}", (info) =>
            {
                string id = $"{info[idField]}";
                if (id.IsNotEmpty())
                {
                    return $"[{id}]{info[nameField]}";
                }
                return null;
            });
        }
    }
}
