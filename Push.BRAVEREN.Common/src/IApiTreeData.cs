/*
 * Two GET endpoints that return the node field and the parent field as strings.
 */
using Push.Api2.Core;
using Push.Data;
using Push.Data.Server;

namespace Push.BRAVEREN.Common
{
    public interface IApiTreeData
    {
        [ApiGet]
        string GetNodeField();

        [ApiGet]
        string GetParentField();
    }
}
