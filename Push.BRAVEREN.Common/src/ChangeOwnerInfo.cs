/*
 * Pairs the original and the new owner ID, owner name and permission ID for an owner change, as
 * six independent strings.
 */
using System;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ChangeOwnerInfo
    {
        public string OrigOwnerID { get; set; }
        public string OrigOwnerName { get; set; }
        public string OrigPurviewID { get; set; }
        public string NewOwnerID { get; set; }
        public string NewOwnerName { get; set; }
        public string NewPurviewID { get; set; }
    }
}
