/*
 * Declares an entity tag string and a last-modified time for a data object.
 */
using System;

namespace Push.Data
{
    public interface IDataETag
    {
        string ETag { get; }
        DateTime LastModified { get; }
    }
}
