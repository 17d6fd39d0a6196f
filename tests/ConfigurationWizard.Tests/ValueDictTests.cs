/*
 * Tests ValueDict, a keyed list of ValueItem entries, as it is read from XML, queried with typed
 * lookups and updated. It also checks which stored account values EncryptUtil.SafeDecode changes
 * and which it returns unchanged.
 */
using bms.Common.Configuration;
using bms.Common.Model;
using bms.Common.Util;
using Xunit;

namespace ConfigurationWizard.Tests
{
    public class ValueDictTests
    {
        [Fact]
        public void LicenceAnswerReadsAsTypedValues()
        {
            // As ValidateClass.GetNormalizeLicense reads the server's answer.
            ValueDict dict = SerializeHelper.DeSerilizeObjectByXMLString<ValueDict>(
                "<ValueDict><ValueItem Key=\"IsTrial\" Value=\"False\" /><ValueItem Key=\"HasAnalyze\" Value=\"true\" /><ValueItem Key=\"Seats\" Value=\"\" /></ValueDict>");

            // All three items load, including the one whose value is empty.
            Assert.Equal(3, dict.Count);
            // Both "False" and "true" convert, so letter case does not matter for bool values
            // here.
            Assert.False(dict.GetDictVal<bool>("IsTrial"));
            Assert.True(dict.GetDictVal<bool>("HasAnalyze"));
            // A key that is not present gives the type's default, false, instead of throwing.
            Assert.False(dict.GetDictVal<bool>("HasConsole"));
            // An empty value converts to 0 when read as int.
            Assert.Equal(0, dict.GetDictVal<int>("Seats"));
        }

        [Fact]
        public void SetDictValReplacesAndAddAppends()
        {
            // As NormalizeBIWizard.SetAccountDN stores the service DNs.
            ValueDict dict = new ValueDict();
            dict.Add("ServiceUserRoleDN", "cn=old");
            // SetDictVal replaces the value of a key that is already present; for a key that is
            // absent, it appends a new item.
            dict.SetDictVal("ServiceUserRoleDN", "cn=admins");
            Assert.False(dict.Contain("ServiceUserNameDN"));
            dict.SetDictVal("ServiceUserNameDN", "cn=svc");

            Assert.Equal(2, dict.Count);
            Assert.Equal("cn=admins", dict.GetDictVal<string>("ServiceUserRoleDN"));
            // Indexing by position shows that the appended key comes after the replaced one, so
            // insertion order is kept.
            Assert.Equal("ServiceUserNameDN", dict[1].Key);
        }

        [Fact]
        public void StoredAccountValuesDecodeOnlyWhenBase64Text()
        {
            // As GetInfoFromNorm.SetServiceAccount reads the old configuration.
            Assert.Equal(@"corp\svc", EncryptUtil.SafeDecode(CommonUtil.GetObjTranNull<string>("Y29ycFxzdmM=")));
            Assert.Equal("Passw0rd", EncryptUtil.SafeDecode("Passw0rd"));
            Assert.Equal(@"corp\svc", EncryptUtil.SafeDecode(@"corp\svc"));
            Assert.Null(EncryptUtil.SafeDecode(CommonUtil.GetObjTranNull<string>("")));
        }
    }
}
