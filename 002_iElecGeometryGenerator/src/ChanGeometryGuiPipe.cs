using System;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using SolsaTo;

//This class contains all of the pipe communications specificly with ChanGeometryGui

namespace iElecGeometryGenerator
{
    public partial class ChanGeometryGui : Form
    {
        /// <summary>
        /// Initializes the pipe and reads the channel information sent through it.
        /// </summary>
        /// <param name="initXml">the xml string received through the pipe</param>
        /// <returns>true if channel information was received</returns>
        private bool PipeInitialize(out string initXml)
        {
            // Assigned first so the out value is defined on every early return.
            initXml = string.Empty;
            PSLog.iElecGeoGen.Debug("Starting ChanGeometryGuiPipe.PipeInitialize");
            if (!m_Pipe.Initialize(this))
            {
                return false;
            }
            PSLog.iElecGeoGen.Debug("Done m_Pipe.Initialize()");

            if (!m_Pipe.Read(out initXml))
            {
                MessageBox.Show("Failed to read from the Lanrelor pipe. The current montage will not be automatically loaded.");
                return false;
            }
            PSLog.iElecGeoGen.Debug("Done m_Pipe.Read()");

            // An empty read is treated as a failure, so Load stops before parsing.
            if (initXml.Length <= 0)
            {
                MessageBox.Show("No channel information was sent. The current montage will not be automatically loaded.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the names of the generated montage and mmx files back through the pipe.
        /// </summary>
        /// <param name="mntgFullFname">full path of the montage file</param>
        /// <param name="mmxFilePath">full path of the mmx file, or null if none was generated</param>
        /// <returns>true if the results were written to the pipe</returns>
        private bool PipeWriteResults(string mntgFullFname, string mmxFilePath)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;
            StringBuilder sbReply = new StringBuilder();
            try
            {
                using (XmlWriter writer = XmlWriter.Create(sbReply, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("iElecGeometryGenerator");
                    writer.WriteStartElement("AddPatientSpecificMntg");
                    // A null path writes nothing, leaving an empty AddPatientSpecificMntg element,
                    // as on the implant deletion path.
                    writer.WriteString(mntgFullFname);
                    writer.WriteEndElement();
                    // AddMMX is included only when an mmx file path was given.
                    if (!string.IsNullOrEmpty(mmxFilePath))
                    {
                        writer.WriteElementString("AddMMX", mmxFilePath);
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to write to the Peryst pipe: " + ex.Message + " The created montages will not be available in Lanrelor.");
                return false;
            }

            // The reply is sent only after the writer is disposed, so sbReply holds the complete
            // document.
            if (!m_Pipe.Write(sbReply.ToString()))
            {
                MessageBox.Show("Failed to write to the Peryst pipe. The created montages will not be available in Lanrelor.");
                return false;
            }
            return true;
        }
	}
}
