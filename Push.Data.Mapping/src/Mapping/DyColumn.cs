/*
 * Defines an extra column by name, type and size, from which DyStore builds a DbColumn bound to a
 * given table.
 */
using System;
using Push.Utils;

namespace Push.Data.Mapping
{
    public class DyColumn : INamedItem
    {
        public DyColumn(string name, DType type, int size)
        {
            Name = name;
            Type = type;
            Size = size;
        }

        public string Name { get; }
        public DType Type { get; }
        public int Size { get; }
    }
}
