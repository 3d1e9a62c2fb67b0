using System;
using PdfEdit.Drawing;
using PdfEdit.Pdf.Advanced;
using PdfEdit.Pdf.Annotations;

namespace PdfEdit.Pdf.AcroForms
{
    /// <summary>
    /// Helper class to create AcroForm fields.
    /// </summary>
    public static class AcroFormBuilder
    {
        /// <summary>
        /// Ensures that the document has an AcroForm.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The AcroForm.</returns>
        public static PdfAcroForm EnsureAcroForm(PdfDocument document)
        {
            PdfCatalog catalog = document.Catalog;
            if (catalog.AcroForm == null)
            {
                PdfAcroForm acroForm = new PdfAcroForm(document);
                document._irefTable.Add(acroForm);
                catalog.AcroForm = acroForm;
            }
            return catalog.AcroForm;
        }

        #region Text Fields

        /// <summary>
        /// Creates a text field.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="rect">The position.</param>
        /// <param name="initialValue">Initial value.</param>
        /// <param name="multiLine">Whether to allow multiple lines.</param>
        /// <returns>The text field.</returns>
        public static PdfTextField CreateTextField(PdfDocument document, PdfPage page, string fieldName, XRect rect, string initialValue = "", bool multiLine = false)
        {
            // Called first because the steps below add to Catalog.AcroForm.Fields, which must
            // already exist.
            EnsureAcroForm(document);

            PdfTextField field = new PdfTextField(document);

            // Field dictionary must be an indirect object  
            field.Elements.Add("/FT", new PdfName("/Tx"));
            field.Elements.Add("/T", new PdfString(fieldName)); // Field name
            // Bit 13 of the field flags marks the field as multiline (1 << 12 = 4096). A value of
            // 0 gives a single-line field.
            field.Elements.Add("/Ff", new PdfInteger(multiLine ? 1 << 12 : 0)); // Multiline flag
            field.Elements.Add("/DA", new PdfString("/Helv 10 Tf 0 g")); // Default appearance
            field.Elements.Add("/Q", new PdfInteger(0)); // Alignment (left)
            field.Elements.Add("/P", page); // Page
            field.Elements.Add("/Rect", new PdfRectangle(rect));

            // Register field
            document._irefTable.Add(field);

            // Add widget annotation to page
            AddAnnotationToPage(document, page, field);

            // Add field to AcroForm
            document.Catalog.AcroForm.Fields.Elements.Add(field);

            // Set initial value if provided
            if (!string.IsNullOrEmpty(initialValue))
            {
                // Set only after the field is registered and attached, so the value goes onto a
                // field that is already in the form. An empty or null initialValue leaves the
                // field without a value.
                field.Text = initialValue;
            }

            return field;
        }

        #endregion

        #region Checkbox Fields

        /// <summary>
        /// Creates a checkbox field.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        /// <param name="fieldName">Name.</param>
        /// <param name="rect">Position and size.</param>
        /// <param name="isChecked">Initial state.</param>
        /// <returns>The checkbox field.</returns>
        public static PdfCheckBoxField CreateCheckBoxField(PdfDocument document, PdfPage page, string fieldName, XRect rect, bool isChecked = false)
        {
            EnsureAcroForm(document);

            PdfCheckBoxField field = new PdfCheckBoxField(document);

            // Field dictionary
            field.Elements.Add("/FT", new PdfName("/Btn"));
            field.Elements.Add("/T", new PdfString(fieldName));
            field.Elements.Add("/Ff", new PdfInteger(0));
            field.Elements.Add("/DA", new PdfString("/Helv 10 Tf 0 g"));
            field.Elements.Add("/Q", new PdfInteger(0));
            field.Elements.Add("/P", page);
            field.Elements.Add("/Rect", new PdfRectangle(rect));

            // Create appearance streams for different states
            CreateCheckBoxAppearance(document, field, rect);

            // Register field
            document._irefTable.Add(field);

            // Add widget annotation to page
            AddAnnotationToPage(document, page, field);

            // Add field to AcroForm
            document.Catalog.AcroForm.Fields.Elements.Add(field);

            // Set initial state
            field.Elements.SetName("/V", isChecked ? "/Yes" : "/Off");
            // /AS chooses which of the /Yes or /Off appearance streams is shown. It must name a
            // key that CreateCheckBoxAppearance created.
            field.Elements.SetName("/AS", isChecked ? "/Yes" : "/Off");

            return field;
        }

