/*
 * Wraps engine calls from Imports so each runs while holding SyncRoot, and declares the rectangle
 * and matrix layouts the engine reads or fills by field order. Most methods are one-line
 * pass-throughs; the image-bitmap call does real work, widening 24-bit rows into a new engine
 * bitmap and destroying the source.
 */
using System;
using System.Runtime.InteropServices;

namespace PdfPrintingNet
{
	/// <summary>
	/// Engine calls made outside PdfPrintDocument/PdfPage, each under SyncRoot, the one lock that
	/// serialises every call into the engine (PdfPrintDocument and PdfPage hold it around theirs).
	/// </summary>
	internal static class NativeMethods
	{
		internal static readonly object SyncRoot = new object();

		/// <summary>
		/// Sequential layout keeps the fields in declared order, the order the engine uses; as a
		/// class it is passed by reference and the engine fills it.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class FS_RECTF
		{
			public float left;
			public float top;
			public float right;
			public float bottom;
		}

		/// <summary>
		/// An affine transform; PdfPage passes a=1, d=1 with the rest zero (the identity) to get
		/// untransformed bounds.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class FS_MATRIX
		{
			public float a;
			public float b;
			public float c;
			public float d;
			public float e;
			public float f;
		}

		internal static void FPDF_AddRef()
		{
			lock (SyncRoot)
				Imports.FPDF_AddRef();
		}

		internal static void FPDF_Release()
		{
			lock (SyncRoot)
				Imports.FPDF_Release();
		}

		/// <summary>
		/// The image's bitmap; a 24-bit (BGR) one is handed out as 32-bit BGRx, because libgdiplus
		/// (Mono) reads a 24-bit Bitmap made over foreign memory with 4 bytes per pixel.
		/// </summary>
		internal static IntPtr FPDFImageObj_GetBitmap(IntPtr imageObject)
		{
			lock (SyncRoot)
			{
				IntPtr bitmap = Imports.FPDFImageObj_GetBitmap(imageObject);
				// Format 2 is the 24-bit BGR layout; a null bitmap or any other format is returned
				// as it is.
				if (bitmap == IntPtr.Zero || (int)Imports.FPDFBitmap_GetFormat(bitmap) != 2)
					return bitmap;
				int width = Imports.FPDFBitmap_GetWidth(bitmap), height = Imports.FPDFBitmap_GetHeight(bitmap), stride = Imports.FPDFBitmap_GetStride(bitmap);
				// Format 3 is BGRx, 4 bytes per pixel; a zero buffer lets the engine allocate the
				// memory.
				IntPtr result = Imports.FPDFBitmap_CreateEx(width, height, 3, IntPtr.Zero, 0);
				IntPtr source = Imports.FPDFBitmap_GetBuffer(bitmap), target = Imports.FPDFBitmap_GetBuffer(result);
				int targetStride = Imports.FPDFBitmap_GetStride(result);
				byte[] row = new byte[stride];
				byte[] wide = new byte[targetStride];
				for (int y = 0; y < height; y++)
				{
					// Rows are copied one by one because the strides differ; for width 10, a
					// source row holds 30 pixel bytes and a target row 40, each plus any padding.
					Marshal.Copy(source + y * stride, row, 0, stride);
					for (int x = 0; x < width; x++)
					{
						wide[4 * x] = row[3 * x];
						wide[4 * x + 1] = row[3 * x + 1];
						wide[4 * x + 2] = row[3 * x + 2];
						// The fourth byte is set to opaque.
						wide[4 * x + 3] = 0xFF;
					}
					Marshal.Copy(wide, 0, target + y * targetStride, targetStride);
				}
				// The source is destroyed here, so the caller owns only the returned bitmap.
				Imports.FPDFBitmap_Destroy(bitmap);
				return result;
			}
		}

		internal static int FPDFBitmap_GetWidth(IntPtr bitmap)
		{
			lock (SyncRoot)
				return Imports.FPDFBitmap_GetWidth(bitmap);
		}

		internal static int FPDFBitmap_GetHeight(IntPtr bitmap)
		{
			lock (SyncRoot)
				return Imports.FPDFBitmap_GetHeight(bitmap);
		}

		internal static BitmapFormats FPDFBitmap_GetFormat(IntPtr bitmap)
		{
			lock (SyncRoot)
				return Imports.FPDFBitmap_GetFormat(bitmap);
		}

		internal static int FPDFBitmap_GetBitsPerPixel(IntPtr bitmap)
		{
			lock (SyncRoot)
				return Imports.FPDFBitmap_GetBPP(bitmap);
		}

		internal static int FPDFBitmap_GetStride(IntPtr bitmap)
		{
			lock (SyncRoot)
				return Imports.FPDFBitmap_GetStride(bitmap);
		}

		internal static int FPDFBitmap_GetPaletteSize(IntPtr bitmap)
		{
			lock (SyncRoot)
				return Imports.FPDFBitmap_GetPaletteSize(bitmap);
		}

		internal static IntPtr FPDFBitmap_GetBuffer(IntPtr bitmap)
		{
			lock (SyncRoot)
				return Imports.FPDFBitmap_GetBuffer(bitmap);
		}

		internal static int FPDFBitmap_GetPaletteEntry(IntPtr bitmap, int index)
		{
			lock (SyncRoot)
				return Imports.FPDFBitmap_GetPaletteEntry(bitmap, index);
		}

		internal static void FPDFBitmap_Destroy(IntPtr bitmap)
		{
			lock (SyncRoot)
				Imports.FPDFBitmap_Destroy(bitmap);
		}
	}
}
