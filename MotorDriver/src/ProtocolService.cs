/*
 * Builds 8-byte command frames: a header byte, six payload bytes and a trailing check byte. Build
 * and Build1Run fill the payload and encode the motor number through SetNumbering; Build also sets
 * direction through BuildDirection. BuildXor then folds payload bytes 1 to 6 into the check byte.
 * BuildTest returns a fixed frame with the same layout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using common;

namespace MotorDriver
{
    public static class ProtocolService
    {
        public const byte DefaultSpeed = 60;

        [LogMethod]
        public static byte[] BuildTest()
        {
            // Reversed, this gives 85 01 00 00 7F 06 00 78; the last byte is the XOR of the six
            // payload bytes, as BuildXor would produce.
            var resultList = new List<byte> { 0x78, 0x00, 0x06, 0x7f, 0x00, 0x00, 0x01, 0x85 };
            resultList.Reverse();
            return resultList.ToArray();
        }

        //direction=false(전진),direction=true(후진)

        /// <param name="direction">false=전진,true= 후진</param>
        [LogMethod]
        public static byte[] Build(bool direction, int numbering, byte sleep = 0x00, byte speed = DefaultSpeed)
        {
            // With default speed, Build(false, 1) gives 85 01 3C 00 32 04 00, then the check byte
            // 0x01^0x3C^0x00^0x32^0x04^0x00 = 0x0B.
            var resultList = new List<byte> { 0x85, BuildDirection(direction, numbering), speed, sleep, 0b00110010 };

            //byte의 마지막 한자리 01 imu off
            var one = new BitArray(8);
            one[2] = true;
            resultList.Add(one.ToByte());                       //0b00000100 imu1
            resultList.Add(0);                                  //reserved
            var srcList = resultList.Skip(1).Take(6).ToList();  //skip(1? 0x85) take환 6 skip(1? 0x85) take환 6
            resultList.Add(BuildXor(srcList));                  //0x85+결과 8byte가 한묶음 0x85 skip(1)

            return resultList.ToArray();
        }

        [LogMethod]
        public static byte[] Build1Run(int numbering)
        {
            // Every payload byte except the numbering byte is zero, so the check byte equals the
            // numbering byte; Build1Run(3) gives 8A 04 00 00 00 00 00 04.
            var resultList = new List<byte> { 0x8a };

            var twobyte = new BitArray(8);
            SetNumbering(twobyte, numbering, true);

            resultList.Add(twobyte.ToByte());
            resultList.Add(0);                      //speed                 
            resultList.Add(0);                      //sleep
            resultList.Add(0);                      //keypad
            resultList.Add(0);
            resultList.Add(0);                      //reserved
            resultList.Add(BuildXor(resultList.Skip(1).Take(6).ToList()));
            return resultList.ToArray();
        }

        [LogMethod]
        private static void SetNumbering(BitArray @byte, int numbering, bool isRun)
        {
            // Numbers 1 and 2 set bit 0 or bit 1. Number 3 sets bit 2 in run frames but bits 0 and
            // 1 (value 3) in direction frames. Any other number leaves the byte unchanged.
            switch (numbering)
            {
                case 1:
                    @byte[0] = true;
                    break;
                case 2:
                    @byte[1] = true;
                    break;
                case 3:
                    if (isRun)
                    {
                        @byte[2] = true;
                    }
                    else
                    {
                        @byte[0] = true;
                        @byte[1] = true;
                    }                   
                    break;
            }
        }

        [LogMethod]
        private static byte BuildDirection(bool direction, int numbering)
        {
            // Bit 6 carries direction and bit 7 stays clear, so Build(true, 3) yields the
            // direction byte 0x43.
            var result = new BitArray(8) { [7] = false, [6] = direction };
            SetNumbering(result, numbering, false);
            return result.ToByte();
        }

        /// <summary>
        /// 03074202  direction
        /// 03002000  Run
        /// 85 83 69 8 57 0 + 4byte 
        /// </summary>
        [LogMethod]
        private static byte BuildXor(List<byte> source)
        {
            // Each pass XORs neighbouring pairs and passes an odd last byte through, then recurses
            // until one byte is left. For a non-empty list this equals the XOR of all bytes; six
            // bytes fold to three, then two, then one.
            var resultList = new List<byte>();
            var cycleCount = source.Count / 2;

            if (source.Count % 2 != 0)
            {
                cycleCount += 1;
            }

            for (var i = 0; i < cycleCount; i++)
            {
                var list = source.Skip(i * 2).Take(2)
                           .Select(f => f.ToBitArray()).ToList();
                if (list.Count == 1)
                {
                    resultList.Add(list.First().ToByte());
                }
                else
                {
                    resultList.Add(list.XorBytes());
                }
            }
            return resultList.Count != 1
                ? BuildXor(resultList)
                : resultList.First();
        }
    }
}
