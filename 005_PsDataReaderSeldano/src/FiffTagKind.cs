/*
 * Names the numeric kind codes found in FIFF tag headers, so a reader can cast a header's integer
 * to FiffTagKind and compare it with named members instead of bare numbers. Every member has an
 * explicit value, so declaration order changes nothing. The values fall in ranges: file structure
 * from 100, device from 150, measurement info from 200, channel items from 250, spatial filtering
 * and gantry from 263, and data buffers from 300, followed by person, project, events, SQUID,
 * crosstalk, MRI, conductor model and projection kinds. The enum is internal and holds no logic.
 */
namespace PsDataReaderSeldano {
    /// <summary>
    /// Tag kind codes as stored in each tag header; values must match the file format exactly,
    /// because lookup is by number, not by name.
    /// </summary>
    enum FiffTagKind {
        // * Constant Tags 
        FIFF_FILE_ID = 100,      //!< file id tag - custom data structure (START of FIFF Standard Tags)
        /// <summary>
        /// From here to 120 the kinds describe the file's own structure rather than the
        /// measurement.
        /// </summary>
        FIFF_DIR_POINTER = 101,  //!< dir ptr tag - integer
        FIFF_DIR = 102,          //!< dir tag (actually written as nop) - no data required at this tag
        FIFF_BLOCK_ID = 103,     //!< block id tag - custom data structure
        /// <summary>
        /// Start and end kinds pair up around each block, so a reader that tracks nesting adds a
        /// level on 104 and leaves it on 105.
        /// </summary>
        FIFF_BLOCK_START = 104,  //!< block start - custom data structure (with FIFF_BLOCK_END)
        FIFF_BLOCK_END = 105,    //!< block end - custom data structure (with FIFF_BLOCK_START)
        FIFF_FREE_LIST = 106,    //!< Additions to the standard tags - nothing required for any of these tags
        FIFF_FREE_BLOCK = 107,   //!< Additions to the standard tags - nothing required for any of these tags
        FIFF_NOP = 108,          //!< Additions to the standard tags - nothing required for any of these tags

        /// <summary>
        /// Only a continuation file carries these two tags, so their absence is normal for a
        /// single-file recording.
        /// </summary>
        FIFF_PARENT_FILE_ID = 109,  //is only present in a continuation file
        FIFF_PARENT_BLOCK_ID = 110, //is only present in a continuation file
        FIFF_BLOCK_NAME = 111,   //!< Block name - custom data structure
        FIFF_BLOCK_VERSION = 112,  //!< Block version - integer (FiffId::version)
        FIFF_CREATOR = 113,      //!< program that created the file (string)
        FIFF_MODIFIER = 114,     //!< program that modified the file (string)
        FIFF_REF_ROLE = 115,     //!< Modifier of the directory node (integer)
        FIFF_REF_FILE_ID = 116,  //!< Modifier of the directory node (FiffId)
        FIFF_REF_FILE_NUM = 117, //!< Modifier of the directory node (integer)
        FIFF_REF_FILE_NAME = 118,//!< Modifier of the directory node (string)
        /// <summary>
        /// No member uses 119, so the numbering skips it here.
        /// </summary>
        FIFF_REF_BLOCK_ID = 120, //!< Modifier of the directory node (FiffId)

        /// <summary>
        /// The 150s carry acquisition and device details. The two parameter kinds keep their text
        /// unparsed, so a reader that needs the values must parse the text itself.
        /// </summary>
        FIFF_DACQ_PARS = 150,    //!< DACQ parameters as unparsed text
        FIFF_DACQ_STIM = 151,    //!< DACQ stimulus parameters as unparsed text

        FIFF_DEVICE_TYPE = 152,  //!< Device type (integer - see FiffDevice)
        FIFF_DEVICE_MODEL = 153, //!< Specific type of device (string)
        FIFF_DEVICE_SERIAL = 154,//!< Serial number of the device (string)
        FIFF_DEVICE_SITE = 155,  //!< Scanner site name (string)
        FIFF_HE_LEVEL_RAW = 156, //!< Helium level raw (double)
        FIFF_HELIUM_LEVEL = 157, //!< Helium level (double)
        FIFF_ORIG_FILE_GUID = 158,//!< Original file universal identifier (3 integers)
        /// <summary>
        /// Stored as text such as "+02:00", so it must be parsed rather than read as a number.
        /// </summary>
        FIFF_UTC_OFFSET = 159,   //!< Offset between universal time (UTC) and local time (string of form +hh:mm)

