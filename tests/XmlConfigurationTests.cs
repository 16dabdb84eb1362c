/*
 * Writes a configuration with XmlConfiguration.Serialize and reads it back with GetServerList,
 * which returns the servers of workstations whose name pattern matches the local host name. Both
 * root data types are tried, and the serialized root element name is expected to follow the type.
 * A missing file and a file without workstations are each expected to give null, not an exception.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using SpeechMagic.InterActive.Internal;
using Xunit;

namespace SpeechMagic.InterActive.Internal.Tests
{
    public class XmlConfigurationTests
    {
        static SServerData Server(string a_sName, int a_iPort)
        {
            SServerData server = new SServerData();
            server.name = a_sName;
            server.port = a_iPort;
            return server;
        }

        static WorkStation Station(string a_sPattern, params SServerData[] aServers)
        {
            WorkStation station = new WorkStation();
            station.name = a_sPattern;
            station.serverList = new List<SServerData>(aServers);
            return station;
        }

        [Theory]
        [InlineData(typeof(XmlConfigurationData), "<SmConnectionConfiguration")]
        [InlineData(typeof(DataSyncConfigurationData), "<SmDataSyncConfiguration")]
        public void ServersOfMatchingWorkstationsAreReadOnce(System.Type rootType, string sRoot)
        {
            // Escaping and anchoring make this pattern match the host name exactly and nothing
            // else.
            string sHost = "^" + Regex.Escape(Dns.GetHostName()) + "$";
            // The cast needs DataSyncConfigurationData to be assignable to XmlConfigurationData,
            // since both types are built here through CreateInstance.
            XmlConfigurationData data = (XmlConfigurationData)System.Activator.CreateInstance(rootType);
            // Only a:1 and b:2 are expected back. The unmatched station contributes nothing, the
            // repeat of a:1 from the ".*" station does not appear twice, and d:4 from the pattern
            // with the first character dropped is left out.
            data.workstationList = new List<WorkStation>
            {
                Station(sHost, Server("a", 1), Server("b", 2)),
                Station("^no-such-host$", Server("c", 3)),
                Station(".*", Server("a", 1)),
                Station(Dns.GetHostName().Substring(1), Server("d", 4)),
            };
            string sFile = Path.GetTempFileName();
            try
            {
                XmlConfiguration.Serialize(data, sFile);
                Assert.Contains(sRoot, File.ReadAllText(sFile));

                SServerData[] aServers;
                new XmlConfiguration(sFile).GetServerList(out aServers);
                Assert.Equal(new[] { Server("a", 1), Server("b", 2) }, aServers);
            }
            finally
            {
                File.Delete(sFile);
            }
        }

        [Fact]
        public void MissingFileOrNoWorkstationGivesNull()
        {
            SServerData[] aServers;
            // Reading a file that does not exist leaves the out array null.
            new XmlConfiguration(Path.Combine(Path.GetTempPath(), "no-such-connection.xml")).GetServerList(out aServers);
            Assert.Null(aServers);

            string sFile = Path.GetTempFileName();
            try
            {
                // An empty root element parses, but with no workstations to match the result is
                // still null.
                File.WriteAllText(sFile, "<SmConnectionConfiguration />");
                new XmlConfiguration(sFile).GetServerList(out aServers);
                Assert.Null(aServers);
            }
            finally
            {
                File.Delete(sFile);
            }
        }
    }
}
