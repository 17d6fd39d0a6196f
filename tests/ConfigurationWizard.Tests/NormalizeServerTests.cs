/*
 * Runs the NormalizeServiceHost on a free loopback port for each test and points a
 * NormalizeWebAccount at it. It calls NormalizeBIBLL.GetNormalizeInfo to check that form login
 * returns the settings, and that the licence call, a wrong password and a dead port give text
 * starting with Error. A last class checks the conversion of stored hex content to text.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using bms.Common.Configuration;
using NormalizeService;
using SOLDERA.NormalizeBI.ConfigurationWizard.Classes;
using SOLDERA.NormalizeBI.Model;
using SOLDERA.NormalizeBI.Setup.BLL;
using Xunit;

namespace ConfigurationWizard.Tests
{
    public class NormalizeServerTests : IDisposable
    {
        private readonly NormalizeServiceHost server = new NormalizeServiceHost();
        private readonly NormalizeWebAccount account;

        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own server and port,
        /// stopped again in Dispose.
        /// </summary>
        public NormalizeServerTests()
        {
            int port = FreePort();
            // A null data file makes the host read the one beside the test assembly.
            server.Start(port, null);
            account = new NormalizeWebAccount(new Account4Security { Host = "127.0.0.1", Port = port });
            account.UserName = "admin";
            account.Password = "admin";
        }

        public void Dispose()
        {
            server.Stop();
        }

        internal static int FreePort()
        {
            // Port 0 lets the system choose a free port, and stopping the probe frees it again for
            // the caller.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // As ValidateClass.GetXmlStrFromNormalize calls it.
        private string Get(string url, bool isLocal)
        {
            return NormalizeBIBLL.GetNormalizeInfo(url, account.currentAccount4Security.UserName, account.Password, account.Domain, 60000, account.NormalizeLogUrl, isLocal);
        }

        [Fact]
        public void FormLoginGetsTheSettingsAndTheLicenceIsRefused()
        {
            // The form posts the user alone; Basic would send corp\admin, which has no account.
            account.UserName = @"corp\admin";
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Get(account.Url, false));
            SecuritySetting settings = SerializeHelper.DeSerilizeObjectByXMLString<SecuritySetting>(doc.DocumentElement.InnerText);
            Assert.Equal("ldap://localhost:389", settings.LDAP.URL);
            Assert.Equal("localhost", settings.Publish_DBConnection.Host);
            // Changing the database type text checks that Oracle parses to NDBDatabasetype.Oracle.
            string oracleSettings = doc.DocumentElement.InnerText.Replace("<Databasetype>MSSQLServer</Databasetype>", "<Databasetype>Oracle</Databasetype>");
            Assert.Equal(NDBDatabasetype.Oracle, SerializeHelper.DeSerilizeObjectByXMLString<SecuritySetting>(oracleSettings).Databasetype);

            Assert.StartsWith("Error", Get(account.NormalizeLicenseUrl, false));
        }

        [Fact]
        public void CredentialsAreSentAndAWrongPasswordOrADeadPortIsAnError()
        {
            Assert.Contains("SecuritySetting", NormalizeBIBLL.GetNormalizeInfo(account.Url, "admin", "admin", "", 60000));

            account.Password = "wrong";
            Assert.StartsWith("Error", Get(account.Url, false));
            // Both isLocal values must fail with the wrong password.
            Assert.StartsWith("Error", Get(account.Url, true));

            account.Password = "admin";
            // A new free port has no listener, so the request fails.
            account.Port = FreePort();
            Assert.StartsWith("Error", Get(account.Url, false));
        }
    }

    public class UpgradeFileTests
    {
        [Fact]
        public void StoredBinaryContentTurnsBackIntoText()
        {
            Assert.Equal("<NBI/>", NormalizeBIBLL.ConvertBinaryToString("efbbbf3c4e42492f3e"));
        }
    }
}
