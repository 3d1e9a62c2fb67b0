/*
 * Adds a detached PKCS#7 signature to a document in two steps. The constructor builds the
 * signature dictionary, its field and widget, and registers them in the AcroForm and on the page,
 * leaving /ByteRange and /Contents as fixed-width placeholders. Write must come after
 * construction: it serializes the whole document into memory, during which each placeholder
 * records where it was written. It then overwrites /ByteRange in place, signs the bytes outside
 * /Contents and writes the hex signature into the reserved digits. HasSignature separately
 * searches an existing field tree for a signed signature field.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using PdfEdit.Drawing;
using PdfEdit.Pdf.AcroForms;
using PdfEdit.Pdf.Internal;
using PdfEdit.Pdf.IO;

namespace PdfEdit.Pdf.Signatures
{
    /// <summary>
    /// A signature added by PdfDocument.SignWithCertificate: a signature field (with its widget on
    /// the page) whose value is the signature dictionary, completed when the document is saved.
    /// The file is written with placeholders for /ByteRange and /Contents; then /ByteRange gets the
    /// file around /Contents, those bytes are signed (detached PKCS#7, SHA-256) and the signature
    /// goes into /Contents.
    /// </summary>
    internal sealed class PdfSignatureHandler
    {
        // Room for the DER signature; /Contents holds twice as many hex digits.
        private const int ContentsSize = 8192;

        private readonly PdfDocument _document;
        private readonly X509Certificate2 _certificate;
        /// <summary>
        /// One timestamp serves both /M and the CMS signing-time attribute, so the two always
        /// agree.
        /// </summary>
        private readonly DateTime _signingTime = DateTime.Now;
        /// <summary>
        /// Ten-digit slots; the real array is space-padded to this width, so no byte after it
        /// moves.
        /// </summary>
        private readonly Placeholder _byteRange = new Placeholder("[0 0000000000 0000000000 0000000000]");
        /// <summary>
        /// 2 * 8192 zero digits plus the two brackets: 16386 characters.
        /// </summary>
        private readonly Placeholder _contents = new Placeholder("<" + new string('0', 2 * ContentsSize) + ">");

        public PdfSignatureHandler(PdfDocument document, X509Certificate2 certificate, PdfSignatureOptions options)
        {
            _document = document;
            _certificate = certificate;

            PdfDictionary signature = new PdfDictionary(document);
            signature.Elements.SetName("/Type", "/Sig");
            signature.Elements.SetName("/Filter", "/Adobe.PPKLite");
            signature.Elements.SetName("/SubFilter", "/adbe.pkcs7.detached");
            // Stored as items, so the writer calls their WriteObject and they learn their offsets.
            signature.Elements["/ByteRange"] = _byteRange;
            signature.Elements["/Contents"] = _contents;
            signature.Elements.SetString("/M", PdfDate(_signingTime));
            SetText(signature, "/Name", options.Name);
            SetText(signature, "/Reason", options.Reason);
            SetText(signature, "/Location", options.Location);
            SetText(signature, "/ContactInfo", options.ContactInfo);
            document._irefTable.Add(signature);

            PdfAcroForm acroForm = AcroFormBuilder.EnsureAcroForm(document);
            PdfArray fields = acroForm.Fields;

            PdfPage page = document.Pages[options.PageNumber - 1];
            PdfSignatureField field = new PdfSignatureField(document, options.PageNumber, fields.Elements.Count + 1);
            field.Elements["/V"] = signature;
            // 132 is the annotation flags Print (4) plus Locked (128).
            field.Elements.SetInteger("/F", 132);
            if (options.IsVisible)
            {
                // Top-left based, as in XGraphics, to PDF space (origin bottom left).
                XRect rect = options.Rectangle;
                PdfRectangle box = page.MediaBox;
                // Example: MediaBox 0 0 612 792 and a box at X 50, Y 100, 200 wide, 50 high gives
                // 50 642 250 692.
                field.Rectangle = new PdfRectangle(box.X1 + rect.X, box.Y2 - rect.Y - rect.Height, box.X1 + rect.X + rect.Width, box.Y2 - rect.Y);

                XForm form = new XForm(document, rect.Width, rect.Height);
                using (XGraphics gfx = XGraphics.FromForm(form))
                {
                    // With no handler the form stays empty but is still set as the normal
                    // appearance.
                    if (options.AppearanceHandler != null)
                        options.AppearanceHandler.DrawAppearance(gfx, new XRect(0, 0, rect.Width, rect.Height));
                }
                PdfDictionary appearance = new PdfDictionary(document);
                appearance.Elements["/N"] = form.PdfForm;
                field.Elements["/AP"] = appearance;
            }
            else
            {
                // An invisible signature still has a widget, with an empty box.
                field.Rectangle = new PdfRectangle(0, 0, 0, 0);
            }
            document._irefTable.Add(field);

            // The same dictionary serves as both field and widget: it goes into /Fields and into
            // the page's /Annots.
            fields.Elements.Add(field);
            // 3 sets SignaturesExist (1) and AppendOnly (2).
            acroForm.Elements.SetInteger("/SigFlags", 3);
            PdfArray annots = page.Elements.GetArray("/Annots");
            if (annots == null)
            {
                annots = new PdfArray(document);
                page.Elements["/Annots"] = annots;
            }
            annots.Elements.Add(field);
        }

        /// <summary>
        /// Writes the document with its signature to stream.
        /// </summary>
        public void Write(Stream stream)
        {
            MemoryStream buffer = new MemoryStream();
            // Writing fills in the placeholders' Start and End, which the steps below use as
            // offsets into this buffer.
            new PdfWriter(buffer, _document).Write();
            byte[] file = buffer.ToArray();

            // The signed bytes: everything but the /Contents string (its brackets included).
            long[] range = { 0, _contents.Start, _contents.End, file.Length - _contents.End };
            // Example: /Contents at 1000 to 17386 in a 20000-byte file gives [0 1000 17386 2614];
            // PadRight keeps the 36-character width.
            string byteRange = string.Format(CultureInfo.InvariantCulture, "[{0} {1} {2} {3}]", range[0], range[1], range[2], range[3]);
            Patch(file, _byteRange.Start, byteRange.PadRight(_byteRange.Text.Length));

            // Joins the two ranges, leaving out the /Contents string with its brackets.
            byte[] signed = new byte[range[1] + range[3]];
            Array.Copy(file, range[0], signed, 0, range[1]);
            Array.Copy(file, range[2], signed, range[1], range[3]);
            byte[] signature = Sign(signed);
            // Each byte takes two hex digits, so 8192 bytes fill the 16384 zeros exactly.
            if (signature.Length > ContentsSize)
                throw new InvalidOperationException("The signature is larger than the space reserved for it.");
            // Start + 1 skips the '<'; a shorter signature leaves trailing '0' digits of the
            // placeholder.
            Patch(file, _contents.Start + 1, BitConverter.ToString(signature).Replace("-", ""));

            stream.Write(file, 0, file.Length);
            stream.Flush();
        }

        private byte[] Sign(byte[] data)
        {
            // true makes it detached: the PDF bytes are signed but not embedded in the CMS.
            SignedCms cms = new SignedCms(new ContentInfo(data), true);
            CmsSigner signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, _certificate);
            signer.DigestAlgorithm = new Oid("2.16.840.1.101.3.4.2.1");
            // Only the signer's certificate goes into the CMS, not its chain.
            signer.IncludeOption = X509IncludeOption.EndCertOnly;
            signer.SignedAttributes.Add(new Pkcs9SigningTime(_signingTime));
            // silent is true, so signing never prompts for the key.
            cms.ComputeSignature(signer, true);
            return cms.Encode();
        }

        private static void Patch(byte[] file, long position, string text)
        {
            // CopyTo overwrites in place and cannot grow the array, so the file length stays
            // fixed.
            PdfEncoders.RawEncoding.GetBytes(text).CopyTo(file, position);
        }

        private static void SetText(PdfDictionary dict, string key, string value)
        {
            // Null options are left out rather than written as empty strings.
            if (value != null)
                dict.Elements.SetString(key, value);
        }

        /// <summary>
        /// A date as a PDF date string: D:YYYYMMDDHHmmSS+HH'mm'.
        /// </summary>
        private static string PdfDate(DateTime time)
        {
            TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(time);
            // Example: an offset of -5:30 makes Hours -5 and Minutes -30, written as "-05'30'".
            return "D:" + time.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + (offset < TimeSpan.Zero ? "-" : "+")
                + Math.Abs(offset.Hours).ToString("00", CultureInfo.InvariantCulture) + "'" + Math.Abs(offset.Minutes).ToString("00", CultureInfo.InvariantCulture) + "'";
        }

        /// <summary>
        /// True when the document has a signature field with a value.
        /// </summary>
        internal static bool HasSignature(PdfDocument document)
        {
            PdfDictionary acroForm = document.Catalog == null ? null : document.Catalog.Elements.GetDictionary("/AcroForm");
            // The top level starts with no inherited type.
            return acroForm != null && HasSignature(acroForm.Elements.GetArray("/Fields"), "");
        }

        private static bool HasSignature(PdfArray fields, string inheritedType)
        {
            if (fields == null)
                return false;
            for (int i = 0; i < fields.Elements.Count; i++)
            {
                PdfDictionary field = fields.Elements.GetObject(i) as PdfDictionary;
                if (field == null)
                    continue;
                string type = field.Elements.GetName("/FT");
                // A field without its own /FT takes its parent's, as kids of a /Sig field do.
                if (type == "")
                    type = inheritedType;
                // Only a /Sig field with a dictionary value counts; an unsigned signature field
                // does not.
                if (type == "/Sig" && field.Elements.GetObject("/V") is PdfDictionary)
                    return true;
                // Descends into /Kids, passing down the type found so far.
                if (HasSignature(field.Elements.GetArray("/Kids"), type))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A value written as fixed text straight into the file (never encrypted), remembering
        /// where it went so that it can be overwritten.
        /// </summary>
        private sealed class Placeholder : PdfItem
        {
            public Placeholder(string text)
            {
                Text = text;
            }

            public string Text { get; }

            public long Start { get; private set; }

            public long End { get; private set; }

            internal override void WriteObject(PdfWriter writer)
            {
                // Start is the offset of the first character, End the offset just past the last.
                Start = writer.Position;
                writer.WriteRaw(Text);
                End = writer.Position;
            }

            public override string ToString()
            {
                return Text;
            }
        }
    }
}
