using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PdfPrintingNet
{

	/// <summary>
	/// Wraps one image object on a page; the native bitmap is fetched lazily on first Image access
	/// and destroyed on Dispose.
	/// </summary>
	internal class PdfImageObject : PageElement, IDisposable
	{
		public PdfImageObject()
		{
		}

		public Image Image
		{
			get
			{
				Image result;
				bool flag = this.img == null;
				if (flag)
				{
					bool flag2 = this.Bimage == IntPtr.Zero;
					if (flag2)
					{
						// The native bitmap is fetched once and reused; a zero handle means no
						// bitmap could be produced and Image returns null.
						this.Bimage = NativeMethods.FPDFImageObj_GetBitmap(this.Handle);
					}
					bool flag3 = this.Bimage == IntPtr.Zero;
					if (flag3)
					{
						result = null;
					}
					else
					{
						this.width = NativeMethods.FPDFBitmap_GetWidth(this.Bimage);
						this.height = NativeMethods.FPDFBitmap_GetHeight(this.Bimage);
						this.fmt = (BitmapFormats)NativeMethods.FPDFBitmap_GetFormat(this.Bimage);
						// Raw format codes 1 to 4 are remapped to enum members; any other code is
						// cast through unchanged.
						this.fmt = this.MapBitMapType((int)this.fmt);
						this.bitsPerPixel = NativeMethods.FPDFBitmap_GetBitsPerPixel(this.Bimage);
						this.stride = NativeMethods.FPDFBitmap_GetStride(this.Bimage);
						this.paletteSize = NativeMethods.FPDFBitmap_GetPaletteSize(this.Bimage);
						this.buffer = NativeMethods.FPDFBitmap_GetBuffer(this.Bimage);
						PixelFormat pixelFormat = 0;
						Color[] colors = new Color[0];
						bool flag4 = this.fmt == BitmapFormats.FXDIB_Invalid;
						if (flag4)
						{
							// img is still null on this path, so an invalid format yields null.
							result = this.img;
							return result;
						}
						bool flag5 = this.fmt == BitmapFormats.FXDIB_1bppRgb;
						if (flag5)
						{
							pixelFormat = PixelFormat.Format1bppIndexed;
							colors = this.GetPallette();
						}
						bool flag6 = this.fmt == BitmapFormats.FXDIB_8bppRgb;
						if (flag6)
						{
							pixelFormat = PixelFormat.Format8bppIndexed;
							colors = this.GetPallette();
						}
						bool flag7 = this.fmt == BitmapFormats.FXDIB_Rgb;
						if (flag7)
						{
							// Rgb with a depth other than 24 or 32 has no matching GDI+ format, so
							// no image is built.
							bool flag9 = this.bitsPerPixel != 24 && this.bitsPerPixel != 32;
							if (flag9)
							{
								result = null;
								return result;
							}
							bool flag10 = this.bitsPerPixel == 24;
							if (flag10)
							{
								pixelFormat = PixelFormat.Format24bppRgb;
							}
							bool flag11 = this.bitsPerPixel == 32;
							if (flag11)
							{
								pixelFormat = PixelFormat.Format32bppArgb;
							}
						}
						bool flag12 = this.fmt == BitmapFormats.FXDIB_Rgb32;
						if (flag12)
						{
							pixelFormat = PixelFormat.Format32bppRgb;
						}
						bool flag13 = this.fmt == BitmapFormats.FXDIB_1bppMask;
						if (flag13)
						{
							pixelFormat = PixelFormat.Format1bppIndexed;
							// A 1bpp mask gets a fixed two-entry palette: index 0 white, index 1
							// black.
							colors = new Color[]
							{
								Color.White,
								Color.Black
							};
						}
						bool flag14 = this.fmt == BitmapFormats.FXDIB_8bppMask || this.fmt == BitmapFormats.FXDIB_8bppRgba;
						if (flag14)
						{
							pixelFormat = PixelFormat.Format8bppIndexed;
							colors = this.GetPallette();
						}
						bool flag15 = this.fmt == BitmapFormats.FXDIB_Rgba;
						if (flag15)
						{
							bool flag16 = this.bitsPerPixel == 48;
							if (flag16)
							{
								pixelFormat = PixelFormat.Format48bppRgb;
							}
							bool flag17 = this.bitsPerPixel == 64;
							if (flag17)
							{
								pixelFormat = PixelFormat.Format64bppArgb;
							}
						}
						bool flag18 = this.fmt == BitmapFormats.FXDIB_Argb;
						if (flag18)
						{
							pixelFormat = PixelFormat.Format32bppArgb;
						}
						// CMYK variants have no GDI+ pixel format, so these return null instead of
						// building a bitmap.
						bool flag19 = this.fmt == BitmapFormats.FXDIB_1bppCmyk || this.fmt == BitmapFormats.FXDIB_Cmyk || this.fmt == BitmapFormats.FXDIB_Cmyka || this.fmt == BitmapFormats.FXDIB_8bppCmyka || this.fmt == BitmapFormats.FXDIB_8bppCmyk;
						if (flag19)
						{
							result = null;
						}
						else
						{
							// This Bitmap wraps the native buffer without copying, so it is valid
							// only while Bimage lives; callers wanting a lasting copy should use
							// ExtractImage.
							this.img = new Bitmap(this.width, this.height, this.stride, pixelFormat, this.buffer);
							bool flag21 = colors != null && colors.Length != 0;
							if (flag21)
							{
								// Only the overlap is copied; with a 256-entry GDI+ palette and 16
								// native entries, just entries 0 to 15 are set.
								int num = this.img.Palette.Entries.Length;
								int num2 = colors.Length;
								ColorPalette palette = this.img.Palette;
								for (int i = 0; i < num && i < num2; i++)
								{
									palette.Entries.SetValue(colors[i], i);
								}
								// Palette returns a copy, so the edited palette must be assigned
								// back to take effect.
								this.img.Palette = palette;
							}
							result = this.img;
						}
					}
				}
				else
				{
					result = this.img;
				}
				return result;
			}
		}

		private BitmapFormats MapBitMapType(int fmt)
		{
			BitmapFormats result;
			switch (fmt)
			{
			case 1:
				result = BitmapFormats.FXDIB_8bppRgb;
				break;
			case 2:
				result = BitmapFormats.FXDIB_Rgb;
				break;
			case 3:
				result = BitmapFormats.FXDIB_Rgb32;
				break;
			case 4:
				result = BitmapFormats.FXDIB_Argb;
				break;
			default:
				result = (BitmapFormats)fmt;
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns null when the native palette is empty, which leaves the GDI+ default palette in
		/// place.
		/// </summary>
		private Color[] GetPallette()
		{
			bool flag = this.paletteSize > 0;
			Color[] result;
			if (flag)
			{
				Color[] array = new Color[this.paletteSize];
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = this.GetPixel(i);
				}
				result = array;
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Reads one palette entry as packed ARGB, not an image pixel.
		/// </summary>
		private Color GetPixel(int index)
		{
			int argb = NativeMethods.FPDFBitmap_GetPaletteEntry(this.Bimage, index);
			return Color.FromArgb(argb);
		}

		/// <summary>
		/// Returns an independent bitmap that the caller owns and that outlives this object.
		/// </summary>
		internal Image ExtractImage()
		{
			Image image = this.Image;
			bool flag = image == null;
			Image result;
			if (flag)
			{
				result = null;
			}
			else
			{
				Image image2;
				bool flag2 = this.Image.PixelFormat == PixelFormat.Indexed || this.Image.PixelFormat == PixelFormat.Format1bppIndexed || this.Image.PixelFormat == PixelFormat.Format4bppIndexed || this.Image.PixelFormat == PixelFormat.Format8bppIndexed;
				if (flag2)
				{
					// Indexed formats are copied with the Bitmap constructor because
					// Graphics.FromImage cannot draw onto an indexed bitmap.
					image2 = new Bitmap(image);
				}
				else
				{
					image2 = new Bitmap(image.Width, image.Height, image.PixelFormat);
					using (Graphics graphics = Graphics.FromImage(image2))
					{
						graphics.DrawImage(image, 0, 0, image.Width, image.Height);
					}
				}
				result = image2;
			}
			return result;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool disposing)
		{
			bool flag = this.disposedValue;
			// Only explicit disposal frees anything; img is disposed before the native bitmap it
			// points into is destroyed.
			if (!flag && disposing)
			{
				bool flag3 = this.img != null;
				if (flag3)
				{
					this.img.Dispose();
				}
				NativeMethods.FPDFBitmap_Destroy(this.Bimage);
				this.disposedValue = true;
			}
		}

		private Image img;

		private IntPtr buffer;

		private IntPtr Bimage;

		private int height;

		private int width;

		private BitmapFormats fmt;

		private int bitsPerPixel;

		private int stride;

		private int paletteSize;

		private bool disposedValue;
	}
}
