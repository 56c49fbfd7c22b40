using System;

namespace Push.Data.Server
{
    public partial class DbMapKey : IMapValue
    {
        /// <summary>
        /// A map key holds no value, so both reading and writing always throw.
        /// </summary>
        public object GetValue(object info)
        {
            throw new NotSupportedException();
        }

        public void SetValue(object info, object value)
        {
            throw new NotSupportedException();
        }
    }
}
