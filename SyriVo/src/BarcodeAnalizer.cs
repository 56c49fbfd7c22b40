/*
 * Pulls a block of custom data appended to the end of a camera JPEG and parses it into barcode
 * readings that are added to the image's ReadCodeDetails list. Analize first cuts the block out of
 * the image bytes with GetDebugInfoFromCameraJpeg. It then walks three nested levels of
 * type-length-value records: AnalyseResultData reads top-level records, HandleResultData reads
 * per-code entries, DataTransCode reads fields, and CodeModelAnaly fills one ReadCodeModel per
 * code. Each level checks lengths against the array before reading and stops early on a record
 * that does not fit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SyriVo
{
    internal class BarcodeAnalizer
    {
        internal void Analize(ImageModel image)
        {
            // Yields null when there is no valid JPEG end marker or no signature is found, and
            // then nothing is added to the list.
            var customData = GetDebugInfoFromCameraJpeg(image.ImageData);
            if (customData != null && customData.Length > 0) 
            {
                // Starting at 2 skips the two-byte FF FE marker at the front of the extracted
                // block.
                this.AnalyseResultData(customData, 2, customData.Length, image.ReadCodeDetails);
            }
        }

        /// <summary>
        /// Expects the image to end with a four-byte length at len-12, a six-byte signature at
        /// len-8, and FF D9. Returns the bytes from the first FF FE or FF D9 found in the search
        /// window up to, but not including, the final four bytes.
        /// </summary>
        internal byte[] GetDebugInfoFromCameraJpeg(byte[] srcdata)
        {
            byte[] dstData = null;
            int jpegLength = srcdata != null ? srcdata.Length : 0;
            int i, startOffset = -1;      //FF FE (per-frame customData)
            if (srcdata != null && jpegLength >= 12 && (srcdata[jpegLength - 1] == 0xD9 
                && srcdata[jpegLength - 2] == 0xFF)) //有效的jpeg后缀
            {
                if (srcdata[jpegLength - 8] == 0x53 && srcdata[jpegLength - 7] == 0x48 && srcdata[jpegLength - 6] == 0x65
                    && srcdata[jpegLength - 5] == 0x50 && srcdata[jpegLength - 4] == 0xAA && srcdata[jpegLength - 3] == 0x55)
                {
                    UInt32 length = BitConverter.ToUInt32(srcdata, jpegLength - 12);      //自定义数据长度
                    // The search window starts length+32 bytes before the end; for a 1000-byte
                    // image and length 100, the scan runs from 868 to 996.
                    Int64 offset = jpegLength - (long)length - 32;
                    int end = jpegLength - 3;
                    // A negative start makes begin equal end, so the loop does not run and null is
                    // returned.
                    int begin = offset >= 0 ? (int)offset : end;
                    for(i=begin; i<end; i++)
                    {
                        // Stopping at end (len-3) keeps the read of i+1 inside the array.
                        if(srcdata[i]==0xFF && srcdata[i+1]==0xFE)      //自定义数据标志
                        {
                            startOffset = i;
                            break;
                        }
                        else if (srcdata[i] == 0xFF && srcdata[i + 1] == 0xD9)
                        {
                            startOffset = i;
                            break;
                        }
                    }
                    if(startOffset != -1 && startOffset > 0)
                    {
                        dstData = new byte[jpegLength - startOffset];
                        Buffer.BlockCopy(srcdata, startOffset, dstData, 0, jpegLength - startOffset);
                    }
                }

                if (dstData != null)
                {
                    // Drops the last two signature bytes and the FF D9 marker, which always sit at
                    // the tail of the copied range.
                    dstData = dstData.Take(dstData.Length - 4).ToArray();
                }
            }

            return dstData;
        }

        /// <summary>
        /// Each record is a 2-byte type and a 2-byte payload length in the platform's byte order,
        /// followed by the payload. The loop runs while currentOffset is below length, measured
        /// from the start of the array when startIndex is 2.
        /// </summary>
        internal void AnalyseResultData(byte[] resultData, int startIndex, int length, List<ReadCodeModel> rcm)
        {
            if (resultData == null) return;

            int currentOffset = startIndex;
            while (currentOffset - startIndex < (length-2))
            {
                // At least four bytes are needed for the type and length header.
                if (currentOffset < 0 || currentOffset + 4 > resultData.Length) break;
                var type = (ELEM_TYPE_FIRST_LEVEL)BitConverter.ToUInt16(resultData, currentOffset);
                currentOffset += 2;
                var l = (ushort)BitConverter.ToUInt16(resultData, currentOffset);
                currentOffset += 2;
                // A payload that runs past the array ends the parse instead of throwing.
                if (l > resultData.Length - currentOffset) break;

                this.HandleResultData(type, resultData, currentOffset, l, rcm);
                currentOffset += l;
            }
        }
        internal void HandleResultData(ELEM_TYPE_FIRST_LEVEL type, byte[] data, int offset, UInt16 length, List<ReadCodeModel> rcm)
        {
            switch (type)
            {
                case ELEM_TYPE_FIRST_LEVEL.L1T_CODES:
                    // Eight bytes are needed for two 16-bit markers and the 32-bit code count.
                    if (offset < 0 || offset + 8 > data.Length) break;
                    var GWCustomByGW = (UInt16)BitConverter.ToUInt16(data, offset);
                    offset += 2;
                    var LL2TCodes = (UInt16)BitConverter.ToUInt16(data, offset);
                    offset += 2;

                    // Only this pair of marker values is parsed; any other L1T_CODES payload is
                    // ignored.
                    if (GWCustomByGW == 0xD201 && LL2TCodes == 0x0004)
                    {
                        var numOfCodes = (Int32)BitConverter.ToInt32(data, offset);
                        offset += 4;
                        if (numOfCodes > 0)
                        {
                            var ii = 0;
                            // ii counts only 0xD202 entries. Other two-byte values are skipped
                            // without counting, and the loop also ends when fewer than four bytes
                            // remain.
                            while (ii < numOfCodes && offset + 4 <= data.Length)
                            {
                                var LL2L1Type = (UInt16)BitConverter.ToUInt16(data, offset);
                                offset += 2;
                                if (LL2L1Type == 0xD202)
                                {
                                    var eachOneLen = (UInt16)BitConverter.ToUInt16(data, offset);
                                    offset += 2;
                                    if (eachOneLen > data.Length - offset) break;
                                    var rcmData = this.DataTransCode(data, offset, eachOneLen);
                                    offset += eachOneLen;
                                    if (rcmData != null)
                                    {
                                        rcm.Add(rcmData);
                                    }
                                    ii++;
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Parses one code entry's fields into a new ReadCodeModel. Fields that are missing leave
        /// their defaults, so a model is always returned.
        /// </summary>
        internal ReadCodeModel DataTransCode(byte[] data, int startIndex, UInt32 length)
        {
            ReadCodeModel rcm = new ReadCodeModel();
            var start = startIndex;

            // length is counted from the entry start, so a field that overruns it is still
            // processed and ends the loop.
            while (startIndex - start < length)
            {
                if (startIndex < 0 || startIndex + 4 > data.Length) break;
                var type = (L3_ONE_CODE_ELEMENT)BitConverter.ToUInt16(data, startIndex);
                startIndex += 2;
                var l = (UInt16)BitConverter.ToUInt16(data, startIndex);
                startIndex += 2;
                if (l > data.Length - startIndex) break;
                this.CodeModelAnaly(type, data, startIndex, l, rcm);
                startIndex += l;
            }

            return rcm;
        }

        internal void CodeModelAnaly(L3_ONE_CODE_ELEMENT type, byte[] data, int startIndex, UInt32 length, ReadCodeModel model)
        {
            if (data == null || startIndex < 0 || length > (long)data.Length - startIndex) return;

            switch (type)
            {
                case L3_ONE_CODE_ELEMENT.CODE_DATA:
                    // The payload is read as ASCII, with its full length taken as the code text.
                    model.Code = Encoding.ASCII.GetString(data, startIndex, (int)length);
                    break;
                case L3_ONE_CODE_ELEMENT.CODE_TYPE:
                    if (length == 4)
                    {
                        // The stored value is an exponent; a raw value of 3 gives CodeType 8.
                        model.CodeType = (int)Math.Pow(2, BitConverter.ToUInt32(data, startIndex));
                    }
                    break;
                case L3_ONE_CODE_ELEMENT.CODE_4CORNER_X_Y:
                    // Eight 32-bit integers are four corner x/y pairs in order, so 32 bytes are
                    // needed.
                    if (length < 32) break;
                    model.Point1_x = (Int32)BitConverter.ToInt32(data, startIndex);
                    model.Point1_y = (Int32)BitConverter.ToInt32(data, startIndex + 4);
                    model.Point2_x = (Int32)BitConverter.ToInt32(data, startIndex + 8);
                    model.Point2_y = (Int32)BitConverter.ToInt32(data, startIndex + 12);
                    model.Point3_x = (Int32)BitConverter.ToInt32(data, startIndex + 16);
                    model.Point3_y = (Int32)BitConverter.ToInt32(data, startIndex + 20);
                    model.Point4_x = (Int32)BitConverter.ToInt32(data, startIndex + 24);
                    model.Point4_y = (Int32)BitConverter.ToInt32(data, startIndex + 28);
                    break;
                case L3_ONE_CODE_ELEMENT.CODE_CENTER_X_Y:
                    break;
            }
        }
    }
}