        /// <summary>
        /// Measurement info runs from 200 to 231 with no gaps; 232 is unused, so the next group
        /// starts at 233.
        /// </summary>
        FIFF_NCHAN = 200,        //!< number of channels
        FIFF_SFREQ = 201,        //!< sampling frequency
        FIFF_DATA_PACK = 202,    //!< data pack parameters
        FIFF_CH_INFO = 203,      //!< channel information struct
        FIFF_MEAS_DATE = 204,    //!< measurement date
        FIFF_SUBJECT = 205,      //!< subject ID (no block where defined)
        FIFF_DESCRIPTION = 206,  //!< description (for analysis output only)
        FIFF_NAVE = 207,         //!< number of averages
        /// <summary>
        /// First and last sample are global sample indices, so a recording that does not start at
        /// zero has a nonzero first sample.
        /// </summary>
        FIFF_FIRST_SAMPLE = 208, //!< first sample (global pointer)
        FIFF_LAST_SAMPLE = 209,  //!< last sample (global pointer)
        FIFF_ASPECT_KIND = 210,  //!< aspect kind code (used in fiff_write_evoked)
        FIFF_REF_EVENT = 211,    //!< Specifies derived event values (only event block)
        FIFF_EXPERIMENTER = 212,  //!< who did this measurement
        FIFF_DIG_POINT = 213,    //!< A single (3D) digitized point (Isotrak pointset)
        FIFF_CH_POS_VEC = 214,   //!< positions of the channels (12-vector) fiff_ch_pos struct
        FIFF_HPI_SLOPES = 215,   //!< hpi coil slopes
        FIFF_HPI_NCOIL = 216,    //!< number of hpi coils
        FIFF_REQ_EVENT = 217,    //!< Specifies required event values
        FIFF_REQ_LIMIT = 218,    //!< Req event threshold
        FIFF_LOWPASS = 219,      //!< Lowpass filter freq
        FIFF_BAD_CHS = 220,      //!< Bad channel list
        FIFF_ARTEF_REMOVAL = 221,//!< Artefact removal done
        FIFF_COORD_TRANS = 222,  //!< Coordinate transformation
        FIFF_HIGHPASS = 223,     //!< Highpass filter freq
        /// <summary>
        /// Calibration applies to integer sample types only; float and double buffers already hold
        /// scaled values.
        /// </summary>
        FIFF_CH_CALS_VEC = 224,  //!< vector of the calibration values (not applicable to FLOAT and DOUBLE)
        FIFF_HPI_BAD_CHS = 225,  //!< List of bad coils from HPI fitting
        FIFF_HPI_CORR_COEFF = 226,  //!< HPI curve fit correlations
        FIFF_EVENT_COMMENT = 227,  //!< Comment about the events used in averaging
        FIFF_NO_SAMPLES = 228,   //!< Number of samples in an epoch for baselining
        FIFF_FIRST_TIME = 229,      //!< Time scale minimum
        FIFF_SUBAVE_SIZE = 230,     //!< Size of a subaverage
        FIFF_SUBAVE_FIRST = 231,     //!< Index of the first subaverage

        /* *
         * Additional channel information items 
         */
        FIFF_NAME = 233,
        FIFF_DIG_STRING = 234,
        FIFF_LINE_FREQ = 235,
        FIFF_HPI_COIL_FREQ = 236,//!< HPI coil excitation frequency
        /// <summary>
        /// After this kind, 238 and 239 are unused, and the HPI result additions start at 240.
        /// </summary>
        FIFF_SIGNAL_CHANNEL = 237,//!< Kind of Signal Channel (meg, eeg, eog, ecg, emg,misc) for phantom
        /* *
        *Additions to the HPI Result
        */
        FIFF_HPI_COIL_MOMENTS = 240,//!<(nfreq*(nfreq+1)/2 floats)
        /// <summary>
        /// The moments tag just above holds nfreq*(nfreq+1)/2 floats, so 3 frequencies give 3*4/2 =
        /// 6 floats. This tag and the next three hold one value each.
        /// </summary>
        FIFF_HPI_FIT_GOODNESS = 241,//!< 1 value
        FIFF_HPI_FIT_ACCEPT = 242,//!< 1 value
        FIFF_HPI_FIT_GOOD_LIMIT = 243,//!< 1 value (g-o-f limit)
        FIFF_HPI_FIT_DIST_LIMIT = 244,//!< 1 value (dist limit)
        /// <summary>
        /// 245 to 247 close the HPI group; 248 and 249 are unused before the channel items at 250.
        /// </summary>
        FIFF_HPI_COIL_NO = 245,
        FIFF_HPI_COILS_USED = 246,
        FIFF_HPI_DIGITIZATION_ORDER = 247,

