/*
 * Checks standard PDF encryption in both directions. Documents protected here are reopened with
 * PdfReader and checked with qpdf, and files encrypted by qpdf are read by PdfReader. Each test
 * starts from a plain two-page file with a marker string on page one. After decryption,
 * AssertReadable confirms the page count, the marker and the demo text in the first page's last
 * content stream. A missing or wrong password must raise PdfReaderException with a message that
 * mentions the password.
 */
using System;
using System.IO;
using PdfEdit.Pdf;
using PdfEdit.Pdf.IO;
using PdfEdit.Pdf.Internal;
using PdfEdit.Pdf.Security;
using Xunit;

namespace PdfEdit.Tests
{
    /// <summary>
    /// Saving protected documents and opening encrypted ones through PdfStandardSecurityHandler.
    /// </summary>
    public class EncryptionTests : IDisposable
    {
        /// <summary>
        /// Parentheses must be escaped in a PDF literal string and é is outside ASCII, so the round
        /// trip also covers string escaping and encoding under encryption.
        /// </summary>
        const string Marker = "Kept (text) \u00e9";

        readonly string _dir = Path.Combine(Path.GetTempPath(), "pdfedit-enc-" + Guid.NewGuid().ToString("N"));

        public EncryptionTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// A plain two-page file with a string on its first page; the unlicensed save adds a
        /// content stream with the demo mark to each page.
        /// </summary>
        string MakePlainPdf()
        {
            PdfDocument doc = new PdfDocument();
            // Stored as a page dictionary entry, so the marker is encrypted as a string of the
            // page object.
            doc.AddPage().Elements.SetString("/PieceName", Marker);
            doc.AddPage();
            string path = Path.Combine(_dir, "plain.pdf");
            doc.Save(path);
            return path;
        }

        static void AssertReadable(PdfDocument doc)
        {
            Assert.Equal(2, doc.PageCount);
            Assert.Equal(Marker, doc.Pages[0].Elements.GetString("/PieceName"));
            PdfArray contents = doc.Pages[0].Elements.GetArray("/Contents");
            // /Contents may be an array or a single stream; with an array the last stream is the
            // one searched.
            PdfDictionary content = contents == null ? doc.Pages[0].Elements.GetDictionary("/Contents") : (PdfDictionary)contents.Elements.GetObject(contents.Elements.Count - 1);
            // Filtering.Decode undoes the stream filters. RawEncoding maps one byte to one
            // character, which lets the ASCII mark be found.
            Assert.Contains("PdfEdit DEMO", PdfEncoders.RawEncoding.GetString(Filtering.Decode(content, content.Stream.Value)));
        }

        static string Qpdf(string arguments)
        {
            string output, errors;
            int exitCode = Tool.Run("qpdf", arguments, out output, out errors);
            // qpdf exits with 3 when it succeeds with warnings, so 3 is accepted along with 0.
            // Both streams are returned because report lines may be printed on either.
            Assert.True(exitCode == 0 || exitCode == 3, output + errors);
            return output + errors;
        }

