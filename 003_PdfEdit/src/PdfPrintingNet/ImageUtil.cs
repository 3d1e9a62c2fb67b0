using System.Drawing;
using System.Drawing.Imaging;

namespace PdfPrintingNet
{
	/// <summary>
	/// Bitmap helpers for drawing image watermarks.
	/// </summary>
	internal static class ImageUtil
	{
		/// <summary>
		/// A new bitmap of the given size with the image drawn stretched into it.
		/// </summary>
		public static Image ResizeBitmap(Bitmap bitmap, int width, int height)
		{
			Bitmap result = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(result))
			{
				g.DrawImage(bitmap, 0, 0, width, height);
			}
			return result;
		}

		/// <summary>
		/// A new bitmap of the image with its alpha scaled by opacityPercent (0..100).
		/// </summary>
		public static Image SetImageOpacity(Image image, float opacityPercent)
		{
			Bitmap result = new Bitmap(image.Width, image.Height);
			ColorMatrix matrix = new ColorMatrix();
			matrix.Matrix33 = opacityPercent / 100f;
			using (ImageAttributes attributes = new ImageAttributes())
			using (Graphics g = Graphics.FromImage(result))
			{
				attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
				g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
			}
			return result;
		}
	}
}
