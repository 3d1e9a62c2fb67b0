/*
 * Places and draws one PDF page on a printer Graphics. GetPrintRectangle turns the scale mode,
 * dpi, printable area, hard margins and user margins into a rectangle in device dots.
 * DrawPdfPageOnPageGraphics renders the page into that rectangle. The optional watermark and the
 * demo text are then drawn over the printable area. Two DrawPageOnPageGraphics overloads feed this
 * same path: one reads the geometry from a PrintPageEventArgs, the other from a PrinterInfo with
 * an explicit orientation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using DaldeRex;

namespace PdfPrintingNet
{
    internal class DocumentPrintRender
    {
        /// <summary>
        /// With Auto, DocumentPrintOld picks landscape per page when the paper's shape and the PDF
        /// page's shape differ.
        /// </summary>
        public enum Orientation
        {
            Portrait,
            Landscape,
            Auto
        }

        /// <summary>
        /// Takes the dpi from the event's Graphics and the sizes from its page settings. On Mono it
        /// draws watermark text in points.
        /// </summary>
        public static void DrawPageOnPageGraphics(
            PrintPageEventArgs e,
            bool isDemo,
            PdfWatermark watermark, 
            PdfPrintDocument pdfPrintDocument,
            List<int> pages,
            int pageNumber,
            PdfPrint.ScaleTypes operationMode,
            float scale,
            bool IsCentered,
            Margins margins,
            PdfRotation rotation,
            Rectangle pageBounds)
        {
            Log.Instance.Write(nameof (DrawPageOnPageGraphics)+ IsCentered+" - " + pageNumber+" - " + operationMode, LogLevel.MEDIUM);
            // Mono's PageSettings never fills PrintableArea; the whole sheet stands in for it there.
            RectangleF printable = e.PageSettings.PrintableArea.IsEmpty ? new RectangleF(0, 0, e.PageSettings.PaperSize.Width, e.PageSettings.PaperSize.Height) : e.PageSettings.PrintableArea;
            DrawPdfPageOnPageGraphics(
                e.Graphics, 
                pdfPrintDocument, 
                pages, 
                pageNumber, 
                operationMode, 
                scale, 
                IsCentered, 
                e.Graphics.DpiX,
                e.Graphics.DpiY, 
                printable.Width, 
                printable.Height, 
                e.PageSettings.Landscape, 
                rotation,
                e.PageSettings.HardMarginX,
                e.PageSettings.HardMarginY,
                margins,
                pageBounds);

            // The watermark area uses the same printable size as the page drawing, with its axes
            // swapped for landscape.
            RectangleF printableArea = GetPrintableArea(
                e.PageSettings.HardMarginX,
                e.PageSettings.HardMarginY,
                printable.Width,
                printable.Height,
                e.PageSettings.Landscape);

            if (watermark != null && watermark.IsSet && watermark.PrintWatermark)
            {
                DrawWatermarkOnPageGraphics(e.Graphics, watermark, 1f, rotation, printableArea, IsMono);
            }

            if (isDemo)
            {
                DrawDemoWatermarkOnPageGraphics(e.Graphics, printableArea, IsMono);
            }
        }

        /// <summary>
        /// Used when the geometry comes from PrinterInfo rather than from a print event. Watermark
        /// text here is drawn in page units.
        /// </summary>
        public static void DrawPageOnPageGraphics(
            Graphics g,
            bool isDemo,
            PdfWatermark watermark, 
            PdfPrintDocument pdfPrintDocument,
            List<int> pages,
            int pageNumber,
            PdfPrint.ScaleTypes operationMode,
            float scale,
            bool IsCentered,
            PrinterInfo printerInfo,
            Margins margins,
            bool landscape,
            PdfRotation rotation,
            Rectangle pageBounds)
        {
            DrawPdfPageOnPageGraphics(
                                    g, 
                                    pdfPrintDocument, 
                                    pages, 
                                    pageNumber, 
                                    operationMode,
                                    scale,
                                    IsCentered,
                                    printerInfo.DpiX,
                                    printerInfo.DpiY,
                                    printerInfo.PrintableAreaWidth,
                                    printerInfo.PrintableAreaHeight,
                                    landscape, 
                                    rotation,
                                    printerInfo.HardMarginX,
                                    printerInfo.HardMarginY,
                                    margins,
                                    pageBounds
                                    );

            RectangleF printableArea = GetPrintableArea(
                printerInfo.HardMarginX,
                printerInfo.HardMarginY,
                printerInfo.PrintableAreaWidth,
                printerInfo.PrintableAreaHeight,
                landscape);

            if (watermark != null && watermark.IsSet && watermark.PrintWatermark)
            {
                DrawWatermarkOnPageGraphics(g, watermark, 1f, rotation, printableArea);
            }

            if (isDemo)
            {
                DrawDemoWatermarkOnPageGraphics(g, printableArea);
            }
        }

        /// <summary>
        /// In landscape the hard margins and the sizes swap axes. Example: margins 10,20 and size
        /// 800x1100 give (20, 10, 1100, 800).
        /// </summary>
        public static RectangleF GetPrintableArea(float hardMarginX, float hardMarginY, float width, float height, bool landscape)
        {
            return new RectangleF(
                landscape ? hardMarginY : hardMarginX,
                landscape ? hardMarginX : hardMarginY,
                landscape ? height : width,
                landscape ? width : height);
        }

        /// <summary>
        /// The margin-based modes (FitToMargins, Shrink, CustomScale) fit the page into the
        /// printable area minus the margins. Every other mode prints at actual size and is
        /// positioned within the page bounds, shifted by the hard margins. Positions and sizes are
        /// computed in device dots and rounded to whole numbers.
        /// </summary>
        public static Rectangle GetPrintRectangle(SizeF originalPageSize, PdfPrint.ScaleTypes operationMode,
            float scale, bool isCentered, bool isLandscape, float graphicsDpiX, float graphicsDpiY,
            float printableAreaWidth, float printableAreaHeight, float hardMarginX, float hardMarginY,
            Margins margins, Rectangle pageBounds) 
        {
            double x = 0;
            double y = 0;
            double printRectangleWidth;
            double printRectangleHeight;

            // Dots per PDF point, since PDF sizes are at 72 per inch. At 600 dpi this is 8.333.
            float originalPageWidthDpi = graphicsDpiX/72f;
            float originalPageHeightDpi = graphicsDpiY/72f;

            float pageWidth = originalPageSize.Width;
            float pageHeight = originalPageSize.Height;

            // The printable sizes are given in paper orientation, so in landscape the left and
            // right margins reduce the paper's height. The swap below then puts sizeX along the
            // drawing's x axis.
            printableAreaHeight -= isLandscape ? margins.Left + margins.Right : margins.Top + margins.Bottom;
            printableAreaWidth -= isLandscape ? margins.Top + margins.Bottom : margins.Left + margins.Right;

            // Hundredths of an inch become dots. Example: at 600 dpi, 827 becomes
            // round(600*827/100) = 4962.
            var sizeX = ConvertSizeTo100Dpi(graphicsDpiX, isLandscape ? printableAreaHeight : printableAreaWidth);
            var sizeY = ConvertSizeTo100Dpi(graphicsDpiY, isLandscape ? printableAreaWidth : printableAreaHeight);

            var boundsSizeX = ConvertSizeTo100Dpi(graphicsDpiX, pageBounds.Width);
            var boundsSizeY = ConvertSizeTo100Dpi(graphicsDpiY, pageBounds.Height);

            bool isScaleByMargins = operationMode == PdfPrint.ScaleTypes.FitToMargins 
                                    || operationMode == PdfPrint.ScaleTypes.Shrink 
                                    || operationMode == PdfPrint.ScaleTypes.CustomScale;

            if (isScaleByMargins)
            {
                float scaleWidth = sizeX / pageWidth;
                float scaleHeight = sizeY / pageHeight;

                float scaleWidthFinal;
                float scaleHeightFinal;
                // With unequal dpi, each axis is scaled on its own. With equal dpi, the smaller
                // factor is used for both axes to keep the aspect ratio. Example: area 4962x7014
                // dots and a page of 612x792 pt give 8.108 and 8.856, so both become 8.108.
                if (graphicsDpiX != graphicsDpiY)
                {
                    scaleWidthFinal = scaleWidth;
                    scaleHeightFinal = scaleHeight;
                }
                else
                {
                    scaleWidthFinal = Math.Min(scaleWidth, scaleHeight);
                    scaleHeightFinal = Math.Min(scaleWidth, scaleHeight);
                }

                // Shrink caps the factor at actual size, so a page smaller than the area is not
                // enlarged.
                if (operationMode == PdfPrint.ScaleTypes.Shrink)
                {
                    if (scaleWidthFinal > originalPageWidthDpi)
                    {
                        scaleWidthFinal = originalPageWidthDpi;
                    }
                    if (scaleHeightFinal > originalPageHeightDpi)
                    {
                        scaleHeightFinal = originalPageHeightDpi;
                    }
                }

                printRectangleWidth = pageWidth * scaleWidthFinal;
                printRectangleHeight = pageHeight * scaleHeightFinal;

                // The percentage is applied after the fit. Example: 50 halves the fitted size.
                if (operationMode == PdfPrint.ScaleTypes.CustomScale)
                {
                    printRectangleWidth *= ((scale) / 100);
                    printRectangleHeight *= ((scale) / 100);
                }
            }
            else
            {
                // Actual size: points times dots per point.
                printRectangleWidth = pageWidth * originalPageWidthDpi;
                printRectangleHeight = pageHeight * originalPageHeightDpi;
            }

            // Margin modes center within the reduced area. Other modes center within the page
            // bounds.
            if (isCentered)
            {
                if (isScaleByMargins)
                {
                    x = ((sizeX - printRectangleWidth) / 2.0);
                    y = ((sizeY - printRectangleHeight) / 2.0);
                }
                else
                {
                    x = ((boundsSizeX - printRectangleWidth) / 2.0);
                    y = ((boundsSizeY - printRectangleHeight) / 2.0);
                }
            }

            // Actual-size placement is moved back by the hard margins, converted to dots.
            if (!isScaleByMargins)
            {
                var sizeXHardMarginX = ConvertSizeTo100Dpi(graphicsDpiX, hardMarginX);
                var sizeYHardMarginY = ConvertSizeTo100Dpi(graphicsDpiY, hardMarginY);
                x -= sizeXHardMarginX;
                y -= sizeYHardMarginY;
            }

            // Margin modes start at the left and top margins. Other modes shift by the difference
            // between opposite margins, so equal margins leave the position unchanged (for
            // example, 50 and 50 give a shift of 0).
            if (isScaleByMargins)
            {
                x += ConvertSizeTo100Dpi(graphicsDpiX, margins.Left);
                y += ConvertSizeTo100Dpi(graphicsDpiY, margins.Top);
            }
            else
            {
                double sizeXMargin = ConvertSizeTo100Dpi(graphicsDpiX, margins.Left - margins.Right);
                double sizeYMargin = ConvertSizeTo100Dpi(graphicsDpiY, margins.Top - margins.Bottom);
                x += sizeXMargin;
                y += sizeYMargin;
            }

            Log.Instance.Write($"graphicsDpiX {graphicsDpiX} {graphicsDpiY} {x} {y} {printRectangleWidth} {printRectangleHeight}", LogLevel.MEDIUM);
            return new Rectangle((int)Math.Round(x, 0),(int)Math.Round(y, 0), (int)Math.Round(printRectangleWidth, 0), 
                                 (int)Math.Round(printRectangleHeight, 0));
        }

        /// <summary>
        /// pageNumber indexes the pages list, whose entries are 1-based PDF page numbers. Returns
        /// the rectangle the page was drawn into.
        /// </summary>
        public static Rectangle DrawPdfPageOnPageGraphics(
            Graphics g,
            PdfPrintDocument pdfPrintDocument,
            List<int> pages,
            int pageNumber,
            PdfPrint.ScaleTypes operationMode,
            float scale,
            bool isCentered,
            float graphicsDpiX,
            float graphicsDpiY,
            float printableAreaWidth,
            float printableAreaHeight,
            bool landscape, 
            PdfRotation rotation,
            float hardMarginX,
            float hardMarginY,
            Margins margins,
            Rectangle pageBounds)
        {
            PdfPage page = pdfPrintDocument.Pages[pages[pageNumber] - 1];

            Rectangle printRectangle = GetPrintRectangle(
                page.OriginalSizeFor72DPI, 
                operationMode, 
                scale, 
                isCentered, 
                landscape, 
                graphicsDpiX, 
                graphicsDpiY, 
                printableAreaWidth, 
                printableAreaHeight, 
                hardMarginX, 
                hardMarginY, 
                margins,
                pageBounds);

            pdfPrintDocument.Render(pages[pageNumber], g, graphicsDpiX, graphicsDpiY, 
                                    printRectangle, 
                                    PdfRenderFlags.ForPrinting | PdfRenderFlags.Annotations, rotation);
            // The page object is disposed once it has been rendered.
            page.Dispose();

            Log.Instance.Write(nameof (DrawPdfPageOnPageGraphics)+"Render Page Complete", LogLevel.MEDIUM);

            return printRectangle;
        }

        public static void DrawWatermarkOnPageGraphics(Graphics g, PdfWatermark watermark,
            float scale, PdfRotation rotation, RectangleF printableArea, bool textInPoints = false)
        {
            float x = watermark.X;
            float y = watermark.Y;

            // Relative coordinates are percentages of the printable area. Example: 50,50 on an
            // 800x1100 area gives 400,550.
            if (watermark.UseRelativeCoordinates)
            {
                x = printableArea.Width * (watermark.X / 100);
                y = printableArea.Height * (watermark.Y / 100);
            }

            float angle = watermark.RotationAngle;

            // The page rotation is added to the watermark's own angle, so the watermark turns with
            // the page.
            if (rotation == PdfRotation.Rotate270)
            {
                angle += 270;
            }
            if (rotation == PdfRotation.Rotate90)
            {
                angle += 90;
            }
            if (rotation == PdfRotation.Rotate180)
            {
                angle += 180;
            }

            var point = new Point((int)x, (int)y);

            // Rotation happens about the watermark point, so drawing then starts at the origin of
            // the moved space. ResetTransform below clears the whole transform rather than
            // restoring the previous one.
            if (angle != 0)
            {
                g.TranslateTransform(x, y);
                g.RotateTransform(angle);
                point = new Point(0, 0);
            }

            if (watermark.Image != null)
            {
                // Both callers pass a scale of 1.
                Image imageWatermark = ImageUtil.ResizeBitmap((Bitmap)watermark.Image, (int)(watermark.Image.Width * scale), (int)(watermark.Image.Height * scale));

                if (watermark.Opacity < 100)
                {
                    Image imageOpacityWatermark = ImageUtil.SetImageOpacity(watermark.Image, watermark.Opacity);
                    g.DrawImageUnscaled(imageOpacityWatermark, point);
                    imageOpacityWatermark.Dispose();
                }
                else
                {
                    g.DrawImageUnscaled(imageWatermark, point);
                }

                imageWatermark.Dispose();
            }

            if (!string.IsNullOrEmpty(watermark.Text))
            {
                Brush watermarkBrush;
                // Any opacity other than 100 sets the text colour's alpha from the opacity
                // percentage.
                if (watermark.Opacity != 100)
                {
                    watermarkBrush = new SolidBrush(Color.FromArgb((int)((watermark.Opacity / 100) * 255), watermark.TextColor));
                }
                else
                {
                    watermarkBrush = new SolidBrush(watermark.TextColor);
                }

                // Only a font created here is disposed afterwards. watermark.TextFont stays with
                // the watermark.
                Font f = watermark.UseRelativeTextSize
                    ? new Font(watermark.TextFont.FontFamily, watermark.TextFont.Size * scale, watermark.TextFont.Style)
                    : watermark.TextFont;

                DrawString(g, watermark.Text, f, watermarkBrush, point, textInPoints);

                watermarkBrush.Dispose();
                if (watermark.UseRelativeTextSize)
                {
                    f.Dispose();
                }
            }

            if (angle != 0)
            {
                Log.Instance.Write(nameof(DrawWatermarkOnPageGraphics) +"1", LogLevel.MEDIUM);
                g.ResetTransform();
            }
        }

        /// <summary>
        /// Draws fixed text at 45% of the area's width and height, in red with alpha 80 out of 255.
        /// </summary>
        public static void DrawDemoWatermarkOnPageGraphics(Graphics g, RectangleF area, bool textInPoints = false)
        {
            var titleFont = new Font("Verdana", 16);

            double x = area.Width*0.45;
            double y = area.Height*0.45;

            var brushQrDemo = new SolidBrush(Color.FromArgb(80, 255, 0, 0));

            DrawString(g, "PdfPrintingNet\nDEMO - NOT FOR PRODUCTION", titleFont, brushQrDemo, new PointF((float)x, (float)y), textInPoints);

            titleFont.Dispose();
            brushQrDemo.Dispose();
        }

        /// <summary>
        /// Mono's printing Graphics (PrintDocument engines) draws text through Pango, which takes
        /// the point in points (1/72 inch) instead of the page unit (1/100 inch) and sizes the font
        /// at 96 dpi instead of 72; textInPoints draws it there at the origin of a transform moved
        /// to the point (moves are converted) and scaled by 72/96.
        /// </summary>
        private static void DrawString(Graphics g, string text, Font font, Brush brush, PointF point, bool textInPoints)
        {
            if (!textInPoints)
            {
                g.DrawString(text, font, brush, point);
                return;
            }
            // Save and Restore bring back the caller's transform, including the watermark rotation
            // that is active when this is called.
            GraphicsState state = g.Save();
            g.TranslateTransform(point.X, point.Y);
            g.ScaleTransform(72f / 96, 72f / 96);
            g.DrawString(text, font, brush, 0, 0);
            g.Restore(state);
        }

        /// <summary>
        /// True when the runtime exposes the Mono.Runtime type, which decides whether watermark
        /// text is drawn in points.
        /// </summary>
        private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

        /// <summary>
        /// Converts hundredths of an inch to dots at the given dpi, rounded. Example: 300 dpi and
        /// 50 give 150.
        /// </summary>
        private static int ConvertSizeTo100Dpi(double dpi, double size)
        {
            return (int)Math.Round(dpi * size / 100.0, 0);
        }
    }
}
