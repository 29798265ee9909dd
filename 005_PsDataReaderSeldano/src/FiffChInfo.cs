using System;

namespace PsDataReaderSeldano
{
    /* Channel definitions taken from fiff_file */
    /*!
     \ingroup FiffTag
    */
    internal class FiffChInfo
    {
        /*!
         \brief Read FiffChInfo - Data needs to be flipped first
         \param data - Array of length 80 bytes
         \return FiffChInfo instance created from the function
        */
        internal static FiffChInfo Read(byte[] data)
        {
            // Byte offset into data. Each fixed field below advances it by 4, so the fixed part
            // ends at offset 80.
            int Position = 0;
            try
            {
                // This struct is always 80 bytes
                if (data.Length < 80)
                {
                    // Records shorter than the fixed 80-byte part are rejected here. The catch
                    // block below logs this and returns null instead of throwing.
                    throw new Exception(string.Format("Expected at least {0} bytes but received {1} bytes.", 80, data.Length, "FiffChInfo"));
                }

                FiffChInfo cic = new FiffChInfo();

                // Field order follows the on-disk layout: three 4-byte scalars, range, cal and
                // coil_type (24 bytes), then four 3-element vectors (48 bytes), then unit and
                // unit_mul. This is 80 bytes in total. Reordering any read shifts every later
                // field.
                cic.scanNo = FiffUtils.FiffToInt32(data, Position);
                Position += 4;

                cic.logNo = FiffUtils.FiffToInt32(data, Position);
                Position += 4;

                // The raw integer is cast without a check, so a kind not listed in FiffChType is
                // kept as a bare number.
                cic.kind = (FiffChType)FiffUtils.FiffToInt32(data, Position);
                Position += 4;

                cic.range = FiffUtils.FiffToFloat(data, Position);
                Position += 4;

                cic.cal = FiffUtils.FiffToFloat(data, Position);
                Position += 4;

                // Coil values that are not in FiffCoilType are kept as bare numbers, the same way
                // as kind.
                cic.coil_type = (FiffCoilType)FiffUtils.FiffToInt32(data, Position);
                Position += 4;

                // Each vector takes three consecutive 4-byte slots: r0 at offsets 24-35, ex at
                // 36-47, ey at 48-59 and ez at 60-71.
                cic.r0.SetValue(FiffUtils.FiffToFloat(data, Position), 0);
                Position += 4;
                cic.r0.SetValue(FiffUtils.FiffToFloat(data, Position), 1);
                Position += 4;
                cic.r0.SetValue(FiffUtils.FiffToFloat(data, Position), 2);
                Position += 4;

                cic.ex.SetValue(FiffUtils.FiffToFloat(data, Position), 0);
                Position += 4;
                cic.ex.SetValue(FiffUtils.FiffToFloat(data, Position), 1);
                Position += 4;
                cic.ex.SetValue(FiffUtils.FiffToFloat(data, Position), 2);
                Position += 4;

                cic.ey.SetValue(FiffUtils.FiffToFloat(data, Position), 0);
                Position += 4;
                cic.ey.SetValue(FiffUtils.FiffToFloat(data, Position), 1);
                Position += 4;
                cic.ey.SetValue(FiffUtils.FiffToFloat(data, Position), 2);
                Position += 4;

                cic.ez.SetValue(FiffUtils.FiffToFloat(data, Position), 0);
                Position += 4;
                cic.ez.SetValue(FiffUtils.FiffToFloat(data, Position), 1);
                Position += 4;
                cic.ez.SetValue(FiffUtils.FiffToFloat(data, Position), 2);
                Position += 4;

                // unit sits at offset 72 and unit_mul at offset 76. The Unit property combines
                // them into a text label.
                cic.unit = FiffUtils.FiffToInt32(data, Position);
                Position += 4;

                cic.unit_mul = FiffUtils.FiffToInt32(data, Position);
                Position += 4;

                // Any bytes past offset 80 form the channel name. For example, a 96-byte record
                // yields a 16-byte name. With exactly 80 bytes, ch_name stays null rather than
                // empty.
                int number_of_bytes_left_to_read = (data.Length - Position);
                if (number_of_bytes_left_to_read > 0)
                {
                    // This is a string which may or may not be terminated with a trailing zero.
                    cic.ch_name = FiffUtils.FiffToString(data, Position, number_of_bytes_left_to_read);
                }

                return cic;
            }
            catch (Exception e)
            {
                // Every parse failure, including the length check above, ends here. Callers must
                // expect null, not an exception.
                PLog.Error("Failed to parse {0} because {1}.", "FiffChInfo", e.ToString());
                return null;
            }
        }