        /// <summary>
        /// The per-channel items run from 250 to 258, and 259 to 262 are unused.
        /// </summary>
        FIFF_CH_SCAN_NO = 250,   //!< Channel scanning (acquisition no) (integer)
        FIFF_CH_LOGICAL_NO = 251,//!< Logical (consecutive) channel number (integer)
        FIFF_CH_KIND = 252,      //!< (integer - see fiffChannelType)
        FIFF_CH_RANGE = 253,     //!< Conversion from scanning unit (e.g., DAC value) to physical unit (couple of floats)
        /// <summary>
        /// Range and calibration each hold a couple of floats, while FIFF_CH_CALS_VEC at 224 holds
        /// a vector of calibration values.
        /// </summary>
        FIFF_CH_CAL = 254,       //!< Calibration factor from physical units to volts or teslas (couple of floats)
        FIFF_CH_POS = 255,       //!< Channel position on the scalp, fiff_ch_pos struct (9 floats)
        FIFF_CH_UNIT = 256,      //!< measurement units (fiffUnit_t)
        FIFF_CH_UNIT_MUL = 257,  //!< measurement unit multiplier exponent (integer)
        FIFF_CH_DACQ_NAME = 258, //!< Acquisition system name of the channel (string)

        /* *
         * Additions for the MAXSHIELD 
         */
        FIFF_SSS_FRAME = 263,//!< Coordinate frame for SSS-related calculations as defined in Maxwell filtering
        /// <summary>
        /// The spatial filtering kinds run from 263 to 279 without gaps, then resume at 290 to 292,
        /// past the gantry kinds' range.
        /// </summary>
        FIFF_SSS_JOB = 264,//!< Job Information for Maxwell filtering
        FIFF_SSS_ORIGIN = 265,//!< Expansion origin for SSS
        FIFF_SSS_ORD_IN = 266,//!< Internal expansion order in SSS
        FIFF_SSS_ORD_OUT = 267,//!< External expansion order in SSS
        FIFF_SSS_NMAG = 268,//!< Number of normal magnetometers in the data set
        FIFF_SSS_COMPONENTS = 269,//!< SSS components
        FIFF_SSS_CAL_CHANS = 270,//!< SSS calibration channels
        FIFF_SSS_CAL_CORRS = 271,//!< SSS calibration coefficients
        FIFF_SSS_ST_CORR = 272,//!< Spatiotemporal correlation limit between subspaces for tSSS
        FIFF_SSS_BASE_IN = 273,//!< Expansion base for SSS (internal)
        FIFF_SSS_BASE_OUT = 274,//!< Expansion base for SSS (external)
        FIFF_SSS_BASE_VIRT = 275,//!< Expansion base for SSS (virtual)
        FIFF_SSS_NORM = 276,//!< Norms of the SSS basis functions (internal)
        FIFF_SSS_ITERATE = 277,//!< Used in legacy Maxfilter version 1.7
        FIFF_SSS_NFREE = 278,//!< Free basis vectors for SSS
        FIFF_SSS_ST_LENGTH = 279,//!< Buffer length for tSSS
        FIFF_SSS_OPERATOR = 290,//!< SSS operator 
        FIFF_SSS_PSINV = 291,//!< SSS processing matrix 
        FIFF_SSS_CTC = 292,//!< SSS Calibration time correction 
        /// <summary>
        /// Declared after 292 but numbered 280 to 282. With explicit values, the place in the
        /// source changes nothing, yet Enum.GetValues sorts by value and lists these before 290;
        /// 283 to 289 are unused.
        /// </summary>
        FIFF_GANTRY_TYPE = 280, //!< Gantry type for CT
        FIFF_GANTRY_MODEL = 281,//!< Detailed information for gantry
        FIFF_GANTRY_ANGLE = 282,//!< Gantry Angle

        /* *
         * Data buffers
         */
        FIFF_DATA_BUFFER = 300,  //!< Buffer containing measurement data
        FIFF_DATA_SKIP = 301,    //!< Data skip in buffers
        FIFF_EPOCH = 302,        //!< Buffer containing one epoch and channel
        /// <summary>
        /// Skips are counted in samples here, while the tag above counts whole buffers.
        /// </summary>
        FIFF_DATA_SKIP_SAMP = 303,//!< Data skip in samples
        /// <summary>
        /// A second buffer kind with its own number, so a reader that matches only 300 does not
        /// treat this tag as data.
        /// </summary>
        FIFF_DATA_BUFFER2 = 304,  //!< Buffer containing measurement data
        /// <summary>
        /// 305 ends the data buffer range, and 306 to 399 are unused.
        /// </summary>
        FIFF_TIME_STAMP = 305,   //!< Time stamp


