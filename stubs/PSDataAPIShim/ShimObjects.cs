// Stands in for the objects of PSDataAPIShim.exe (see Program.cs), one class per ObjectType, each
// answering the function codes of its 004 counterpart (the *Function enums). The file is read by
// the data reader registered for its name under HKLM\SOFTWARE\[Wow6432Node\]Lanrelor\Insight\DataReader,
// created by its CLSID as the host does. The licence always refuses; what the shim cannot compute
// fails with E_NOTIMPL.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Lanrelor.PSDataAPI64;
using Microsoft.Win32;
using PsDataReaderI;

namespace PSDataAPIShim
{
    abstract class ShimObject
    {
        /// <summary>
        /// Only the root object and the licence are created by a client; the others come from
        /// their parent's calls.
        /// </summary>
        public static ShimObject Create(ObjectType type)
        {
            switch (type)
            {
                case ObjectType.IPSComDataAPI:
                    return new ComDataAPI();
                case ObjectType.IPSLicense:
                    return new License();
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads the call's arguments from args and writes the values of the reply to reply.
        /// </summary>
        public abstract void Call(uint function, Stream args, Stream reply);

        protected static void WriteVariantBool(Stream reply, bool value)
        {
            reply.Write(BitConverter.GetBytes((short)(value ? -1 : 0)), 0, 2);
        }
    }

    class ComDataAPI : ShimObject
    {
        private IPsRecord m_record;

        public override void Call(uint function, Stream args, Stream reply)
        {
            switch (function)
            {
                case 1: // License
                    reply.Write(Program.Add(new License()));
                    break;
                case 2: // FileOpen(path, type)
                    string path = args.ReadString();
                    m_record = CreateReader(Path.GetFileName(path));
                    WriteVariantBool(reply, m_record != null && m_record.Open(path));
                    break;
                case 3: // FileClose
                    m_record.Close();
                    m_record = null;
                    break;
                case 4: // PatientInfo
                    reply.Write(Program.Add(new PatientInfo(m_record.PatientInfo)));
                    break;
                case 5: // RecordInfo
                    reply.Write(Program.Add(new RecordInfo(m_record.RecordInfo)));
                    break;
                case 6: // ChannelList
                    reply.Write(Program.Add(new ChannelList(m_record.ChannelList)));
                    break;
                case 7: // SegmentList
                    reply.Write(Program.Add(new SegmentList(m_record.SegmentList, m_record.RecordInfo.SamplingRate)));
                    break;
                case 8: // EventList
                    reply.Write(Program.Add(new EventList(m_record.EventList)));
                    break;
                case 9: // Data
                    reply.Write(Program.Add(new Data(m_record)));
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The registered reader whose Wildcard matches the file name, created from its CLSID's
        /// InprocServer32 (CodeBase and Class), as a 32-bit host sees the registry; null if none.
        /// </summary>
        private static IPsRecord CreateReader(string fileName)
        {
            string view = IntPtr.Size == 8 ? "Wow6432Node\\" : "";
            using (RegistryKey readers = Registry.LocalMachine.OpenSubKey("SOFTWARE\\" + view + "Lanrelor\\Insight\\DataReader"))
            {
                foreach (string id in readers.GetSubKeyNames())
                {
                    using (RegistryKey reader = readers.OpenSubKey(id))
                    {
                        string wildcard = "^" + Regex.Escape((string)reader.GetValue("Wildcard")).Replace("\\*", ".*").Replace("\\?", ".") + "$";
                        if (!Regex.IsMatch(fileName, wildcard, RegexOptions.IgnoreCase))
                            continue;
                        using (RegistryKey server = Registry.ClassesRoot.OpenSubKey(view + "CLSID\\" + reader.GetValue("CLSID") + "\\InprocServer32"))
                        {
                            Assembly assembly = Assembly.LoadFrom(new Uri((string)server.GetValue("CodeBase")).LocalPath);
                            return (IPsRecord)assembly.CreateInstance((string)server.GetValue("Class"));
                        }
                    }
                }
            }
            return null;
        }
    }

    class License : ShimObject
    {
        public override void Call(uint function, Stream args, Stream reply)
        {
            if (function != 3) // GetComponentStatus(component); Version and EndDate are not known
                throw new NotImplementedException();
            args.ReadString();
            reply.Write((uint)LicenseStatus.Unauthorized);
        }
    }

    class PatientInfo : ShimObject
    {
        // The attributes are the reader's patient fields, named and ordered as IPsPatientInfo
        // declares them.
        private static readonly PropertyInfo[] s_attributes = typeof(IPsPatientInfo).GetProperties();
        private readonly IPsPatientInfo m_info;

        public PatientInfo(IPsPatientInfo info)
        {
            m_info = info;
        }

        public override void Call(uint function, Stream args, Stream reply)
        {
            switch (function)
            {
                case 1: // AttributeCount
                    reply.Write((uint)s_attributes.Length);
                    break;
                case 2: // AttributeName(index)
                    reply.Write(s_attributes[args.ReadUInt32()].Name);
                    break;
                case 3: // AttributeValue(index)
                    reply.Write((string)s_attributes[args.ReadUInt32()].GetValue(m_info));
                    break;
                case 4: // Attribute(name)
                    string name = args.ReadString();
                    reply.Write((string)s_attributes.Single(a => a.Name == name).GetValue(m_info));
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
    }

    class RecordInfo : ShimObject
    {
        private readonly IPsRecordInfo m_info;

        public RecordInfo(IPsRecordInfo info)
        {
            m_info = info;
        }

        public override void Call(uint function, Stream args, Stream reply)
        {
            switch (function)
            {
                case 1: // StartDateTime
                    reply.Write(m_info.RecordStartDateTime);
                    break;
                case 2: // SamplingRate
                    reply.Write(m_info.SamplingRate);
                    break;
                case 3: // SampleCount
                    reply.Write((ulong)m_info.SampleCount);
                    break;
                case 4: // AcquisitionStation
                    reply.Write(m_info.AcquisitionStation);
                    break;
                case 5: // RecordedTimeToClockTime(seconds)
                    reply.Write(m_info.RecordStartDateTime.AddSeconds(args.ReadDouble()));
                    break;
                case 6: // ClockTimeToRecordedTime(OLE date)
                    reply.Write((DateTime.FromOADate(args.ReadDouble()) - m_info.RecordStartDateTime).TotalSeconds);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
    }

    class ChannelList : ShimObject
    {
        private readonly IPsChannelList m_list;

        public ChannelList(IPsChannelList list)
        {
            m_list = list;
        }

        public override void Call(uint function, Stream args, Stream reply)
        {
            switch (function)
            {
                case 1: // Count
                    reply.Write((uint)m_list.Count);
                    break;
                case 2: // Item(index)
                    reply.Write(Program.Add(new Channel(m_list.GetAt((int)args.ReadUInt32()))));
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
    }

    /// <summary>
    /// A recorded channel is its electrode (Grid1) against the reference (Grid2).
    /// </summary>
    class Channel : ShimObject
    {
        private readonly IPsChannel m_channel;

        public Channel(IPsChannel channel)
        {
            m_channel = channel;
        }

        public override void Call(uint function, Stream args, Stream reply)
        {
            switch (function)
            {
                case 1: // Grid1
                case 3: // Name
                    reply.Write(m_channel.Name);
                    break;
                case 2: // Grid2
                    reply.Write(m_channel.Reference);
                    break;
                case 4: // DataType
                    reply.Write(m_channel.ChannelType.ToString());
                    break;
                case 5: // Unit
                    reply.Write(m_channel.Unit);
                    break;
                case 6: // MinValue
                    reply.Write(m_channel.MinValue);
                    break;
                case 7: // MaxValue
                    reply.Write(m_channel.MaxValue);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
    }

    class SegmentList : ShimObject
    {
        private readonly IPsSegmentList m_list;
        private readonly double m_samplingRate;

        public SegmentList(IPsSegmentList list, double samplingRate)
        {
            m_list = list;
            m_samplingRate = samplingRate;
        }

        public override void Call(uint function, Stream args, Stream reply)
        {
            switch (function)
            {
                case 1: // Count
                    reply.Write((uint)m_list.Count);
                    break;
                case 2: // Item(index)
                    reply.Write(Program.Add(new Segment(m_list.GetAt((int)args.ReadUInt32()), m_samplingRate)));
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
    }

    class Segment : ShimObject
    {
        private readonly IPsSegment m_segment;
        private readonly double m_samplingRate;

        public Segment(IPsSegment segment, double samplingRate)
        {
            m_segment = segment;
            m_samplingRate = samplingRate;
        }

        public override void Call(uint function, Stream args, Stream reply)
        {
            switch (function)
            {
                case 1: // SampleCount
                    reply.Write(m_segment.SampleCount);
                    break;
                case 2: // SampleStart
                    reply.Write(m_segment.StartSample);
                    break;
                case 3: // TimeStart
                    reply.Write(m_segment.StartTime);
                    break;
                case 4: // Duration, in seconds
                    reply.Write(m_segment.SampleCount / m_samplingRate);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
    }

    /// <summary>
    /// The reader's events carry no hidden or deleted state, so ListHidden and ListDeleted are
    /// kept but leave the list as it is. First and Next walk the list, 0 past its end.
    /// </summary>
    class EventList : ShimObject
    {
        private readonly IPsEventList m_list;
        private bool m_bListHidden;
        private bool m_bListDeleted;
        private int m_next;

        public EventList(IPsEventList list)
        {
            m_list = list;
        }

        public override void Call(uint function, Stream args, Stream reply)
        {
            switch (function)
            {
                case 1: // Count
                    reply.Write((uint)m_list.Count);
                    break;
                case 2: // Item(index)
                    reply.Write(Program.Add(new Event(m_list.GetAt((int)args.ReadUInt32()))));
                    break;
                case 3: // ListHidden get
                    WriteVariantBool(reply, m_bListHidden);
                    break;
                case 4: // ListHidden put
                    m_bListHidden = args.ReadInt32() != 0;
                    break;
                case 5: // ListDeleted get
                    WriteVariantBool(reply, m_bListDeleted);
                    break;
                case 6: // ListDeleted put
                    m_bListDeleted = args.ReadInt32() != 0;
                    break;
                case 7: // First
                    m_next = 0;
                    goto case 8;
                case 8: // Next
                    reply.Write(m_next < m_list.Count ? Program.Add(new Event(m_list.GetAt(m_next++))) : 0u);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
    }

    /// <summary>
    /// Events read from the file were written by the recording system and have no state flags.
    /// </summary>
    class Event : ShimObject
    {
        private readonly IPsEvent m_event;

        public Event(IPsEvent psEvent)
        {
            m_event = psEvent;
        }

        public override void Call(uint function, Stream args, Stream reply)
        {
            switch (function)
            {
                case 1: // Text
                    reply.Write(m_event.Text);
                    break;
                case 2: // StartTime
                    reply.Write(m_event.StartTime);
                    break;
                case 3: // Duration
                    reply.Write(m_event.Duration);
                    break;
                case 4: // Origin
                    reply.Write((uint)EventOrigin.RecSysText);
                    break;
                case 5: // EvType
                    reply.Write((uint)m_event.EventType);
                    break;
                case 6: // State
                    reply.Write(0u);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
    }

    /// <summary>
    /// Raw samples of one channel (waveform) from the reader's interleaved samples. Artifact
    /// reduction (DataAR) is not computed here.
    /// </summary>
    class Data : ShimObject
    {
        private readonly IPsRecord m_record;

        public Data(IPsRecord record)
        {
            m_record = record;
        }

        public override void Call(uint function, Stream args, Stream reply)
        {
            if (function != 1) // DataRaw(waveform, sampleStart, sampleCount)
                throw new NotImplementedException();
            uint waveform = args.ReadUInt32();
            long sampleStart = args.ReadInt64();
            int sampleCount = (int)args.ReadUInt32();
            int channelCount = m_record.ChannelList.Count;
            if (waveform >= channelCount)
                throw new ArgumentOutOfRangeException(nameof(waveform));
            double[] samples = m_record.GetData(sampleStart, sampleCount);
            reply.Write(Enumerable.Range(0, sampleCount).Select(i => (float)samples[i * channelCount + waveform]).ToList());
        }
    }
}
