using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace PdfPrintingNet
{
	/// <summary>
	/// A PDF document opened in the engine: its pages, rendering into bitmaps and Graphics,
	/// outline, metadata, permissions and fonts. Every engine call is made under
	/// NativeMethods.SyncRoot, so pages may be rendered from several threads.
	/// </summary>
	internal class PdfPrintDocument : IDisposable
	{
		private static readonly string[] MetaTags = { "Title", "Author", "Subject", "Keywords", "Creator", "Producer", "CreationDate", "ModDate" };

		private IntPtr document;
		private IntPtr buffer;
		private PdfBookmarkCollection bookmarks;
		private List<string> documentFonts;
		private readonly uint permissions;

		private PdfPrintDocument(string fileName, byte[] content, string password, bool automaticPageRefresh, bool formFields,
			bool disableAlphaBitsCorrection, bool originalX, bool ignoreBrokenImageElements)
		{
			FileName = fileName;
			FileContent = content;
			PdfLibrary.EnsureLoaded();
			lock (NativeMethods.SyncRoot)
			{
				// The engine reads the document from this memory until it is closed.
				buffer = Marshal.AllocHGlobal(content.Length);
				Marshal.Copy(content, 0, buffer, content.Length);
				document = Imports.FPDF_LoadMemDocument(buffer, content.Length, password);
				if (document == IntPtr.Zero)
				{
					uint error = Imports.FPDF_GetLastError();
					Marshal.FreeHGlobal(buffer);
					buffer = IntPtr.Zero;
					throw new PdfException(error == 4 ? "The PDF needs a password, or the password is wrong." : "The PDF could not be opened (engine error " + error + ").");
				}
				permissions = Imports.FPDF_GetDocPermissions(document);
				int count = Imports.FPDF_GetPageCount(document);
				Pages = new List<PdfPage>(count);
				for (int i = 0; i < count; i++)
				{
					double width, height;
					Imports.FPDF_GetPageSizeByIndex(document, i, out width, out height);
					Pages.Add(new PdfPage(this, i + 1, width, height));
				}
			}
			DocumentPermissions = new DocumentPermissions(permissions);
		}

		/// <summary>
		/// Opens a PDF file. Throws PdfException when the engine refuses it (wrong or missing
		/// password, damaged file). The flags after the password are kept for the callers'
		/// settings; rendering draws annotations when asked by PdfRenderFlags.
		/// </summary>
		public static PdfPrintDocument Load(string fileName, string password, bool automaticPageRefresh, bool formFields,
			bool disableAlphaBitsCorrection, bool originalX, bool ignoreBrokenImageElements)
		{
			return new PdfPrintDocument(fileName, File.ReadAllBytes(fileName), password, automaticPageRefresh, formFields,
				disableAlphaBitsCorrection, originalX, ignoreBrokenImageElements);
		}

		public static PdfPrintDocument Load(byte[] content, string password, bool automaticPageRefresh, bool formFields,
			bool disableAlphaBitsCorrection, bool originalX, bool ignoreBrokenImageElements)
		{
			return new PdfPrintDocument(null, content, password, automaticPageRefresh, formFields,
				disableAlphaBitsCorrection, originalX, ignoreBrokenImageElements);
		}

		internal IntPtr Handle
		{
			get { return document; }
		}

		public string FileName { get; }

		public byte[] FileContent { get; }

		public bool PostScriptPassthrough { get; set; }

		public bool CompactPrintOutput { get; set; }

		/// <summary>
		/// The pages, in order (index 0 is page 1).
		/// </summary>
		public List<PdfPage> Pages { get; }

		public DocumentPermissions DocumentPermissions { get; }

		/// <summary>
		/// Draws page pageNumber (1-based) into target of g: rendered to a bitmap of target's size
		/// (device pixels at dpiX/dpiY), then drawn.
		/// </summary>
		public void Render(int pageNumber, Graphics g, float dpiX, float dpiY, Rectangle target, PdfRenderFlags flags, PdfRotation rotation)
		{
			using (Bitmap bitmap = new Bitmap(Math.Max(1, target.Width), Math.Max(1, target.Height), PixelFormat.Format32bppArgb))
			{
				bitmap.SetResolution(dpiX, dpiY);
				RenderToBitmap(pageNumber, bitmap, flags, (int)rotation * 90);
				// target is in device pixels, whatever unit the Graphics counts in (a printer's: 1/100 inch).
				GraphicsUnit pageUnit = g.PageUnit;
				g.PageUnit = GraphicsUnit.Pixel;
				g.DrawImage(bitmap, target);
				g.PageUnit = pageUnit;
			}
		}

		/// <summary>
		/// Renders page pageNumber (1-based) onto a white background filling the whole bitmap,
		/// turned clockwise by rotation degrees (0, 90, 180, 270).
		/// </summary>
		public void RenderToBitmap(int pageNumber, Bitmap bmp, PdfRenderFlags flags, int rotation)
		{
			PdfEnum.FPDF engineFlags = 0;
			if ((flags & PdfRenderFlags.Annotations) != 0)
				engineFlags |= PdfEnum.FPDF.ANNOT;
			if ((flags & PdfRenderFlags.ForPrinting) != 0)
				engineFlags |= PdfEnum.FPDF.PRINTING;
			Rectangle area = new Rectangle(0, 0, bmp.Width, bmp.Height);
			BitmapData data = bmp.LockBits(area, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			try
			{
				lock (NativeMethods.SyncRoot)
				{
					IntPtr page = Pages[pageNumber - 1].Handle;
					// Format 4 is BGRA, the memory layout of Format32bppArgb.
					IntPtr engineBitmap = Imports.FPDFBitmap_CreateEx(area.Width, area.Height, 4, data.Scan0, data.Stride);
					Imports.FPDFBitmap_FillRect(engineBitmap, 0, 0, area.Width, area.Height, 0xFFFFFFFF);
					Imports.FPDF_RenderPageBitmap(engineBitmap, page, 0, 0, area.Width, area.Height, (rotation / 90) & 3, engineFlags);
					Imports.FPDFBitmap_Destroy(engineBitmap);
				}
			}
			finally
			{
				bmp.UnlockBits(data);
			}
		}

		/// <summary>
		/// The outline as a tree, read once.
		/// </summary>
		public PdfBookmarkCollection Bookmarks
		{
			get
			{
				lock (NativeMethods.SyncRoot)
				{
					if (bookmarks == null)
					{
						bookmarks = new PdfBookmarkCollection();
						ReadBookmarks(IntPtr.Zero, bookmarks);
					}
					return bookmarks;
				}
			}
		}

		private void ReadBookmarks(IntPtr parent, PdfBookmarkCollection into)
		{
			for (IntPtr item = Imports.FPDFBookmark_GetFirstChild(document, parent); item != IntPtr.Zero; item = Imports.FPDFBookmark_GetNextSibling(document, item))
			{
				uint size = Imports.FPDFBookmark_GetTitle(item, null, 0);
				byte[] title = new byte[size];
				Imports.FPDFBookmark_GetTitle(item, title, size);
				IntPtr dest = Imports.FPDFBookmark_GetDest(document, item);
				IntPtr action = Imports.FPDFBookmark_GetAction(item);
				if (dest == IntPtr.Zero && action != IntPtr.Zero && Imports.FPDFAction_GetType(action) == 1)
					dest = Imports.FPDFAction_GetDest(document, action);
				PdfBookmark bookmark = new PdfBookmark(FromUtf16(title), GetPageNumber(dest));
				into.Add(bookmark);
				ReadBookmarks(item, bookmark.Children);
			}
		}

		/// <summary>
		/// 1-based page number of an engine destination, 0 for none.
		/// </summary>
		internal int GetPageNumber(IntPtr dest)
		{
			// The wrapper returns the engine's int as uint; -1 (no page) becomes 0 here.
			return dest == IntPtr.Zero ? 0 : (int)Imports.FPDFDest_GetDestPageIndex(document, dest) + 1;
		}

		internal static string FromUtf16(byte[] text)
		{
			string s = Encoding.Unicode.GetString(text);
			int end = s.IndexOf('\0');
			return end < 0 ? s : s.Substring(0, end);
		}

		/// <summary>
		/// Metadata of the document information dictionary (Title, Author, Subject, Keywords,
		/// Creator, Producer, CreationDate, ModDate) and the PDF Version.
		/// </summary>
		public Dictionary<string, string> DocumentProperties
		{
			get
			{
				Dictionary<string, string> result = new Dictionary<string, string>();
				lock (NativeMethods.SyncRoot)
				{
					foreach (string tag in MetaTags)
					{
						int size = Imports.FPDF_GetMetaText(document, tag, null, 0);
						byte[] text = new byte[size];
						Imports.FPDF_GetMetaText(document, tag, text, size);
						result[tag] = FromUtf16(text);
					}
					int version;
					if (Imports.FPDF_GetFileVersion(document, out version) != 0)
						result["Version"] = (version / 10) + "." + (version % 10);
				}
				return result;
			}
		}

		/// <summary>
		/// Each permission of the document's security settings and "Allowed" or "Not allowed".
		/// </summary>
		public Dictionary<string, string> GetPermissionProperties()
		{
			string[] names = { "Printing", "Modify", "ExtractContent", "Annotations", "FillForms", "ExtractContentAccessibility", "AssembleDocument", "HighQualityPrinting" };
			uint[] bits = { 0x4, 0x8, 0x10, 0x20, 0x100, 0x200, 0x400, 0x800 };
			Dictionary<string, string> result = new Dictionary<string, string>();
			for (int i = 0; i < names.Length; i++)
				result[names[i]] = (permissions & bits[i]) != 0 ? "Allowed" : "Not allowed";
			return result;
		}

		/// <summary>
		/// Base names of the fonts the pages' text objects use, each once, read once.
		/// </summary>
		public List<string> DocumentFonts
		{
			get
			{
				lock (NativeMethods.SyncRoot)
				{
					if (documentFonts == null)
					{
						documentFonts = new List<string>();
						foreach (PdfPage page in Pages)
						{
							int count = Imports.FPDFPage_CountObjects(page.Handle);
							for (int i = 0; i < count; i++)
							{
								IntPtr obj = Imports.FPDFPage_GetObject(page.Handle, i);
								if (Imports.FPDFPageObj_GetType(obj) != (int)PdfEnum.FPDF_PAGE_OBJECT_TYPE.PDFPAGE_TEXT)
									continue;
								IntPtr font = Imports.FPDFTextObj_GetFont2(obj);
								int size = (int)Imports.FPDFFont_GetBaseFontName(font, null, UIntPtr.Zero);
								if (size <= 1)
									continue;
								byte[] name = new byte[size];
								Imports.FPDFFont_GetBaseFontName(font, name, (UIntPtr)size);
								string fontName = Encoding.UTF8.GetString(name, 0, size - 1);
								if (!documentFonts.Contains(fontName))
									documentFonts.Add(fontName);
							}
						}
					}
					return documentFonts;
				}
			}
		}

		public void Dispose()
		{
			lock (NativeMethods.SyncRoot)
			{
				if (document == IntPtr.Zero)
					return;
				foreach (PdfPage page in Pages)
					page.Dispose();
				Imports.FPDF_CloseDocument(document);
				document = IntPtr.Zero;
				Marshal.FreeHGlobal(buffer);
				buffer = IntPtr.Zero;
			}
		}
	}
}
