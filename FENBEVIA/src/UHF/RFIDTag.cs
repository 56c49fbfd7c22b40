/*
 * Holds one tag reading as a value type: a UID string, byte fields and an int.
 */
namespace UHF
{
	public struct RFIDTag
	{
		public byte PacketParam;
		public byte LEN;
		public string UID;
		public byte RSSI;
		public byte ANT;
		public int Handles;
	}
}
