/*
 * Unit codes as the FIFF format numbers them: the SI base units from 1, and -1 for no unit.
 */
namespace PsDataReaderSeldano {
    /*
     * Units
    */
    enum FiffUnit {
        NONE = -1,
        M = 1,
        KG = 2,
        SEC = 3,
        A = 4,
        K = 5,
        MOL = 6,
        RAD = 7,
        SR = 8,
        CD = 9,
        /// <summary>
        /// Derived SI units start at 101 and compound ones at 201.
        /// </summary>
        HZ = 101,
        N = 102,
        PA = 103,
        J = 104,
        W = 105,
        C = 106,
        V = 107,
        F = 108,
        OHM = 109,
        MHO = 110,
        WB = 111,
        T = 112,
        H = 113,
        CEL = 114,
        LM = 115,
        LX = 116,
        T_M = 201, // T/m
        AM = 202 // Am
    };
}
