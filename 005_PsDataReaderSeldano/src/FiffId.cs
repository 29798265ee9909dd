/*
 * Parses a FIFF identifier into a version, a two-int machine id, and a seconds/microseconds
 * timestamp. Each field is a big-endian int32 at offsets 0, 4, 8, 12 and 16. Input shorter than 20
 * bytes, or any parse error, is logged and gives null; bytes past 20 are ignored.
 */
using System;

namespace PsDataReaderSeldano
{
    class FiffId
    {
        private int version;
        private int[] machid = new int[2];
        private int time_sec;
        private int time_usec;

        static internal FiffId Read(byte[] data)
        {
            int idx = 0;
            try
            {
                if (data.Length < 20)
                    throw new Exception(String.Format("Expected at least {0} bytes but received {1} bytes.", 20, data.Length, "FiffChInfo"));
                FiffId id = new FiffId();
                id.version = data.FiffToInt32(idx); //4*version + ...
                idx += 4;
                id.machid[0] = data.FiffToInt32(idx); //4*2 machid + ...
                idx += 4;
                id.machid[1] = data.FiffToInt32(idx);
                idx += 4;
                id.time_sec = data.FiffToInt32(idx); //4*secs + ...
                idx += 4;
                id.time_usec = data.FiffToInt32(idx); //4*usecs
                idx += 4;
                return (id);
            }
            catch (System.Exception e)
            {
                PLog.Error("Failed to parse {0} because {1}.", "FiffId", e.ToString());
                return (null);
            }
        }
    }
}
