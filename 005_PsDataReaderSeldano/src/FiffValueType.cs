namespace PsDataReaderSeldano {
    /// <summary>
    /// Value type codes from the tag header; they set the element size used to split a tag's
    /// payload.
    /// </summary>
    enum FiffValueType {
        FIFFT_VOID = 0,    //!< Data type not set or ignored
        FIFFT_BYTE = 1,    //!< Signed byte
        FIFFT_INT16 = 2,   //!< Signed short
        FIFFT_INT32 = 3,   //!< Signed 32-bit integer
        FIFFT_FLOAT = 4,   //!< 32-bit floating point
        FIFFT_DOUBLE = 5,  //!< 64-bit floating point
        /// <summary>
        /// Counts whole days, so a date read from this type carries no time of day.
        /// </summary>
        FIFFT_JULIAN = 6,  //!< Modified Julian day time value (whole number of days since Jan. 01, 1950)
        FIFFT_UINT16 = 7,  //!< Unsigned short
        FIFFT_UINT32 = 8,  //!< Unsigned 32-bit integer
        FIFFT_UINT64 = 9,  //!< Unsigned long integer
        /// <summary>
        /// Both names share code 10, so converting 10 back to a name gives only one of them;
        /// compare by value, not by name.
        /// </summary>
        FIFFT_STRING = 10, //!< NULL terminated text string where the special character '&' is interpreted as line feed
        FIFFT_ASCII = 10,  //!< For backward compatibility: Deprecated
        FIFFT_INT64 = 11,  //!< Long integer
        /// <summary>
        /// Codes 12, 15 and 17-19 are not assigned; an unknown code has no matching member and
        /// should not be cast on trust.
        /// </summary>
        FIFFT_DAU_PACK13 = 13, //!< DAU specific data formats
        FIFFT_DAU_PACK14 = 14, //!< DAU specific data formats
        FIFFT_DAU_PACK16 = 16, //!< DAU specific data formats
        FIFFT_COMPLEX_FLOAT = 20,  //!< Complex floating point (32-bit real followed by 32-bit imaginary)
        FIFFT_COMPLEX_DOUBLE = 21, //!< Complex double precision (64-bit real followed by 64-bit imaginary)
        FIFFT_OLD_PACK = 23,   //!< DAU specific data formats

        /// <summary>
        /// Codes 30 and up are composite records, not plain number arrays, and need their own
        /// field-by-field decoding.
        /// </summary>
        FIFFT_CH_INFO_STRUCT = 30,    // Channel information as written by fiff_write_ch_info
        FIFFT_ID_STRUCT = 31,         // Fiff id
        FIFFT_DIR_ENTRY_STRUCT = 32,  // Fiff directory entry
        FIFFT_DIG_POINT_STRUCT = 33,  // Digitization point
        FIFFT_CH_POS_STRUCT = 34,     // Discrete channel position information ("loc" field)
        FIFFT_COORD_TRANS_STRUCT = 35,// Coordinate transformation
        FIFFT_DIG_STRING_STRUCT = 36, // Channel position system and naming
        FIFFT_STREAM_SEGMENT_STRUCT = 37    // Data stream segment
    };
}
