/*
 * Defines the serializable server entry and the workstation entry that XmlConfiguration reads from
 * the connection file. XmlSerializer maps the public fields to child elements, and maps the
 * workstation name to an XML attribute.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace SpeechMagic.InterActive.Internal
{
	/// <summary>
	/// Managed SpeechMagic server information. Necessary because the class SmIaServerData
    /// cannot be serialized due to the included IntPtr.
	/// </summary>
	[ComVisible(false)]
	public struct SServerData
	{
		/// <summary>
		/// Equality of this struct compares all five fields, which is what XmlConfiguration uses to
		/// drop repeated servers.
		/// </summary>
		public string name;
		public int port;
        public string alias;
        public string name_pattern;
        public string address_pattern;
    }

	[ComVisible(false)]
    public struct WorkStation
    {
        /// <summary>
        /// XmlConfiguration uses this attribute value as a regular expression against the host name
        /// and IP addresses.
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string name;

        /// <summary>
        /// Without attributes this serializes as a serverList element that contains one SServerData
        /// element per server.
        /// </summary>
        public System.Collections.Generic.List<SServerData> serverList;
    }
}
