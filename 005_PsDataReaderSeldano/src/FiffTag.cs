/*
 * Models one FIFF tag: a 16-byte big-endian header holding kind, value type, payload size and
 * next-tag pointer, followed by the payload. Read parses the header at the current stream position
 * and, on request, the payload. SeekNextTag then moves to the following header, which is how
 * FiffFile.Load walks the file. GetData decodes INT32 payloads only.
 */
using System;
using System.IO;

namespace PsDataReaderSeldano
{
    class FiffTag
    {
        internal FiffTagKind kind;
        internal FiffValueType type;
        internal int size;      //next size bytes of data
        internal int next;      // 'next position'-field
        internal byte[] data;

        internal long BeginTagPos;      // start of tag in file
        internal long BeginDataPos;     // start of data in file
        /// <summary>
        /// The header ends where the data begins.
        /// </summary>
        internal long EndTagPos { get { return (BeginDataPos); } }

        internal object GetData()
        {
            if (this.data == null)
                return (null);
            if (this.type == FiffValueType.FIFFT_INT32)
                return (this.data.FiffToInt32());
            throw new NotImplementedException($"Tag value-type {Enum.GetName(typeof(FiffValueType), this.type)} not implemented.");
        }

        internal const int DATA_MAXLEN = 65536;

        /// <summary>
        /// Reads the payload from the current position, which must be just after the header. Sizes
        /// outside 1..65536 throw before anything is read, and a short read also throws.
        /// </summary>
        internal void ReadData(BinaryReader br)
        {
            if (this.size < 1 || this.size > DATA_MAXLEN)
                throw new InvalidDataException(String.Format("Invalid data-size for {0}.", ToString()));
            data = new byte[this.size];
            if (this.size != br.Read(data, 0, this.size))
                throw new InvalidDataException(String.Format("Failed to read data for {0}.", ToString()));
        }

        internal const int NEXT_SEQUENTIAL = 0;
        internal const int NEXT_EOF = -1;

        /// <summary>
        /// next 0 means the following tag sits right after this payload, at BeginDataPos + size. -1
        /// means there is no further tag and returns false. Any other value is an absolute file
        /// offset. Example: a header at 100 with size 8 and next 0 seeks to 124.
        /// </summary>
        internal bool SeekNextTag(BinaryReader br)
        {
            if (this.next == NEXT_EOF)
                return (false);
            if (this.next == NEXT_SEQUENTIAL)
                br.BaseStream.Seek(EndTagPos + this.size, SeekOrigin.Begin);
            else
                br.BaseStream.Seek(this.next, SeekOrigin.Begin);
            return (true);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when fewer than 16 header bytes remain, and for a
        /// negative size.
        /// </summary>
        internal static FiffTag Read(BinaryReader br, bool ReadData = false)
        {
            FiffTag tag = new FiffTag();
            tag.BeginTagPos = br.BaseStream.Position;

            byte[] buf = new byte[16];
            int bytesRead = br.Read(buf, 0, 16);
            if (bytesRead != 16)
            {
                string msg = String.Format("Expected {0} bytes but received {1} bytes when reading {2}.", 16, bytesRead, "FiffTag");
                PLog.Error(msg);
                throw new ArgumentOutOfRangeException(msg);
            }
            tag.BeginDataPos = br.BaseStream.Position;

            tag.kind = (FiffTagKind)buf.FiffToInt32(); //First 4 byptes are tag kind
            int mask = (1 << 12) - 1; //12 bits
            tag.type = (FiffValueType)(buf.FiffToInt32(4) & mask); //4 Bytes after kind: 12 bits value type (+ 20 MSBs of "Data Size" size)
            tag.size = buf.FiffToInt32(8); //Next 4 bytes is data size
            tag.next = buf.FiffToInt32(12); //Next 4 bytes is next
            if (ReadData)
            {
                tag.ReadData(br);
            }
            if (tag.size < 0 || tag.size > int.MaxValue)
            {
                string msg = String.Format("Unexpected data on disk: {0}.", tag.ToString());
                PLog.Error(msg);
                throw new ArgumentOutOfRangeException(msg);
            }
            return (tag);
        }

        public override string ToString()
        {
            return (String.Format("{0} at position {1} of tag-kind {2} with value-type {3}, data-size {4}, and next-tag {5}", "FiffTag", this.BeginTagPos, Enum.GetName(typeof(FiffTagKind), this.kind) ?? "unknown " + ((int)this.kind), Enum.GetName(typeof(FiffValueType), this.type) ?? "unknown " + ((int)this.type), this.size, this.next));
        }
    }
}
