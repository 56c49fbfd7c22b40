/*
 * Action parameters carrying per-table field selections, with a check of whether a field is
 * allowed.
 */
using System;
using Push.Data;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ActionParams : KeyValueCollection, IByFields
    {
        const string F_Fields = "Fields";

        public SpecifiedFields[] Fields
        {
            get => (SpecifiedFields[])this[F_Fields];
            set => this[F_Fields] = value;
        }

        public bool IsValid(string table, string field)
        {
            var dm = Fields.FindItem(t => t.Table.IsEqual(table));

            // A table with no SpecifiedFields entry accepts every field; otherwise the matching
            // entry decides.
            return dm is null ? true : dm.IsValid(field);
        }
    }
}