        #endregion

        #region ComboBox Fields

        /// <summary>
        /// Creates a combo box field.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="rect">The position.</param>
        /// <param name="options">Options.</param>
        /// <param name="selectedIndex">Initially selected index.</param>
        /// <returns>The combo box field.</returns>
        public static PdfComboBoxField CreateComboBoxField(PdfDocument document, PdfPage page, string fieldName, XRect rect, string[] options, int selectedIndex = 0)
        {
            EnsureAcroForm(document);

            PdfComboBoxField field = new PdfComboBoxField(document);

            // Field dictionary
            field.Elements.Add("/FT", new PdfName("/Ch"));
            field.Elements.Add("/T", new PdfString(fieldName));
            // Bit 18 of the field flags (1 << 17 = 131072) turns a choice field into a combo box.
            // The list box below leaves it clear.
            field.Elements.Add("/Ff", new PdfInteger(1 << 17)); // Combo flag
            field.Elements.Add("/DA", new PdfString("/Helv 10 Tf 0 g"));
            field.Elements.Add("/Q", new PdfInteger(0));
            field.Elements.Add("/P", page);
            field.Elements.Add("/Rect", new PdfRectangle(rect));

            // Options array
            PdfArray optionsArray = new PdfArray(document);
            // /Opt keeps the order of the options, so selectedIndex and selectedIndices refer to
            // positions in this array.
            foreach (string option in options)
            {
                optionsArray.Elements.Add(new PdfString(option));
            }
            field.Elements.Add("/Opt", optionsArray);

            // Register field
            document._irefTable.Add(field);

            // Add widget annotation to page
            AddAnnotationToPage(document, page, field);

            // Add field to AcroForm
            document.Catalog.AcroForm.Fields.Elements.Add(field);

            // Set initial selection
            if (options.Length > 0 && selectedIndex >= 0 && selectedIndex < options.Length)
            {
                field.Elements.SetString("/V", options[selectedIndex]);
            }

            return field;
        }

        #endregion

        #region ListBox Fields

        /// <summary>
        /// Creates a list box field.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        /// <param name="fieldName">Name.</param>
        /// <param name="rect">Position and size.</param>
        /// <param name="options">Options.</param>
        /// <param name="selectedIndices">Initially selected indices.</param>
        /// <returns>The list box.</returns>
        public static PdfListBoxField CreateListBoxField(PdfDocument document, PdfPage page, string fieldName, XRect rect, string[] options, int[] selectedIndices = null)
        {
            EnsureAcroForm(document);

            PdfListBoxField field = new PdfListBoxField(document);

            // Field dictionary
            field.Elements.Add("/FT", new PdfName("/Ch"));
            field.Elements.Add("/T", new PdfString(fieldName));
            // With bit 18 clear, a /Ch field is a list box rather than a combo box.
            field.Elements.Add("/Ff", new PdfInteger(0)); // List box (not combo)
            field.Elements.Add("/DA", new PdfString("/Helv 10 Tf 0 g"));
            field.Elements.Add("/Q", new PdfInteger(0));
            field.Elements.Add("/P", page);
            field.Elements.Add("/Rect", new PdfRectangle(rect));

            // Options array
            PdfArray optionsArray = new PdfArray(document);
            foreach (string option in options)
            {
                optionsArray.Elements.Add(new PdfString(option));
            }
            field.Elements.Add("/Opt", optionsArray);

            // Register field
            document._irefTable.Add(field);

            // Add widget annotation to page
            AddAnnotationToPage(document, page, field);

            // Add field to AcroForm
            document.Catalog.AcroForm.Fields.Elements.Add(field);

            // Set initial selection
            if (selectedIndices != null && selectedIndices.Length > 0)
            {
                field.SelectedIndices = selectedIndices;
            }

            return field;
        }

