/*
 * Two GET endpoints: one returns an integer object type, the other a conditions string.
 */
using Push.Api2.Core;
using Push.Data;
using Push.Data.Server;

namespace Push.BRAVEREN.Common
{
    public interface IApiWizard
    {
        [ApiGet]
        int GetObjType();

        [ApiGet]
        string GetConditions();
    }
}