        /* *
         * Information about a person (type was previously used for subject information data)
         */
        FIFF_SUBJ_ID = 400,              //!< Person ID string
        /// <summary>
        /// 401 to 410 follow the person ID in one run, and each carries one detail of the measured
        /// person.
        /// </summary>
        FIFF_SUBJ_FIRST_NAME = 401,      //!< First name of the person
        FIFF_SUBJ_MIDDLE_NAME = 402,     //!< Middle name of the person
        FIFF_SUBJ_LAST_NAME = 403,       //!< Last name of the person
        FIFF_SUBJ_BIRTH_DAY = 404,       //!< Birthday of the person
        FIFF_SUBJ_SEX = 405,             //!< Sex of the person
        FIFF_SUBJ_HAND = 406,            //!< Handedness of the person
        FIFF_SUBJ_WEIGHT = 407,          //!< Weight of the person
        FIFF_SUBJ_HEIGHT = 408,          //!< Height of the person
        FIFF_SUBJ_COMMENT = 409,         //!< Comment about the person
        FIFF_SUBJ_HIS_ID = 410,          //!< ID of the subject in the hospital information system

        /// <summary>
        /// Project kinds run from 500 to 504.
        /// </summary>
        FIFF_PROJ_ID = 500,        //!< Project ID
        FIFF_PROJ_NAME = 501,      //!< Project name
        FIFF_PROJ_AIM = 502,       //!< Project aim
        FIFF_PROJ_PERSONS = 503,   //!< Persons in the project
        FIFF_PROJ_COMMENT = 504,   //!< Comment about the project

        /// <summary>
        /// 600 to 603 cover event channel numbers, the event list, a single event channel and the
        /// event bits.
        /// </summary>
        FIFF_EVENT_CHANNELS = 600,   //!< Event channel numbers
        /// <summary>
        /// Each event is three integers, so a list of 4 events holds 12 integers.
        /// </summary>
        FIFF_EVENT_LIST = 601,       //!< List of events (integers: <sample before> <seg> <sample after>)
        FIFF_EVENT_CHANNEL = 602,    //!< Event channel
        FIFF_EVENT_BITS = 603,       //!< Event bits array

        /* *
         * Tags used in saving SQUID characteristics etc.
         */
        FIFF_SQUID_BIAS = 701,//!< SQUID bias
        /// <summary>
        /// SQUID kinds start at 701, and 700 is unused.
        /// </summary>
        FIFF_SQUID_OFFSET = 702,//!< SQUID offset
        FIFF_SQUID_GATE = 703,//!< SQUID gate

        /* *
         * Channel decoupler and cross-talk
         */
        FIFF_DECOUPLER_MATRIX = 800,
        /// <summary>
        /// 801 to 807 pair open and closed kinds for amplitude, phase and dote, with the excitation
        /// frequency last; 800 holds the decoupler matrix.
        /// </summary>
        FIFF_CTM_OPEN_AMPS = 801,
        FIFF_CTM_OPEN_PHASE = 802,
        FIFF_CTM_CLOS_AMPS = 803,
        FIFF_CTM_CLOS_PHASE = 804,
        FIFF_CTM_CLOS_DOTE = 805,
        FIFF_CTM_OPEN_DOTE = 806,
        FIFF_CTM_EXCI_FREQ = 807,

