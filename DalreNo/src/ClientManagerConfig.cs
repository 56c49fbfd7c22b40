/*
 * Holds the driver-selection settings read by ClientManager: the preferred brand and the UseBrand
 * flag that limits selection to that brand.
 */
using FenbeviaConfig;

namespace DalreNo
{
    public class ClientManagerConfig
    {
        private static ClientManagerConfig _default;

        public static ClientManagerConfig Default // Do not rename (binding conventions)
        {
            get
            {
                // Created on first access and then reused, so every caller shares one instance.
                return _default ?? (_default = new ClientManagerConfig());
            }
        }

        public ClientManagerConfig()
        {
        }

        private string _brand;

        public string Brand
        {
            get { return _brand; }
            set { _brand = value; }
        }

        private string useBrand;

        public string UseBrand
        {
            get { return useBrand; }
            set { useBrand = value; }
        }
    }
}
