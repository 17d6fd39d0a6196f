/*
 * Tests NormalizeWebAccount as a wrapper over an Account4Security. Setting UserName splits the
 * text into domain and user and writes both into the wrapped object. The URL properties are built
 * from the scheme, host and port, and they return null when the port or host is unusable.
 */
using SOLDERA.NormalizeBI.ConfigurationWizard.Classes;
using SOLDERA.NormalizeBI.Model;
using Xunit;

namespace ConfigurationWizard.Tests
{
    public class NormalizeWebAccountTests
    {
        [Fact]
        public void UserNameSplitsAtTheFirstBackslash()
        {
            Account4Security stored = new Account4Security();
            // The wrapper writes through to `stored`, so the asserts below read the split parts
            // straight from the wrapped object.
            NormalizeWebAccount account = new NormalizeWebAccount(stored);

            // Only the first backslash splits the text; any later backslash stays in the user
            // part, and the getter joins the two parts again.
            account.UserName = @"corp\bob\x";
            Assert.Equal("corp", stored.Domain);
            Assert.Equal(@"bob\x", stored.UserName);
            Assert.Equal(@"corp\bob\x", account.UserName);

            // A leading backslash leaves the domain empty and keeps the whole text as the user.
            account.UserName = @"\bob";
            Assert.Equal("", stored.Domain);
            Assert.Equal(@"\bob", stored.UserName);

            // With no backslash the domain is reset to empty, so the earlier "corp" does not carry
            // over.
            account.UserName = "alice";
            Assert.Equal("", stored.Domain);
            Assert.Equal("alice", account.UserName);
        }

        [Fact]
        public void UrlsFollowTheSchemeHostAndPort()
        {
            // IsHttps is left at its default here, so these URLs start with http.
            NormalizeWebAccount account = new NormalizeWebAccount(new Account4Security { Host = "norm", Port = 8080 });

            Assert.Equal("http://norm:8080/soldera-admin/Services/UserRightService.asmx/GetAnalyzeSettings", account.Url);
            Assert.Equal("http://norm:8080/soldera-admin/login.aspx", account.NormalizeLogUrl);

            // Changing IsHttps changes the scheme of every URL property at once.
            account.IsHttps = true;
            Assert.Equal("https://norm:8080/soldera-admin/Services/UserRightService.asmx/GetLicenseInfo", account.NormalizeLicenseUrl);
            Assert.Equal("https://norm:8080/soldera-admin/Services/AdminConsoleService.asmx/GetAuthenticationConfig", account.NormalizeGetAuthenticationTypeUrl);

            // 65536 is one above the highest TCP port and 0 is below the lowest, so both give
            // null; 443 is valid, so the last null comes from the whitespace-only host.
            account.Port = 65536;
            Assert.Null(account.Url);
            account.Port = 0;
            Assert.Null(account.NormalizeLogUrl);
            account.Port = 443;
            account.Host = " ";
            Assert.Null(account.NormalizeLicenseUrl);
        }
    }
}