        /* *
        * MRI data tags 
        */
        FIFF_VOLUME_TYPE = 2001,
        /// <summary>
        /// MRI kinds start at 2001 and leave gaps: 2025 to 2029, 2033 to 2039, 2042 to 2099 and
        /// 2101 to 2199 are unused, so a cast from one of those numbers has no name.
        /// </summary>
        FIFF_MRI_SOURCE_FORMAT = 2002,
        FIFF_MRI_PIXEL_ENCODING = 2003,
        FIFF_MRI_PIXEL_DATA_OFFSET = 2004,
        FIFF_MRI_PIXEL_SCALE = 2005,
        FIFF_MRI_PIXEL_DATA = 2006,
        FIFF_MRI_PIXEL_OVERLAY_ENCODING = 2007,
        FIFF_MRI_PIXEL_OVERLAY_DATA = 2008,
        FIFF_MRI_BOUNDING_BOX = 2009,
        FIFF_MRI_WIDTH = 2010,
        FIFF_MRI_WIDTH_M = 2011,
        FIFF_MRI_HEIGHT = 2012,
        FIFF_MRI_HEIGHT_M = 2013,
        FIFF_MRI_DEPTH = 2014,
        FIFF_MRI_DEPTH_M = 2015,
        FIFF_MRI_THICKNESS = 2016,
        FIFF_MRI_SCENE_AIM = 2017,
        FIFF_MRI_CALIBRATION_SCALE = 2018,
        FIFF_MRI_CALIBRATION_OFFSET = 2019,
        FIFF_MRI_ORIG_SOURCE_PATH = 2020,
        FIFF_MRI_ORIG_SOURCE_FORMAT = 2021,
        FIFF_MRI_ORIG_PIXEL_ENCODING = 2022,
        FIFF_MRI_ORIG_PIXEL_DATA_OFFSET = 2023,
        FIFF_MRI_TIME = 2024,
        FIFF_MRI_VOXEL_DATA = 2030,
        FIFF_MRI_VOXEL_ENCODING = 2031,
        FIFF_VOXEL_NCHANNELS = 2032,
        FIFF_MRI_DIFFUSION_WEIGHT = 2040,
        FIFF_MRI_DIFFUSION_PARAM = 2041,
        FIFF_MRI_MRILAB_SETUP = 2100,
        FIFF_MRI_SEG_REGION_ID = 2200,

        /* *
        * Conductor model tags 
        */
        FIFF_CONDUCTOR_MODEL_KIND = 3000,
        /// <summary>
        /// Conductor model kinds 3000 to 3003 are followed by BEM surface kinds 3101 to 3113, a
        /// dipole at 3201 and beamformer instructions at 3300.
        /// </summary>
        FIFF_SPHERE_ORIGIN = 3001,
        FIFF_SPHERE_COORD_FRAME = 3002,
        FIFF_SPHERE_LAYERS = 3003,
        FIFF_BEM_SURF_ID = 3101,
        FIFF_BEM_SURF_NAME = 3102,
        FIFF_BEM_SURF_NNODE = 3103,
        FIFF_BEM_SURF_NTRI = 3104,
        FIFF_BEM_SURF_NODES = 3105,
        FIFF_BEM_SURF_TRIANGLES = 3106,
        FIFF_BEM_SURF_NORMALS = 3107,
        FIFF_BEM_SURF_CURVS = 3108,
        FIFF_BEM_SURF_CURV_VALUES = 3109,
        FIFF_BEM_POT_SOLUTION = 3110,
        FIFF_BEM_APPROX = 3111,
        FIFF_BEM_COORD_FRAME = 3112,
        FIFF_BEM_SIGMA = 3113,
        FIFF_SOURCE_DIPOLE = 3201,
        FIFF_BEAMFORMER_INSTRUCTIONS = 3300,

        /* *
        * Xfit and projection tags 
        */
        FIFF_XFIT_LEAD_PRODUCTS = 3401,
        /// <summary>
        /// Xfit kinds run from 3401 to 3408 and projection item kinds from 3411 to 3417; 3409 and
        /// 3410 are unused.
        /// </summary>
        FIFF_XFIT_MAP_PRODUCTS = 3402,
        FIFF_XFIT_GRAD_MAP_PRODUCTS = 3403,
        FIFF_XFIT_VOL_INTEGRATION = 3404,
        FIFF_XFIT_INTEGRATION_RADIUS = 3405,
        FIFF_XFIT_CONDUCTOR_MODEL_NAME = 3406,
        FIFF_XFIT_CONDUCTOR_MODEL_TRANS_NAME = 3407,
        FIFF_XFIT_CONT_SURF_TYPE = 3408,
        FIFF_PROJ_ITEM_KIND = 3411,
        FIFF_PROJ_ITEM_TIME = 3412,
        FIFF_PROJ_ITEM_IGN_CHS = 3413,
        FIFF_PROJ_ITEM_NVEC = 3414,
        FIFF_PROJ_ITEM_VECTORS = 3415,
        FIFF_PROJ_ITEM_DEFINITION = 3416,
        FIFF_PROJ_ITEM_CH_NAME_LIST = 3417,
        /// <summary>
        /// 3501 is the highest named kind. A header number that matches no member still casts to
        /// FiffTagKind, but its ToString prints the digits and Enum.IsDefined returns false, so a
        /// reader can detect an unknown kind.
        /// </summary>
        FIFF_XPLOTTER_LAYOUT = 3501
    };
}
