/*
 * Checks that LicenseUtil turns down license input it cannot verify: GetLicenseType gives
 * NonValid, FillLicenseInfo marks the key invalid with a message, and CreateKey throws.
 */
using System;
using CreateLibraryLicenseKey;
using Xunit;

namespace PdfEdit.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void GetLicenseTypeRefusesEmptyAndInvalidKeys()
        {
            DateTime today = DateTime.Now;
            // An empty key, an empty company name and text that is not Base64 must each give
            // NonValid, even when a valid license type is passed as the last argument.
            Assert.Equal(LicenseUtil.LicenseType.NonValid, LicenseUtil.GetLicenseType("Demo Company", "", true, today, LicenseUtil.LicenseType.ValidEdit));
            Assert.Equal(LicenseUtil.LicenseType.NonValid, LicenseUtil.GetLicenseType("", "AAAA", true, today, LicenseUtil.LicenseType.ValidEdit));
            Assert.Equal(LicenseUtil.LicenseType.NonValid, LicenseUtil.GetLicenseType("Demo Company", "not a key", true, today, LicenseUtil.LicenseType.ValidEdit));
            // Base64 of the right length that no private key made.
            string forged = Convert.ToBase64String(new byte[256]);
            // This call leaves out the last argument and passes false for the flag.
            Assert.Equal(LicenseUtil.LicenseType.NonValid, LicenseUtil.GetLicenseType("Demo Company", forged, false, today));
        }

        [Fact]
        public void FillLicenseInfoReportsUndecryptableKey()
        {
            var info = new LicenseUtil.LicenseInfo("Demo Company", "not a key");
            LicenseUtil.FillLicenseInfo(info);
            Assert.False(info.IsValidLicense);
            // Failing to decrypt must leave a readable ErrorMessage, not only a false
            // IsValidLicense.
            Assert.False(string.IsNullOrEmpty(info.ErrorMessage));
        }

        [Fact]
        public void CreateKeyFailsWithoutThePrivateKey()
        {
            // Any exception type passes here, because the test only requires that no key comes
            // back.
            Assert.ThrowsAny<Exception>(() => LicenseUtil.CreateKey("Demo Company", LicenseUtil.ProductName.PdfPrint, false, DateTime.Now, LicenseUtil.LicenseType.ValidFull));
        }
    }
}
