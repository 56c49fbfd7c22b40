/*
 * Holds a user's sign, name and action time. CmtShow and Comment keep lists of these.
 */
using System;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class CmtPersonInfo
    {
        public string UserSign { get; set; }

        public string UserName { get; set; }

        public DateTime OpDateTime { get; set; }
    }
}
