using System;
using System.Collections.Generic;
using System.Drawing;

namespace PdfPrintingNet
{
	/// <summary>
	/// One page of a PdfPrintDocument: its sizes, text characters with their boxes, links, web
	/// links and images. Boxes are in the page's 96-DPI units (top-left origin, unrotated). The
	/// engine page is opened when needed; Dispose closes it (and the link and image elements,
	/// which are read again on next use) while the characters stay the same instances.
	/// </summary>
	internal class PdfPage : IDisposable
	{
		private readonly PdfPrintDocument document;
		private IntPtr page;
		private List<CharacterWithRectangle> characters;
		private List<PdfPageLink> links;
		private List<PageElement> webLinks;
		private List<PdfImageObject> images;

		internal PdfPage(PdfPrintDocument document, int pageNumber, double width, double height)
		{
			this.document = document;
			PageNumber = pageNumber;
			OriginalSizeFor72DPI = new SizeF((float)width, (float)height);
		}

		/// <summary>
		/// 1-based page number.
		/// </summary>
		public int PageNumber { get; }

		/// <summary>
		/// Size in points (1/72 inch).
		/// </summary>
		public SizeF OriginalSizeFor72DPI { get; }

		/// <summary>
		/// Size in pixels at 96 DPI, the unit of the element and character boxes.
		/// </summary>
		public SizeF SizeForCustomDPI
		{
			get { return new SizeF(OriginalSizeFor72DPI.Width * 96f / 72f, OriginalSizeFor72DPI.Height * 96f / 72f); }
		}

		/// <summary>
		/// Where a viewer placed the page (its layout state).
		/// </summary>
		public RectangleF Rectangle { get; set; }

		/// <summary>
		/// The engine page, opened on first use; callers hold NativeMethods.SyncRoot.
		/// </summary>
		internal IntPtr Handle
		{
			get
			{
				if (page == IntPtr.Zero)
					page = Imports.FPDF_LoadPage(document.Handle, PageNumber - 1);
				return page;
			}
		}

		/// <summary>
		/// Page coordinates (points, bottom-left origin) to a 96-DPI box with top-left origin.
		/// </summary>
		private RectangleF ToPageUnits(double left, double top, double right, double bottom)
		{
			if (right <= left && top <= bottom)
				return RectangleF.Empty;
			const double k = 96.0 / 72.0;
			return new RectangleF((float)(left * k), (float)((OriginalSizeFor72DPI.Height - top) * k), (float)((right - left) * k), (float)((top - bottom) * k));
		}

		/// <summary>
		/// The page text in reading order, one entry per character (line breaks the engine adds
		/// have an empty box); the same list and instances on every call.
		/// </summary>
		public List<CharacterWithRectangle> CharactersWithRectangle
		{
			get
			{
				lock (NativeMethods.SyncRoot)
				{
					if (characters == null)
					{
						List<CharacterWithRectangle> list = new List<CharacterWithRectangle>();
						IntPtr textPage = Imports.FPDFText_LoadPage(Handle);
						int count = Imports.FPDFText_CountChars(textPage);
						byte[] text = new byte[(count + 1) * 2];
						if (count > 0)
							Imports.FPDFText_GetText(textPage, 0, count, text);
						for (int i = 0; i < count; i++)
						{
							double left, right, bottom, top;
							Imports.FPDFText_GetCharBox(textPage, i, out left, out right, out bottom, out top);
							char character = (char)(text[2 * i] | text[2 * i + 1] << 8);
							list.Add(new CharacterWithRectangle(this, character, ToPageUnits(left, top, right, bottom)));
						}
						Imports.FPDFText_ClosePage(textPage);
						characters = list;
					}
					return characters;
				}
			}
		}

