/*
 * Exposes a PDF page image object as a GDI+ Image. The Image getter asks the native library for
 * the object's bitmap, reads its size, format, stride and pixel buffer, maps the native format to
 * a PixelFormat and wraps the buffer in a cached Bitmap, filling its palette where the format is
 * indexed. ExtractImage builds a separate copy from that cache. Dispose frees the cached image
 * before destroying the native bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PdfPrintingNet
{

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
				// Once built, img is returned on every later call. The bitmap handle is kept as
				// well, so a call that yields null redoes the conversion without fetching the
				// bitmap again.
				if (this.img == null)
				{
					if (this.bitmap == IntPtr.Zero)
					{
						this.bitmap = NativeMethods.FPDFImageObj_GetBitmap(this.Handle);
					}
					if (this.bitmap == IntPtr.Zero)
					{
						result = null;
					}
					else
					{
						this.width = NativeMethods.FPDFBitmap_GetWidth(this.bitmap);
						this.height = NativeMethods.FPDFBitmap_GetHeight(this.bitmap);
						this.fmt = NativeMethods.FPDFBitmap_GetFormat(this.bitmap);
						// The raw native format code is remapped: code 2 becomes FXDIB_Rgb, which
						// with 24 bits per pixel later selects Format24bppRgb. Codes other than 1
						// to 4 are cast straight to BitmapFormats.
						this.fmt = this.MapBitMapType((int)this.fmt);
						this.bitsPerPixel = NativeMethods.FPDFBitmap_GetBitsPerPixel(this.bitmap);
						this.stride = NativeMethods.FPDFBitmap_GetStride(this.bitmap);
						this.paletteSize = NativeMethods.FPDFBitmap_GetPaletteSize(this.bitmap);
						this.buffer = NativeMethods.FPDFBitmap_GetBuffer(this.bitmap);
						// pixelFormat stays 0 and colors stays empty unless a format branch below
						// sets them. A null colors, meaning no native palette, leaves the Bitmap's
						// default palette in place.
						PixelFormat pixelFormat = 0;
						Color[] colors = new Color[0];
						// img is still null here, so an invalid format returns null and nothing is
						// cached.
						if (this.fmt == BitmapFormats.FXDIB_Invalid)
						{
							result = this.img;
							return result;
						}
						if (this.fmt == BitmapFormats.FXDIB_1bppRgb)
						{
							pixelFormat = PixelFormat.Format1bppIndexed;
							colors = this.GetPalette();
						}
						if (this.fmt == BitmapFormats.FXDIB_8bppRgb)
						{
							pixelFormat = PixelFormat.Format8bppIndexed;
							colors = this.GetPalette();
						}
						if (this.fmt == BitmapFormats.FXDIB_Rgb)
						{
							// Only 24-bit and 32-bit RGB buffers are accepted; any other depth
							// yields null.
							if (this.bitsPerPixel != 24 && this.bitsPerPixel != 32)
							{
								result = null;
								return result;
							}
							if (this.bitsPerPixel == 24)
							{
								pixelFormat = PixelFormat.Format24bppRgb;
							}
							if (this.bitsPerPixel == 32)
							{
								pixelFormat = PixelFormat.Format32bppArgb;
							}
						}
						if (this.fmt == BitmapFormats.FXDIB_Rgb32)
						{
							pixelFormat = PixelFormat.Format32bppRgb;
						}
						if (this.fmt == BitmapFormats.FXDIB_1bppMask)
						{
							pixelFormat = PixelFormat.Format1bppIndexed;
							// A 1-bit mask gets a fixed palette: bit value 0 shows as white and 1
							// as black.
							colors = new Color[]
							{
								Color.White,
								Color.Black
							};
						}
						if (this.fmt == BitmapFormats.FXDIB_8bppMask || this.fmt == BitmapFormats.FXDIB_8bppRgba)
						{
							pixelFormat = PixelFormat.Format8bppIndexed;
							colors = this.GetPalette();
						}
						if (this.fmt == BitmapFormats.FXDIB_Rgba)
						{
							if (this.bitsPerPixel == 48)
							{
								pixelFormat = PixelFormat.Format48bppRgb;
							}
							if (this.bitsPerPixel == 64)
							{
								pixelFormat = PixelFormat.Format64bppArgb;
							}
						}
						if (this.fmt == BitmapFormats.FXDIB_Argb)
						{
							pixelFormat = PixelFormat.Format32bppArgb;
						}
						// CMYK layouts are not converted; they give null and leave img uncached.
						if (this.fmt == BitmapFormats.FXDIB_1bppCmyk || this.fmt == BitmapFormats.FXDIB_Cmyk || this.fmt == BitmapFormats.FXDIB_Cmyka || this.fmt == BitmapFormats.FXDIB_8bppCmyka || this.fmt == BitmapFormats.FXDIB_8bppCmyk)
						{
							result = null;
						}
						else
						{
							// This Bitmap wraps the native buffer without copying, so it is valid
							// only while bitmap lives; callers wanting a lasting copy should use
							// ExtractImage.
							this.img = new Bitmap(this.width, this.height, this.stride, pixelFormat, this.buffer);
							if (colors != null && colors.Length != 0)
							{
								// Only min(entryCount, colorCount) entries are copied, so a
								// 300-color native palette on a 256-entry image fills the 256
								// slots and drops the rest.
								int entryCount = this.img.Palette.Entries.Length;
								int colorCount = colors.Length;
								ColorPalette palette = this.img.Palette;
								for (int i = 0; i < entryCount && i < colorCount; i++)
								{
									palette.Entries.SetValue(colors[i], i);
								}
								// Image.Palette returns a copy, so the edited palette must be
								// assigned back to take effect.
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

		/// <summary>
		/// Translates native format codes 1 to 4 into BitmapFormats members and casts any other
		/// value unchanged.
		/// </summary>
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
		/// Reads paletteSize entries from the native bitmap, each as an ARGB integer. Returns null
		/// when the bitmap reports no palette.
		/// </summary>
		private Color[] GetPalette()
		{
			Color[] result;
			if (this.paletteSize > 0)
			{
				Color[] array = new Color[this.paletteSize];
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = this.GetPaletteColor(i);
				}
				result = array;
			}
			else
			{
				result = null;
			}
			return result;
		}

		private Color GetPaletteColor(int index)
		{
			int argb = NativeMethods.FPDFBitmap_GetPaletteEntry(this.bitmap, index);
			return Color.FromArgb(argb);
		}

		/// <summary>
		/// Returns an image that does not depend on the native buffer and that the caller must
		/// dispose, or null when Image is null.
		/// </summary>
		internal Image ExtractImage()
		{
			Image image = this.Image;
			Image result;
			if (image == null)
			{
				result = null;
			}
			else
			{
				Image copy;
				// Graphics.FromImage cannot draw into indexed pixel formats, so those images are
				// copied with the Bitmap(Image) constructor. Other formats are redrawn into a new
				// bitmap of the same size and format.
				if (this.Image.PixelFormat == PixelFormat.Indexed || this.Image.PixelFormat == PixelFormat.Format1bppIndexed || this.Image.PixelFormat == PixelFormat.Format4bppIndexed || this.Image.PixelFormat == PixelFormat.Format8bppIndexed)
				{
					copy = new Bitmap(image);
				}
				else
				{
					copy = new Bitmap(image.Width, image.Height, image.PixelFormat);
					using (Graphics graphics = Graphics.FromImage(copy))
					{
						graphics.DrawImage(image, 0, 0, image.Width, image.Height);
					}
				}
				result = copy;
			}
			return result;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes img before destroying the native bitmap because img wraps that bitmap's buffer.
		/// The flag makes repeat calls do nothing.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (!this.disposedValue && disposing)
			{
				if (this.img != null)
				{
					this.img.Dispose();
				}
				NativeMethods.FPDFBitmap_Destroy(this.bitmap);
				this.disposedValue = true;
			}
		}

		private Image img;

		private IntPtr buffer;

		private IntPtr bitmap;

		private int height;

		private int width;

		private BitmapFormats fmt;

		private int bitsPerPixel;

		private int stride;

		private int paletteSize;

		private bool disposedValue;
	}
}
