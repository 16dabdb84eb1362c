/*
 * Reads an XML connection file and returns the servers that apply to this workstation. The public
 * GetServerList first collects the machine's host name and each of its IP address strings. The
 * private overload then deserializes the file, trying the SmConnectionConfiguration root first and
 * the SmDataSyncConfiguration root second. Each workstation entry's name is treated as a regular
 * expression that must match a whole collected identifier. The servers of all matching entries
 * are merged into one array without duplicates. Serialize is a standalone helper that writes any
 * object to a file as XML.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using SpeechMagic.InterActive.Internal;

namespace SpeechMagic.InterActive.Internal
{
	/// <summary>
    /// Reads SpeechMagic InterActive connection infos from
    /// an XML configuration file
	/// </summary>
	public class XmlConfiguration
	{
        #region static methods
        /// <summary>
        /// Serialize a specified object as XML Text file
        /// </summary>
        /// <param name="obj">The object to serialize</param>
        /// <param name="path">The path where the generated file is stored</param>
        public static void Serialize(object obj, string path)
        {
            // The serializer is built for the runtime type of obj, so a derived object is written
            // with its own members and XML root; a null obj throws NullReferenceException here.
            XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());

            // StreamWriter creates or overwrites the file at path, and the using block flushes and
            // closes it even if serialization throws.
            using (TextWriter Out = new StreamWriter(path))
            {
                xmlSerializer.Serialize(Out, obj);
            }
        }

        /// <summary>
        /// Deserialize a specified XMLated file into an object
        /// </summary>
        /// <param name="type">The type the xml file shall be deserialized to</param>
        /// <param name="path">Path to the XML file</param>
        /// <returns>Deserialized object</returns>
        static private object Deserialize(System.Type type, string path)
        {
            // A null path or a missing file gives null instead of an exception, but malformed
            // content still throws InvalidOperationException from Deserialize, which the private
            // GetServerList relies on to detect the older root element.
            if (path == null)
            {
                return null;
            }
            if (!File.Exists(path))
            {
                return null;
            }
            XmlSerializer xmlSerializer = new XmlSerializer(type);

            using (FileStream fileStream = new FileStream(path,
                FileMode.Open, FileAccess.Read))
            {
                return xmlSerializer.Deserialize(fileStream);
            }
        }
        #endregion

        #region Constructor

        public XmlConfiguration(string configFile)
        {
            this.configFile = configFile;
        }

        #endregion

        #region Public Functions
        public void GetServerList(out SServerData[] aServerList)
        {
            // The caller gets null when the file is missing, which differs from the empty array
            // returned when the file exists but no entry matches.
            aServerList = null;
            if (!File.Exists(configFile))
            {
                return;
            }

            var allAdresses = new System.Collections.Generic.List<string>();
            // The identifier list holds the host name followed by the string form of each IPv4 and
            // IPv6 address that DNS resolves for it, so an entry can match either form.
            String hostName = System.Net.Dns.GetHostName();
            allAdresses.Add(hostName);
            foreach (var adr in System.Net.Dns.GetHostAddresses(hostName))
            {
                allAdresses.Add(adr.ToString());
            }

            aServerList = GetServerList(allAdresses);
        }
        #endregion

        #region private Function
        private SServerData[] GetServerList(System.Collections.Generic.List<String> ids)
        {
            var reqList = new System.Collections.Generic.List<SServerData>();

            XmlConfigurationData data = null;
            // XmlSerializer throws InvalidOperationException when the document root is not
            // SmConnectionConfiguration, so the file is read a second time through the subclass
            // whose root is SmDataSyncConfiguration; the cast succeeds because that class derives
            // from XmlConfigurationData.
            try
            {
                // XmlConfigurationData is the new format for SmConnectionConfiguration
                data = (XmlConfigurationData)Deserialize(typeof(XmlConfigurationData), configFile);
            }
            catch (System.InvalidOperationException)
            {
                // This is old format for SmDataSync
                data = (XmlConfigurationData)Deserialize(typeof(DataSyncConfigurationData), configFile);
            }

            // Null is returned when there are no workstation elements, while an empty array means
            // entries exist but none matched.
            if (data.workstationList == null
            || data.workstationList.Count == 0)
            {
                return null;
            }

            foreach (WorkStation workStation in data.workstationList)
            {
                if (workStation.serverList != null
                && workStation.serverList.Count != 0)
                {
                    foreach (String id in ids)
                    {
                        // Match the whole host name or address against the workstation pattern:
                        if (System.Text.RegularExpressions.Regex.IsMatch(id, "^(?:" + workStation.name + ")$"))
                        {
                            foreach (SServerData serverData in workStation.serverList)
                            {
                                // Contains uses the struct's field-by-field equality over all five
                                // fields, so a server listed under two matching entries, or
                                // matched by both host name and address, is added once, in order
                                // of first appearance.
                                if (!reqList.Contains(serverData))
                                {
                                    reqList.Add(serverData);
                                }
                            }
                        }
                    }
                }

            }

            return (reqList.ToArray());
        }
        #endregion

        #region private Members
        private string configFile;
        #endregion
    }

    #region XmlConfigurationData classes
    /// <summary>
    /// The two root classes differ only in their XML root name and share the repeated "workstation"
    /// element list.
    /// </summary>
    [ComVisible(false)]
    [XmlRootAttribute("SmConnectionConfiguration", IsNullable = false)]
    public class XmlConfigurationData
    {
        [XmlElement(ElementName = "workstation")]
        public System.Collections.Generic.List<WorkStation> workstationList;
    }

    [ComVisible(false)]
    [XmlRootAttribute("SmDataSyncConfiguration", IsNullable = false)]
    public class DataSyncConfigurationData : XmlConfigurationData
    {
    }
    #endregion
}