		/// <summary>
		/// The link annotations of the page with where they lead.
		/// </summary>
		public IEnumerable<PdfPageLink> LinkElements
		{
			get
			{
				lock (NativeMethods.SyncRoot)
				{
					if (links == null)
					{
						links = new List<PdfPageLink>();
						int position = 0;
						IntPtr annot;
						while (Imports.FPDFLink_Enumerate(Handle, ref position, out annot))
						{
							IntPtr dest = Imports.FPDFLink_GetDest(document.Handle, annot);
							IntPtr action = Imports.FPDFLink_GetAction(annot);
							PdfAction pdfAction = null;
							if (action != IntPtr.Zero)
							{
								uint type = Imports.FPDFAction_GetType(action);
								string value = null;
								if (type == 1 && dest == IntPtr.Zero)
									dest = Imports.FPDFAction_GetDest(document.Handle, action);
								if (type == 3)
								{
									uint size = Imports.FPDFAction_GetURIPath(document.Handle, action, null, 0);
									byte[] uri = new byte[size];
									Imports.FPDFAction_GetURIPath(document.Handle, action, uri, size);
									value = System.Text.Encoding.UTF8.GetString(uri).TrimEnd('\0');
								}
								if (type == 2 || type == 4)
								{
									uint size = Imports.FPDFAction_GetFilePath(action, null, 0);
									byte[] path = new byte[size];
									Imports.FPDFAction_GetFilePath(action, path, size);
									value = System.Text.Encoding.UTF8.GetString(path).TrimEnd('\0');
								}
								pdfAction = new PdfAction(type, value);
							}
							NativeMethods.FS_RECTF rect = new NativeMethods.FS_RECTF();
							Imports.FPDFLink_GetAnnotRect(annot, rect);
							PdfPageLink link = new PdfPageLink(new PdfDestination(document.GetPageNumber(dest)), pdfAction);
							link.Handle = annot;
							link.ElementType = PageElementType.Link;
							link.PageNumber = PageNumber;
							link.Rectangle = ToPageUnits(rect.left, rect.top, rect.right, rect.bottom);
							link.Value = link.Destination.Value == null ? null : link.Destination.Value.ToString();
							links.Add(link);
						}
					}
					return links;
				}
			}
		}

		/// <summary>
		/// The URLs written in the page text (PdfWebLink elements).
		/// </summary>
		public IEnumerable<PageElement> WebLinkElements
		{
			get
			{
				lock (NativeMethods.SyncRoot)
				{
					if (webLinks == null)
					{
						List<PageElement> list = new List<PageElement>();
						IntPtr textPage = Imports.FPDFText_LoadPage(Handle);
						IntPtr linkList = Imports.FPDFLink_LoadWebLinks(textPage);
						int count = Imports.FPDFLink_CountWebLinks(linkList);
						for (int i = 0; i < count; i++)
						{
							int length = Imports.FPDFLink_GetURL(linkList, i, null, 0);
							byte[] url = new byte[length * 2];
							Imports.FPDFLink_GetURL(linkList, i, url, length);
							List<RectangleF> rectangles = new List<RectangleF>();
							int rectCount = Imports.FPDFLink_CountRects(linkList, i);
							for (int j = 0; j < rectCount; j++)
							{
								double left, top, right, bottom;
								Imports.FPDFLink_GetRect(linkList, i, j, out left, out top, out right, out bottom);
								rectangles.Add(ToPageUnits(left, top, right, bottom));
							}
							PdfWebLink webLink = new PdfWebLink(PdfPrintDocument.FromUtf16(url), rectangles);
							webLink.PageNumber = PageNumber;
							webLink.Rectangle = rectangles.Count > 0 ? rectangles[0] : RectangleF.Empty;
							list.Add(webLink);
						}
						Imports.FPDFLink_CloseWebLinks(linkList);
						Imports.FPDFText_ClosePage(textPage);
						webLinks = list;
					}
					return webLinks;
				}
			}
		}

		/// <summary>
		/// The image objects of the page, in drawing order.
		/// </summary>
		public List<PdfImageObject> ImageElements
		{
			get
			{
				lock (NativeMethods.SyncRoot)
				{
					if (images == null)
					{
						images = new List<PdfImageObject>();
						int count = Imports.FPDFPage_CountObjects(Handle);
						for (int i = 0; i < count; i++)
						{
							IntPtr obj = Imports.FPDFPage_GetObject(Handle, i);
							if (Imports.FPDFPageObj_GetType(obj) != (int)PdfEnum.FPDF_PAGE_OBJECT_TYPE.PDFPAGE_IMAGE)
								continue;
							float left, bottom, right, top;
							Imports.FPDFPageObj_GetBoundingBox(obj, new NativeMethods.FS_MATRIX { a = 1, d = 1 }, out left, out bottom, out right, out top);
							PdfImageObject image = new PdfImageObject();
							image.Handle = obj;
							image.ElementType = PageElementType.Image;
							image.PageNumber = PageNumber;
							image.Rectangle = ToPageUnits(left, top, right, bottom);
							images.Add(image);
						}
					}
					return images;
				}
			}
		}

		/// <summary>
		/// The screen's horizontal resolution in DPI (96 where no screen can be asked).
		/// </summary>
		public static float GetDisplayResolution()
		{
			try
			{
				using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
					return g.DpiX;
			}
			catch (Exception)
			{
				return 96f;
			}
		}

		public void Dispose()
		{
			lock (NativeMethods.SyncRoot)
			{
				if (images != null)
				{
					foreach (PdfImageObject image in images)
						image.Dispose();
					images = null;
				}
				links = null;
				if (page != IntPtr.Zero)
				{
					Imports.FPDF_ClosePage(page);
					page = IntPtr.Zero;
				}
			}
		}
	}
}