        /*!
         \return Unit read from FiffChInfo
        */
        internal string Unit
        {
            get
            {
                // Starts empty, so a unit code not matched below produces no base symbol. A known
                // multiplier can still be prefixed onto the empty string.
                string symbol = "";
                switch ((FiffUnit)unit)
                {
                    // NONE returns straight away, so unit_mul is ignored for unitless channels.
                    case FiffUnit.NONE:
                        return "";
                    case FiffUnit.M:
                        symbol = "m";
                        break;
                    case FiffUnit.KG:
                        symbol = "kg";
                        break;
                    case FiffUnit.SEC:
                        symbol = "sec";
                        break;
                    case FiffUnit.A:
                        symbol = "A";
                        break;
                    case FiffUnit.K:
                        symbol = "K";
                        break;
                    case FiffUnit.MOL:
                        symbol = "mol";
                        break;
                    case FiffUnit.RAD:
                        symbol = "rad";
                        break;
                    case FiffUnit.SR:
                        symbol = "sr";
                        break;
                    case FiffUnit.CD:
                        symbol = "cd";
                        break;
                    case FiffUnit.HZ:
                        symbol = "Hz";
                        break;
                    case FiffUnit.N:
                        symbol = "N";
                        break;
                    case FiffUnit.PA:
                        symbol = "Pa";
                        break;
                    case FiffUnit.J:
                        symbol = "J";
                        break;
                    case FiffUnit.W:
                        symbol = "W";
                        break;
                    case FiffUnit.C:
                        symbol = "C";
                        break;
                    case FiffUnit.V:
                        symbol = "V";
                        break;
                    case FiffUnit.F:
                        symbol = "F";
                        break;
                    case FiffUnit.OHM:
                        symbol = "Ohm";
                        break;
                    case FiffUnit.MHO:
                        symbol = "Mho";
                        break;
                    case FiffUnit.WB:
                        symbol = "Wb";
                        break;
                    case FiffUnit.T:
                        symbol = "T";
                        break;
                    case FiffUnit.H:
                        symbol = "H";
                        break;
                    case FiffUnit.CEL:
                        symbol = "Cel";
                        break;
                    case FiffUnit.LM:
                        symbol = "lm";
                        break;
                    case FiffUnit.LX:
                        symbol = "lx";
                        break;
                    // T/m is the unit that IsGradiometer tests for.
                    case FiffUnit.T_M:
                        symbol = "T/m";
                        break;
                    case FiffUnit.AM:
                        symbol = "Am";
                        break;

                }

                // The multiplier is applied after the base unit is chosen, as a text prefix. For
                // example, unit T with multiplier MU gives "uT", and T_M with M gives "mT/m". An
                // unlisted multiplier leaves the base symbol unprefixed.
                switch ((FiffUnitMul)unit_mul)
                {
                    case FiffUnitMul.NONE:
                        break;
                    case FiffUnitMul.E:
                        symbol = "e" + symbol;
                        break;
                    case FiffUnitMul.PET:
                        symbol = "pet" + symbol;
                        break;
                    case FiffUnitMul.T:
                        symbol = "t" + symbol;
                        break;
                    case FiffUnitMul.GIG:
                        symbol = "gig" + symbol;
                        break;
                    case FiffUnitMul.MEG:
                        symbol = "meg" + symbol;
                        break;
                    case FiffUnitMul.K:
                        symbol = "k" + symbol;
                        break;
                    case FiffUnitMul.H:
                        symbol = "h" + symbol;
                        break;
                    case FiffUnitMul.DA:
                        symbol = "da" + symbol;
                        break;
                    case FiffUnitMul.D:
                        symbol = "d" + symbol;
                        break;
                    case FiffUnitMul.C:
                        symbol = "c" + symbol;
                        break;
                    case FiffUnitMul.M:
                        symbol = "m" + symbol;
                        break;
                    case FiffUnitMul.MU:
                        symbol = "u" + symbol;
                        break;
                    case FiffUnitMul.N:
                        symbol = "n" + symbol;
                        break;
                    case FiffUnitMul.P:
                        symbol = "p" + symbol;
                        break;
                    case FiffUnitMul.F:
                        symbol = "f" + symbol;
                        break;
                    case FiffUnitMul.A:
                        symbol = "a" + symbol;
                        break;
                }

                return symbol;
            }
        }

