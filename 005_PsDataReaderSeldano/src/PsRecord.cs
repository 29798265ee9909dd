/*
 * Exposes one recording file to COM clients: Open loads a FiffFile into the shared m_File field,
 * and each info or list property wraps that same loaded file in a new object. While no file is
 * open, those properties return null. Close releases the file and clears the field. The static
 * hooks run registry work when the class is registered or unregistered with COM.
 */
using PsDataReaderI;
using System;
using System.Runtime.InteropServices;

namespace PsDataReaderSeldano {
    [ComVisible(true)]
    [Guid("2F405B60-70F7-4138-B835-04E4E3136801")]
    [ClassInterface(ClassInterfaceType.None)]
    public class PsRecord : IPsRecord {
        /// <summary>
        /// Set only by a successful Open and cleared by Close or a failed Open; every property
        /// below reads it.
        /// </summary>
        private FiffFile m_File;

        [ComRegisterFunction]
        public static void RegisterFunction(System.Type t) {
            RegisterPSDataReader.Register();
        }

        [ComUnregisterFunction]
        public static void UnregisterFunction(System.Type t) {
            RegisterPSDataReader.Unregister();
        }

        public IPsReaderInfo ReaderInfo {
            get { return new PsReaderInfo(); }
        }

        public bool Open(string path) {
            m_File = new FiffFile();
            try {
                m_File.Load(path);
            } catch (Exception ex) {
                PLog.Error("PsDataReaderSeldano.PsRecord.Open path={0}, Exception={1}", path, ex.Message);
                // Clearing the field after a failed load makes the properties return null instead
                // of wrapping a partly loaded file.
                m_File = null;
                return false;
            }
            return true;
        }

        public void Close() {
            if (m_File != null) {
                m_File.Close();
            }
            // Cleared even when already null, so a second Close does nothing.
            m_File = null;
        }

        public IPsPatientInfo PatientInfo {
            get {
                if (m_File == null) {
                    return null;
                }
                // A new wrapper is built on every read, so callers get separate objects over the
                // same file.
                return new PsPatientInfo(m_File);
            }
        }

        public IPsRecordInfo RecordInfo {
            get {
                if (m_File == null) {
                    return null;
                }
                return new PsRecordInfo(m_File);
            }
        }

        public IPsChannelList ChannelList {
            get {
                if (m_File == null) {
                    return null;
                }
                return new PsChannelList(m_File);
            }
        }

        public IPsSegmentList SegmentList {
            get {
                if (m_File == null) {
                    return null;
                }
                return new PsSegmentList(m_File);
            }
        }

        public IPsEventList EventList {
            get {
                if (m_File == null) {
                    return null;
                }
                return new PsEventList(m_File);
            }
        }

        public double[] GetData(long StartSample, int SampleCount) {
            // Passes the sample range straight to the file loaded by Open.
            return m_File.GetData(StartSample, SampleCount);
        }
    }
}
