/*
 * Reads a FIFF directory entry: Read takes one 16-byte header from the current stream position and
 * decodes the tag kind, value type, data size and file offset. The entry's payload is read only
 * when GetValue is first called, and the bytes are then kept in Data for later calls. GetValue
 * passes the work to GetValueThrow, which picks a decoder from the value type and returns a boxed
 * scalar, a two-element array, or a parsed FiffChInfo or FiffId. Any exception during decoding is
 * logged and becomes a null result.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PsDataReaderSeldano
{
    /*!
    \brief File directory entry that describes possible data IN THE FILE.

    Note, that data is not in memory; only the file position pointer address and data length is.
    \sa Maxfilter manpages for details
    */
    internal class FiffDirEntry
    {
        /*!
        \brief Creates an empty directory entry
        \sa Maxfilter manpages for more details
        */
        public FiffDirEntry()
        {
        }

        internal FiffTagKind kind;                          /*!< File tag kind.         */
        internal FiffValueType type;                        /*!< File tag type.         */
        internal int size;                                  /*!< Data size in bytes.    */
        internal int pos;                                   /*!< Position in file.      */
        /// <summary>
        /// Read leaves these two fields at their defaults; ToString reports them alongside the
        /// header fields.
        /// </summary>
        internal int ParentBlockIndex;
        internal FiffBlockType ParentBlockType;
        /// <summary>
        /// Payload cache filled by CacheData; it stays null until a read of the full size succeeds.
        /// </summary>
        private byte[] Data;
        /// <summary>
        /// The payload sits right after the 16-byte tag header, so an entry with pos 1000 has its
        /// data at offset 1016.
        /// </summary>
        internal int DataPos
        {
            get
            {
                return (pos + TagLength);
            }
        }

        // Size cannot be bigger than a 32-bit signed int
        // pos (file offset) cannot be bigger than a 32-bit signed int
        internal static int TagLength = 16;

        /// <summary>
        /// Consumes exactly TagLength bytes from the reader's current position and does no
        /// validation; callers can check the result with IsValid or IsEndSentinel.
        /// </summary>
        internal static FiffDirEntry Read(BinaryReader br)
        {
            // Read this many bytes
            byte[] bytes = new byte[TagLength];

            // How many did we read?
            int read_got = br.Read(bytes, 0, TagLength);

            // Hope we read exactly that many
            if (read_got != TagLength)
            {
                // Bad news
                string errorString = string.Format("Expected {0} bytes but received {1} bytes when reading {2}.", TagLength, read_got, "FiffDirEntry");
                PLog.Error(errorString);
                // A short read, such as hitting the end of the stream, is logged and then thrown
                // rather than returning a partly filled entry.
                throw new ArgumentOutOfRangeException(errorString);
            }

            FiffDirEntry new_fdentry = new FiffDirEntry();
            new_fdentry.kind = (FiffTagKind)FiffUtils.FiffToInt32(bytes, 0);                // Bytes 0 - 3
            // Only the low 12 bits of the type word are kept; for example, 0x00001003 & 0xFFF
            // gives type 3.
            int BitMask = 0xFFF;
            new_fdentry.type = (FiffValueType)(FiffUtils.FiffToInt32(bytes, 4) & BitMask);  // Bytes 4 - 7
            new_fdentry.size = FiffUtils.FiffToInt32(bytes, 8);                             // Bytes 8 - 11
            new_fdentry.pos = FiffUtils.FiffToInt32(bytes, 12);                             // Bytes 12 - 15


            return new_fdentry;
        }

        /// <summary>
        /// A file position of -1 marks the last entry of a directory rather than a real tag.
        /// </summary>
        internal bool IsEndSentinel()
        {
            return (pos == -1);
        }

        // Check if probably valid
        internal bool IsValid(bool Throw = false)
        {
            // Rejects kinds or types that are not named in their enums, zero or negative sizes,
            // and negative positions. A zero-length tag therefore counts as invalid.
            if (!Enum.IsDefined(typeof(FiffTagKind), kind) || !Enum.IsDefined(typeof(FiffValueType), type) || size <= 0 || size > Int32.MaxValue || pos < 0 || pos > Int32.MaxValue)
            {
                string msg = string.Format("Unexpected data on disk: {0}.", ToString());
                PLog.Error(msg);
                if (Throw)
                {
                    throw new ArgumentOutOfRangeException(msg);
                }
                return false;
            }
            return true;
        }

        /*!
        \brief CacheData read the data associated with this directory entry
        \param br BinaryReader for reading from file
        */
        private bool CacheData(BinaryReader br)
        {
            // Repeated GetValue calls on the same entry read the file only once.
            if (Data != null)
            {
                // Cache exists
                return true;
            }
            else
            {
                Data = new byte[size];
                // The reader position is saved and restored so that fetching a payload does not
                // disturb sequential reading of directory entries. The restore happens before the
                // byte count is checked, so it also runs on failure.
                long restore_position = br.BaseStream.Position;
                br.BaseStream.Position = DataPos;

                // Hope we read exactly that many
                int read_got = br.Read(Data, 0, Data.Length);
                br.BaseStream.Position = restore_position;
                if (read_got == Data.Length)
                {
                    return true;
                }
                else
                {
                    // Discards the partly filled buffer so that the next call tries the read again
                    // instead of decoding incomplete data.
                    Data = null;
                    PLog.Error(string.Format("Expected {0} bytes but got {1} bytes when reading {2}."
                        , size, read_got, ToString()));
                    return false;
                }
            }
        }

        /// <summary>
        /// Byte size of one element for each value type. For example, 80 for a channel-info struct
        /// matches the 80-byte minimum that FiffChInfo.Read enforces.
        /// </summary>
        private Dictionary<FiffValueType, uint> ValueTypeToSize = new Dictionary<FiffValueType, uint>()
            {
                {FiffValueType.FIFFT_VOID,1 },
                {FiffValueType.FIFFT_BYTE,1 },
                {FiffValueType.FIFFT_INT16,2 },
                {FiffValueType.FIFFT_INT32,4 },
                {FiffValueType.FIFFT_FLOAT,4 },
                {FiffValueType.FIFFT_DOUBLE,8 },
                {FiffValueType.FIFFT_JULIAN,8 },
                {FiffValueType.FIFFT_UINT16,2 },
                {FiffValueType.FIFFT_UINT32,4 },
                {FiffValueType.FIFFT_UINT64,8 },
                {FiffValueType.FIFFT_STRING,1 },
                {FiffValueType.FIFFT_INT64,8 },
                {FiffValueType.FIFFT_DAU_PACK13,2 },
                {FiffValueType.FIFFT_DAU_PACK14,2 },
                {FiffValueType.FIFFT_DAU_PACK16,2 },
                {FiffValueType.FIFFT_COMPLEX_FLOAT,8 },
                {FiffValueType.FIFFT_COMPLEX_DOUBLE,16 },
                {FiffValueType.FIFFT_CH_INFO_STRUCT,80 },
                {FiffValueType.FIFFT_ID_STRUCT,20 },
                {FiffValueType.FIFFT_DIR_ENTRY_STRUCT,16 },
                {FiffValueType.FIFFT_DIG_POINT_STRUCT,20 },
                {FiffValueType.FIFFT_CH_POS_STRUCT,52 },
                {FiffValueType.FIFFT_COORD_TRANS_STRUCT,80 }
            };

        /// <summary>
        /// A null result can mean a void type, a failed payload read, a parse failure or an
        /// unsupported type, so callers cannot tell these cases apart.
        /// </summary>
        internal object GetValue(BinaryReader br)
        {
            try
            {
                return GetValueThrow(br);
            }
            catch (Exception e)
            {
                PLog.Error("FiffFile.GetValue Exception={0}", e.Message);
                return null;
            }
        }

        /*
        Possibly following types can be encountered in the Seldano env. that are currently not supported here:
        FIFFT_DIG_POINT_STRUCT
        FIFFT_COORD_TRANS_STRUCT
        FIFFT_DIG_STRING_STRUCT
        FIFFT_STREAM_SEGMENT_STRUCT
        FIFFT_DAU_PACK13
        FIFFT_DAU_PACK14
        FIFFT_DIR_ENTRY_STRUCT
        FIFFT_CH_POS_STRUCT
        FIFFT_OLD_PACK
        */
        private object GetValueThrow(BinaryReader br)
        {
            if (!CacheData(br))
            {
                return null;
            }

            // Scalar types decode only the first element at offset 0. An INT32 entry with size 40
            // returns only its first integer.
            switch (type)
            {
                case FiffValueType.FIFFT_BYTE:
                    return FiffUtils.FiffToByte(Data, 0);
                case FiffValueType.FIFFT_INT16:
                case FiffValueType.FIFFT_DAU_PACK16:
                    return FiffUtils.FiffToInt16(Data, 0);
                case FiffValueType.FIFFT_INT32:
                // Julian values are read as a 32-bit integer from the first four bytes.
                case FiffValueType.FIFFT_JULIAN:
                    return FiffUtils.FiffToInt32(Data, 0);
                case FiffValueType.FIFFT_FLOAT:
                    return FiffUtils.FiffToFloat(Data, 0);
                case FiffValueType.FIFFT_DOUBLE:
                    return FiffUtils.FiffToDouble(Data, 0);
                case FiffValueType.FIFFT_UINT16:
                    return FiffUtils.FiffToUInt16(Data, 0);
                case FiffValueType.FIFFT_UINT32:
                    return FiffUtils.FiffToUInt32(Data, 0);
                case FiffValueType.FIFFT_UINT64:
                    return FiffUtils.FiffToUInt64(Data, 0);
                case FiffValueType.FIFFT_STRING:
                    // Strings are decoded from the whole cached buffer rather than from an offset.
                    return FiffUtils.FiffToString(Data);
                case FiffValueType.FIFFT_INT64:
                    return FiffUtils.FiffToInt64(Data, 0);

                // The real part is read at offset 0 and the imaginary part at offset 4; the double
                // form below uses offsets 0 and 8.
                case FiffValueType.FIFFT_COMPLEX_FLOAT:
                    {
                        // Return as a 2-element array real and imaginary
                        return new float[2] { FiffUtils.FiffToFloat(Data, 0), FiffUtils.FiffToFloat(Data, 4) };
                    }

                case FiffValueType.FIFFT_COMPLEX_DOUBLE:
                    {
                        // Return as a 2-element array real and imaginary
                        return new double[2] { FiffUtils.FiffToDouble(Data, 0), FiffUtils.FiffToDouble(Data, 8) };
                    }

                case FiffValueType.FIFFT_CH_INFO_STRUCT:
                    {
                        // FiffChInfo.Read logs and returns null on a parse failure, so null
                        // reaches the caller without an exception.
                        return FiffChInfo.Read(Data);
                    }

                case FiffValueType.FIFFT_ID_STRUCT:
                    {
                        return FiffId.Read(Data);
                    }

                // These types raise exceptions that GetValue catches and turns into null after
                // logging the message.
                case FiffValueType.FIFFT_OLD_PACK:
                    throw new NotImplementedException("FIFFT_OLD_PACK");
                case FiffValueType.FIFFT_DIR_ENTRY_STRUCT:
                    throw new NotImplementedException("FIFFT_DIR_ENTRY_STRUCT");
                case FiffValueType.FIFFT_DIG_POINT_STRUCT:
                    throw new NotImplementedException("FIFFT_DIG_POINT_STRUCT");
                case FiffValueType.FIFFT_CH_POS_STRUCT:
                    throw new NotImplementedException("FIFFT_CH_POS_STRUCT");
                case FiffValueType.FIFFT_COORD_TRANS_STRUCT:
                    throw new NotImplementedException("FIFFT_COORD_TRANS_STRUCT");
                case FiffValueType.FIFFT_DIG_STRING_STRUCT:
                    throw new NotImplementedException("FIFFT_DIG_STRING_STRUCT");
                case FiffValueType.FIFFT_STREAM_SEGMENT_STRUCT:
                    throw new NotImplementedException("FIFFT_STREAM_SEGMENT_STRUCT");
                case FiffValueType.FIFFT_DAU_PACK13:
                    throw new NotImplementedException("FIFFT_DAU_PACK13");
                case FiffValueType.FIFFT_DAU_PACK14:
                    throw new NotImplementedException("FIFFT_DAU_PACK14");

                case FiffValueType.FIFFT_VOID: // void seems close enough to undefined
                    return null;

                default:
                    // Any type not listed above lands here, including values outside the enum that
                    // slipped past the 12-bit mask.
                    throw new InvalidDataException("Invalid value type.");

            }
        }

        /// <summary>
        /// Enum values without a name are shown as "unknown" followed by their number, so log
        /// messages stay readable for unexpected data.
        /// </summary>
        public override string ToString()
        {
            string kind_str = Enum.GetName(typeof(FiffTagKind), kind);
            string type_str = Enum.GetName(typeof(FiffValueType), type);
            if (kind_str == null)
            {
                kind_str = string.Format("unknown {0}", (int)kind);
            }
            if (type_str == null)
            {
                type_str = string.Format("unknown {0}", (int)type);
            }

            return string.Format("{0} at file-position {1} belongs to block-index {2} (with block-type {3}) points to tag-kind {4} with value-type {5} and data-size {6}",
                "FiffDirEntry", pos, ParentBlockIndex, ParentBlockType, kind_str, type_str, size);
        }
    };
}