        /*!
        \return true if the channel unit is T/m (gradiometer), false otherwise
        */
        internal bool IsGradiometer
        {
            get
            {
                // The decision uses only the stored unit code. kind and coil_type are not
                // consulted, so a channel counts as a gradiometer only when its unit is T/m.
                return unit == (int)FiffUnit.T_M;
            }
        }

        public override string ToString()
        {
            // ch_name may be null here, and string.Format then prints it as empty.
            return string.Format("FiffChInfo has scan-number {0}, logical-number {1}, channel-kind {2}, coil-type {3} and channel-name {4}.",
                scanNo, logNo, kind, coil_type, ch_name);
        }
        /*!
        \brief Channel types.

        This enum is wrapped in interface FiffChType.
        The enum values are copied from mne/mne-cpp source code and can be further expanded if need will be encountered.
        \sa http://manpages.ubuntu.com/manpages/intrepid/man5/fiff_file.5.html
        \sa FiffChType
        \var FiffChType::FIFF_CHANTYPE_MAGN
        \brief Neuromag Vectorview magnetometers
        \var FiffChType::FIFF_CHANTYPE_EL
        \brief EEG electrodes (color: purple)
        \var FiffChType::FIFF_CHANTYPE_STIM
        \brief Trigger (color: blue)
        \var FiffChType::FIFF_CHANTYPE_MCG
        \brief Neuromag Vectorview planar gradiometers
        \var FiffChType::FIFF_CHANTYPE_EOG
        \brief EOG electrodes
        \var FiffChType::FIFF_CHANTYPE_MAGN_REF
        \brief Reference magnetometers
        \var FiffChType::FIFF_CHANTYPE_EMG
        \brief Electromyography electrodes
        \var FiffChType::FIFF_CHANTYPE_ECG
        \brief Electrocardiography electrodes
        \var FiffChType::FIFF_CHANTYPE_MISC
        \brief Miscellaneous analog channel, value should be transformed by logical range to obtain voltage in Volts.
        \var FiffChType::FIFF_CHANTYPE_RESP
        \brief Respiration monitoring (color: lime)
        \var FiffChType::FIFF_CHANTYPE_QUAT0
        \brief Unit quaternion parameter 0 for head localization.
        \var FiffChType::FIFF_CHANTYPE_QUAT1
        \brief Unit quaternion parameter 1 for head localization.
        \var FiffChType::FIFF_CHANTYPE_QUAT2
        \brief Unit quaternion parameter 2 for head localization.
        \var FiffChType::FIFF_CHANTYPE_QUAT3
        \brief Unit quaternion parameter 3 for head localization.
        \var FiffChType::FIFF_CHANTYPE_QUAT4
        \brief Unit quaternion parameter 4 for head localization.
        \var FiffChType::FIFF_CHANTYPE_QUAT5
        \brief Unit quaternion parameter 5 for head localization.
        \var FiffChType::FIFF_CHANTYPE_QUAT6
        \brief Unit quaternion parameter 6 for head localization.
        \var FiffChType::FIFF_CHANTYPE_HPI_GOODNESS
        \brief Goodness-of-fit in continuous head localization (head position before and after movement).
        \var FiffChType::FIFF_CHANTYPE_HPI_ERROR
        \brief Continuous head localization error.
        \var FiffChType::FIFF_CHANTYPE_HPI_MOVEMENT
        \brief Change in head position between continuous head localization sampling instances.
        \var FiffChType::FIFF_CHANTYPE_SEEG
        \brief SEEG monopolar channels from ECoG grids or SEEG depth electrodes
        \var FiffChType::FIFF_CHANTYPE_SYST
        \brief System status channel information (on TRIUX machines).
        \var FiffChType::FIFF_CHANTYPE_ECOG
        \brief ECoG monopolar channels from ECoG grids and subdural electrodes
        \var FiffChType::FIFF_CHANTYPE_IAS
        \brief Internal Active Shielding data (maybe on Triux only).
        \var FiffChType::FIFF_CHANTYPE_EXCI
        \brief Flux excitation channel used to be a stimulus channel
        \var FiffChType::FIFF_CHANTYPE_DIPOLE_WAVE
        \brief Equivalent source dipole waveform channel.
        \var FiffChType::FIFF_CHANTYPE_GOODNESS_FIT
        \brief Equivalent source dipole goodness-of-fit channel.
        \var FiffChType::FIFF_CHANTYPE_FNIRS
        \brief Functional near-infrared spectroscopy channel.
        */
        // enum FiffChType
        public enum FiffChType
        {
            /// <summary>
            /// The numeric values must match the integers stored in files, because Read casts the
            /// raw value straight into this enum. The chained "+1" entries expand to QUAT0 = 700
            /// through HPI_MOVEMENT = 709, and DIPOLE_WAVE = 1000 with GOODNESS_FIT = 1001.
            /// Inserting an entry into a chain renumbers everything after it.
            /// </summary>
            FIFF_CHANTYPE_MAGN = 1,
            FIFF_CHANTYPE_EL = (FIFF_CHANTYPE_MAGN + 1),
            FIFF_CHANTYPE_STIM = (FIFF_CHANTYPE_EL + 1),
            FIFF_CHANTYPE_BIO = 102,
            FIFF_CHANTYPE_MCG = 201,
            FIFF_CHANTYPE_EOG = 202,
            FIFF_CHANTYPE_MAGN_REF = 301,
            FIFF_CHANTYPE_EMG = 302,
            FIFF_CHANTYPE_ECG = 402,
            FIFF_CHANTYPE_MISC = 502,
            FIFF_CHANTYPE_RESP = 602,
            FIFF_CHANTYPE_QUAT0 = 700,
            FIFF_CHANTYPE_QUAT1 = (FIFF_CHANTYPE_QUAT0 + 1),
            FIFF_CHANTYPE_QUAT2 = (FIFF_CHANTYPE_QUAT1 + 1),
            FIFF_CHANTYPE_QUAT3 = (FIFF_CHANTYPE_QUAT2 + 1),
            FIFF_CHANTYPE_QUAT4 = (FIFF_CHANTYPE_QUAT3 + 1),
            FIFF_CHANTYPE_QUAT5 = (FIFF_CHANTYPE_QUAT4 + 1),
            FIFF_CHANTYPE_QUAT6 = (FIFF_CHANTYPE_QUAT5 + 1),
            FIFF_CHANTYPE_HPI_GOODNESS = (FIFF_CHANTYPE_QUAT6 + 1),
            FIFF_CHANTYPE_HPI_ERROR = (FIFF_CHANTYPE_HPI_GOODNESS + 1),
            FIFF_CHANTYPE_HPI_MOVEMENT = (FIFF_CHANTYPE_HPI_ERROR + 1),
            FIFF_CHANTYPE_SEEG = 802,
            FIFF_CHANTYPE_SYST = 900,
            FIFF_CHANTYPE_ECOG = 902,
            FIFF_CHANTYPE_IAS = 910,
            FIFF_CHANTYPE_EXCI = 920,
            FIFF_CHANTYPE_DIPOLE_WAVE = 1000,
            FIFF_CHANTYPE_GOODNESS_FIT = (FIFF_CHANTYPE_DIPOLE_WAVE + 1),
            FIFF_CHANTYPE_FNIRS = 1100
        };

