/*
 * Resolves request addresses against a shared server base address and appends the client's
 * QueryString values to them. The constructor copies that base, GetUri(string) parses a path into
 * a Uri, and GetUri(Uri) combines relative addresses with the base and adds query values.
 */
using static HttpTransport.DataService.HttpHelp;
using System;
using System.IO;
using System.Text;

namespace HttpTransport
{
    public class CWebClient : MyWebClient
    {
        /// <summary>
        /// Kept as a Uri so GetUri can combine relative paths with it; when it is null, paths are
        /// parsed as absolute addresses.
        /// </summary>
        private Uri m_baseAddress;

        public CWebClient() : base()
        {
            this.BaseAddress = ServerHttpClient.BaseAddress.ToString();
            m_baseAddress = ServerHttpClient.BaseAddress;
            Encoding = Encoding.UTF8;
        }


        public Uri GetUri(string path)
        {
            Uri address;
            if (m_baseAddress != null)
            {
                if (Uri.TryCreate(m_baseAddress, path, out address) == false)
                {
                    // A path that cannot be combined with the base is treated as a local file
                    // path, e.g. "data.txt" becomes a file Uri under the current directory, and is
                    // returned without query values.
                    address = new Uri(Path.GetFullPath(path));
                    return address;
                }
            }
            else
            {
                if (Uri.TryCreate(path, UriKind.Absolute, out address) == false)
                {
                    address = new Uri(Path.GetFullPath(path));
                    return address;
                }
            }

            // Parsed addresses pass through GetUri(Uri) so they pick up QueryString values.
            return GetUri(address);
        }

        /// <summary>
        /// Builds the request Uri, appending the QueryString values
        /// when the address carries no query of its own.
        /// </summary>
        /// <param name="address">Absolute address, or address relative to the base address.</param>
        public Uri GetUri(Uri address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }
            Uri uri = address;
            if (!address.IsAbsoluteUri && m_baseAddress != null)
            {
                bool uriChanged = Uri.TryCreate(m_baseAddress, address, out uri);

                // If combining fails, the original address is returned unchanged and no query is
                // added.
                if (!uriChanged) return address;
            }

            // BaseAddress and relative address are combined. Need to modify QueryString values.
            if ((uri.Query == null || uri.Query == String.Empty) && QueryString != null)
            {
                StringBuilder stringBuilder = new StringBuilder();
                String separator = String.Empty;
                for (int i = 0; i < QueryString.Count; i++)
                {
                    // Keys and values are joined as given, e.g. a=1 and b=2 give "a=1&b=2".
                    stringBuilder.Append(separator + QueryString.AllKeys[i] + "=" + QueryString[i]);
                    separator = "&";
                }
                UriBuilder uriBuilder = new UriBuilder(uri);
                uriBuilder.Query = stringBuilder.ToString();
                uri = uriBuilder.Uri;
            }


            return uri;
        }
    }
}
