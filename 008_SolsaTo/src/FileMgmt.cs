using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace SolsaTo
{
    /// <summary>
    /// File, folder and XML helpers of the imaging tools. Failures are logged to the Core log and
    /// thrown to the caller.
    /// </summary>
    public static class FileMgmt
    {
        public enum DataSource { dicom }

        /// <summary>
        /// A name not yet used in dir: prefix, a new GUID without dashes, then ext. With fullPath
        /// the result is combined with dir, otherwise it is the bare name.
        /// </summary>
        public static string CreateGuidName(string dir, string prefix, string ext, bool fullPath = true)
        {
            string fullFname;
            do
            {
                fullFname = Path.Combine(dir, prefix + Guid.NewGuid().ToString("N") + ext);
            } while (File.Exists(fullFname) || Directory.Exists(fullFname));
            return fullPath ? fullFname : Path.GetFileName(fullFname);
        }

        /// <summary>
        /// Creates dir, named text in the log and the error. An existing folder is kept as it is,
        /// unless autoNameIfExists, when the first free "dir_2", "dir_3" ... is created instead.
        /// Returns the folder created.
        /// </summary>
        public static string DirSafeCreate(string dir, bool autoNameIfExists, string text)
        {
            string newDir = dir;
            for (int i = 2; autoNameIfExists && Directory.Exists(newDir); i++)
                newDir = dir + "_" + i;
            try
            {
                PSLog.Core.Debug("Creating " + text + " " + newDir);
                Directory.CreateDirectory(newDir);
            }
            catch (Exception ex)
            {
                PSLog.Core.Error("Unable to create " + text + " " + newDir + ": " + ex.Message);
                throw;
            }
            return newDir;
        }

        public static void DirCreate(string dir)
        {
            DirSafeCreate(dir, false, "folder");
        }

        /// <summary>
        /// Deletes dir and everything in it; an empty name or a missing folder is left alone.
        /// </summary>
        public static void DeleteDirectoryRecursively(string dir)
        {
            if (dir != "" && Directory.Exists(dir))
                DirDelete(dir, true);
        }

        public static void DirDelete(string dir, bool recursive)
        {
            PSLog.Core.Debug("Deleting folder " + dir);
            Directory.Delete(dir, recursive);
        }

        /// <summary>
        /// Moves dir and everything in it to newDir by copying, so that the move also works from
        /// one drive to another, then deletes dir.
        /// </summary>
        public static void DirMove(string dir, string newDir)
        {
            PSLog.Core.Debug("Moving folder " + dir + " to " + newDir);
            Directory.CreateDirectory(newDir);
            foreach (string subDir in Directory.GetDirectories(dir, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(newDir + subDir.Substring(dir.Length));
            foreach (string fname in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                File.Copy(fname, newDir + fname.Substring(dir.Length));
            DirDelete(dir, true);
        }

        /// <summary>
        /// Copies the file, overwriting fullFnameNew; the copy is logged and a failure is logged and
        /// thrown.
        /// </summary>
        public static void FileCopyVerbose(string fullFname, string fullFnameNew)
        {
            try
            {
                PSLog.Core.Debug("Copying " + fullFname + " to " + fullFnameNew);
                File.Copy(fullFname, fullFnameNew, true);
            }
            catch (Exception ex)
            {
                PSLog.Core.Error("Unable to copy " + fullFname + " to " + fullFnameNew + ": " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// The path of a new implant (iLoc) folder in parentDir, named by an id that no folder of
        /// the patient's imaging folder has yet; ilocDesc, today's date, describes it. The folder is
        /// not created.
        /// </summary>
        public static string GenIlocDir(string patientImagingRootDir, string parentDir, out string ilocId, out string ilocDesc)
        {
            ilocId = CreateGuidName(patientImagingRootDir, "iLoc", "", false);
            ilocDesc = DateTime.Now.ToString("yyyyMMdd");
            return Path.Combine(parentDir, ilocId);
        }

        /// <summary>
        /// Deletes the file if it is there (logged when verbose); a failure is logged and thrown.
        /// </summary>
        public static void RmFile(string fullFname, bool verbose = true)
        {
            try
            {
                if (verbose)
                    PSLog.Core.Debug("Deleting " + fullFname);
                File.Delete(fullFname);
            }
            catch (Exception ex)
            {
                PSLog.Core.Error("Unable to delete " + fullFname + ": " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// The series id is the NIfTI file name without its ".nii" or ".nii.gz" ending.
        /// </summary>
        public static string IdFromNiiFname(string niiFname)
        {
            string fname = Path.GetFileName(niiFname);
            if (fname.EndsWith(".gz"))
                fname = Path.GetFileNameWithoutExtension(fname);
            return Path.GetFileNameWithoutExtension(fname);
        }

        public static string Object2Xml(object obj)
        {
            using (var sw = new StringWriter())
            {
                new XmlSerializer(obj.GetType()).Serialize(sw, obj);
                return sw.ToString();
            }
        }

        public static void Object2Xml(object obj, string fullFname)
        {
            using (var sw = new StreamWriter(fullFname))
            {
                new XmlSerializer(obj.GetType()).Serialize(sw, obj);
            }
        }

        /// <summary>
        /// Writes the object's XML to the file as base64 text, so the patient details are not
        /// plain to read; XmlStrOrFname2XmlDoc reads it back.
        /// </summary>
        public static void Object2XmlB64(object obj, string fullFname)
        {
            File.WriteAllText(fullFname, Convert.ToBase64String(Encoding.UTF8.GetBytes(Object2Xml(obj))));
        }

        /// <summary>
        /// A deep copy made by writing obj to XML and reading it back.
        /// </summary>
        public static object CloneObject(object obj)
        {
            return Xml2Object(Object2Xml(obj), obj.GetType());
        }

        /// <summary>
        /// Starts the element elementName and writes each public property of obj as an attribute
        /// (numbers in the invariant culture), leaving the element open for children unless close.
        /// Values that already carry entities, such as "&amp;lt;", are decoded first so that the
        /// writer does not escape them twice.
        /// </summary>
        public static void Object2XmlWithAttributes(string elementName, object obj, XmlWriter writer, bool close = false)
        {
            writer.WriteStartElement(elementName);
            foreach (PropertyInfo property in obj.GetType().GetProperties())
                writer.WriteAttributeString(property.Name,
                    WebUtility.HtmlDecode(Convert.ToString(property.GetValue(obj), CultureInfo.InvariantCulture)));
            if (close)
                writer.WriteEndElement();
        }

        public static object Xml2Object(string xml, Type type)
        {
            using (var sr = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(sr);
            }
        }

        /// <summary>
        /// Parses the XML text, or, when isFname, the file of that name, whether plain XML or the
        /// base64 text Object2XmlB64 writes.
        /// </summary>
        public static XmlDocument XmlStrOrFname2XmlDoc(string xmlStrOrFname, bool isFname)
        {
            string xml = isFname ? File.ReadAllText(xmlStrOrFname).Trim() : xmlStrOrFname;
            if (!xml.StartsWith("<"))
                xml = Encoding.UTF8.GetString(Convert.FromBase64String(xml));
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        /// <summary>
        /// The Lanrelor imaging root folder named by the ImagingRootDirectory element of the EEG
        /// Suite's message; throws when there is none.
        /// </summary>
        public static string GetPrivaNoRootDirFromXmlDoc(XmlDocument doc)
        {
            string dir = doc.GetElementsByTagName("ImagingRootDirectory").Item(0)?.InnerText;
            if (string.IsNullOrEmpty(dir))
                throw new Exception("Lanrelor imaging root directory not provided in input Xml.");
            return dir;
        }

        public static string GetLastDirInPath(string dir)
        {
            return new DirectoryInfo(dir).Name;
        }

        public static string GetExecutingDirectoryName()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// The text of the file's first element named nodeName; null when there is none.
        /// </summary>
        public static string GetXMLNodeValue(string xmlFullFname, string nodeName)
        {
            var doc = new XmlDocument();
            doc.Load(xmlFullFname);
            return doc.GetElementsByTagName(nodeName).Item(0)?.InnerText;
        }

        /// <summary>
        /// Sets the text of the file's first element named nodeName and saves the file; throws
        /// when there is no such element.
        /// </summary>
        public static void SetXMLNodeValue(string xmlFullFname, string nodeName, string value)
        {
            var doc = new XmlDocument();
            doc.Load(xmlFullFname);
            doc.GetElementsByTagName(nodeName)[0].InnerText = value;
            doc.Save(xmlFullFname);
        }

        /// <summary>
        /// Records a usage fact (for example a count of what was made) at Info level in the log of
        /// the feature.
        /// </summary>
        public static void TelemetryLog(string msg, PSLog.Feature feature)
        {
            PSLog.GetLog(feature).Info(msg);
        }

        /// <summary>
        /// "v1.2.3" gives "1.2.3".
        /// </summary>
        public static string RemoveLeadingNonNumeric(string str)
        {
            int i = 0;
            while (i < str.Length && !char.IsDigit(str[i]))
                i++;
            return str.Substring(i);
        }
    }
}
