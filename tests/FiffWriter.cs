using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Tests
{
    // Writes a small FIFF file: FIFF_FILE_ID, FIFF_DIR_POINTER, the tags added, then the FIFF_DIR
    // the pointer names, one 16-byte entry (kind, type, size, pos) per tag; all numbers big-endian.
    class FiffWriter
    {
        readonly MemoryStream file = new MemoryStream();
        readonly List<int[]> dir = new List<int[]>();

        public FiffWriter()
        {
            Tag(100, 31, new byte[20]).Tag(101, 3, 0);
        }

        // Values of FIFF type 2 or 16 (16-bit), 3 or 8 (32-bit int), 4 (float), 5 (double) or 9 (uint64).
        static byte[] Enc(int type, params double[] values) => values.SelectMany(v =>
            (type == 4 ? BitConverter.GetBytes((float)v) : type == 5 ? BitConverter.GetBytes(v)
            : type == 9 ? BitConverter.GetBytes((ulong)v) : type == 2 || type == 16 ? BitConverter.GetBytes((short)v)
            : BitConverter.GetBytes((int)v)).Reverse()).ToArray();

        public FiffWriter Tag(int kind, int type, byte[] data)
        {
            dir.Add(new[] { kind, type, data.Length, (int)file.Length });
            file.Write(Enc(3, kind, type, data.Length, 0), 0, 16);
            file.Write(data, 0, data.Length);
            return this;
        }

        public FiffWriter Tag(int kind, int type, params double[] values) => Tag(kind, type, Enc(type, values));

        public FiffWriter Text(int kind, string text) => Tag(kind, 10, Encoding.ASCII.GetBytes(text));

        public FiffWriter Block(int block, Func<FiffWriter, FiffWriter> content) => content(Tag(104, 3, block)).Tag(105, 3, block);

        // FIFF_CH_INFO: scanNo, logNo, kind, range 1, cal 1, coil type, 12 position floats (r0, ex, ey, ez: those given,
        // then 0), unit, unit_mul 0, name.
        public FiffWriter Channel(string name, int kind, int unit, params double[] position) => Tag(203, 30, Enc(3, 1, 1, kind).Concat(Enc(4, 1, 1))
            .Concat(Enc(3, 0)).Concat(Enc(4, position.Concat(new double[12 - position.Length]).ToArray())).Concat(Enc(3, unit, 0)).Concat(Encoding.ASCII.GetBytes(name.PadRight(16, '\0'))).ToArray());

        public void Save(string path)
        {
            int dirPos = (int)file.Length;
            Tag(102, 32, dir.SelectMany(e => Enc(3, e[0], e[1], e[2], e[3])).ToArray());
            byte[] bytes = file.ToArray();
            Enc(3, dirPos).CopyTo(bytes, 52);
            File.WriteAllBytes(path, bytes);
        }
    }
}
