/*
 * Extension helpers that decode big-endian FIFF values from byte arrays. Each numeric reader
 * copies its bytes reversed into a new array and passes that to BitConverter, which reads in host
 * byte order, so the result is right on a little-endian host. Also decodes NUL-terminated strings
 * and Unix timestamps.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PsDataReaderSeldano
{
    static class FiffUtils
    {
        /// <summary>
        /// If data ends before length bytes are copied, the lowest result bytes stay zero. Example:
        /// 5-byte data, index 3, length 4 gives {0, 0, data[4], data[3]}.
        /// </summary>
        static public byte[] ReversedSubArray(this byte[] data, int index, int length)
        {
            byte[] res = new byte[length];
            for (int i = index, j = length - 1; i < data.Length && j >= 0; ++i, --j)
                res[j] = data[i];
            return (res);
        }

        static public byte FiffToByte(this byte[] data, int index = 0)
        { return (data[index]); }
        static public int FiffToInt16(this byte[] data, int index = 0)
        { return (BitConverter.ToInt16(ReversedSubArray(data, index, 2), 0)); }
        static public int FiffToInt32(this byte[] data, int index = 0)
        { return (BitConverter.ToInt32(ReversedSubArray(data, index, 4), 0)); }
        static public float FiffToFloat(this byte[] data, int index = 0)
        { return (BitConverter.ToSingle(ReversedSubArray(data, index, 4), 0)); }
        static public double FiffToDouble(this byte[] data, int index = 0)
        { return (BitConverter.ToDouble(ReversedSubArray(data, index, 8), 0)); }
        static public UInt16 FiffToUInt16(this byte[] data, int index = 0)
        { return (BitConverter.ToUInt16(ReversedSubArray(data, index, 2), 0)); }
        static public UInt32 FiffToUInt32(this byte[] data, int index = 0)
        { return (BitConverter.ToUInt32(ReversedSubArray(data, index, 4), 0)); }

        static public string FiffToString(this byte[] data, int index, int count)
        {
            // Decodes with the platform's default encoding and cuts at the first NUL, dropping any
            // padding after the terminator.
            string s = Encoding.Default.GetString(data, index, count);
            int i = s.IndexOf('\x0');
            if (i >= 0)
                s = s.Remove(i);
            return (s);
        }
        static public string FiffToString(this byte[] data)
        { return (FiffToString(data, 0, data.Length)); }
        static public UInt64 FiffToUInt64(this byte[] data, int index = 0)
        { return (BitConverter.ToUInt64(ReversedSubArray(data, index, 8), 0)); }
        static public Int64 FiffToInt64(this byte[] data, int index = 0)
        { return (BitConverter.ToInt64(ReversedSubArray(data, index, 8), 0)); }

        /// <summary>
        /// Treats the value as seconds from the Unix epoch in UTC and returns local time; negative
        /// values give times before the epoch.
        /// </summary>
        static public DateTime FromUnixTime(int unixTime)
        {
            DateTime theDate = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            theDate = theDate.AddSeconds(unixTime).ToLocalTime();
            return theDate;
        }
    }
}
