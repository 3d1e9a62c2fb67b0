/*
 * Builds one form field of each kind with AcroFormBuilder on a fresh page, saves the document to
 * memory, reopens it with PdfReader and checks two things: the field dictionary listed under the
 * catalog's /AcroForm /Fields, and the widget annotations in the page's /Annots. A second test
 * saves, reopens in Modify mode, adds a field and saves again. It requires the first session's
 * field to stay in /Fields, ahead of the new one. The last test checks that a radio group refuses
 * a value count that differs from its button count.
 */
using System;
using System.IO;
using System.Linq;
using PdfEdit.Drawing;
using PdfEdit.Pdf;
using PdfEdit.Pdf.AcroForms;
using PdfEdit.Pdf.IO;
using Xunit;

namespace PdfEdit.Tests
{
    /// <summary>
    /// Each kind of field made by AcroFormBuilder, saved and read back: its type, name, value
    /// and widgets on the page.
    /// </summary>
    public class AcroFormTests
    {
        /// <summary>
        /// Each row names the builder call, the /FT name the field must carry and the string its /V
        /// must read back as. Check box and radio values come back as names with their slash, and
        /// signature and push button fields expect an empty string.
        /// </summary>
        [Theory]
        [InlineData("text", "/Tx", "Hello")]
        [InlineData("checkbox", "/Btn", "/Yes")]
        [InlineData("combo", "/Ch", "Green")]
        [InlineData("list", "/Ch", "Cherry")]
        [InlineData("radio", "/Btn", "/M")]
        [InlineData("signature", "/Sig", "")]
        [InlineData("button", "/Btn", "")]
        public void FieldIsReadBackWithItsWidgets(string kind, string fieldType, string value)
        {
            PdfDocument document = new PdfDocument();
            PdfPage page = document.AddPage();
            XRect rect = new XRect(50, 700, 120, 20);
            string[] options = { "Red", "Green", "Blue" };
            switch (kind)
            {
                case "text": AcroFormBuilder.CreateTextField(document, page, kind, rect, "Hello"); break;
                // A check box gets its own 14 by 14 square instead of the shared text-sized rect.
                case "checkbox": AcroFormBuilder.CreateCheckBoxField(document, page, kind, new XRect(50, 700, 14, 14), true); break;
                // Selected index 1 of Red, Green, Blue is why the combo row expects Green.
                case "combo": AcroFormBuilder.CreateComboBoxField(document, page, kind, rect, options, 1); break;
                // Index 1 of Apple, Cherry selects Cherry, the value the list row expects.
                case "list": AcroFormBuilder.CreateListBoxField(document, page, kind, rect, new[] { "Apple", "Cherry" }, new[] { 1 }); break;
                case "radio":
                    // Two buttons with export values S and M and selected index 1, so the group's
                    // value is /M.
                    AcroFormBuilder.CreateRadioButtonGroup(document, page, kind, new[] { new XRect(50, 700, 14, 14), new XRect(70, 700, 14, 14) }, new[] { "S", "M" }, 1);
                    break;
                case "signature": AcroFormBuilder.CreateSignatureField(document, page, kind, rect); break;
                case "button": AcroFormBuilder.CreatePushButtonField(document, page, kind, rect, "OK"); break;
            }
            MemoryStream file = new MemoryStream();
            document.Save(file);

            // Reading back from a copy of the saved bytes makes the checks see what the writer put
            // in the file.
            PdfDocument read = PdfReader.Open(new MemoryStream(file.ToArray()), PdfDocumentOpenMode.Modify);
            PdfArray fields = read.Catalog.Elements.GetDictionary("/AcroForm").Elements.GetArray("/Fields");
            // Exactly one entry even for the radio group, whose buttons must hang under one parent
            // field.
            Assert.Equal(1, fields.Elements.Count);
            PdfDictionary field = (PdfDictionary)fields.Elements.GetObject(0);
            Assert.Equal(fieldType, field.Elements.GetName("/FT"));
            Assert.Equal(kind, field.Elements.GetString("/T"));
            Assert.Equal(value, field.Elements.GetString("/V"));

            PdfArray kids = field.Elements.GetArray("/Kids");
            // Without /Kids the field dictionary itself serves as its only widget; otherwise each
            // kid reference is resolved, giving two widgets for the radio row.
            PdfDictionary[] widgets = kids == null ? new[] { field } : kids.Elements.Select(k => (PdfDictionary)DictionaryElements.Resolve(k)).ToArray();
            PdfArray annots = read.Pages[0].Elements.GetArray("/Annots");
            // Equal counts mean the page lists no annotation beyond the field's widgets.
            Assert.Equal(widgets.Length, annots.Elements.Count);
            foreach (PdfDictionary widget in widgets)
            {
                Assert.Contains(widget, annots.Elements.Select(DictionaryElements.Resolve));
                Assert.Equal("/Widget", widget.Elements.GetName("/Subtype"));
                // /P must resolve to the very page object the reader hands back for page one.
                Assert.Same(read.Pages[0], widget.Elements.GetObject("/P"));
            }
            // Only the second, selected button is on; the first shows /Off.
            if (kind == "radio")
                Assert.Equal(new[] { "/Off", "/M" }, widgets.Select(w => w.Elements.GetName("/AS")));
        }

        [Fact]
        public void FieldsOfAnEarlierSessionStay()
        {
            PdfDocument document = new PdfDocument();
            AcroFormBuilder.CreateTextField(document, document.AddPage(), "name", new XRect(50, 700, 120, 20), "Ann");
            MemoryStream first = new MemoryStream();
            document.Save(first);

            // Opened in Modify mode, so the check box is added to the field list read from the
            // first file.
            PdfDocument opened = PdfReader.Open(new MemoryStream(first.ToArray()), PdfDocumentOpenMode.Modify);
            AcroFormBuilder.CreateCheckBoxField(opened, opened.Pages[0], "agree", new XRect(50, 650, 14, 14), true);
            MemoryStream second = new MemoryStream();
            opened.Save(second);

            PdfDocument read = PdfReader.Open(new MemoryStream(second.ToArray()), PdfDocumentOpenMode.Modify);
            PdfArray fields = read.Catalog.AcroForm.Fields;
            // Order matters: the field from the first save must come before the one added later.
            Assert.Equal(new[] { "name", "agree" }, fields.Elements.Select(f => ((PdfDictionary)DictionaryElements.Resolve(f)).Elements.GetString("/T")));
        }

        [Fact]
        public void RadioGroupNeedsOneValuePerButton()
        {
            PdfDocument document = new PdfDocument();
            PdfPage page = document.AddPage();
            // One rect against two values must throw ArgumentException.
            Assert.Throws<ArgumentException>(() => AcroFormBuilder.CreateRadioButtonGroup(document, page, "size", new[] { new XRect(0, 0, 10, 10) }, new[] { "S", "M" }));
        }
    }
}
