/*
 * Checks how NormalizeBIBLL.TestConnection reports failures. An unreachable SQL Server gives
 * false, while a connection of the base type throws SetupException 500.
 */
using bms.Common.Model;
using SOLDERA.NormalizeBI.Setup;
using SOLDERA.NormalizeBI.Setup.BLL;
using Xunit;

namespace ConfigurationWizard.Tests
{
    public class DatabaseCheckTests
    {
        [Fact]
        public void ClosedPortIsAFailedConnectionNotAnError()
        {
            // Nothing listens on the port FreePort just released, and host,port is SQL Server's
            // form for naming a port.
            DBConnectionSQLServer db = new DBConnectionSQLServer { Host = "127.0.0.1," + NormalizeServerTests.FreePort(), Catalog = "PUBLISH", User = "u", Password = "p" };
            Assert.False(NormalizeBIBLL.TestConnection(db));
        }

        [Fact]
        public void OtherErrorIsSetupException500()
        {
            // Neither SQL Server nor Oracle: no refused login, so the page shows the log path.
            SetupException error = Assert.Throws<SetupException>(() => NormalizeBIBLL.TestConnection(new DBConnectionBase { Host = "127.0.0.1" }));
            Assert.Equal(500, error.ErrorCode);
        }
    }
}