        #endregion

        #region Radio Button Fields

        /// <summary>
        /// Creates a radio button group.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        /// <param name="fieldName">Name.</param>
        /// <param name="buttonRects">Rectangles for each button.</param>
        /// <param name="buttonValues">Values for each button.</param>
        /// <param name="selectedIndex">Initially selected button index.</param>
        /// <returns>The radio button field.</returns>
        public static PdfRadioButtonField CreateRadioButtonGroup(PdfDocument document, PdfPage page, string fieldName, XRect[] buttonRects, string[] buttonValues, int selectedIndex = 0)
        {
            // This check runs before anything is added to the document, so a mismatch throws
            // without leaving a half-built group behind. Each rectangle is paired by index with
            // the value of the same position.
            if (buttonRects.Length != buttonValues.Length)
            {
                throw new ArgumentException("Number of button rectangles must match number of button values");
            }

            EnsureAcroForm(document);

            PdfRadioButtonField field = new PdfRadioButtonField(document);

            // Parent field dictionary
            field.Elements.Add("/FT", new PdfName("/Btn"));
            field.Elements.Add("/T", new PdfString(fieldName));
            // Radio flag (bit 16) plus NoToggleToOff (bit 15): 1 << 15 | 1 << 14 = 49152. Clicking
            // the selected button therefore does not clear the group.
            field.Elements.Add("/Ff", new PdfInteger(1 << 15 | 1 << 14)); // Radio flag and NoToggleToOff

            // Create kids array
            PdfArray kidsArray = new PdfArray(document);
            PdfArray optArray = new PdfArray(document);

            // Add option values
            foreach (string value in buttonValues)
            {
                // Each value becomes a text string; the name "/" + value is the button's
                // appearance key and its /V.
                optArray.Elements.Add(new PdfString(value));
            }
            field.Elements.Add("/Opt", optArray);

            // Register parent field
            document._irefTable.Add(field);

            // Create widget annotations for each button
            for (int i = 0; i < buttonRects.Length; i++)
            {
                PdfWidgetAnnotation widget = new PdfWidgetAnnotation(document);
                widget.Elements.Add("/Rect", new PdfRectangle(buttonRects[i]));
                // Each widget points to the shared parent through /Parent, and the parent lists
                // the widgets in /Kids. Together they make one field with several buttons.
                widget.Elements.Add("/Parent", field);
                widget.Elements.Add("/P", page);

                // Create appearance streams
                CreateRadioButtonAppearance(document, widget, buttonRects[i], buttonValues[i]);

                // Set initial state
                widget.Elements.SetName("/AS", i == selectedIndex ? "/" + buttonValues[i] : "/Off");

                // Register widget
                document._irefTable.Add(widget);
                kidsArray.Elements.Add(widget);

                // Add widget to page
                AddAnnotationToPage(document, page, widget);
            }

            field.Elements.Add("/Kids", kidsArray);

            // Set selected value in parent
            if (selectedIndex >= 0 && selectedIndex < buttonValues.Length)
            {
                field.Elements.SetName("/V", "/" + buttonValues[selectedIndex]);
            }

            // Add field to AcroForm
            document.Catalog.AcroForm.Fields.Elements.Add(field);

            return field;
        }

        #endregion

        #region Signature Fields

        /// <summary>
        /// Creates a signature field.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        /// <param name="fieldName">Name.</param>
        /// <param name="rect">Position and size.</param>
        /// <returns>The signature field.</returns>
        public static PdfSignatureField CreateSignatureField(PdfDocument document, PdfPage page, string fieldName, XRect rect)
        {
            EnsureAcroForm(document);

            // Find the page index
            int pageIndex = 0;
            for (int i = 0; i < document.Pages.Count; i++)
            {
                PdfPage currentPage = document.Pages[i];
                if (currentPage == page) // Compare references directly
                {
                    pageIndex = i;
                    break;
                }
            }

            // The constructor takes a 1-based page number, so index 0 becomes page 1.
            PdfSignatureField field = new PdfSignatureField(document, pageIndex + 1, 1); // Page number is 1-based

            // Set field name
            field.Elements.SetString("/T", fieldName);

            // Set rectangle
            field.Rectangle = new PdfRectangle(rect);

            // Register field
            document._irefTable.Add(field);

            // Add to page
            AddAnnotationToPage(document, page, field);

            // Add to AcroForm
            document.Catalog.AcroForm.Fields.Elements.Add(field);

            return field;
        }

