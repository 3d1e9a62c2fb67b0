/*
 * Builds a self-signed certificate with openssl and a one-page PDF in a per-instance temporary
 * folder, then signs the PDF through PdfSignatureOptions and the signing form's own appearance
 * handler. VerifyByteRange checks the result from outside: it parses /ByteRange and /Contents
 * again and validates the PKCS#7 data with SignedCms. Other tests reopen the signed file, read its
 * widget annotation and its text with pdftotext, and run the form's sign button handler by
 * reflection on an already signed file. xUnit creates a new instance per test, so each test has
 * its own folder, which Dispose deletes with its contents.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PdfEdit.Drawing;
using PdfEdit.Pdf;
using PdfEdit.Pdf.Internal;
using PdfEdit.Pdf.IO;
using PdfEdit.Pdf.Signatures;
using SignPDFWithCertificate;
using Xunit;

namespace PdfEdit.Tests
{
    /// <summary>
    /// Signing with a certificate made by openssl, with the options and appearance handler of the
    /// signing program (005), and 005's refusal of a signed file.
    /// </summary>
    public class SignatureTests : IDisposable
    {
        /// <summary>
        /// Used for the .pfx export and again to open it, both in Sign and in the form test.
        /// </summary>
        const string CertificatePassword = "secret";

        readonly string _dir = Path.Combine(Path.GetTempPath(), "pdfedit-sig-" + Guid.NewGuid().ToString("N"));

        public SignatureTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        static string Run(string file, string arguments)
        {
            string output, errors;
            int exitCode = Tool.Run(file, arguments, out output, out errors);
            // Unlike the printing tests' helper, a non-zero exit code fails the test at once, with
            // the tool's output as the message.
            Assert.True(exitCode == 0, output + errors);
            return output + errors;
        }

        /// <summary>
        /// A self-signed certificate with its key in a .pfx with the legacy encryption Mono reads.
        /// </summary>
        string MakeCertificate()
        {
            string key = Path.Combine(_dir, "key.pem"), cert = Path.Combine(_dir, "cert.pem"), pfx = Path.Combine(_dir, "test.pfx");
            // -nodes leaves key.pem unencrypted so the pkcs12 step can read it without a
            // passphrase; the certificate lasts 30 days and has the subject
            // CN=PdfEdit-Test-Signer, which the first test checks.
            Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 30 -subj /CN=PdfEdit-Test-Signer -keyout \"" + key + "\" -out \"" + cert + "\"");
            Run("openssl", "pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -inkey \"" + key + "\" -in \"" + cert + "\" -out \"" + pfx + "\" -passout pass:" + CertificatePassword);
            return pfx;
        }

        string MakePdf()
        {
            PdfDocument doc = new PdfDocument();
            doc.AddPage();
            string path = Path.Combine(_dir, "input.pdf");
            doc.Save(path);
            return path;
        }

        /// <summary>
        /// Signs as 005 does: its options, its appearance handler, then Save.
        /// </summary>
        string Sign(string input, string password, string certificatePath)
        {
            // Opens in Modify mode with the given password, empty for plain input, so the document
            // can be changed and saved.
            PdfDocument doc = PdfReader.Open(input, password, PdfDocumentOpenMode.Modify);
            // The rectangle is x, y, width and height measured from the top left of the page;
            // VisibleSignatureShowsSignerTextInItsBox checks where it lands.
            PdfSignatureOptions options = new PdfSignatureOptions
            {
                Name = "Approvals department",
                Location = "Main office",
                Reason = "Test signatures",
                ContactInfo = "www.company.example | +440000000000",
                Rectangle = new XRect(35, 555, 270, 50),
                PageNumber = 1,
                IsVisible = true,
            };
            // The handler type is a non-public nested class of the form, so it is found by name
            // through reflection and created with the options as its constructor argument.
            Type handler = typeof(SignPDFWithCertificateForm).GetNestedType("SignAppearenceHandler", BindingFlags.NonPublic);
            options.AppearanceHandler = (ISignatureAppearanceHandler)Activator.CreateInstance(handler, options);
            string output = Path.Combine(_dir, "signed.pdf");
            // Signing and saving happen while the certificate is open; the output always goes to
            // signed.pdf in the test folder.
            using (X509Certificate2 certificate = new X509Certificate2(certificatePath, CertificatePassword))
            {
                doc.SignWithCertificate(certificate, options);
                doc.Save(output);
            }
            doc.Close();
            return output;
        }

        /// <summary>
        /// Checks the PKCS#7 signature in /Contents over the bytes /ByteRange names, which must be
        /// the whole file but the /Contents string.
        /// </summary>
        static SignedCms VerifyByteRange(byte[] file)
        {
            // The checks below index this string by byte offsets from /ByteRange, so they rely on
            // this encoding giving one character per byte.
            string text = PdfEncoders.RawEncoding.GetString(file);
            // Takes the first /ByteRange in the file: four integers giving the start and length of
            // the part before /Contents, then the start and length of the part after it.
            Match match = Regex.Match(text, @"/ByteRange\s*\[\s*(\d+)\s+(\d+)\s+(\d+)\s+(\d+)\s*\]");
            Assert.True(match.Success);
            int[] range = new int[4];
            for (int i = 0; i < 4; i++)
                range[i] = int.Parse(match.Groups[i + 1].Value, CultureInfo.InvariantCulture);
            Assert.Equal(0, range[0]);
            // The two parts must cover the file apart from the gap, and the gap must be exactly
            // the hex string with its angle brackets. E.g. [0 1000 9194 300] for a 9494-byte file
            // leaves bytes 1000 to 9193 for <...>.
            Assert.Equal(file.Length, range[2] + range[3]);
            Assert.Equal('<', text[range[1]]);
            Assert.Equal('>', text[range[2] - 1]);

            // The hex digits lie between the brackets, range[2] - range[1] - 2 of them, and each
            // pair becomes one byte.
            string hex = text.Substring(range[1] + 1, range[2] - range[1] - 2);
            byte[] der = new byte[hex.Length / 2];
            for (int i = 0; i < der.Length; i++)
                der[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber);
            // The placeholder's zero padding follows the DER SEQUENCE; cut at its length.
            int lengthBytes = der[1] & 0x7F, length = 0;
            // In DER long form the low seven bits of the second byte give the number of length
            // bytes that follow. E.g. 30 82 05 A0 has two, giving a length of 0x05A0 = 1440, so
            // the array is cut to 4 + 1440 bytes.
            for (int i = 0; i < lengthBytes; i++)
                length = (length << 8) | der[2 + i];
            Array.Resize(ref der, 2 + lengthBytes + length);

            // The signed data is the two ranges joined without the gap.
            byte[] signed = new byte[range[1] + range[3]];
            Array.Copy(file, range[0], signed, 0, range[1]);
            Array.Copy(file, range[2], signed, range[1], range[3]);
            // Detached mode: the content is supplied here, and the decoded CMS holds only the
            // signature. CheckSignature(true) validates the signature but not the certificate
            // chain, and throws CryptographicException when the bytes do not match.
            SignedCms cms = new SignedCms(new ContentInfo(signed), true);
            cms.Decode(der);
            cms.CheckSignature(true);
            return cms;
        }

        /// <summary>
        /// Verifies a fresh signature, checks that the reopened file reports IsSigned, and checks
        /// that changing one signed byte makes verification fail.
        /// </summary>
        [Fact]
        public void SignedFileVerifiesOverItsByteRangeAndReopensSigned()
        {
            string input = MakePdf();
            Assert.False(PdfReader.Open(input, PdfDocumentOpenMode.Modify).IsSigned);

            string signed = Sign(input, "", MakeCertificate());

            byte[] file = File.ReadAllBytes(signed);
            SignedCms cms = VerifyByteRange(file);
            Assert.Equal("CN=PdfEdit-Test-Signer", cms.SignerInfos[0].Certificate.Subject);
            Assert.True(PdfReader.Open(signed, PdfDocumentOpenMode.Modify).IsSigned);

            // A changed byte inside the signed range breaks the signature.
            int at = PdfEncoders.RawEncoding.GetString(file).IndexOf("/Location", StringComparison.Ordinal);
            // Turns "/Location" into "/location", a byte inside the first signed range; the same
            // array is then verified again.
            file[at + 1] = (byte)'l';
            Assert.ThrowsAny<CryptographicException>(() => VerifyByteRange(file));
        }

        /// <summary>
        /// The input is encrypted with the user password "user". VerifyByteRange can only find and
        /// read /ByteRange and the hex /Contents if they are stored unencrypted, while the reopened
        /// file must still carry a security handler.
        /// </summary>
        [Fact]
        public void EncryptedInputIsSignedWithUnencryptedContents()
        {
            PdfDocument doc = PdfReader.Open(MakePdf(), PdfDocumentOpenMode.Modify);
            doc.SecuritySettings.UserPassword = "user";
            string encrypted = Path.Combine(_dir, "encrypted.pdf");
            doc.Save(encrypted);

            string signed = Sign(encrypted, "user", MakeCertificate());

            VerifyByteRange(File.ReadAllBytes(signed));
            PdfDocument reopened = PdfReader.Open(signed, "user", PdfDocumentOpenMode.Modify);
            Assert.NotNull(reopened.SecurityHandler);
            Assert.True(reopened.IsSigned);
        }

        [Fact]
        public void VisibleSignatureShowsSignerTextInItsBox()
        {
            string signed = Sign(MakePdf(), "", MakeCertificate());

            // The box is given from the top left: 555 + 50 below the top of the 842-point page.
            PdfDocument doc = PdfReader.Open(signed, PdfDocumentOpenMode.Modify);
            // The widget is the first entry of page 1's /Annots.
            PdfDictionary widget = (PdfDictionary)doc.Pages[0].Elements.GetArray("/Annots").Elements.GetObject(0);
            // PDF rectangles give the lower left and upper right corners from the page bottom: x
            // runs from 35 to 35 + 270 = 305, and y from 842 - 555 - 50 = 237 to 842 - 555 = 287.
            Assert.Equal("[35 237 305 287]", widget.Elements.GetObject("/Rect").ToString());
            // /AP /N is the normal appearance, which must have a stream for the box to be drawn.
            Assert.NotNull(widget.Elements.GetDictionary("/AP").Elements.GetDictionary("/N").Stream);

            // -layout keeps the line layout, and the trailing - sends the text to standard output,
            // which Run returns.
            string text = Run("pdftotext", "-layout \"" + signed + "\" -");
            Assert.Contains("Signed by Approvals department", text);
            Assert.Contains("Location: Main office", text);
            Assert.Contains("Contact: www.company.example", text);
        }

        /// <summary>
        /// Feeds the signed file back through the form's sign button handler and expects one
        /// message box naming the file and saying it is already signed, and no output file.
        /// </summary>
        [Fact]
        public void SignedFileIsRefusedByTheSigningProgram()
        {
            string certificate = MakeCertificate();
            string signed = Sign(MakePdf(), "", certificate);
            string output = Path.Combine(_dir, "again.pdf");

            List<string> shown = new List<string>();
            using (SignPDFWithCertificateForm form = new SignPDFWithCertificateForm())
            using (Timer closer = new Timer { Interval = 200 })
            {
                // The form's text boxes are private fields, set through SetText as a user would
                // fill them in.
                SetText(form, "tbInputPdfPath", signed);
                SetText(form, "tbPdfPassword", "");
                SetText(form, "tbCertificatePath", certificate);
                SetText(form, "tbCertificatePassword", CertificatePassword);
                SetText(form, "tbOutputPdfPath", output);
                // Notes and closes the message boxes the click shows.
                closer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (open == form)
                            continue;
                        // msgbox_text is read by reflection when the box's type has such a field;
                        // otherwise the null-conditional adds nothing after the title.
                        FieldInfo message = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        shown.Add(open.Text + ": " + message?.GetValue(open));
                        open.Close();
                    }
                };
                closer.Start();
                // The click handler is invoked directly. With no other message loop on this
                // thread, the timer can only tick while a message box runs its modal loop.
                typeof(SignPDFWithCertificateForm).GetMethod("btnSignWithCertificate_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            }

            Assert.Single(shown);
            Assert.StartsWith("Can Sign Document Check: Can't sign document '" + signed + "'", shown[0]);
            Assert.Contains("Document is already signed", shown[0]);
            Assert.False(File.Exists(output));
        }

        /// <summary>
        /// Throws if the field is missing or is not a TextBox, which fails the test.
        /// </summary>
        static void SetText(Form form, string field, string text)
        {
            ((TextBox)typeof(SignPDFWithCertificateForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text = text;
        }
    }
}
