/*
 * Plain data holder pairing a query string with a list of strings.
 */
namespace ScanForWeighbridge
{
	public class QueryCPResponse
	{
		public System.Collections.Generic.List<string> CPList { get; set; }

		public string query { get; set; }
	}
}