        #endregion

        #region Push Button Fields

        /// <summary>
        /// Creates a push button field.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        /// <param name="fieldName">Name.</param>
        /// <param name="rect">Position and size.</param>
        /// <param name="caption">Button caption.</param>
        /// <returns>The push button field.</returns>
        public static PdfPushButtonField CreatePushButtonField(PdfDocument document, PdfPage page, string fieldName, XRect rect, string caption)
        {
            EnsureAcroForm(document);

            PdfPushButtonField field = new PdfPushButtonField(document);

            // Field dictionary
            field.Elements.Add("/FT", new PdfName("/Btn"));
            field.Elements.Add("/T", new PdfString(fieldName));
            // Bit 17 (1 << 16 = 65536) makes the /Btn field a push button, not a check box or
            // radio button.
            field.Elements.Add("/Ff", new PdfInteger(1 << 16)); // Push button flag
            field.Elements.Add("/DA", new PdfString("/Helv 10 Tf 0 g"));
            field.Elements.Add("/Q", new PdfInteger(0));
            field.Elements.Add("/P", page);
            field.Elements.Add("/Rect", new PdfRectangle(rect));

            // MK dictionary for appearance
            PdfDictionary mk = new PdfDictionary(document);
            // /CA in the /MK dictionary holds the caption text. The drawn appearance below shows
            // the same caption.
            mk.Elements.Add("/CA", new PdfString(caption)); // Caption
            field.Elements.Add("/MK", mk);

            // Create appearance stream
            CreatePushButtonAppearance(document, field, rect, caption);

            // Register field
            document._irefTable.Add(field);

            // Add widget annotation to page
            AddAnnotationToPage(document, page, field);

            // Add field to AcroForm
            document.Catalog.AcroForm.Fields.Elements.Add(field);

            return field;
        }

        #endregion

        #region Helper Methods

        private static void AddAnnotationToPage(PdfDocument document, PdfPage page, PdfDictionary annotation)
        {
            // Get or create Annots array
            if (!page.Elements.ContainsKey("/Annots"))
            {
                page.Elements.Add("/Annots", new PdfArray(document));
            }

            // Add annotation to page
            PdfItem annotsItem = page.Elements["/Annots"];

            // Handle both direct array and reference cases
            if (annotsItem is PdfReference refItem)
            {
                PdfArray annots = refItem.Value as PdfArray;
                annots.Elements.Add(annotation);
            }
            else if (annotsItem is PdfArray directArray)
            {
                directArray.Elements.Add(annotation);
            }
        }

        private static void CreateCheckBoxAppearance(PdfDocument document, PdfCheckBoxField field, XRect rect)
        {
            PdfDictionary ap = new PdfDictionary(document);
            PdfDictionary dict = new PdfDictionary(document);

            // "Yes" state appearance (checkbox is checked)
            XForm yesForm = new XForm(document, rect.Width, rect.Height);
            using (XGraphics gfx = XGraphics.FromForm(yesForm))
            {
                // Width and height are reduced by 1 so the 1-point border stays inside the form's
                // bounding box.
                gfx.DrawRectangle(XPens.Black, 0, 0, rect.Width - 1, rect.Height - 1);
                // Draw checkmark
                XPen pen = new XPen(XColors.Black, 2.0);
                // The checkmark runs from the left middle down to a low point at one third of the
                // width, then up to the top right. For a 12×12 box the path is (2,6) → (4,8) →
                // (8,4).
                gfx.DrawLine(pen, 2, rect.Height / 2, rect.Width / 3, rect.Height - 4);
                gfx.DrawLine(pen, rect.Width / 3, rect.Height - 4, rect.Width - 4, 4);
            }
            // The drawing must be finished before the form's reference is used, so that the
            // appearance stream holds the completed content.
            yesForm.DrawingFinished();
            dict.Elements.Add("/Yes", yesForm.PdfForm.Reference);

            // "Off" state appearance
            XForm offForm = new XForm(document, rect.Width, rect.Height);
            using (XGraphics gfx = XGraphics.FromForm(offForm))
            {
                gfx.DrawRectangle(XPens.Black, 0, 0, rect.Width - 1, rect.Height - 1);
            }
            offForm.DrawingFinished();
            dict.Elements.Add("/Off", offForm.PdfForm.Reference);

            ap.Elements.Add("/N", dict);
            field.Elements.Add("/AP", ap);
        }