        // enum FiffCoilType
        public enum FiffCoilType
        {
            /// <summary>
            /// Values are matched against the raw integer read from disk. Changing a number changes
            /// which files map to which name.
            /// </summary>
            FIFF_COILTYPE_NONE = 0,
            FIFF_COILTYPE_EEG = 1,
            FIFF_COILTYPE_NM_122 = 2,                // Neuromag-122 coils
            FIFF_COILTYPE_NM_24 = 3,                 // Old 24 channel system in HUT
            FIFF_COILTYPE_NM_MCG_AXIAL = 4,          // The axial devices in the HUCS MCG system
            FIFF_COILTYPE_EEG_BIPOLAR = 5,           // Bipolar EEG lead
            FIFF_COILTYPE_DIPOLE = 200,              // Time-varying dipole definition
            FIFF_COILTYPE_FNIRS_HBO = 300,           // fNIRS oxyhemoglobin
            FIFF_COILTYPE_FNIRS_HBR = 301,           // fNIRS deoxyhemoglobin
            FIFF_COILTYPE_MCG_42 = 1000,             // For testing the MCG software
            FIFF_COILTYPE_POINT_MAGNETOMETER = 2000, // Simple point magnetometer
            FIFF_COILTYPE_AXIAL_GRAD_5CM = 2001,     // Generic axial gradiometer
            FIFF_COILTYPE_VV_PLANAR_W = 3011,        // VV prototype wirewound planar sensor
            FIFF_COILTYPE_VV_PLANAR_T1 = 3012,       // Vectorview SQ20483N planar gradiometer
            FIFF_COILTYPE_VV_PLANAR_T2 = 3013,       // Vectorview SQ20483N-A planar gradiometer
            FIFF_COILTYPE_VV_PLANAR_T3 = 3014,       // Vectorview SQ20950N planar gradiometer
            FIFF_COILTYPE_VV_PLANAR_T4 = 3015,       // Vectorview SQ20950N triple-rate (GBBT) planar gradiometer
            FIFF_COILTYPE_VV_MAG_W = 3021,           // VV prototype wirewound magnetometer
            FIFF_COILTYPE_VV_MAG_T1 = 3022,          // Vectorview SQ20483N magnetometer
            FIFF_COILTYPE_VV_MAG_T2 = 3023,          // Vectorview SQ20483-A magnetometer
            FIFF_COILTYPE_VV_MAG_T3 = 3024,          // Vectorview SQ20950N magnetometer
            FIFF_COILTYPE_VV_MAG_T4 = 3025,          // Vectorview SQ20950N triple-rate (GBBT) magnetometer
            FIFF_COILTYPE_MAGNES_MAG = 4001,         // Magnes WH magnetometer
            FIFF_COILTYPE_MAGNES_GRAD = 4002,        // Magnes WH gradiometer
            FIFF_COILTYPE_MAGNES_REF_MAG = 4003,     // Magnes WH reference magnetometer
            FIFF_COILTYPE_MAGNES_REF_GDIA = 4004,    // Magnes WH reference diagonal gradioometer
            FIFF_COILTYPE_MAGNES_REF_GOFF = 4005,    // Magnes WH reference off-diagonal gradiometer
            //  BTi / 4D magnetometers
            FIFF_COILTYPE_CTF_GRAD = 5001,           // CTF / 4D axial gradiometer
            FIFF_COILTYPE_CTF_REF_MAG = 5002,        // CTF / 4D reference magnetometer (these are no longer produced)
            FIFF_COILTYPE_CTF_REF_GRAD = 5003,       // CTF / 4D reference gradiometer (these are no longer produced)
            FIFF_COILTYPE_CTF_REF_GOFF = 5004,       // CTF / 4D reference off-diagonal gradiometer (these are no longer produced)

