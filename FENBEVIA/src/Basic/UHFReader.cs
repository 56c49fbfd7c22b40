/*
 * Drives a UHF RFID reader over a TCP stream using length-prefixed frames. Byte 0 counts the bytes
 * after it, byte 1 is the reader address and byte 2 the command, followed by data and a two-byte
 * CRC, low byte first. Each command fills SendBuff, appends the CRC with GetCRC and writes the
 * frame through SendDataToPort. It then waits in GetDataFromPort for a CRC-valid reply with the
 * same command byte, which lands in RecvBuff with its status byte at index 3. OpenNetPort has to
 * open the stream before any command runs. Inventory_G2 instead uses GetInventoryData, which
 * gathers tag records across several reply frames.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FENBEVIA;

namespace Basic
{
    public delegate void TagCallback(FENBEVIA.Model.RfidTagInfo info, int pType);

    public class UHFReader
    {
        /// <summary>
        /// CRC settings for GetCRC: the polynomial is applied bit-reflected (shifting right) and
        /// the register starts at all ones.
        /// </summary>
        private ushort POLYNOMIAL = 0x8408;
        private ushort PRESET_VALUE = 0xFFFF;

        /// <summary>
        /// Byte count of accepted reply data in RecvBuff; SendDataToPort resets it before each
        /// send.
        /// </summary>
        private int RecvLength = 0;

        /// <summary>
        /// RecvBuff holds accepted reply frames, CRC included. SendBuff is the outgoing frame and
        /// is shared by every command method.
        /// </summary>
        private byte[] RecvBuff = new byte[8000];
        private byte[] SendBuff = new byte[300];

        /// <summary>
        /// Taken by GetCRC, SendDataToPort and some whole commands. Monitor locks are reentrant, so
        /// these nested takes by one thread do not block.
        /// </summary>
        private object olock = new object();

        private TcpClient client;
        private Stream streamToTran;

        /// <summary>
        /// Milliseconds added to the inventory wait. Only GetReaderInformation sets it, to ScanTime
        /// * 100, so until then it is 0 and the wait is 1000 ms.
        /// </summary>
        int inventoryScanTime;
        public TagCallback ReceiveCallback;

        /// <summary>
        /// Runs the CRC over the first ADataLen bytes and writes the result into the next two
        /// bytes, low byte then high, so pData needs two spare bytes. Example: GetReaderInformation
        /// passes 3, and the CRC lands at indexes 3 and 4 of its 5-byte frame.
        /// </summary>
        private void GetCRC(byte[] pData, int ADataLen)
        {
            lock (olock)
            {
                int i;
                ushort V;
                int CRC_Addr;
                V = PRESET_VALUE;
                CRC_Addr = 0;
                while (ADataLen-- != 0)
                {
                    V = (ushort)(V ^ (ushort)pData[CRC_Addr++]);
                    for (i = 0; i < 8; i++)
                    {
                        if ((V & 0x0001) != 0)
                        {
                            V = (ushort)((V >> 1) ^ POLYNOMIAL);
                        }
                        else
                        {
                            V = (ushort)(V >> 1);
                        }
                    }
                }
                pData[CRC_Addr++] = (byte)(V & 0xFF);
                pData[CRC_Addr] = (byte)((V >> 8) & 0xFF);
            }
        }

        /// <summary>
        /// With no final XOR, running the CRC over a frame together with its own trailing CRC
        /// leaves zero. A zero pair written after the frame therefore means the frame is intact.
        /// pData must have two bytes beyond len for that result.
        /// </summary>
        private bool CheckCRC(byte[] pData, int len)
        {
            GetCRC(pData, len);
            if ((pData[len + 1] == 0) && (pData[len] == 0))
                return true;
            return false;
        }

        /// <summary>
        /// Removes spaces and parses each pair of characters as base 16, so "0A FF" becomes {0x0A,
        /// 0xFF}. An odd number of digits makes the last Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public byte[] HexStringToByteArray(String s)
        {
            s = s.Replace(" ", "");
            byte[] data = new byte[s.Length / 2];
            for (int i = 0; i < s.Length; i += 2)
                data[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
            return data;
        }
        /// <summary>
        /// Writes two uppercase digits per byte with no separators, so {0x0A, 0xFF} becomes "0AFF".
        /// PadLeft restores the leading zero that Convert.ToString drops below 0x10.
        /// </summary>
        public string ByteArrayToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
                sb.Append(Convert.ToString(b, 16).PadLeft(2, '0'));
            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// Connects a new TcpClient and sets a 1000 ms read timeout. Any exception, including a bad
        /// address string, is returned as COMMAND_DISOPERATED.
        /// </summary>
        private int OpenNet(string ipAddr, int Port)
        {
            try
            {
                System.Net.IPAddress Ipaddr = System.Net.IPAddress.Parse(ipAddr);
                client = new TcpClient();
                client.Connect(Ipaddr, Port);
                streamToTran = client.GetStream();
                streamToTran.ReadTimeout = 1000;
                return 0;
            }
            catch (System.Exception ex)
            {
                ex.ToString();
                return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            }
        }

        /// <summary>
        /// Adopts an existing TcpClient instead of connecting, with the same read timeout.
        /// </summary>
        private int OpenNet(TcpClient tcp, string ipAddr, int Port)
        {
            try
            {
                client = tcp;
                streamToTran = client.GetStream();
                streamToTran.ReadTimeout = 1000;
                return 0;
            }
            catch (System.Exception ex)
            {
                ex.ToString();
                return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            }
        }

        /// <summary>
        /// The port counts as open only if the reader answers GetReaderInformation. On success the
        /// address the reader reports is written back to ComAddr; otherwise the stream and client
        /// are closed again.
        /// </summary>
        public int OpenNetPort(string ipAddr, int Port, ref byte ComAddr)
        {
            if (OpenNet(ipAddr, Port) != 0)
                return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            byte mecomaddr = ComAddr;
            byte[] VersionInfo = new byte[2];
            byte ReaderType = 0;
            byte TrType = 0;
            byte dmaxfre = 0;
            byte dminfre = 0;
            byte powerdBm = 0;
            byte ScanTime = 0;
            int _result = GetReaderInformation(ref mecomaddr, VersionInfo, ref ReaderType, ref TrType, ref dmaxfre, ref dminfre,
            ref powerdBm, ref ScanTime);
            if (_result == 0)
            {
                ComAddr = mecomaddr;
                return 0;
            }
            else
            {
                lock (streamToTran)
                {
                    if (streamToTran != null)
                        streamToTran.Dispose();
                }
                if (client != null)
                    client.Close();
                return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            }
        }

        public int CloseNetPort()
        {
            try
            {
                lock (streamToTran)
                {
                    if (streamToTran != null)
                        streamToTran.Dispose();
                }

                if (client != null)
                    client.Close();
                return 0;
            }
            catch (System.Exception ex)
            {
                ex.ToString();
                return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            }
        }

        /// <summary>
        /// Clears RecvBuff and RecvLength before writing, so a reply left over from an earlier
        /// command cannot pass for this one. Returns COMMAND_DISOPERATED if the client is
        /// disconnected, the stream is not writable or the write throws.
        /// </summary>
        private int SendDataToPort(byte[] dataToSend, int BytesOfSend)
        {
            lock (olock)
            {
                RecvLength = 0;
                Array.Clear(RecvBuff, 0, 8000);
                try
                {
                    lock (streamToTran)
                    {
                        streamToTran.Flush();
                        if (client.Connected)
                        {
                            if (streamToTran.CanWrite)
                            {
                                streamToTran.Write(dataToSend, 0, BytesOfSend);
                                return 0;
                            }
                            else
                            {
                                return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
                            }
                        }
                        else
                        {
                            return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
                        }
                    }
                }
                catch (System.Exception)
                {
                    return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
                }
            }
        }

        /// <summary>
        /// Polls every 5 ms for up to 2000 ms, joining each chunk to bytes left from the previous
        /// pass. It scans for a length byte of at least 4 with cmd at offset 2. A complete
        /// candidate whose CRC checks is copied to RecvBuff and 0 is returned; otherwise the scan
        /// moves on one byte. A Read that throws, including one hitting the 1000 ms timeout,
        /// returns COMMAND_DISOPERATED at once.
        /// </summary>
        private int GetDataFromPort(int cmd)
        {
            byte[] recvdatabuffer = new byte[2560];
            int len = 0;
            byte[] _recvbuff = new byte[20000];
            int bufflen = 0;

            long time = Environment.TickCount;
            try
            {
                while (Environment.TickCount - time < 2000)
                {
                    len = 0;
                    Thread.Sleep(5);
                    try
                    {
                        lock (streamToTran)
                        {
                            len = streamToTran.Read(recvdatabuffer, 0, recvdatabuffer.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (Global.IsLogs)
                            Protocol.Log.Error("GetDataFromPort（）：streamToTran.Read():||Inventory_G2()",
                                "SendBuff:" + SendBuff.ToString() + ",E.Message:" + ex.ToString());
                        return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
                    }
                    if (len > 0)
                    {
                        byte[] btArr = new byte[len + bufflen];
                        Array.Copy(_recvbuff, 0, btArr, 0, bufflen);
                        Array.Copy(recvdatabuffer, 0, btArr, bufflen, len);
                        int index = 0;
                        while (((btArr.Length) - index) > 4)
                        {
                            if ((btArr[index] >= 4) && ((btArr[index + 2]) == cmd))
                            {
                                // The length byte does not count itself, so the whole frame is
                                // pkglen + 1 bytes; 0x11 means 18 bytes.
                                int pkglen = btArr[index] & 0xFF;
                                if (btArr.Length < index + pkglen + 1)
                                    break;
                                // The two extra bytes give CheckCRC room to write its result.
                                byte[] _recvpkg = new byte[pkglen + 1 + 2];
                                Array.Copy(btArr, index, _recvpkg, 0, _recvpkg.Length - 2);
                                if (CheckCRC(_recvpkg, _recvpkg.Length - 2))
                                {
                                    Array.Copy(_recvpkg, 0, RecvBuff, 0, _recvpkg.Length - 2);
                                    RecvLength = _recvpkg.Length - 2;
                                    return 0;
                                }
                                else
                                {
                                    index++;
                                }
                            }
                            else
                            {
                                index++;
                            }
                        }
                        // Keeps the unscanned tail, such as a frame cut off at the end of the
                        // chunk, for the next read.
                        if (btArr.Length > index)
                        {
                            bufflen = (btArr.Length - index);
                            Array.Copy(btArr, index, _recvbuff, 0, bufflen);
                        }
                        else
                        {
                            bufflen = 0;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ex.ToString();
            }
            return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
        }

        /// <summary>
        /// Sends command 0x21 with no data. On status 0 it unpacks the address from byte 1, the two
        /// version bytes from 4-5, and reader type, protocol type, maximum and minimum frequency,
        /// power and scan time from 6-11. Returns the status byte, 0xEE if the command byte
        /// differs, or the transport error.
        /// </summary>
        public int GetReaderInformation(ref byte address, byte[] VersionInfo, ref byte ReaderType,
            ref byte TrType, ref byte dmaxfre, ref byte dminfre, ref byte powerdBm, ref byte ScanTime)
        {
            lock (olock)
            {
                int result = (int)Global.Reader.Errors.COMMAND_DISOPERATED;
                SendBuff[0] = 0x04;
                SendBuff[1] = address;
                SendBuff[2] = 0x21;
                GetCRC(SendBuff, 3);
                SendDataToPort(SendBuff, 5);
                result = GetDataFromPort(0x21);

                if (result == 0)
                {
                    if (RecvBuff[2] == 0x21)
                    {
                        if (RecvBuff[3] == 0x00)
                        {
                            address = RecvBuff[1];
                            Array.Copy(RecvBuff, 4, VersionInfo, 0, 2);
                            ReaderType = RecvBuff[6];
                            TrType = RecvBuff[7];
                            dmaxfre = RecvBuff[8];
                            dminfre = RecvBuff[9];
                            powerdBm = RecvBuff[10];
                            ScanTime = RecvBuff[11];
                            // A scan time of 10 gives 1000, which makes the inventory window 2000
                            // ms.
                            inventoryScanTime = RecvBuff[11] * 100;
                        }
                        return RecvBuff[3];
                    }
                    else
                        return 0xEE;
                }
                else
                    return result;
            }
        }

        /// <summary>
        /// Frame layout: EPC word count, EPClength EPC bytes, memory bank, word pointer, word
        /// count, four password bytes, then two mask bytes if maskFlag is 1. Example: EPClength 12
        /// with no mask gives length byte 24, a CRC over 23 bytes and 25 bytes sent. On status 0,
        /// Num * 2 bytes are copied from RecvBuff[4] into Data. On 0xFC, errorcode takes
        /// RecvBuff[4].
        /// </summary>
        public int ReadCard_G2(ref byte ConAddr, byte[] EPC, byte Mem, byte WordPtr, byte Num, byte[] Password,
            byte maskadr, byte maskLen, byte maskFlag, byte[] Data, byte EPClength, ref int errorcode)
        {
            int result = (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            if (maskFlag == 1)
            {
                SendBuff[0] = (byte)(EPClength + 14);
                SendBuff[1] = ConAddr;
                SendBuff[2] = 0x02;
                SendBuff[3] = (byte)(EPClength / 2);
                Array.Copy(EPC, 0, SendBuff, 4, EPClength);
                SendBuff[EPClength + 4] = Mem;
                SendBuff[EPClength + 5] = WordPtr;
                SendBuff[EPClength + 6] = Num;
                Array.Copy(Password, 0, SendBuff, EPClength + 7, 4);
                SendBuff[EPClength + 11] = maskadr;
                SendBuff[EPClength + 12] = maskLen;
            }
            else
            {
                SendBuff[0] = (byte)(EPClength + 12);
                SendBuff[1] = ConAddr;
                SendBuff[2] = 0x02;
                SendBuff[3] = (byte)(EPClength / 2);
                Array.Copy(EPC, 0, SendBuff, 4, EPClength);
                SendBuff[EPClength + 4] = Mem;
                SendBuff[EPClength + 5] = WordPtr;
                SendBuff[EPClength + 6] = Num;
                Array.Copy(Password, 0, SendBuff, EPClength + 7, 4);
            }
            // The CRC covers every byte before its own two, which end at index SendBuff[0]. The
            // full frame is therefore SendBuff[0] + 1 bytes.
            GetCRC(SendBuff, SendBuff[0] - 1);
            SendDataToPort(SendBuff, SendBuff[0] + 1);

            result = GetDataFromPort(0x02);
            if (result == 0)
            {
                if (RecvBuff[3] == 0x00)
                {
                    Array.Copy(RecvBuff, 4, Data, 0, (Num * 2));
                    errorcode = (int)Global.Reader.Errors.COMMAND_COMPLETE;
                }
                else if (RecvBuff[3] == 0xFC)
                {
                    errorcode = RecvBuff[4];
                }
                return RecvBuff[3];
            }
            else
                return result;

        }

        /// <summary>
        /// Uses ReadCard_G2's framing, with the write data placed after the word pointer. Byte 3
        /// holds the write length in words and byte 4 the EPC length in words. Example: EPClength
        /// 12 and Writedatalen 4 with no mask give length byte 28 and a 29-byte frame. Status 0xFC
        /// takes the tag error code from RecvBuff[4].
        /// </summary>
        public int WriteCard_G2(ref byte ConAddr, byte[] EPC, byte Mem, byte WordPtr, byte Writedatalen,
            byte[] Writedata, byte[] Password, byte maskadr, byte maskLen, byte maskFlag, int WrittenDataNum,
            byte EPClength, ref int errorcode)
        {
            int result = (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            if (maskFlag == 1)
            {
                SendBuff[0] = (byte)(EPClength + Writedatalen + 14);
                SendBuff[1] = ConAddr;
                SendBuff[2] = 0x03;
                SendBuff[3] = (byte)(Writedatalen / 2);
                SendBuff[4] = (byte)(EPClength / 2);
                Array.Copy(EPC, 0, SendBuff, 5, EPClength);
                SendBuff[EPClength + 5] = Mem;
                SendBuff[EPClength + 6] = WordPtr;
                Array.Copy(Writedata, 0, SendBuff, EPClength + 7, Writedatalen);
                Array.Copy(Password, 0, SendBuff, EPClength + Writedatalen + 7, 4);
                SendBuff[EPClength + Writedatalen + 11] = maskadr;
                SendBuff[EPClength + Writedatalen + 12] = maskLen;
            }
            else
            {
                SendBuff[0] = (byte)(EPClength + Writedatalen + 12);
                SendBuff[1] = ConAddr;
                SendBuff[2] = 0x03;
                SendBuff[3] = (byte)(Writedatalen / 2);
                SendBuff[4] = (byte)(EPClength / 2);
                Array.Copy(EPC, 0, SendBuff, 5, EPClength);
                SendBuff[EPClength + 5] = Mem;
                SendBuff[EPClength + 6] = WordPtr;
                Array.Copy(Writedata, 0, SendBuff, EPClength + 7, Writedatalen);
                Array.Copy(Password, 0, SendBuff, EPClength + Writedatalen + 7, 4);
            }
            GetCRC(SendBuff, SendBuff[0] - 1);
            SendDataToPort(SendBuff, SendBuff[0] + 1);
            result = GetDataFromPort(0x03);

            if (result == 0)
            {
                if (RecvBuff[3] == 0x00)
                {
                    errorcode = (int)Global.Reader.Errors.COMMAND_COMPLETE;
                }
                else if (RecvBuff[3] == 0xFC)
                {
                    errorcode = RecvBuff[4];
                }
                return RecvBuff[3];
            }
            else
                return result;

        }

        /// <summary>
        /// Command 0x22 with two frequency bytes: length byte 6, CRC over 5 bytes, 7 bytes sent.
        /// This setter and the ones below return the reply's status byte or the transport error.
        /// </summary>
        public int Writedfre(ref byte ConAddr, ref byte dmaxfre, ref byte dminfre)
        {
            int result = (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            SendBuff[0] = 0x06;
            SendBuff[1] = ConAddr;
            SendBuff[2] = 0x22;
            SendBuff[3] = dmaxfre;
            SendBuff[4] = dminfre;
            GetCRC(SendBuff, 5);
            SendDataToPort(SendBuff, 7);
            result = GetDataFromPort(0x22);
            if (result == 0)
                return RecvBuff[3];
            else
                return result;
        }

        /// <summary>
        /// Command 0x24 with one data byte: length byte 5, CRC over 4 bytes, 6 bytes sent.
        /// </summary>
        public int WriteComAdr(ref byte ConAddr, byte ComAdrData)
        {
            int result = (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            SendBuff[0] = 0x05;
            SendBuff[1] = ConAddr;
            SendBuff[2] = 0x24;
            SendBuff[3] = ComAdrData;
            GetCRC(SendBuff, 4);
            SendDataToPort(SendBuff, 6);
            result = GetDataFromPort(0x24);
            if (result == 0)
                return RecvBuff[3];
            else
                return result;
        }

        /// <summary>
        /// Command 0x25 in the same 6-byte frame. It does not update inventoryScanTime, which only
        /// GetReaderInformation sets.
        /// </summary>
        public int WriteScanTime(ref byte ConAddr, byte ScanTime)
        {
            int result = (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            SendBuff[0] = 0x05;
            SendBuff[1] = ConAddr;
            SendBuff[2] = 0x25;
            SendBuff[3] = ScanTime;
            GetCRC(SendBuff, 4);
            SendDataToPort(SendBuff, 6);
            result = GetDataFromPort(0x25);
            if (result == 0)
                return RecvBuff[3];
            else
                return result;
        }

        /// <summary>
        /// Command 0x28 in the same 6-byte frame.
        /// </summary>
        public int Writebaud(ref byte ConAddr, byte baud)
        {
            int result = (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            SendBuff[0] = 0x05;
            SendBuff[1] = ConAddr;
            SendBuff[2] = 0x28;
            SendBuff[3] = baud;
            GetCRC(SendBuff, 4);
            SendDataToPort(SendBuff, 6);
            result = GetDataFromPort(0x28);
            if (result == 0)
                return RecvBuff[3];
            else
                return result;
        }

        /// <summary>
        /// Command 0x2F in the same 6-byte frame.
        /// </summary>
        public int SetPowerDbm(ref byte ConAddr, byte PowerDbm)
        {
            int result = (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            SendBuff[0] = 0x05;
            SendBuff[1] = ConAddr;
            SendBuff[2] = 0x2F;
            SendBuff[3] = PowerDbm;
            GetCRC(SendBuff, 4);
            SendDataToPort(SendBuff, 6);
            result = GetDataFromPort(0x2F);
            if (result == 0)
                return RecvBuff[3];
            else
                return result;
        }

        /// <summary>
        /// Command 0x35 with six bytes copied from Parameter, which must hold at least six: length
        /// byte 10, 11 bytes sent.
        /// </summary>
        public int SetWorkMode(ref byte ConAddr, byte[] Parameter)
        {
            int result = (int)Global.Reader.Errors.COMMAND_DISOPERATED;
            SendBuff[0] = 0x0A;
            SendBuff[1] = ConAddr;
            SendBuff[2] = 0x35;
            Array.Copy(Parameter, 0, SendBuff, 3, 6);
            GetCRC(SendBuff, 9);
            SendDataToPort(SendBuff, 11);
            result = GetDataFromPort(0x35);
            if (result == 0)
                return RecvBuff[3];
            else
                return result;
        }

        /// <summary>
        /// Command 0x3C in the 6-byte frame, with olock held for the whole exchange.
        /// </summary>
        public int SetRelay(ref byte ConAddr, byte RelayStatus)
        {
            lock (olock)
            {
                int result = (int)Global.Reader.Errors.COMMAND_DISOPERATED;
                SendBuff[0] = 0x05;
                SendBuff[1] = ConAddr;
                SendBuff[2] = 0x3C;
                SendBuff[3] = RelayStatus;
                GetCRC(SendBuff, 4);
                SendDataToPort(SendBuff, 6);
                result = GetDataFromPort(0x3C);
                if (result == 0)
                    return RecvBuff[3];
                else
                    return result;
            }
        }

        /// <summary>
        /// Collects inventory replies (command 0x01) for up to inventoryScanTime + 1000 ms. Bytes
        /// build up in one buffer, recvBuffLen marks the scan position, and each valid frame is
        /// copied into RecvBuff at that same offset. Statuses 1-4 carry tag records. Statuses 3 and
        /// 4 mean more frames follow; any other status returns 0. totallen and CarNum keep growing
        /// across frames.
        /// </summary>
        private int GetInventoryData(byte[] EPC, ref int totallen, ref int CarNum)
        {
            totallen = 0;
            CarNum = 0;
            byte[] recvdatabuffer = new byte[256];
            int len = 0;
            byte[] _recvbuff = new byte[8000];
            int bufflen = 0;
            int recvBuffLen = 0;
            long time = Environment.TickCount;
            while (Environment.TickCount - time < (inventoryScanTime + 1000))
            {
                len = 0;
                Thread.Sleep(5);
                try
                {
                    lock (streamToTran)
                    {
                        if (streamToTran.CanRead)
                            len = streamToTran.Read(recvdatabuffer, 0, recvdatabuffer.Length);
                    }
                }
                catch (System.Exception)
                {
                    return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
                }
                if (len > 0)
                {
                    try
                    {
                        Array.Copy(recvdatabuffer, 0, _recvbuff, bufflen, len);
                        bufflen += len;

                        while ((bufflen - recvBuffLen) > 4)
                        {
                            if ((_recvbuff[recvBuffLen] >= 4) && ((_recvbuff[recvBuffLen + 2]) == 0x01))
                            {
                                int pkglen = (_recvbuff[recvBuffLen] & 0xFF);
                                if (bufflen < recvBuffLen + pkglen + 1)
                                    break;
                                byte[] _recvpkg = new byte[pkglen + 1 + 2];
                                Array.Copy(_recvbuff, recvBuffLen, _recvpkg, 0, _recvpkg.Length - 2);
                                if (CheckCRC(_recvpkg, _recvpkg.Length - 2))
                                {
                                    Array.Copy(_recvpkg, 0, RecvBuff, recvBuffLen, _recvpkg.Length - 2);
                                    RecvLength += (_recvpkg.Length - 2);

                                    if ((RecvBuff[recvBuffLen + 3] == 3) || (RecvBuff[recvBuffLen + 3] == 4) ||
                                        (RecvBuff[recvBuffLen + 3] == 1) || (RecvBuff[recvBuffLen + 3] == 2))
                                    {
                                        // Subtracting address, command, status, byte 4 and the two
                                        // CRC bytes leaves the record bytes, which start at offset
                                        // 5; a length byte of 19 leaves 13.
                                        int temptagslen = RecvBuff[recvBuffLen] - 6;
                                        int j = 0;
                                        while (temptagslen > j)
                                        {
                                            // Each record is a length byte followed by that many
                                            // bytes. Records longer than 12 are stepped over
                                            // without being copied. A record of length 12 copies
                                            // 13 bytes into EPC at totallen, then adds 13 to
                                            // totallen and 1 to CarNum.
                                            int oneTagInfoNum = RecvBuff[recvBuffLen + 5 + j];
                                            if (oneTagInfoNum > 12)
                                            {
                                                j += oneTagInfoNum + 1;
                                                continue;
                                            }
                                            CarNum += 1;
                                            Array.Copy(RecvBuff, recvBuffLen + 5 + j, EPC, totallen, oneTagInfoNum + 1);
                                            totallen += (oneTagInfoNum + 1);
                                            j += oneTagInfoNum + 1;
                                        }
                                    }

                                    // Skips the whole frame so the next frame in the buffer is
                                    // parsed.
                                    if ((RecvBuff[recvBuffLen + 3] != 3) && (RecvBuff[recvBuffLen + 3] != 4))
                                        return 0;
                                    else
                                        recvBuffLen += pkglen + 1;
                                    continue;
                                }
                                else
                                {
                                    recvBuffLen++;
                                }
                            }
                            else
                            {
                                recvBuffLen++;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
                    }
                }
            }
            return (int)Global.Reader.Errors.COMMAND_DISOPERATED;
        }

        /// <summary>
        /// Sends inventory command 0x01, adding the TID address and length bytes when TIDFlag is 1
        /// (length byte 6, otherwise 4). EPC must be large enough for every record, each stored
        /// with its length byte.
        /// </summary>
        public int Inventory_G2(ref byte ConAddr, byte AdrTID, byte LenTID, byte TIDFlag, byte[] EPC,
            ref int totallen, ref int CarNum)
        {
            lock (olock)
            {
                if (TIDFlag == 0x01)
                {
                    SendBuff[0] = 0x06;
                    SendBuff[1] = ConAddr;
                    SendBuff[2] = 0X01;
                    SendBuff[3] = AdrTID;
                    SendBuff[4] = LenTID;
                }
                else
                {
                    SendBuff[0] = 0x04;
                    SendBuff[1] = ConAddr;
                    SendBuff[2] = 0x01;
                }
                GetCRC(SendBuff, SendBuff[0] - 1);
                SendDataToPort(SendBuff, SendBuff[0] + 1);
                return GetInventoryData(EPC, ref totallen, ref CarNum);
            }
        }
    }
}