        private static void CreateRadioButtonAppearance(PdfDocument document, PdfWidgetAnnotation widget, XRect rect, string value)
        {
            PdfDictionary ap = new PdfDictionary(document);
            PdfDictionary dict = new PdfDictionary(document);

            // Selected appearance
            XForm selectedForm = new XForm(document, rect.Width, rect.Height);
            using (XGraphics gfx = XGraphics.FromForm(selectedForm))
            {
                // Draw circle outline
                double centerX = rect.Width / 2;
                double centerY = rect.Height / 2;
                // The radius leaves a 2-point margin inside the shorter side. For a 20×14 rect,
                // the radius is 14/2 − 2 = 5, giving a circle 10 points across centered at (10,7).
                double radius = Math.Min(rect.Width, rect.Height) / 2 - 2;

                gfx.DrawEllipse(XPens.Black, centerX - radius, centerY - radius, radius * 2, radius * 2);
                // The filled dot has a diameter equal to the radius, so it is half the size of the
                // outline. With radius 5, it is 5 points across.
                gfx.DrawEllipse(XBrushes.Black, centerX - radius / 2, centerY - radius / 2, radius, radius);
            }
            selectedForm.DrawingFinished();
            // The "on" appearance key is the button's own value, not /Yes. This lets each button
            // in the group be told apart by /AS and /V.
            dict.Elements.Add("/" + value, selectedForm.PdfForm.Reference);

            // Off appearance
            XForm offForm = new XForm(document, rect.Width, rect.Height);
            using (XGraphics gfx = XGraphics.FromForm(offForm))
            {
                // Draw circle outline only
                double centerX = rect.Width / 2;
                double centerY = rect.Height / 2;
                // Same geometry as the selected state, so the outline does not shift between
                // states.
                double radius = Math.Min(rect.Width, rect.Height) / 2 - 2;

                gfx.DrawEllipse(XPens.Black, centerX - radius, centerY - radius, radius * 2, radius * 2);
            }
            offForm.DrawingFinished();
            dict.Elements.Add("/Off", offForm.PdfForm.Reference);

            ap.Elements.Add("/N", dict);
            widget.Elements.Add("/AP", ap);
        }

        private static void CreatePushButtonAppearance(PdfDocument document, PdfPushButtonField field, XRect rect, string caption)
        {
            PdfDictionary ap = new PdfDictionary(document);

            XForm appForm = new XForm(document, rect.Width, rect.Height);
            using (XGraphics gfx = XGraphics.FromForm(appForm))
            {
                // Draw button background
                gfx.DrawRectangle(XPens.Black, XBrushes.LightGray, 0, 0, rect.Width - 1, rect.Height - 1);

                // Draw caption
                XFont font = new XFont("Helvetica", 10);
                // The caption is centered in the full rectangle, not the inset border, using a
                // fixed 10-point Helvetica.
                gfx.DrawString(caption, font, XBrushes.Black, 
                    new XRect(0, 0, rect.Width, rect.Height), 
                    XStringFormats.Center);
            }
            appForm.DrawingFinished();
            // A push button has a single normal appearance, so /N points straight to the stream
            // instead of a dictionary of states.
            ap.Elements.Add("/N", appForm.PdfForm.Reference);

            field.Elements.Add("/AP", ap);
        }

        #endregion
    }
}
