/*
 * Reads and edits an XML preferences document held in memory. Load parses a file, the typed
 * getters and setters address a Value by a backslash-separated key path plus a name, and Save
 * writes the document back. Load must run before any other member, since all of them use prefDoc.
 * Strings are stored inside double quotes and read back with the quotes trimmed; ints and doubles
 * are written and parsed with the current culture.
 */
using System;
using System.Xml;

namespace JalveTia
{
    /// <summary>
    /// An XML preferences store under the root element Lanrelor, made of nested Key elements with
    /// Value children, each identified by a name attribute.
    /// </summary>
    public class PsPrefsFile
    {
        XmlDocument prefDoc;
        public void Load(string path)
        {
            prefDoc = new XmlDocument();
            prefDoc.Load(path);
        }
        public string GetPrefString(string KeyPath, string Name, string Default="")
        {
            string value;
            if ( GetPrefValue(KeyPath,Name,out value))
                return value.Trim(new[] {'"'});
            return Default;
        }
        public int GetPrefInt(string KeyPath, string Name, int Default)
        {
            string value;
            int parsed;
            // A missing value, or text that does not parse such as "12a", returns Default.
            if ( GetPrefValue(KeyPath,Name,out value)
                && int.TryParse(value, out parsed) )
                return parsed;
            return Default;
        }
        public double GetPrefDouble(string KeyPath, string Name, double Default)
        {
            string value;
            double parsed;
            if (GetPrefValue(KeyPath, Name, out value)
                && double.TryParse(value, out parsed))
                return parsed;
            return Default;
        }
        XmlNode SelectLanrelorPrefNode(XmlNode root, string path)
        {
            return SelectLanrelorPrefNode(root, path, false);
        }
        /// <summary>
        /// Walks the path one segment at a time: for "A\B\C" it finds a child Key named A, then
        /// resolves "B\C" inside it, and tries later siblings of the same name when a branch has no
        /// match. Every Key child must carry a name attribute.
        /// </summary>
        XmlNode SelectLanrelorPrefNode(XmlNode root, string path, bool createIfMissing)
        {
            if ( root == null )
            {
                return null;
            }
            string[] keys = path.Split('\\');
            // The remainder after the first segment and its backslash, or empty when the path has
            // a single segment.
            string subPath = keys.Length > 1 ? path.Substring(keys[0].Length + 1) : "";

            foreach (XmlNode node in root.SelectNodes("Key"))
            {
                if ((node.Attributes["name"].Value != keys[0]))
                {
                    continue;
                }
                if (keys.Length == 1)
                {
                    return node;
                }
                var result = SelectLanrelorPrefNode(node, subPath, createIfMissing);
                if ( result != null )
                {
                    return result;
                }
            }
            // Reached only when no Key named keys[0] exists here, because with createIfMissing a
            // matching Key always resolves; the new Key and every missing level below it are
            // appended to the document.
            if ( createIfMissing )
            {
                XmlElement newRootNode = root.OwnerDocument.CreateElement("Key");
                newRootNode.SetAttribute("name", keys[0]);
                root.AppendChild(newRootNode);
                if ( keys.Length == 1)
                {
                    return newRootNode;
                }
                var result = SelectLanrelorPrefNode(newRootNode, subPath, true);
                if ( result != null )
                {
                    return result;
                }
            }
            return null;
        }

        bool GetPrefValue(string keyPath, string name, out string result)
        {
            result = "";
            // A document without a Lanrelor root makes every lookup return false.
            var rootNode = prefDoc.SelectSingleNode("/Lanrelor");
            // Key and value names compare case-sensitively and the first matching Value wins; an
            // unknown path returns false with an empty result.
            var keyNode = SelectLanrelorPrefNode(rootNode, keyPath);
            if (keyNode != null)
            {
                foreach (XmlNode node in keyNode.SelectNodes("Value"))
                {
                    if (node.Attributes["name"].Value == name)
                    {
                        result = node.InnerText;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Overwrites the first Value with a matching name, otherwise appends one. Nothing is
        /// written if the document has no Lanrelor root.
        /// </summary>
        void SetPrefValue(string keyPath, string name, string value)
        {
            var rootNode = prefDoc.SelectSingleNode("/Lanrelor");
            var keyNode = SelectLanrelorPrefNode(rootNode,keyPath,true);
            if ( keyNode != null)
            {
                foreach ( XmlNode node in keyNode.SelectNodes("Value"))
                {
                    if (node.Attributes["name"].Value == name)
                    {
                        node.InnerText = value;
                        return;
                    }
                }
                XmlElement newNode = keyNode.OwnerDocument.CreateElement("Value");
                newNode.SetAttribute("name", name);
                newNode.InnerText = value;
                keyNode.AppendChild(newNode);
            }
        }
        public void SetPrefString(string KeyPath, string Name, string Value)
        {
            // Quoted to match GetPrefString, which strips the quotes on the way out.
            Value = "\"" + Value + "\"";
            SetPrefValue(KeyPath, Name, Value);
        }
        public void SetPrefInt(string KeyPath, string Name, int Value)
        {
            SetPrefValue(KeyPath, Name, String.Format("{0}", Value));
        }
        public void SetPrefDouble(string KeyPath, string Name, double Value)
        {
            // Formatted with the current culture, so a value written with one decimal separator
            // may not parse back with GetPrefDouble under another culture.
            SetPrefValue(KeyPath, Name, String.Format("{0}", Value));
        }

        public void Save(string path)
        {
            prefDoc.Save(path);
        }
    }
}