        /// <summary>
        /// Each row pairs a level with a phrase that qpdf's report must contain: a revision number
        /// R for some levels, and the stream method for the two 128-bit ones.
        /// </summary>
        [Theory]
        [InlineData(PdfDocumentSecurityLevel.Encrypted40Bit, "R = 2")]
        [InlineData(PdfDocumentSecurityLevel.EncryptedCustom, "R = 3")]
        [InlineData(PdfDocumentSecurityLevel.Encrypted128Bit, "file encryption method: RC4")]
        [InlineData(PdfDocumentSecurityLevel.Encrypted128BitAES, "file encryption method: AESv2")]
        [InlineData(PdfDocumentSecurityLevel.EncryptedWithRC4, "R = 5")]
        [InlineData(PdfDocumentSecurityLevel.Encrypted256BitAES, "R = 6")]
        public void ProtectedCopyOpensWithUserAndOwnerPassword(PdfDocumentSecurityLevel level, string qpdfReports)
        {
            // As the protection program does: the pages of the opened file go into a new document.
            PdfDocument source = PdfReader.Open(MakePlainPdf(), PdfDocumentOpenMode.Modify);
            // The source must open without a security handler, so the copy starts unencrypted.
            Assert.Null(source.SecurityHandler);
            PdfDocument doc = new PdfDocument();
            foreach (PdfPage page in source.Pages)
                doc.AddPage(page);
            doc.SecuritySettings.OwnerPassword = "owner";
            doc.SecuritySettings.UserPassword = "user";
            doc.SecuritySettings.PdfDocumentEncryptionAlgorithm.Type = level;
            doc.SecuritySettings.PdfDocumentEncryptionAlgorithm.EncryptMetaData = true;
            doc.SecuritySettings.PermitPrint = false;
            // Only print and modify are denied; the assertions below expect annotation and
            // extraction rights to stay granted.
            doc.SecuritySettings.PermitModifyDocument = false;
            string path = Path.Combine(_dir, "protected.pdf");
            doc.Save(path);

            PdfDocument asUser = PdfReader.Open(path, "user", PdfDocumentOpenMode.Modify);
            Assert.Equal(level, asUser.SecurityHandler.EncryptionAlgorithm.Type);
            // With the user password there are no owner rights; the owner password below must
            // grant them.
            Assert.False(asUser.SecuritySettings.HasOwnerPermissions);
            Assert.False(asUser.SecuritySettings.PermitPrint);
            Assert.False(asUser.SecuritySettings.PermitModifyDocument);
            Assert.True(asUser.SecuritySettings.PermitAnnotations);
            Assert.True(asUser.SecuritySettings.PermitExtractContent);
            AssertReadable(asUser);

            PdfDocument asOwner = PdfReader.Open(path, "owner", PdfDocumentOpenMode.Modify);
            Assert.True(asOwner.SecuritySettings.HasOwnerPermissions);
            AssertReadable(asOwner);

            // Another reader opens it with the same passwords and sees the same permissions.
            string report = Qpdf("--check --password=user \"" + path + "\"");
            Assert.Contains(qpdfReports, report);
            // qpdf must report the same denied printing and allowed annotations as PdfReader.
            Assert.Contains("print low resolution: not allowed", report);
            Assert.Contains("modify annotations: allowed", report);
            Assert.Contains("No syntax or stream encoding errors", report);
            // --show-encryption with the owner password must recognise it as the owner password.
            Assert.Contains("Supplied password is owner password", Qpdf("--show-encryption --password=owner \"" + path + "\""));
        }

        [Fact]
        public void MissingOrWrongPasswordIsRefused()
        {
            // Here the opened file itself is given a user password and saved, without copying
            // pages into a new document.
            PdfDocument doc = PdfReader.Open(MakePlainPdf(), PdfDocumentOpenMode.Modify);
            doc.SecuritySettings.UserPassword = "user";
            string path = Path.Combine(_dir, "protected.pdf");
            doc.Save(path);

            // Both a wrong password and no password must fail with a message naming the password.
            PdfReaderException wrong = Assert.Throws<PdfReaderException>(() => PdfReader.Open(path, "wrong", PdfDocumentOpenMode.Modify));
            Assert.Contains("password", wrong.Message);
            PdfReaderException missing = Assert.Throws<PdfReaderException>(() => PdfReader.Open(path, PdfDocumentOpenMode.Modify));
            Assert.Contains("password", missing.Message);
        }

        /// <summary>
        /// Each row gives qpdf's key length and options, and the level PdfReader's handler must
        /// report for that file.
        /// </summary>
        [Theory]
        [InlineData("40 --print=n", PdfDocumentSecurityLevel.RC4_40)]
        [InlineData("128 --use-aes=y --print=none", PdfDocumentSecurityLevel.AES_128)]
        [InlineData("256 --print=none", PdfDocumentSecurityLevel.AES_256)]
        public void FileProtectedByQpdfIsRead(string keyArguments, PdfDocumentSecurityLevel level)
        {
            string path = Path.Combine(_dir, "qpdf.pdf");
            // --object-streams=generate puts objects into compressed object streams, so the reader
            // has to decrypt those streams too. --allow-weak-crypto lets qpdf write the 40-bit
            // row.
            Qpdf("\"" + MakePlainPdf() + "\" --object-streams=generate --allow-weak-crypto --encrypt user owner " + keyArguments + " -- \"" + path + "\"");

            PdfDocument doc = PdfReader.Open(path, "user", PdfDocumentOpenMode.Modify);
            Assert.Equal(level, doc.SecurityHandler.EncryptionAlgorithm.Type);
            // Printing was denied by each row's qpdf options, while extraction was left
            // unrestricted.
            Assert.False(doc.SecuritySettings.PermitPrint);
            Assert.True(doc.SecuritySettings.PermitExtractContent);
            AssertReadable(doc);
        }
    }
}