            FIFF_COILTYPE_KIT_GRAD = 6001,           // KIT (NYU/Yokogawa) axial gradiometer
            FIFF_COILTYPE_KIT_REF_MAG = 6002,        // KIT (NYU/Yokogawa) reference magnetometer

            FIFF_COILTYPE_BABY_GRAD = 7001,          // Baby MEG planar gradiometer measured at the surface of the scalp
            FIFF_COILTYPE_BABY_MAG_INNER = 7002,     // Baby MEG inner layer (inner helmet) magnetometer with about 50mm baseline
            FIFF_COILTYPE_BABY_MAG_OUTER = 7003,     // Baby MEG outer layer (outer helmet) short (about 35mm baseline) magnetometer used in synthetic gradiometer configuration
            FIFF_COILTYPE_BABY_MAG_REF = 7004,       // Baby MEG reference magnetometer in either layer

            FIFF_COILTYPE_ARTEMIS123_GRAD = 7501,    // ARTEMIS123 (ETH/CSC) virtual axial gradiometer
            FIFF_COILTYPE_ARTEMIS123_REF_MAG = 7502, // ARTEMIS123 (ETH/CSC) reference magnetometer
            FIFF_COILTYPE_ARTEMIS123_REF_GRAD = 7503, // ARTEMIS123 (ETH/CSC) reference gradiometer

