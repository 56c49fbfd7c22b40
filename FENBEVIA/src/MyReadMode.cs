/*
 * Enumerates two read modes, READ and DEL, which SetReadMode accepts.
 */
namespace FENBEVIA
{
	public enum MyReadMode
	{
		READ,
		DEL
	}
}
