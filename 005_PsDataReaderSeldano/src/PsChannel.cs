/*
 * Adapts one FIFF channel-info record to IPsChannel. Name and unit come from the record, the
 * sampling rate comes from the shared file, and the display range is chosen by channel kind.
 */
using PsDataReaderI;

namespace PsDataReaderSeldano
{
    class PsChannel : IPsChannel
    {
        private FiffFile m_File;
        private FiffChInfo m_chanInfo;

        internal PsChannel(FiffFile fiffFile, FiffChInfo chanInfo)
        {
            m_File = fiffFile;
            m_chanInfo = chanInfo;
        }

        public string Name => this.m_chanInfo.ch_name;

        /// <summary>
        /// Every channel reports the same reference label.
        /// </summary>
        public string Reference => "Ref";

        /// <summary>
        /// EL and MAGN channels are reported as EEG; every other kind as other.
        /// </summary>
        public PsChannelType ChannelType
        {
            get
            {
                switch (this.m_chanInfo.kind)
                {
                case FiffChInfo.FiffChType.FIFF_CHANTYPE_EL:
                case FiffChInfo.FiffChType.FIFF_CHANTYPE_MAGN:
                    return (PsChannelType.PsctEeg);
                }
                return (PsChannelType.PsctOther);
            }
        }

        public string Unit => this.m_chanInfo.Unit;

        public double SamplingRate => this.m_File.SamplingRate;

        /// <summary>
        /// Symmetric display limit by kind: EL 100, MAGN 30 for gradiometers and 2 otherwise, EOG
        /// 50, ECG 100, all others 20. MinValue and MaxValue are its negative and positive.
        /// </summary>
        private double Range
        {
            get
            {
                switch (this.m_chanInfo.kind)
                {
                    case FiffChInfo.FiffChType.FIFF_CHANTYPE_EL:
                        return (100);
                    case FiffChInfo.FiffChType.FIFF_CHANTYPE_MAGN:
                        return (this.m_chanInfo.IsGradiometer ? 30 : 2);
                    case FiffChInfo.FiffChType.FIFF_CHANTYPE_EOG:
                        return (50);
                    case FiffChInfo.FiffChType.FIFF_CHANTYPE_ECG:
                        return (100);
                    default:
                        return (20);
                }
            }
        }

        public double MinValue => -this.Range;

        public double MaxValue => this.Range;
    }
}