            FIFF_COILTYPE_KRISS_GRAD = 9001,                 // KRISS axial gradiometer

            FIFF_COILTYPE_COMPUMEDICS_ADULT_GRAD = 1000,     // Compumedics adult Odyssey MEG planar gradiometer preset custom setting for recordings using Seldano
            FIFF_COILTYPE_COMPUMEDICS_PEDIATRIC_GRAD = 1000  // Compumedics pediatric Odyssey MEG planar gradiometer preset custom setting for recordings using Seldano
        };

        internal int scanNo;                        /*!< Scan number in the data file */
        internal int logNo;                         /*!< Logical channel number, conventions in the usage of this number
                                                      have varied */
        internal FiffChType kind;                   /*!< Channel type. These are defined in enumeration FiffChType. */
        internal float range;                       /*!< Current data range Not used in Seldano */
        internal float cal;                         /*!< The calibration factor to be applied to the numbers stored in the data
                                                      file to yield the trueIFF-8 values in the specified units  */
        internal FiffCoilType coil_type;            /*!< What kind of a coil/sensor the channel represents. Defined in enumeration FiffCoilType. */
        // coil_trans                               // Not used in Seldano
        internal float[] r0                         /*!< Initial values for the channel position vector */
                        = new float[3];

        internal float[] ex                         /*!< Initial values for the channel normal vector */
                        = new float[3];

        internal float[] ey = new float[3];         // Not used in Seldano
        internal float[] ez = new float[3];         // Not used in Seldano
        internal int unit;                          /*!< See the definition of FIFF_UNIT_xx in files fiff_constants.js */
        internal int unit_mul;                      /*!< Unit multiplier exponent for SI unit, e.g. m vs mm */
        internal string ch_name;                    /*!< Name of the channel */

        /// <summary>
        /// Only the channel kind decides whether a channel counts as magnetic; the coil type plays
        /// no part. Each instance holds its own copy of this list.
        /// </summary>
        private System.Collections.Generic.List<FiffChType> MagneticChannelTypes =
            new System.Collections.Generic.List<FiffChType>() { FiffChType.FIFF_CHANTYPE_MAGN, FiffChType.FIFF_CHANTYPE_MCG, FiffChType.FIFF_CHANTYPE_MAGN_REF };
        public bool IsMagnetic()
        {
            // A kind not in the list, including an unknown raw value, counts as non-magnetic.
            return MagneticChannelTypes.Contains(kind);
        }
    };
}
