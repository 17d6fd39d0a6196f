/*
 * Round-trips the shipped configuration through NBIConfigXML. A temporary copy is loaded, checked,
 * changed in a connection, a command parameter and the install state, then saved and loaded again.
 * A second test checks that connections compare by value after an XML serialization round trip.
 */
using System;
using System.IO;
using bms.Common.Configuration;
using bms.Common.Model;
using SOLDERA.NormalizeBI.Model;
using Xunit;

namespace ConfigurationWizard.Tests
{
    public class NBIConfigXMLTests
    {
        [Fact]
        public void ShippedConfigurationLoadsChangesSavesAndLoadsAgain()
        {
            // A uniquely named temporary copy keeps SaveXml from overwriting the shipped file, and
            // the finally block deletes it.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NBI.Configuration.config"), file);
            try
            {
                NBIConfig config = NBIConfigXML.LoadXml(file);
                Assert.Equal(InstallState.FreshInstall, config.NBI.UserConsoleInstallState);
                Assert.Equal("Start Tomcat Daemon", config.NBI.Service.Commands[0].Name);
                Assert.Equal("Master", ((DBConnectionSQLServer)config.NBI.NDWDBA_DBConnection).Catalog);

                config.NBI.Publish_DBConnection = new DBConnectionOracle { Host = "db1", User = "ACME_PUBLISH", SID = "ORCL", IsSID = true };
                config.NBI.Service.Commands[1].Parameters["-Xmx0m"] = "x";
                config.NBI.UserConsoleInstallState = InstallState.Installation_Success;
                // SaveXml is given no path, so the test expects it to write back to the file the
                // configuration was loaded from.
                NBIConfigXML.SaveXml(config);

                NBIConfig again = NBIConfigXML.LoadXml(file);
                // The connection set through Publish_DBConnection is read back from DBConnections
                // under the key Publish.
                DBConnectionOracle publish = Assert.IsType<DBConnectionOracle>(again.NBI.DBConnections["Publish"]);
                Assert.Equal("ORCL", publish.SID);
                // Port was never set, yet 1521 is expected after the reload.
                Assert.Equal((uint?)1521, publish.Port);
                Assert.Equal(ConnectionType.Oracle, publish.ConnectionType);
                Assert.Equal("x", again.NBI.Service.Commands[1].Parameters.GetDictVal<string>("-Xmx0m"));
                Assert.Equal(InstallState.Installation_Success, again.NBI.UserConsoleInstallState);
                // Comparing the whole XML catches any other value the round trip changed.
                Assert.Equal(NBIConfigXML.ToXML(config), NBIConfigXML.ToXML(again));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ConnectionsAreEqualByValue()
        {
            DBConnectionSQLServer live = new DBConnectionSQLServer { Host = "sql1", Catalog = "ACME_DW", User = "u" };
            DBConnectionSQLServer copy = SerializeHelper.DeSerilizeObjectByXMLString<DBConnectionSQLServer>(SerializeHelper.SerilizeObject(live));

            Assert.True(copy.Equals(live));
            copy.Catalog = "OTHER";
            Assert.False(copy.Equals(live));
            // The same Host with different connection types is not equal.
            Assert.False(new DBConnectionBase { Host = "sql1" }.Equals(new DBConnectionSQLServer { Host = "sql1" }));
        }
    }
}
