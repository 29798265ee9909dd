namespace PsDataReaderSeldano {
    /// <summary>
    /// Each value is the power of ten to multiply by; for example M = -3 turns a stored 5 into 5 ×
    /// 10^-3 = 0.005.
    /// </summary>
    enum FiffUnitMul {
        E = 18,     // exa
        PET = 15,   // peta
        /// <summary>
        /// Shares the name T with the tesla unit in FiffUnit, so the enum type must be written out
        /// wherever both are in scope.
        /// </summary>
        T = 12, // tera
        GIG = 9,    // giga
        MEG = 6,    // mega
        K = 3,  // kilo
        H = 2,  // hecto
        DA = 1, // deka
        /// <summary>
        /// Zero means the stored value is used as is, which is also what a missing multiplier tag
        /// reads as.
        /// </summary>
        NONE = 0,
        D = -1,  // deci
        C = -2,  // centi
        M = -3,  // milli
        MU = -6, // micro
        N = -9,  // nano
        P = -12, // pico
        F = -15, // femto
        A = -18
    };
}
