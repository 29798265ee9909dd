/*
 * Builds a trend-layout XML file, with an .mmx extension, for a montage of recorded
 * implanted-electrode channels, and can merge it into a scalp template. GenMmx streams the file in
 * one pass with an XmlWriter. It writes the header, the engines, the instruments for each enabled
 * trend kind, the panels, the panel groups and the palettes, in that order. While it goes, it
 * records each instrument's ID and name on the caller's channel lists and channel groups, keyed by
 * TrendType, so later instruments and the panel writers can refer to them. Once the writer is
 * closed, AddColorLines2Mmx can edit the file line by line, and MergeIeegAndScalpMmx can splice
 * its engines, instruments, panels and panel groups into a copy of the scalp template saved over
 * the same path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace iElecGeometryGenerator
{
/// <summary>
/// OutputFolder and OutputFileName are the only instance state. GenMmx sets both, and both keep
/// their values for later calls on the same object.
/// </summary>
public class MmxGenLib
{

    /// <summary>
    /// Used as the key of the InstrumentIdDict and InstrumentNameDict maps on MmxChanList and
    /// MmxChans. Each member names one trend kind. The Z members hold the versus-baseline variants,
    /// the Pcnt members hold percent-of-total-power variants, and FftSgramPcntMax holds
    /// percent-of-maximum variants.
    /// </summary>
    public enum TrendType
    {
        aEEG, FftSgram, FftSgramZ, Rhythmicity, RhythmicityZ, HeartRate, SpikeEventDensity, SzrEventDensity, FftSgramPcnt, FftSgramPcntZ, FftSgramPcntMax
    };

    /// <summary>
    /// Only this class reads the folder. When it is null or empty at generation time, GenMmx
    /// replaces it with the desktop path, and the value then stays set.
    /// </summary>
    public string OutputFolder { private get; set; }
    /// <summary>
    /// Set by GenMmx to the folder joined with the montage name and ".mmx". The catch block uses it
    /// to name and delete a failed file.
    /// </summary>
    public string OutputFileName { get; private set; }
    /// <summary>
    /// Writes the whole file and returns true only if every step, including the optional
    /// colour-line edit and scalp merge, finishes without an exception. Any exception is logged,
    /// shown in a message box and answered with false. As a side effect it fills the trend-keyed ID
    /// and name maps on every MmxChanList and MmxChans passed in. The channel-group maps are filled
    /// with Dictionary.Add, so a group that already holds one of those keys makes the call throw
    /// and return false.
    /// </summary>
    public bool GenMmx(List<MmxChanList> mmxCLists, List<MmxChans> mmxCs, string montageName, MmxSettings myMmxSettings, List<string> inRecordedContacts, SolsaTo.ImplantInfo myImplant, string allIeegChanChanListName,string ecgChanRef)
    {
        // Becomes true only on the last line of the try block, so any early exception leaves it
        // false.
        bool bRetVal = false;
        // Gates the colour-scaled-bar instruments, their panel and the AddColorLines2Mmx edit. All
        // three read this one flag, so they are always either all written or all skipped.
        bool bIncludeFsgAsPcntPower = false;
        XmlWriter xWriter = null;
        
        try
        {
            // Resolved before anything is written, because both the existence check below and the
            // merge at the end need the same path.
            string scalpMmxFname = GetScalpMmxFullFname();

            // When merging is requested but the template is missing, the user is warned and the
            // merge flag is cleared. Clearing it also skips the engine renaming, keeps the panel
            // groups numbered from 0, and skips the final merge, so the file is produced with
            // implanted-electrode channels only.
            if (myMmxSettings.MergeWithScalpMmx && !File.Exists(scalpMmxFname))
            {
                string errorStr = "[" + SolsaTo.PsSrc.Method("GenMmx") + "] Unable to find scalp mmx file " + scalpMmxFname + ". Only iEEG channels will be included in trends.";
                SolsaTo.PSLog.iElecGeoGen.Error(errorStr);
                System.Windows.Forms.MessageBox.Show(errorStr, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                myMmxSettings.MergeWithScalpMmx = false;
            }
            
            // Looks for an exact string match of the configured ECG channel name among the
            // recorded contacts. The result decides whether the panels are told there is an ECG
            // channel and whether an EKGChannel entry is written.
            bool bHasEcgChannel = false;
            foreach (var item in inRecordedContacts)
            {
                if (item == myMmxSettings.EcgChannelName)
                {
                    bHasEcgChannel = true;
                    break;
                }
            }

            // Supplies the engine IDs. Each Next(1, int.MaxValue) call yields a value from 1 up to
            // int.MaxValue minus 1.
            Random myRand = new Random();
            // These three flags are fixed here and not read from the settings. Only
            // bComputeIsolatedMaxNorm can change, just below.
            bool bComputeFftPercent = true;
            bool bComputeIsolatedMaxNorm = true;
            bool bShowMaxComboInZpanels = false;
            // Only null turns off the percent-of-max trends. An empty list name still enables them
            // and is then used to name the all-channel maximum instrument.
            if (allIeegChanChanListName == null)
            {
                bComputeIsolatedMaxNorm = false;
                SolsaTo.PSLog.iElecGeoGen.Error("[" +SolsaTo.PsSrc.Method("GenMmx") + "] We cannot compute % Max FFT trends because we do not have a channel list of all iEEG channels.");
            }

            // The assignment goes through the public setter, so the desktop default persists on
            // this object for later calls.
            if (string.IsNullOrEmpty(OutputFolder))
            {
                OutputFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            // For example, a folder "C:\out" and montage "LeftGrid" give "C:\out\LeftGrid.mmx".
            // Any existing file with that name is removed first, so the writer starts on an empty
            // file.
            this.OutputFileName = Path.Combine(OutputFolder, montageName + ".mmx");
            if (File.Exists(OutputFileName))
            {
                SolsaTo.FileMgmt.RmFile(OutputFileName);
            }

            // Indented UTF-8 output. The line-based AddColorLines2Mmx depends on each element's
            // attributes sitting on the line it matches, and it reads the file one line at a time.
            XmlWriterSettings mySettings = new XmlWriterSettings();
            mySettings.Indent = true;
            mySettings.Encoding = System.Text.Encoding.UTF8;
            xWriter = XmlWriter.Create(OutputFileName, mySettings);

            // Writes the page, artifact-reduction and channels header objects through the shared
            // serializer. The recorded-channel list follows as text, and then the Instruments and
            // Montage elements are opened; these two stay open until all engines and instruments
            // are written.
            MmxLTMPage myPage = new MmxLTMPage("15", montageName);
            SolsaTo.FileMgmt.Object2XmlWithAttributes("LTMPage", myPage, xWriter);
            MmxArtifactReduction artifactReduction = new MmxArtifactReduction();
            SolsaTo.FileMgmt.Object2XmlWithAttributes("ArtifactReduction", artifactReduction, xWriter, true);
            MmxChannels channels = new MmxChannels(montageName);
            SolsaTo.FileMgmt.Object2XmlWithAttributes("Channels", channels, xWriter, true);
            xWriter.WriteElementString("RecordedChannels", myImplant.RecordedChannelsListGet());
            xWriter.WriteStartElement("Instruments");
            xWriter.WriteStartElement("Montage");
            xWriter.WriteAttributeString("ClassName", "Montage");

            // The engine objects are built whether or not their trend kind is enabled, because
            // every instrument's ToXmlWriter takes its engine. The heart-rate engine is always
            // written. The FFT, rhythmicity and aEEG engines are written only when their Use flag
            // is set.
            MmxFftEngine fftEngine = new MmxFftEngine(myRand.Next(1, int.MaxValue), myMmxSettings.MaxFreqInHz,
                myMmxSettings.SpectrogramEpochDuration, myMmxSettings.SpectrogramEpochStep,
                myMmxSettings.FftFreqResolutionInHz, myMmxSettings.OverlapFFTWindows);
            // The merge later anchors on the template engine named FFTEngine01, and it copies only
            // engines that carry an EngineName. This rename gives the copied FFT engine a distinct
            // name next to that anchor.
            if (myMmxSettings.MergeWithScalpMmx)
            {
                fftEngine.EngineName = "FFTEngine02";
            }
            if (myMmxSettings.UseFft) SolsaTo.FileMgmt.Object2XmlWithAttributes("Engine", fftEngine, xWriter, true);
            MmxHeartRateEngine heartRateEngine = new MmxHeartRateEngine(myRand.Next(1, int.MaxValue));
            SolsaTo.FileMgmt.Object2XmlWithAttributes("Engine", heartRateEngine, xWriter, true);

            MmxRhythmicityEngine rhythmicityEngine = new MmxRhythmicityEngine(myRand.Next(1, int.MaxValue),
                myMmxSettings.SpectrogramEpochDuration, myMmxSettings.SpectrogramEpochStep, 1,
                myMmxSettings.MaxFreqInHz);
            if (myMmxSettings.UseRhythmicity) SolsaTo.FileMgmt.Object2XmlWithAttributes("Engine", rhythmicityEngine, xWriter, true);

            MmxAeegEngine aEegEngine = new MmxAeegEngine(myRand.Next(1, int.MaxValue));
            if (myMmxSettings.UseAeeg) SolsaTo.FileMgmt.Object2XmlWithAttributes("Engine", aEegEngine, xWriter, true);

            // These stay null unless the FFT branch runs. They reach the panel writers only
            // through the bShowMaxComboInZpanels branches.
            MmxCombinationInstrument fftMaxCombInst = null;
            MmxCombinationInstrument fftPcntMaxCombInst = null;

            // FFT
            if (myMmxSettings.UseFft)
            {
                // The one shared constant-100 instrument. Every normalizing-divisor instrument
                // below refers to it by this name rather than by ID, so it must be written
                // whenever percent or max-norm trends are.
                string FftCst100InstName = "Constant100";
                if (bComputeFftPercent || bComputeIsolatedMaxNorm)
                {
                    string InstID = "{" + Guid.NewGuid() + "}";
                    MmxConstantInstrument fftConstant100 = new MmxConstantInstrument(FftCst100InstName, 100,
                        InstID, myMmxSettings.SpectrogramEpochDuration,
                        myMmxSettings.SpectrogramEpochStep);
                    fftConstant100.ToXmlWriter(xWriter);
                }

                // Zero unless percent trends are on. With integer division, an engine reporting
                // 256 frequencies gives 512 / 256 = 2, 100 frequencies give 5, and more than 512
                // give 0.
                int freqBinWidth = 0;
                if (bComputeFftPercent)
                {
                    freqBinWidth = 512 / fftEngine.GetNumberOfFrequencies();
                }

                // One averaged FFT instrument per channel list. Indexer assignment overwrites any
                // entry already present, so a list can pass through repeated calls without error.
                // With MaxFreqInHz 200 and list "LA", the name is "FFT_Spectrogram 0-200 LA_avg".
                foreach (MmxChanList chanList in mmxCLists)
                {
                    string InstID = "{" + Guid.NewGuid() + "}";
                    chanList.InstrumentIdDict[TrendType.FftSgram] = InstID;
                    chanList.InstrumentNameDict[TrendType.FftSgram] = String.Format("FFT_Spectrogram 0-{0} {1}_avg", myMmxSettings.MaxFreqInHz, chanList.ChanListName);
                    MmxFftInstrument fftChanList = new MmxFftInstrument(chanList.InstrumentNameDict[TrendType.FftSgram],
                        chanList.ChanListName, "FFT Spectrogram", InstID,
                        myMmxSettings.MaxFreqInHz);
                    fftChanList.ToXmlWriter(xWriter, fftEngine);

                    // Builds a three-instrument chain per list, with each step referring to the
                    // previous one by name. A sum of the spectrogram's values comes first. Next, a
                    // "Normalizing Divisor" combines that sum with Constant100 using operation 1.
                    // Last, a "% FFT" instrument combines the spectrogram with that divisor and is
                    // written with the FFT's top frequency and freqBinWidth.
                    if (bComputeFftPercent)
                    {
                        //create sumValues for the Montage
                        string InstIDsumValues = "{" + Guid.NewGuid() + "}";
                        MmxSumValuesInstrument sumValuesFFT = new MmxSumValuesInstrument(chanList.InstrumentNameDict[TrendType.FftSgram], InstIDsumValues);
                        sumValuesFFT.ToXmlWriter(xWriter);

                        string InstIDsumValuesPercentNormDivisior = "{" + Guid.NewGuid() + "}";
                        MmxAlgebraInstrument sumValuesFFTpercentNormDivisor = new MmxAlgebraInstrument(1, sumValuesFFT.Name, FftCst100InstName, InstIDsumValuesPercentNormDivisior, "Normalizing Divisor");//only uses a single value, so any octave waveform will do
                        sumValuesFFTpercentNormDivisor.ToXmlWriter(xWriter);

                        chanList.InstrumentIdDict[TrendType.FftSgramPcnt] = "{" + Guid.NewGuid() + "}";
                        MmxAlgebraInstrument fftChanList_FftPowerPcnt = new MmxAlgebraInstrument(1, chanList.InstrumentNameDict[TrendType.FftSgram], sumValuesFFTpercentNormDivisor.Name, chanList.InstrumentIdDict[TrendType.FftSgramPcnt], "% FFT " + chanList.ChanListName);
                        fftChanList_FftPowerPcnt.ToXmlWriter(xWriter, fftChanList.FreqMax, freqBinWidth, TrendType.FftSgramPcnt);
                        // The percent instrument's own Name, not the graph title passed in, is
                        // stored. This is the name the panel writers and the vs-baseline helper
                        // look up.
                        chanList.InstrumentNameDict[TrendType.FftSgramPcnt] = fftChanList_FftPowerPcnt.Name;
                    }
                }
                // Stays null when max-norm is off. It is read again only inside the later
                // bComputeIsolatedMaxNorm block, where it is always set.
                string fftMaxNormDivisorName = null;
                if (bComputeIsolatedMaxNorm)
                {
                    string InstIDsumValuesPercentNormDivisior = "{" + Guid.NewGuid() + "}";
                    fftMaxNormDivisorName = String.Format("FFT_Spectrogram 0-{0} {1}_max", myMmxSettings.MaxFreqInHz, allIeegChanChanListName);
                    // A single FFT instrument over the list of all implanted-electrode channels.
                    // CombineFlags 1 makes it a maximum across channels, not an average, and
                    // single-channel spectrograms are later normalised against it.
                    MmxFftInstrument fftMaxChanList = new MmxFftInstrument(
                        fftMaxNormDivisorName, 
                        allIeegChanChanListName, 
                        "FFT Spectrogram", InstIDsumValuesPercentNormDivisior, 
                        myMmxSettings.MaxFreqInHz);
                    fftMaxChanList.CombineFlags = 1; //maximum
                    fftMaxChanList.ToXmlWriter(xWriter, fftEngine);
                }

                // Creates the three FFT list pairs with Add, so each channel group must arrive
                // without these keys. If a key is already present, ArgumentException reaches the
                // catch block.
                foreach (MmxChans chans in mmxCs)
                {
                    // Running position of the current channel. Entry n of every per-trend list in
                    // this group belongs to the group's n-th channel, and the code reads the name
                    // back with [InstOrd] right after adding it.
                    int InstOrd = 0;
                    chans.InstrumentIdDict.Add(TrendType.FftSgram, new List<string>());
                    chans.InstrumentNameDict.Add(TrendType.FftSgram, new List<string>());
                    chans.InstrumentIdDict.Add(TrendType.FftSgramPcnt, new List<string>());
                    chans.InstrumentNameDict.Add(TrendType.FftSgramPcnt, new List<string>());
                    chans.InstrumentIdDict.Add(TrendType.FftSgramPcntMax, new List<string>());
                    chans.InstrumentNameDict.Add(TrendType.FftSgramPcntMax, new List<string>());
                    // Mirrors the channel-list chain, one instrument per channel. For channel
                    // "LA3" at 200 Hz the spectrogram is "FFT_Spectrogram 0-200 LA3_avg", followed
                    // by its own sum, divisor and "% FFT LA3" instruments when percent trends are
                    // on.
                    foreach (SolsaTo.Chan chan in chans.Chans)
                    {
                        string InstID = "{" + Guid.NewGuid() + "}"; //ids have to be unique
                        chans.InstrumentIdDict[TrendType.FftSgram].Add(InstID); 
                        chans.InstrumentNameDict[TrendType.FftSgram].Add(String.Format("FFT_Spectrogram 0-{0} {1}_avg", myMmxSettings.MaxFreqInHz, chan.ChanName));
                        MmxFftInstrument fftInstEpoch = new MmxFftInstrument(chans.InstrumentNameDict[TrendType.FftSgram][InstOrd], chan.ChanName, "FFT Spectrogram", InstID, myMmxSettings.MaxFreqInHz);
                        fftInstEpoch.ToXmlWriter(xWriter, fftEngine);

                        if (bComputeFftPercent)
                        {
                            string InstIDsumValues = "{" + Guid.NewGuid() + "}";
                            MmxSumValuesInstrument sumValuesCurChan = new MmxSumValuesInstrument(chans.InstrumentNameDict[TrendType.FftSgram][InstOrd], InstIDsumValues);
                            sumValuesCurChan.ToXmlWriter(xWriter);

                            string InstIDsumValuesPercentNormDivisior = "{" + Guid.NewGuid() + "}";
                            MmxAlgebraInstrument sumValuesCurChanPercentNormDivisor = new MmxAlgebraInstrument(1, sumValuesCurChan.Name, FftCst100InstName, InstIDsumValuesPercentNormDivisior, "Normalizing Divisor");//only uses a single value, so any octave waveform will do
                            sumValuesCurChanPercentNormDivisor.ToXmlWriter(xWriter);

                            // When percent trends are off, the FftSgramPcnt lists stay empty but
                            // present. Code that iterates them sees nothing rather than failing on
                            // a missing key.
                            chans.InstrumentIdDict[TrendType.FftSgramPcnt].Add("{" + Guid.NewGuid() + "}");
                            MmxAlgebraInstrument fftInstPowerPcnt = new MmxAlgebraInstrument(1, chans.InstrumentNameDict[TrendType.FftSgram][InstOrd], sumValuesCurChanPercentNormDivisor.Name, chans.InstrumentIdDict[TrendType.FftSgramPcnt][InstOrd], "% FFT " + chan.ChanName);
                            fftInstPowerPcnt.ToXmlWriter(xWriter, fftInstEpoch.FreqMax, freqBinWidth, TrendType.FftSgramPcnt);
                            chans.InstrumentNameDict[TrendType.FftSgramPcnt].Add(fftInstPowerPcnt.Name);
                        }

                        InstOrd++;
                    }
                }

                // The lists are passed by ref with a name prefix and the target Z trend type, so
                // the helper can build the versus-baseline instruments from the FFT entries
                // recorded above. It must run after both FFT loops.
                MmxInstrument.GenVsBaselineInstruments(xWriter, myMmxSettings, ref mmxCLists, ref mmxCs, String.Format("FFT_Spectrogram 0-{0}", myMmxSettings.MaxFreqInHz), TrendType.FftSgramZ);
                // A MaxAll combination of the channel groups' FftSgramZ instruments. The result is
                // kept for the optional combo in the Z chan-list panel.
                fftMaxCombInst = MmxInstrument.GenChannelComboInstrument(xWriter, myMmxSettings, ref mmxCs, "ChanVsbFftMax",
                    "Max Channel vsBsln FFT",
                    (int)MmxCombinationInstrument.MaxMinFlag.MaxAll,
                    TrendType.FftSgramZ);

                // The percent variants get their own versus-baseline instruments and MaxAll
                // combination. These run only when the percent entries were created above.
                if (bComputeFftPercent)
                {
                    MmxInstrument.GenVsBaselineInstruments(xWriter, myMmxSettings, ref mmxCLists, ref mmxCs, String.Format(
                        "%_FFT_Spectrogram 0-{0}", myMmxSettings.MaxFreqInHz), TrendType.FftSgramPcntZ);
                    fftPcntMaxCombInst = MmxInstrument.GenChannelComboInstrument(xWriter, myMmxSettings, ref mmxCs, "ChanVsbPcntFftMax",
                        "Max Channel vsBsln % FFT",
                        (int)MmxCombinationInstrument.MaxMinFlag.MaxAll,
                        TrendType.FftSgramPcntZ);
                }

                //Create FFT instruments where we norm all the fft instruments relative to the max power across any channel
                if (bComputeIsolatedMaxNorm)
                {

                    // Two separate normalisations follow. Channel-list averages are divided down
                    // by the maximum over all lists' averaged FFTs, gathered here. Single-channel
                    // spectrograms are divided down by the all-channel maximum FFT instrument
                    // written earlier under fftMaxNormDivisorName.
                    List<string> chanListMaxFFtNames = new List<string>();
                    foreach (MmxChanList chanList in mmxCLists)
                    {
                        chanListMaxFFtNames.Add(chanList.InstrumentNameDict[TrendType.FftSgram]);
                    }
                    string combinedChanListMaxFFtNamesInstID = "{" + Guid.NewGuid() + "}";
                    string combinedChanListMaxFFtNamesName = "ChanListFftMax";
                    string combinedChanListMaxFFtNamesGraphTitle = "All Channel Lists FFT Max";
                    // The combination uses the MaxAll flag over every list's averaged FFT
                    // instrument name. It is written with MaxFreqInHz.
                    MmxCombinationInstrument combinedChanListMaxFFtNamesInst = new MmxCombinationInstrument((int)MmxCombinationInstrument.MaxMinFlag.MaxAll, chanListMaxFFtNames, combinedChanListMaxFFtNamesInstID, combinedChanListMaxFFtNamesName, combinedChanListMaxFFtNamesGraphTitle);
                    combinedChanListMaxFFtNamesInst.ToXmlWriter(xWriter, myMmxSettings.MaxFreqInHz);

                    string combinedChanListMaxFFtNamesNormDivisorID = "{" + Guid.NewGuid() + "}";
                    // Each of these two divisors pairs its maximum instrument with Constant100
                    // using operation 1, the same way the percent divisors do.
                    MmxAlgebraInstrument combinedChanListMaxFFtNamesNormDivisorInst = new MmxAlgebraInstrument(1, combinedChanListMaxFFtNamesInst.Name, FftCst100InstName, combinedChanListMaxFFtNamesNormDivisorID, "ChanList Max FFT Normalizing Divisor");
                    combinedChanListMaxFFtNamesNormDivisorInst.ToXmlWriter(xWriter);

                    string fftMaxCombInstNormDivisorID = "{" + Guid.NewGuid() + "}";
                    MmxAlgebraInstrument fftMaxCombInstNormDivisorInst = new MmxAlgebraInstrument(1, fftMaxNormDivisorName, FftCst100InstName, fftMaxCombInstNormDivisorID, "Chan Max FFT Normalizing Divisor");
                    fftMaxCombInstNormDivisorInst.ToXmlWriter(xWriter);

                    // For each list, a "% Max" algebra instrument pairs the list's spectrogram
                    // with the list-level divisor. It is written with MaxFreqInHz and 100 instead
                    // of the FFT's top frequency and freqBinWidth, and its ID and name are stored
                    // under FftSgramPcntMax.
                    foreach (MmxChanList chanList in mmxCLists)
                    {
                        string CurListInstName = chanList.InstrumentNameDict[TrendType.FftSgram];
                        string CurListInstID = "{" + Guid.NewGuid() + "}"; 
                        MmxAlgebraInstrument CurListInstNorm = new MmxAlgebraInstrument(1, CurListInstName, 
                            combinedChanListMaxFFtNamesNormDivisorInst.Name, CurListInstID, "% Max " + CurListInstName);
                        chanList.InstrumentIdDict[TrendType.FftSgramPcntMax] = CurListInstID;
                        chanList.InstrumentNameDict[TrendType.FftSgramPcntMax] = CurListInstNorm.Name;
                        CurListInstNorm.ToXmlWriter(xWriter, myMmxSettings.MaxFreqInHz, 100, TrendType.FftSgramPcntMax);
                    }

                    // Walks each group's FFT names in order, so the n-th FftSgramPcntMax entry
                    // matches the n-th channel, as in the other per-channel lists.
                    foreach (MmxChans chans in mmxCs)
                    {
                        foreach (string CurInstName in chans.InstrumentNameDict[TrendType.FftSgram])
                        {
                            string CurInstID = "{" + Guid.NewGuid() + "}";
                            MmxAlgebraInstrument CurInstNorm = new MmxAlgebraInstrument(1, CurInstName,
                                fftMaxCombInstNormDivisorInst.Name, CurInstID, "% Max " + CurInstName);
                            chans.InstrumentIdDict[TrendType.FftSgramPcntMax].Add(CurInstID);
                            chans.InstrumentNameDict[TrendType.FftSgramPcntMax].Add(CurInstNorm.Name);
                            CurInstNorm.ToXmlWriter(xWriter, myMmxSettings.MaxFreqInHz, 100, TrendType.FftSgramPcntMax);
                        }
                    }
                }


            }

            //RHYTHMICITY
            if (myMmxSettings.UseRhythmicity)
            {
                // Both the names here and the versus-baseline prefix start from this string. For
                // list "LA" the instrument is "Rhythmicity Spectrogram 1.00 LA_avg".
                string baseRhythmicityInstName = "Rhythmicity Spectrogram 1.00";
                foreach (MmxChanList chanList in mmxCLists)
                {
                    string chanListInstID = "{" + Guid.NewGuid() + "}";
                    chanList.InstrumentIdDict[TrendType.Rhythmicity] = chanListInstID;
                    chanList.InstrumentNameDict[TrendType.Rhythmicity] = baseRhythmicityInstName + " " + chanList.ChanListName + "_avg";
                    MmxRhythmicityInstrument curChanListRhythmicity = new MmxRhythmicityInstrument(
                        chanList.InstrumentNameDict[TrendType.Rhythmicity], chanList.ChanListName, "Rhythmicity Spectrogram", chanListInstID,
                        myMmxSettings.MaxFreqInHz);
                    curChanListRhythmicity.ToXmlWriter(xWriter, rhythmicityEngine);
                }
                // As in the FFT branch, Add is used here. A group that already holds a Rhythmicity
                // key therefore makes the whole generation fail.
                foreach (MmxChans chans in mmxCs)
                {
                    chans.InstrumentIdDict.Add(TrendType.Rhythmicity, new List<string>());
                    chans.InstrumentNameDict.Add(TrendType.Rhythmicity, new List<string>());
                    int InstOrd = 0;
                    foreach (SolsaTo.Chan chan in chans.Chans)
                    {
                        string InstID = "{" + Guid.NewGuid() + "}";
                        chans.InstrumentIdDict[TrendType.Rhythmicity].Add(InstID);
                        chans.InstrumentNameDict[TrendType.Rhythmicity].Add(baseRhythmicityInstName + " " + chan.ChanName + "_avg");
                        MmxRhythmicityInstrument curChanRhythmicity = new MmxRhythmicityInstrument(
                            chans.InstrumentNameDict[TrendType.Rhythmicity][InstOrd], chan.ChanName,
                           "Rhythmicity Spectrogram", InstID,
                           myMmxSettings.MaxFreqInHz);
                        curChanRhythmicity.ToXmlWriter(xWriter, rhythmicityEngine);
                        InstOrd++;
                    }
                }

                // Runs after both rhythmicity loops, so every list and channel already has its
                // Rhythmicity entry when the helper builds the RhythmicityZ instruments.
                MmxInstrument.GenVsBaselineInstruments(xWriter, myMmxSettings, ref mmxCLists, ref mmxCs, baseRhythmicityInstName, TrendType.RhythmicityZ);
            }
            //aEEG
            if (myMmxSettings.UseAeeg)
            {
                // The aEEG trend has no percent or baseline variants: one "aEEG <name>_avg"
                // instrument per list, then one per channel.
                foreach (MmxChanList chanList in mmxCLists)
                {
                    string InstID = "{" + Guid.NewGuid() + "}";
                    chanList.InstrumentIdDict[TrendType.aEEG] = InstID;
                    chanList.InstrumentNameDict[TrendType.aEEG] = "aEEG " + chanList.ChanListName + "_avg";
                    MmxAeegInstrument aEeg = new MmxAeegInstrument(chanList.InstrumentNameDict[TrendType.aEEG], chanList.ChanListName,
                        "aEEG", InstID);
                    aEeg.ToXmlWriter(xWriter, aEegEngine);
                }
                // The aEEG keys are also added with Add. The per-channel lists follow the channel
                // order, as in the FFT branch.
                foreach (MmxChans chans in mmxCs)
                {
                    int InstOrd = 0;
                    chans.InstrumentIdDict.Add(TrendType.aEEG, new List<string>());
                    chans.InstrumentNameDict.Add(TrendType.aEEG, new List<string>());
                    foreach (SolsaTo.Chan chan in chans.Chans)
                    {
                        string InstID = "{" + Guid.NewGuid() + "}";
                        chans.InstrumentIdDict[TrendType.aEEG].Add(InstID);
                        chans.InstrumentNameDict[TrendType.aEEG].Add("aEEG " + chan.ChanName + "_avg");
                        MmxAeegInstrument aEegInstEpoch = new MmxAeegInstrument(chans.InstrumentNameDict[TrendType.aEEG][InstOrd], chan.ChanName,
                            "aEEG", InstID);
                        aEegInstEpoch.ToXmlWriter(xWriter, aEegEngine);
                        InstOrd++;
                    }
                }
            }

            // ecg heart rate
            string hrInstID = "{" + Guid.NewGuid() + "}";
            // Written even when bHasEcgChannel is false. The configured name and the caller's
            // reference are used as given.
            string ecgChName = myMmxSettings.EcgChannelName;
            MmxHeartRateInstrument heartRateInst = new MmxHeartRateInstrument(ecgChName, hrInstID, ecgChanRef);
            heartRateInst.ToXmlWriter(xWriter, heartRateEngine);

            // spike event density
            string spikeEventDensityInstID = "{" + Guid.NewGuid() + "}";
            // The spike and seizure event-density instruments are always written. They differ in
            // title, label and type, and in the number passed to ToXmlWriter: 0 for spikes and 255
            // for seizures.
            MmxEventDensityInstrument spikeEventDensityInst = new MmxEventDensityInstrument("EventDensity Spike &lt;Detector,Count_sec&gt;", spikeEventDensityInstID, "Spike", EventDensityInstrumentType.Spike);
            spikeEventDensityInst.ToXmlWriter(xWriter, 0, EventDensityInstrumentType.Spike);

            // szr event density
            string szrEventDensityInstID = "{" + Guid.NewGuid() + "}";
            MmxEventDensityInstrument szrEventDensityInst = new MmxEventDensityInstrument("EventDensity @Sz &lt;Any Origin,Count_sec&gt;", szrEventDensityInstID, "@Sz", EventDensityInstrumentType.Szr);
            szrEventDensityInst.ToXmlWriter(xWriter, 255, EventDensityInstrumentType.Szr);

            //CSB instruments assume we have calculated vsb Z for FFT frequency bins (power density)
            List<string> csbChanGroupLabels = new List<string>();

            // Four band titles, each turned into a CsbParams. Inside the flagged block, each
            // band's FreqHzTuple is mapped to FFT bin indices and its CsbName, InstID and palette
            // are used.
            List<string> fftBands = new List<string>{"vsB FFT Max 0-20 Hz", "vsB FFT Max 20-80 Hz",
                "vsB FFT Max 80-140 Hz", "vsB FFT Max 140-200 Hz"};
            var csbParamList = new List<CsbParams>();
            for (int i = 0; i < fftBands.Count; i++)
            {
                csbParamList.Add(new CsbParams(fftBands[i]));
            }
            // For each band, every group's FftSgramZ instrument is summed over the band's bin
            // range. The sums are then gathered into one colour-scaled-bar instrument per band.
            if (bIncludeFsgAsPcntPower)
            {
                List<(int, int)> indicesToLimits = new List<(int, int)>();

                // Group labels are collected only on the first band. That gives one label per
                // summed instrument, and the later bands repeat the same layout. Groups A with
                // three channels and B with two give ["A", "", "", "B", ""].
                bool allowChanGroupLabels = true;
                for (int i = 0; i < csbParamList.Count; i++)
                {
                    // The limits are recomputed for each band and stored by band index, so
                    // indicesToLimits[i] always matches csbParamList[i].
                    indicesToLimits.Add(GetIndicesOfBandLimits(csbParamList[i].FreqHzTuple, myMmxSettings));
                    List<string> inInstNames = new List<string>();
                    foreach (MmxChans chans in mmxCs)
                    {
                        bool writeCsbChanGroup = true;
                        foreach (string curInstName in chans.InstrumentNameDict[TrendType.FftSgramZ])
                        {
                            if (allowChanGroupLabels)
                            {
                                if (writeCsbChanGroup)
                                {
                                    csbChanGroupLabels.Add(chans.ChanGroupName);
                                    writeCsbChanGroup = false;
                                }
                                else
                                {
                                    csbChanGroupLabels.Add("");
                                }
                            }
                            string InstID = "{" + Guid.NewGuid() + "}";
                            MmxSumValuesInstrument sumOcts = new MmxSumValuesInstrument(curInstName, InstID,
                                indicesToLimits[i].Item1, indicesToLimits[i].Item2);
                            sumOcts.ToXmlWriter(xWriter);
                            inInstNames.Add(sumOcts.Name);
                        }
                    }
                    // The new ID is stored back on the CsbParams. The later band panel reads the
                    // same objects from csbParamList.
                    csbParamList[i].InstID = "{" + Guid.NewGuid() + "}";
                    MmxCsbInstrument csbInstFFT = new MmxCsbInstrument(csbParamList[i].CsbName, inInstNames,
                        csbParamList[i].InstID,
                        myMmxSettings.SpectrogramEpochDuration, myMmxSettings.SpectrogramEpochStep, csbParamList[i].FreqHzTuple);
                    csbInstFFT.ToXmlWriter(xWriter, csbParamList[i].PaletteName, inInstNames.Count);
                    allowChanGroupLabels = false;
                }
            }

            // These two closes pair with the Instruments and Montage elements opened after
            // RecordedChannels. Panels must come after them, or the writer nests them inside
            // Montage.
            xWriter.WriteEndElement(); // end of Montage
            xWriter.WriteEndElement(); // end of Instruments

            //Panels follow

            string initialTrend = null; //it will have the value of the trend to be initially
            //displayed, i.e. the first one we manage to insert in those displayed initially on the 
            //viewer

            // panels of Chan List in different combinations - FFT power by frequency
            string fftChanListPanelName = String.Format("FFT Spectrogram 0-{0} Hz: All Channels", myMmxSettings.MaxFreqInHz); 
            // Each list of panel names is filled by ref in its panel writer. The same lists are
            // replayed, in the same order, into the PanelGroups section further down.
            List<string> fftChanPanelNames = new List<string>();
            List<string> fftChanListZPanelNames = new List<string>();
            string fftChanListZpanelName = String.Format("vsB FFT Spectrogram 0-{0} Hz: All Channels", myMmxSettings.MaxFreqInHz);

            string fftChanListPcntPanelName = String.Format("% FFT Spectrogram 0-{0} Hz: All Channels", myMmxSettings.MaxFreqInHz);
            string fftChanListZpcntPanelName = String.Format("vsB % FFT Spectrogram 0-{0} Hz: All Channels", myMmxSettings.MaxFreqInHz);
            string fftUniChanPanelName = String.Format("Uni-Chan FFT 0-{0} Hz", myMmxSettings.MaxFreqInHz);
            string fftPcntMaxChanListPanelName = String.Format("% Max FFT Spectrogram 0-{0} Hz: All Channels", myMmxSettings.MaxFreqInHz); ;
            
            List<string>  fftChanListPcntPanelNames= new List<string>();
            List<string>  fftChanListPcntZPanelNames= new List<string>();
            List<string> fftPcntMaxChanListPanelNames = new List<string>();
            List<string> fftUniChanPanelNames = new List<string>();

            // Checked in the order FFT, rhythmicity, aEEG, so the first enabled kind's
            // all-channels panel becomes the active one. For example, with FFT off and rhythmicity
            // on, the rhythmicity all-channels panel is chosen.
            if (myMmxSettings.UseFft)
            {
                if(initialTrend == null) initialTrend = fftChanListPanelName;

                // Each chan-list panel gets the ECG flag, the heart-rate instrument and both
                // event-density instruments. The last argument is an optional combination
                // instrument; null means none.
                MmxPanelInstrument.WriteChanListPanel(xWriter, TrendType.FftSgram, fftChanListPanelName, 
                    mmxCLists, bHasEcgChannel, myMmxSettings, heartRateInst, spikeEventDensityInst, szrEventDensityInst, null);

                MmxPanelInstrument.WriteChanPanel(xWriter, TrendType.FftSgram, mmxCLists, mmxCs,
                    String.Format("FFT_Spectrogram 0-{0} Hz", myMmxSettings.MaxFreqInHz), ref fftChanPanelNames);

                // Because the flag is fixed to false above, the else branch is the one taken. The
                // combination instruments built earlier are still written as instruments.
                if (bShowMaxComboInZpanels)
                {
                    MmxPanelInstrument.WriteChanListPanel(xWriter, TrendType.FftSgramZ, fftChanListZpanelName,
                        mmxCLists, bHasEcgChannel, myMmxSettings, heartRateInst, spikeEventDensityInst, szrEventDensityInst, fftMaxCombInst);
                }
                else
                {
                    MmxPanelInstrument.WriteChanListPanel(xWriter, TrendType.FftSgramZ, fftChanListZpanelName,
                        mmxCLists, bHasEcgChannel, myMmxSettings, heartRateInst, spikeEventDensityInst, szrEventDensityInst, null);
                }
                MmxPanelInstrument.WriteChanPanel(xWriter, TrendType.FftSgramZ, mmxCLists,
                    mmxCs, String.Format("vsB FFT Spectrogram 0-{0} Hz: ", myMmxSettings.MaxFreqInHz),
                    ref fftChanListZPanelNames);
                if (bComputeFftPercent)
                {
                    MmxPanelInstrument.WriteChanListPanel(xWriter, TrendType.FftSgramPcnt, fftChanListPcntPanelName,
                        mmxCLists, bHasEcgChannel, myMmxSettings, heartRateInst, spikeEventDensityInst, szrEventDensityInst, null);
                    MmxPanelInstrument.WriteChanPanel(xWriter, TrendType.FftSgramPcnt, mmxCLists,
                        mmxCs, String.Format("% FFT_Spectrogram 0-{0} Hz", myMmxSettings.MaxFreqInHz),
                        ref fftChanListPcntPanelNames);

                    if (bShowMaxComboInZpanels)
                    {
                        MmxPanelInstrument.WriteChanListPanel(xWriter, TrendType.FftSgramPcntZ, fftChanListZpcntPanelName,
                            mmxCLists, bHasEcgChannel, myMmxSettings, heartRateInst, spikeEventDensityInst, szrEventDensityInst, fftPcntMaxCombInst);
                    }
                    else
                    {
                        MmxPanelInstrument.WriteChanListPanel(xWriter, TrendType.FftSgramPcntZ, fftChanListZpcntPanelName,
                            mmxCLists, bHasEcgChannel, myMmxSettings, heartRateInst, spikeEventDensityInst, szrEventDensityInst, null);
                    }
                    MmxPanelInstrument.WriteChanPanel(xWriter, TrendType.FftSgramPcntZ, mmxCLists,
                        mmxCs, String.Format("vsB % FFT Spectrogram 0-{0} Hz: ", myMmxSettings.MaxFreqInHz),
                        ref fftChanListPcntZPanelNames);
                }
                if (bComputeIsolatedMaxNorm)
                {
                    MmxPanelInstrument.WriteChanListPanel(xWriter, TrendType.FftSgramPcntMax, fftPcntMaxChanListPanelName,
                        mmxCLists, bHasEcgChannel, myMmxSettings, heartRateInst, spikeEventDensityInst, szrEventDensityInst, null);
                    MmxPanelInstrument.WriteChanPanel(xWriter, TrendType.FftSgramPcntMax, mmxCLists,
                        mmxCs, String.Format("% Max FFT_Spectrogram 0-{0} Hz", myMmxSettings.MaxFreqInHz),
                        ref fftPcntMaxChanListPanelNames);
                }

                // The uni-channel panels use every FFT trend kind that had instruments built. The
                // base and Z kinds are always included, and the percent and percent-max kinds are
                // added under the same flags that created them.
                List<TrendType> fftTrendTypes = new List<TrendType>{TrendType.FftSgram, TrendType.FftSgramZ};
                if (bComputeFftPercent)
                {
                    fftTrendTypes.Add(TrendType.FftSgramPcnt);
                    fftTrendTypes.Add(TrendType.FftSgramPcntZ);
                }
                if (bComputeIsolatedMaxNorm)
                {
                    fftTrendTypes.Add(TrendType.FftSgramPcntMax);
                }
                MmxPanelInstrument.WriteUniChanPanel(xWriter, mmxCs, fftUniChanPanelName, ref fftUniChanPanelNames, fftTrendTypes);
            }

            // panels for rhythmicity
            string rhythmicityChanListPanelName = String.Format("Rhythmicity Spectrogram 0-{0} Hz: All Channels",
                myMmxSettings.MaxFreqInHz);
            List<string> rhythmicityChanPanelNames = new List<string>();

            string rhythmicityChanListZpanelName = String.Format("vsB Rhythmicity Spectrogram 0-{0} Hz: All Channels",
                myMmxSettings.MaxFreqInHz);
            List<string> rhythmicityChanListZPanelNames = new List<string>();
            // Rhythmicity gets both a plain panel pair and a versus-baseline panel pair. The
            // prefixes passed here start the per-channel panel names.
            if (myMmxSettings.UseRhythmicity)
            {
                if (initialTrend == null) initialTrend = rhythmicityChanListPanelName;

                MmxPanelInstrument.WriteChanListPanel(xWriter, TrendType.Rhythmicity, rhythmicityChanListPanelName,
                    mmxCLists, bHasEcgChannel, myMmxSettings, heartRateInst, spikeEventDensityInst, szrEventDensityInst, null);
                MmxPanelInstrument.WriteChanPanel(xWriter, TrendType.Rhythmicity, mmxCLists, mmxCs,
                    String.Format("Rhythmicity_Spectrogram 0-{0} Hz", myMmxSettings.MaxFreqInHz), ref rhythmicityChanPanelNames);

                MmxPanelInstrument.WriteChanListPanel(xWriter, TrendType.RhythmicityZ, rhythmicityChanListZpanelName,
                    mmxCLists, bHasEcgChannel, myMmxSettings, heartRateInst, spikeEventDensityInst, szrEventDensityInst, null);
                MmxPanelInstrument.WriteChanPanel(xWriter, TrendType.RhythmicityZ, mmxCLists,
                    mmxCs, String.Format("vsB Rhythmicity Spectrogram 0-{0} Hz: ", myMmxSettings.MaxFreqInHz),
                    ref rhythmicityChanListZPanelNames);
            }

            // panels for aEEG
            string aEegChanListPanelName = "aEEG: All Channels";
            List<string> aEegChanPanelNames = new List<string>();

            // aEEG has only the plain panel pair, matching the instruments built for it.
            if (myMmxSettings.UseAeeg)
            {
                if (initialTrend == null) initialTrend = aEegChanListPanelName;

                MmxPanelInstrument.WriteChanListPanel(xWriter, TrendType.aEEG, aEegChanListPanelName, 
                    mmxCLists, bHasEcgChannel, myMmxSettings, heartRateInst, spikeEventDensityInst, szrEventDensityInst, null);
                MmxPanelInstrument.WriteChanPanel(xWriter, TrendType.aEEG, mmxCLists, mmxCs,
                    "aEEG", ref aEegChanPanelNames);
            }

            // Written only when the colour-scaled-bar instruments exist, since the panel lists
            // those instruments from csbParamList.
            if (bIncludeFsgAsPcntPower)
            {
                xWriter.WriteStartElement("Panel");
                xWriter.WriteAttributeString("Name", "Max-Z by Frequency Band");
                xWriter.WriteAttributeString("StripCount", "1");
                MmxPanelInstrument.WriteCsbBandPanel(xWriter, csbParamList);
                xWriter.WriteEndElement();
            }

            // An empty single-strip panel that is always written, whatever trend kinds are
            // enabled.
            xWriter.WriteStartElement("Panel");
            xWriter.WriteAttributeString("Name", "Seizure Onset");
            xWriter.WriteAttributeString("StripCount", "1");
            xWriter.WriteEndElement();

            //Active Panel Section
            if (initialTrend != null)
            {
                xWriter.WriteStartElement("ActivePanel");
                xWriter.WriteAttributeString("Name", initialTrend);
                xWriter.WriteEndElement();
            }

            //ProcessorSettings
            MmxProcessorSettings mmxProcSettings = new MmxProcessorSettings();
            SolsaTo.FileMgmt.Object2XmlWithAttributes("ProcessorSettings", mmxProcSettings,
                xWriter, true);

            // ChannelGroupDefinitions
            xWriter.WriteStartElement("ChannelGroupDefinitions");
            xWriter.WriteEndElement();

            //Baselines
            xWriter.WriteStartElement("Baselines");
            // The only child of Baselines is the AutoSearch object, serialized the same way as the
            // header objects.
            MmxAutoSearch SzrMmxAutoSearch = new MmxAutoSearch();
            SolsaTo.FileMgmt.Object2XmlWithAttributes("AutoSearch", SzrMmxAutoSearch, xWriter, true);
            xWriter.WriteEndElement();

            //AutoEKGChannels
            xWriter.WriteStartElement("AutoEKGChannels");
            // The ECG channel is named here by appending "-Ref". For "ECG1" the entry reads
            // "ECG1-Ref".
            if (bHasEcgChannel)
            {                
                xWriter.WriteStartElement("EKGChannel");
                xWriter.WriteAttributeString("Channel", myMmxSettings.EcgChannelName + "-Ref");
                xWriter.WriteEndElement();
            }
            xWriter.WriteEndElement();

            //TrendScaleDefinitions
            xWriter.WriteStartElement("TrendScaleDefinitions");
            xWriter.WriteEndElement();

            //PanelGroups
            xWriter.WriteStartElement("PanelGroups");
            // Numbering starts at 0, or at 3 when merging, because the merge inserts these entries
            // right after the template's Group2-Member2 element. With all FFT options on plus
            // rhythmicity and aEEG, the groups are 0 FFT, 1 vsB FFT, 2 % FFT, 3 vsB % FFT, 4 % Max
            // FFT, 5 FFT Uni-Channel, 6 Rhythmicity, 7 vsB Rhythmicity and 8 aEEG.
            int group_num = -1;
            if (myMmxSettings.MergeWithScalpMmx) group_num = 2;

            if (myMmxSettings.UseFft)
            {
                group_num++;
                // Member0 holds the group's title and Member1 the all-channels panel. Per-channel
                // panels start at Member2, so the i-th name in the list becomes Member(i+2).
                xWriter.WriteElementString(String.Format("Group{0}-Member0", group_num), "FFT Spectrograms");

                xWriter.WriteElementString(String.Format("Group{0}-Member1", group_num), fftChanListPanelName);
                for (int i = 0; i < fftChanPanelNames.Count; i++)
                {
                    xWriter.WriteElementString(String.Format("Group{0}-Member{1}", group_num, (i + 2).ToString()), fftChanPanelNames[i]);
                }
                group_num++;
                xWriter.WriteElementString(String.Format("Group{0}-Member0", group_num), "vsB FFT Spectrograms");
                xWriter.WriteElementString(String.Format("Group{0}-Member1", group_num), fftChanListZpanelName);
                for (int i = 0; i < fftChanListZPanelNames.Count; i++)
                {
                    xWriter.WriteElementString(String.Format("Group{0}-Member{1}", group_num, (i + 2).ToString()), fftChanListZPanelNames[i]);
                }
                // These optional groups take numbers only when their flag is set, so the numbering
                // has no gaps. With percent trends off, the % Max group takes number 2 instead of
                // 4.
                if (bComputeFftPercent)
                {
                    group_num++;
                    xWriter.WriteElementString(String.Format("Group{0}-Member0", group_num), "% FFT Spectrograms");
                    xWriter.WriteElementString(String.Format("Group{0}-Member1", group_num), fftChanListPcntPanelName);
                    for (int i = 0; i < fftChanListPcntPanelNames.Count; i++)
                    {
                        xWriter.WriteElementString(String.Format("Group{0}-Member{1}", group_num, (i + 2).ToString()), fftChanListPcntPanelNames[i]);
                    }
                    group_num++;
                    xWriter.WriteElementString(String.Format("Group{0}-Member0", group_num), "vsB % FFT Spectrograms");
                    xWriter.WriteElementString(String.Format("Group{0}-Member1", group_num), fftChanListZpcntPanelName);
                    for (int i = 0; i < fftChanListPcntZPanelNames.Count; i++)
                    {
                        xWriter.WriteElementString(String.Format("Group{0}-Member{1}", group_num, (i + 2).ToString()), fftChanListPcntZPanelNames[i]);
                    }
                }
                if (bComputeIsolatedMaxNorm)
                {
                    group_num++;
                    xWriter.WriteElementString(String.Format("Group{0}-Member0", group_num), "% Max FFT Spectrograms");
                    xWriter.WriteElementString(String.Format("Group{0}-Member1", group_num), fftPcntMaxChanListPanelName);
                    for (int i = 0; i < fftPcntMaxChanListPanelNames.Count; i++)
                    {
                        xWriter.WriteElementString(String.Format("Group{0}-Member{1}", group_num, (i + 2).ToString()), fftPcntMaxChanListPanelNames[i]);
                    }
                }

                // The uni-channel group has no all-channels panel, so its panels start at Member1,
                // as i+1.
                group_num++;
                xWriter.WriteElementString(String.Format("Group{0}-Member0", group_num), "FFT Uni-Channel");
                for (int i = 0; i < fftUniChanPanelNames.Count; i++)
                {
                    xWriter.WriteElementString(String.Format("Group{0}-Member{1}", group_num, (i + 1).ToString()), fftUniChanPanelNames[i]);
                }
            }
            if (myMmxSettings.UseRhythmicity)
            {
                group_num++;
                xWriter.WriteElementString(String.Format("Group{0}-Member0", group_num), "Rhythmicity Spectrograms");

                xWriter.WriteElementString(String.Format("Group{0}-Member1", group_num), rhythmicityChanListPanelName);
                for (int i = 0; i < rhythmicityChanPanelNames.Count; i++)
                {
                    xWriter.WriteElementString(String.Format("Group{0}-Member{1}", group_num, (i + 2).ToString()), rhythmicityChanPanelNames[i]);
                }

                group_num++;
                xWriter.WriteElementString(String.Format("Group{0}-Member0", group_num), "vsB Rhythmicity Spectrograms");
                xWriter.WriteElementString(String.Format("Group{0}-Member1", group_num), rhythmicityChanListZpanelName);
                for (int i = 0; i < rhythmicityChanListZPanelNames.Count; i++)
                {
                    xWriter.WriteElementString(String.Format("Group{0}-Member{1}", group_num, (i + 2).ToString()), rhythmicityChanListZPanelNames[i]);
                }
            }
            if (myMmxSettings.UseAeeg)
            {
                group_num++;
                xWriter.WriteElementString(String.Format("Group{0}-Member0", group_num), "aEEG");

                xWriter.WriteElementString(String.Format("Group{0}-Member1", group_num), aEegChanListPanelName);
                for (int i = 0; i < aEegChanPanelNames.Count; i++)
                {
                    xWriter.WriteElementString(String.Format("Group{0}-Member{1}", group_num, (i + 2).ToString()), aEegChanPanelNames[i]);
                }
            }
            xWriter.WriteEndElement();

            //CustomPaletteDefinitions
            Dictionary<string, string> customPaletteInfo = new Dictionary<string, string>();
            customPaletteInfo["Viridis15"] = "25E7FD,1CE1D0,39DAA0,56D073,6DC14A,7DB22D,87A11F,8C9121,8E7F27,8E6E2E,8D5C36,88473F,7E3246,6D1B48,540144";
            customPaletteInfo["Cividis15"] = "38E8FE,4AD5ED,5CC5D9,68B5C5,70A5B1,75979F,78898E,787C7D,726E6C,6E615D,6C554C,6C4839,6E3B21,6D2F00,4E2200";
            customPaletteInfo["Plasma15"] = "21F9F0,24DAFA,2ABDFE,38A2FB,4988F4,5871E9,685CDB,7847CC,8932B8,9A1EA3,A50A8B,A8006F,A30253,980435,87080D";
            customPaletteInfo["Magma15"] = "040000,26090C,501122,740F40,7F185F,82237B,802D98,7937B7,6E43D3,6057EB,5C76F8,6A9AFD,81BBFE,9EDCFD,BFFDFC";
            customPaletteInfo["Inferno15"] = "040000,29080D,530B28,6A0B47,6E1565,6C2082,632A9F,5437BC,4248D4,2D60E8,157DF5,079FFC,28C2FA,5DE5F3,A4FFFC";
            customPaletteInfo["YlOrBr9"] = "E5FFFF,BCF7FF,91E3FE,4FC4FE,2999FE,1470EC,024CCC,043499,062566";
            customPaletteInfo["PuBuGn9"] = "FBF7FF,F0E2EC,E6D1D0,DBBDA6,CFA967,C09036,8A8102,596C01,364601";
            xWriter.WriteStartElement("CustomPaletteDefinitions");
            foreach (string curKey in customPaletteInfo.Keys)
            {
                xWriter.WriteStartElement("CustomPalette");
                xWriter.WriteAttributeString("Item", curKey);
                xWriter.WriteElementString("Value", customPaletteInfo[curKey]);
                xWriter.WriteEndElement();
            }
            xWriter.WriteEndElement();

            // The writer must be flushed and closed here, because both following steps reopen the
            // file at OutputFileName to read it.
            xWriter.Flush();
            xWriter.Close();
            //https://msdn.microsoft.com/en-us/library/2td5etxz.aspx
            //Attributes must be written immediately after WriteStartElement or WriteStartElement calls

            if (bIncludeFsgAsPcntPower)
                AddColorLines2Mmx(OutputFileName, csbParamList, csbChanGroupLabels);

            if (myMmxSettings.MergeWithScalpMmx)
            {
                // Any exception from the merge reaches the catch below, which removes the output
                // file, so a failed merge leaves no file behind.
                MergeIeegAndScalpMmx(OutputFileName, montageName, scalpMmxFname);
            }

            bRetVal = true;

        }
        catch (Exception e)
        {
            // The log and the message box report only the exception message. The method then
            // returns false rather than rethrowing.
            SolsaTo.PSLog.iElecGeoGen.Error("GenMmx " + e.Message);
            System.Windows.Forms.MessageBox.Show("Unable to create mmx file " +Path.GetFileName(this.OutputFileName) +". Error: " +e.Message);
            // Any failure closes and deletes the partly written file, and the method returns false.
            xWriter?.Close();
            SolsaTo.FileMgmt.RmFile(this.OutputFileName); //remove the incomplete file
        }
        return bRetVal;
    }

    /// <summary>
    /// Maps a band's low and high frequencies to the indices of the nearest frequency steps. The
    /// steps start at 1 Hz and climb by FftFreqResolutionInHz while staying below MaxFreqInHz. With
    /// a maximum of 200 and a resolution of 2, the steps are 1, 3, ..., 199 at indices 0 to 99, and
    /// limits (20, 80) give (9, 39).
    /// </summary>
    private (int, int) GetIndicesOfBandLimits((int, int) hzLimitsTuple, MmxSettings myMmxSettings)
    {
        List<int> freqHzValues = new List<int>();
        // -1 marks "no distance seen yet", so the first step always wins at first. After that, a
        // later step replaces the index only when it is strictly closer, so a tie such as 19
        // against 21 for 20 Hz keeps the earlier index.
        int[] closestValue = { -1, -1 };
        int[] givenHzLimits = new int[] {hzLimitsTuple.Item1,
            hzLimitsTuple.Item2};
        // When MaxFreqInHz is 1 or less the loop never runs, and both indices stay 0.
        int[] indices = new int[] {0, 0};
        int i = 0;
        for(int FreqHz=1; FreqHz<myMmxSettings.MaxFreqInHz;
            FreqHz+=myMmxSettings.FftFreqResolutionInHz)
        {
            freqHzValues.Add(FreqHz);
            for(int j=0; j<2; ++j)
            {
                int versusLimit = Math.Abs(FreqHz - givenHzLimits[j]);
                if (closestValue[j] < 0 || versusLimit < closestValue[j])
                {
                    closestValue[j] = versusLimit;
                    indices[j] = i;
                }
            }
            ++i;
        }
        return (indices[0], indices[1]);
    }

    /// <summary>
    /// Joins the configured support folder with the configured template file name. GenMmx checks
    /// that this path exists, and the merge loads the template from it.
    /// </summary>
    public static string GetScalpMmxFullFname()
    {
        return Path.Combine(SolsaTo.Fnames.SupportFolderPath, SolsaTo.Fnames.scalpMmxFname);
    }

    /// <summary>
    /// Rewrites the generated file one text line at a time. Every line containing ChartType="6"
    /// gets a set of ColorLine attributes right after its ColorLinesCount attribute, one set per
    /// name in csbColorLinNameList. The existing ColorLinesCount value is left as it is.
    /// </summary>
    public void AddColorLines2Mmx(string outMmxFullFname, List<CsbParams> csbParamList, List<string> csbColorLinNameList)
    {
        int csbColorLinesCount = csbColorLinNameList.Count;
        XmlDocument myOutMmxDoc = new XmlDocument();
        // Loading the file as XML makes a missing or malformed file throw before any text is
        // rewritten. The loaded document is not used after that.
        if (File.Exists(outMmxFullFname))
        {
            myOutMmxDoc.Load(outMmxFullFname);
        }
        else
        {
            throw new Exception("[" + SolsaTo.PsSrc.Method("AddColorLines2Mmx") + "] Unable to find temporary iEEG mmx file " + outMmxFullFname + ". Exiting.");
        }

        //Create temporary file to delete since we can't ReadAllTextInFileFileStreams and write in the same file at the same time
        string tempOutMmxFname = SolsaTo.FileMgmt.CreateGuidName(SolsaTo.Global.tempDir, "ieegCsb", ".mmx");
        try
        {
            IEnumerable<string> lines = File.ReadLines(outMmxFullFname);
            using (StreamWriter sw = new StreamWriter(tempOutMmxFname))
            {
                // These starting palette values apply to every ChartType="6" line until a
                // "Color-Scaled Bar" line matches a band's GraphTitle. The matched values then
                // carry over to each later line until another match.
                string colorLineContourColors = "00e0f5e500c0e9c7009bd9a10076c474005dab4100458b23002c6d00";
                string palleteName = "Green9CB";
                foreach (string line in lines)
                {
                    // Only the first band whose GraphTitle appears in the line is taken, because
                    // the loop breaks on the first match.
                    if (line.Contains("Color-Scaled Bar"))
                    {
                        foreach (CsbParams csbParams in csbParamList)
                        {
                            if (line.Contains(csbParams.GraphTitle))
                            {
                                colorLineContourColors = csbParams.ColorLineContourColors;
                                palleteName = csbParams.PaletteName;
                                break;
                            }
                        }
                    }

                    if (line.Contains("ChartType=\"6\""))
                    {
                        // Splitting on single spaces and rejoining with single spaces gives back
                        // the line exactly, including its indentation and any double spaces. The
                        // only change is therefore the inserted fields.
                        string[] splitLine = line.Split(' ');
                        string writeString = splitLine[0];
                        for (int fieldNum = 1; fieldNum < splitLine.Length; ++fieldNum)
                        {
                            writeString += " ";
                            writeString += splitLine[fieldNum];

                            // if we are just after the ColorLinesCount element, we write our extra color line entries
                            if (splitLine[fieldNum].StartsWith("ColorLinesCount"))
                            {
                                for (int i = 0; i < csbColorLinesCount; ++i)
                                {
                                    string colorLineFieldStr = string.Format("ColorLineName{0}=\"{1}\" " +
                                        "ColorLineMin{2}=\"2.5\" ColorLineMax{3}=\"5\" ColorLinePalette{4}=\"{5}\" " +
                                        "ColorLineNumberLevel{6}=\"7\" ColorLineOverflowColors{7}=\"3\" ColorLineLevelsSymmetric{8}=\"0\" " +
                                        "ColorLineInvertPalette{9}=\"0\" ColorLineReverse{10}=\"0\" ColorLineLighten{11}=\"0\" ColorLineContourColors{12}=\"{13}\"",
                                        i, csbColorLinNameList[i], i, i, i, palleteName, i, i, i, i, i, i, i, colorLineContourColors);
                                    writeString += " ";
                                    writeString += colorLineFieldStr;
                                }
                            }
                        }
                        sw.WriteLine(writeString);
                    }
                    else
                    {
                        sw.WriteLine(line);
                    }
                }
            }
            // Deleting before copying lets the copy take the output's name.
            SolsaTo.FileMgmt.RmFile(outMmxFullFname); //So the original file get overwritten
            SolsaTo.FileMgmt.FileCopyVerbose(tempOutMmxFname, outMmxFullFname);
        }
        catch (Exception e)
        {
            // The exception goes back to GenMmx, whose catch deletes the output file.
            throw e;
        }
        finally
        {
            SolsaTo.FileMgmt.RmFile(tempOutMmxFname); //delete temporary file even if file-not-found on try
        }
    }

    /// <summary>
    /// Replaces the engines, instruments, and panels related using the contents of an scalp eeg mmx file.
    /// </summary>
    public void MergeIeegAndScalpMmx(string outMmxFullFname, string mntgName, string scalpMmxFullFname)
    {
        //1. Open the scalp mmx file.
        XmlDocument baseDoc = new XmlDocument();
        // A missing template is reported and the method returns without throwing, leaving the file
        // GenMmx wrote as it is.
        if (File.Exists(scalpMmxFullFname))
        {
            baseDoc.Load(scalpMmxFullFname); 
        }
        else
        {
            string errorStr =  "[" + SolsaTo.PsSrc.Method("MergeIeegAndScalpMmx") + "] Unable to find scalp mmx file " + scalpMmxFullFname + ". Only iEEG channels will be included in trends. Create/replace that file or do not try to create combined EEG+iEEG trends.";
            SolsaTo.PSLog.iElecGeoGen.Error(errorStr);
            System.Windows.Forms.MessageBox.Show(errorStr, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            return;
        }

        //2. Copy the iEEG mmx file to a temporary location.
        string iEegTempFullFname = SolsaTo.FileMgmt.CreateGuidName(SolsaTo.Global.tempDir,"ieegEeg", ".mmx");
        try
        {
            SolsaTo.FileMgmt.FileCopyVerbose(outMmxFullFname, iEegTempFullFname); 

            //3. Open the file in the temporary location.
            XmlDocument iEegDoc = new XmlDocument();
            iEegDoc.Load(iEegTempFullFname);

            //4. Replace elements in the baseDoc with their version from the iEEG playback mmx file
            //i. description

            XmlElement bDesc = (XmlElement)baseDoc.SelectSingleNode("//LTMPage");
            if (bDesc != null)
            {
                bDesc.SetAttribute("Description", mntgName);
            }
            else
            {
                throw new Exception("[" + SolsaTo.PsSrc.Method("MergeIeegAndScalpMmx") + "] More than one Description element found in " + scalpMmxFullFname);
            }

            XmlElement bChannels = (XmlElement)baseDoc.SelectSingleNode("//Channels");
            if (bChannels != null)
            {
                bChannels.SetAttribute("Name", mntgName);
            }
            else
            {
                throw new Exception("[" + SolsaTo.PsSrc.Method("MergeIeegAndScalpMmx") + "] More than one Channel element found in " + scalpMmxFullFname);
            }

            XmlElement iEegRecChans = (XmlElement)iEegDoc.SelectSingleNode("//RecordedChannels");
            XmlNode importedNodeRecChans = bDesc.OwnerDocument.ImportNode(iEegRecChans, true);
            // InsertAfter requires bChannels to be a direct child of bDesc. When the template
            // nests Channels deeper, this throws and the merge fails.
            bDesc.InsertAfter(importedNodeRecChans, bChannels); //place recorded channels node right after the channels node

            //iii. Insert the engines in the template. We place them after the engine which name e= "FFTEngine01"
            XmlNodeList bEngines = baseDoc.GetElementsByTagName("Engine");
            XmlNode bFftEngine01 = null;
            for (int i = 0; i < bEngines.Count; ++i)
            {
                XmlAttribute att = bEngines[i].Attributes["EngineName"];
                if (att != null)
                {
                    if (att.Value == "FFTEngine01")
                    {
                        bFftEngine01 = bEngines[i];
                        break;
                    }
                }
            }
            XmlNodeList bMontage = baseDoc.GetElementsByTagName("Montage");
            if (bFftEngine01 == null)
            {
                throw new Exception("[" + SolsaTo.PsSrc.Method("MergeIeegAndScalpMmx") + "] FFTEngine01 node not found in " + scalpMmxFullFname + ". Unable to insert iEEG engines.");
            }
            if (bMontage == null)
            {
                throw new Exception("[" + SolsaTo.PsSrc.Method("MergeIeegAndScalpMmx") + "] Montage node not found in " + scalpMmxFullFname + ". Unable to insert iEEG engines.");
            }
            XmlNodeList iEegEngines = iEegDoc.GetElementsByTagName("Engine");
            // Each engine is inserted after the one inserted before it, starting at FFTEngine01, so
            // the iEEG engines keep their order. Only named engines are copied.
            foreach (XmlNode node in iEegEngines)
            {
                if (node.Attributes["EngineName"] != null)
                {//Engines in iEEG have name. Those in scalp do not.
                    // Each copied engine is inserted into the first Montage element, so the anchor
                    // must be a direct child of that Montage.
                    XmlNode importedNode = bMontage[0].OwnerDocument.ImportNode(node, true);
                    bFftEngine01 = bMontage[0].InsertAfter(importedNode, bFftEngine01);
                }
            }

            // iv. Insert the Instruments in the template. We place them after the Artifact Intensity instrument
            XmlNodeList bInstruments = baseDoc.GetElementsByTagName("Instrument");
            // Instruments are anchored on the first template Instrument whose GraphTitle is
            // exactly "Artifact Intensity", also inside the first Montage.
            XmlNode bInstrumentArtIntensity = null;
            for (int i = 0; i < bInstruments.Count; ++i)
            {
                XmlAttribute att = bInstruments[i].Attributes["GraphTitle"];
                if (att != null)
                {
                    if (att.Value == "Artifact Intensity")
                    {
                        bInstrumentArtIntensity = bInstruments[i];
                        break;
                    }
                }
            }
            if (bInstrumentArtIntensity == null)
            {
                throw new Exception("[" + SolsaTo.PsSrc.Method("MergeIeegAndScalpMmx") + "] Artifact Intensity instrument node not found in " + scalpMmxFullFname + ". Unable to insert iEEG instruments.");
            }
            XmlNodeList iEegInstruments = iEegDoc.GetElementsByTagName("Instrument");
            foreach (XmlNode node in iEegInstruments)
            {
                if (node.Attributes["GraphTitle"] != null)
                {
                    XmlNode importedNode = bMontage[0].OwnerDocument.ImportNode(node, true);
                    // Instruments are also inserted one at a time, each after the one before, which
                    // keeps their order, so each follows those it names. Only those with a
                    // GraphTitle are moved.
                    bInstrumentArtIntensity = bMontage[0].InsertAfter(importedNode, bInstrumentArtIntensity);
                }
            }

            // v. Insert the panels in the baseDoc. We place them after the panel which name="VsBaseline RAV"
            XmlNodeList bPanels = baseDoc.GetElementsByTagName("Panel");
            // Panels are anchored on the first template Panel named "VsBaseline RAV". That panel
            // must be a direct child of the first LTMPage.
            XmlNode bPanelVsBslnRav = null;
            for (int i = 0; i < bPanels.Count; ++i)
            {
                XmlAttribute att = bPanels[i].Attributes["Name"];
                if (att != null)
                {
                    if (att.Value == "VsBaseline RAV")
                    {
                        bPanelVsBslnRav = bPanels[i];
                        break;
                    }
                }
            }
            XmlNodeList bLTMPage = baseDoc.GetElementsByTagName("LTMPage");
            if (bPanelVsBslnRav == null)
            {
                throw new Exception("[" + SolsaTo.PsSrc.Method("MergeIeegAndScalpMmx") + "] VsBaseline RAV panel node not found in " + scalpMmxFullFname + ". Unable to insert iEEG panels.");
            }
            XmlNodeList iEegPanels = iEegDoc.GetElementsByTagName("Panel");
            foreach (XmlNode node in iEegPanels)
            {
                if (node.Attributes["Name"] != null)
                {
                    XmlNode importedNode = bLTMPage[0].OwnerDocument.ImportNode(node, true);
                    // Panels likewise keep their order after "VsBaseline RAV" in the first
                    // LTMPage.
                    bPanelVsBslnRav = bLTMPage[0].InsertAfter(importedNode, bPanelVsBslnRav);
                }
            }

            // vi. Insert the panel configurations in the baseDoc. We place them after the Panel Group #3 member #2
            XmlNodeList bPanelGroupMemGrp3Mem2 = baseDoc.GetElementsByTagName("Group2-Member2");
            if (bPanelGroupMemGrp3Mem2 == null)
            {
                throw new Exception("[" + SolsaTo.PsSrc.Method("MergeIeegAndScalpMmx") + "] Group2-Member2 panel group node not found in " + scalpMmxFullFname + ". Unable to insert iEEG panel groups.");
            }
            XmlNodeList bPanelGroupDef = baseDoc.GetElementsByTagName("PanelGroups");
            XmlNodeList iEegPanelGroupDef = iEegDoc.GetElementsByTagName("PanelGroups");
            // All entries are inserted after the same anchor, walking from last to first so they
            // end up in their original order. Children A, B and C are inserted as C, then B, then
            // A, which gives Member2, A, B, C.
            for (int i = iEegPanelGroupDef[0].ChildNodes.Count - 1; i >= 0; --i)
            {
                XmlNode importedNode = bPanelGroupDef[0].OwnerDocument.ImportNode(iEegPanelGroupDef[0].ChildNodes[i], true);
                bPanelGroupDef[0].InsertAfter(importedNode, bPanelGroupMemGrp3Mem2[0]);
            }

            //5. Resave the template and delete the temporary file if there are no errors.
            if (File.Exists(outMmxFullFname)) File.Delete(outMmxFullFname);
            baseDoc.PreserveWhitespace = true; //So comments do not get formatted all in a single line 
            baseDoc.Save(outMmxFullFname);
            File.Delete(iEegTempFullFname);
        }
        catch (Exception e)
        {
            // On any failure the temporary copy is removed and the exception is rethrown to
            // GenMmx.
            SolsaTo.FileMgmt.RmFile(iEegTempFullFname); //delete temporary file in case of error
            throw e;
        }
    }
}
}
