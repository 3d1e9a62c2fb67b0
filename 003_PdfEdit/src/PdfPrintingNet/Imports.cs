/*
 * Gives the rest of the program managed entry points into a PDFium build that is supplied as raw
 * bytes, either from embedded_pdfium.dll in the current directory or from a resource, and is
 * handed to an in-memory loader instead of being found on the DLL search path. Each wrapper logs,
 * asks GetDelegate for a delegate of the type registered for its export name, invokes it and logs
 * again. GetDelegate goes through GetPDFMethod, which builds the name-to-delegate-type registry on
 * first use and loads the 32- or 64-bit image once, according to Helper.Is64BitProcess. On the
 * pointer path it then caches each export's address; with Helper.UseMemoryLoader2 set, lookup by
 * name is left to a DynamicNativeLibrary. All loader state sits in static fields, and
 * DisposeMemoryLoader releases it once native work is over.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PdfPrintingNet.Properties;
using DaldeRex;

namespace PdfPrintingNet
{
	internal static class Imports
	{
		/// <summary>
		/// Module pointer from NativeDllLoader32.MemoryLoadLibrary; it stays zero until a load
		/// returns non-zero, and while it is zero every LoadDLL32 call tries the load again.
		/// </summary>
		private static unsafe NativeDllLoader32.MEMORYMODULE* _mModule32;
		/// <summary>
		/// The 64-bit counterpart of _mModule32, filled by LoadDLL64 and released by
		/// DisposeMemoryLoader.
		/// </summary>
		private static unsafe NativeDll64Loader.MEMORYMODULE* _mModule64;
		/// <summary>
		/// DynamicNativeLibrary built by LoadLibrary32; used only when Helper.UseMemoryLoader2 is
		/// set in a 32-bit process.
		/// </summary>
		private static DynamicNativeLibrary _lib;
		private static DynamicNativeLibrary _lib64;
		/// <summary>
		/// Refers to whichever DynamicNativeLibrary was created last, and it is the object
		/// GetDelegate asks for functions by name on the UseMemoryLoader2 path. A process that
		/// always takes the same Is64BitProcess branch ends up with it equal to _lib or _lib64.
		/// </summary>
		private static DynamicNativeLibrary _dnl;
		/// <summary>
		/// Registry of export name, delegate type and resolved address. It stays empty until
		/// FindPDFMethod first runs. Entries are shared by all callers, so an address cached by
		/// LoadPDFMethod serves every later call for that name.
		/// </summary>
		private static List<MethodInfo> MethodsInfo = new List<MethodInfo>();


        internal static Dictionary<string,Type> delegateTypes = new Dictionary<string, Type>() {{ "FPDF_AddRef", typeof(FPDF_AddRefDelegate) }};

		/// <summary>
		/// Returns the cached 32-bit module and loads it only while the pointer is still zero. The
		/// relative file name resolves against the process's current directory, not the assembly's
		/// folder.
		/// </summary>
		unsafe private static NativeDllLoader32.MEMORYMODULE* LoadDLL32()
		{

			if ((IntPtr)_mModule32 == IntPtr.Zero)
			{
				DaldeRex.Log.Instance.Write("LoadDLL32", LogLevel.INFO);
				if (Helper.LoadFromDiskIntoMemory)
				{
					_mModule32 = NativeDllLoader32.MemoryLoadLibrary(System.IO.File.ReadAllBytes("embedded_pdfium.dll"));
				}
				else
				{
					_mModule32 = NativeDllLoader32.MemoryLoadLibrary(Properties.Resources.en32c);
				}
				// Logs True when the loader gave back a zero pointer; the field then stays zero,
				// so the next call repeats the whole load.
				DaldeRex.Log.Instance.Write("LoadDLL32m==0  - >" + ((IntPtr)_mModule32 == IntPtr.Zero).ToString(), LogLevel.INFO);
			}

			return _mModule32;
		}

		/// <summary>
		/// Same lazy pattern as LoadDLL32 with the 64-bit resource. The disk path uses the same
		/// file name for both bitnesses, so a file placed there must match the process that reads
		/// it.
		/// </summary>
		unsafe private static NativeDll64Loader.MEMORYMODULE* LoadDLL64()
		{
			if ((IntPtr)_mModule64 == IntPtr.Zero)
			{
				DaldeRex.Log.Instance.Write("LoadDLL64", LogLevel.INFO);

				if (Helper.LoadFromDiskIntoMemory)
				{
					_mModule64 = NativeDll64Loader.MemoryLoadLibrary(System.IO.File.ReadAllBytes("embedded_pdfium.dll"));
				}
				else
				{
					_mModule64 = NativeDll64Loader.MemoryLoadLibrary(Resources.en64c);
				}
				DaldeRex.Log.Instance.Write("LoadDLL64m==0  - >" + ((IntPtr)_mModule64 == IntPtr.Zero).ToString(), LogLevel.INFO);
			}

			return _mModule64;
		}

		/// <summary>
		/// Lazily constructs the 32-bit DynamicNativeLibrary and points _dnl at it. GetDelegate
		/// needs _dnl on this path. The assignment happens only on first construction, so _dnl is
		/// set exactly when _lib is first created.
		/// </summary>
		private static DynamicNativeLibrary LoadLibrary32()
		{
			if (_lib == null)
			{
				DaldeRex.Log.Instance.Write("LoadLibrary32", LogLevel.INFO);
				if (Helper.LoadFromDiskIntoMemory)
				{
					_lib = new DynamicNativeLibrary(System.IO.File.ReadAllBytes("embedded_pdfium.dll"));
				}
				else
				{
					_lib = new DynamicNativeLibrary(Properties.Resources.en32c);
				}
				DaldeRex.Log.Instance.Write("LoadLibrary32r==0  - >" + (_lib == null).ToString(), LogLevel.INFO);
				_dnl = _lib;
			}
			return _lib;
		}

		/// <summary>
		/// 64-bit twin of LoadLibrary32; setting _dnl here is what lets GetDelegate reach the
		/// 64-bit library by name.
		/// </summary>
		private static DynamicNativeLibrary LoadLibrary64()
		{
			if (_lib64 == null)
			{
				DaldeRex.Log.Instance.Write("LoadLibrary64", LogLevel.INFO);
				if (Helper.LoadFromDiskIntoMemory)
				{
					_lib64 = new DynamicNativeLibrary(System.IO.File.ReadAllBytes("embedded_pdfium.dll"));
				}
				else
				{
					_lib64 = new DynamicNativeLibrary(Properties.Resources.en64c);
				}

				DaldeRex.Log.Instance.Write("LoadLibrary64r==0  - >" + (_lib64 == null).ToString(), LogLevel.INFO);
				_dnl = _lib64;
			}
			return _lib64;
		}

		/// <summary>
		/// StringToHGlobalAnsi encodes with the system ANSI code page, which leaves plain ASCII
		/// export names such as FPDF_LoadPage byte-for-byte unchanged.
		/// </summary>
		private static unsafe byte* ConvertStringToAnsi(string name)
		{

			// Export names are narrow, NUL-terminated strings; the caller frees the memory.
			return (byte*)Marshal.StringToHGlobalAnsi(name).ToPointer();
		}

		/// <summary>
		/// Pairs each export name with the delegate type describing its native signature;
		/// GetDelegate can serve only names listed here. A new wrapper needs three matching pieces:
		/// a delegate type, an entry here spelled exactly like the export, and a cast to that same
		/// type in the wrapper. A different type here than in the cast makes the cast throw
		/// InvalidCastException.
		/// </summary>
		private static void AddMethodsToList()
		{
			// List position only decides how many comparisons FindPDFMethod makes; FPDF_AddRef, at
			// index 0, matches on the first comparison.
			MethodsInfo.Add(new MethodInfo("FPDF_AddRef", typeof(Imports.FPDF_AddRefDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_Release", typeof(Imports.FPDF_ReleaseDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_LoadMemDocument", typeof(Imports.FPDF_LoadMemDocumentDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_CloseDocument", typeof(Imports.FPDF_CloseDocumentDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_GetPageCount", typeof(Imports.FPDF_GetPageCountDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_GetDocPermissions", typeof(Imports.FPDF_GetDocPermissionsDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFDOC_InitFormFillEnvironment", typeof(Imports.FPDFDOC_InitFormFillEnvironmentDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_SetFormFieldHighlightColor", typeof(Imports.FPDF_SetFormFieldHighlightColorDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_SetFormFieldHighlightAlpha", typeof(Imports.FPDF_SetFormFieldHighlightAlphaDelegate)));
			MethodsInfo.Add(new MethodInfo("FORM_DoDocumentJSAction", typeof(Imports.FORM_DoDocumentJSActionDelegate)));
			MethodsInfo.Add(new MethodInfo("FORM_DoDocumentOpenAction", typeof(Imports.FORM_DoDocumentOpenActionDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFDOC_ExitFormFillEnvironment", typeof(Imports.FPDFDOC_ExitFormFillEnvironmentDelegate)));
			MethodsInfo.Add(new MethodInfo("FORM_DoDocumentAAction", typeof(Imports.FORM_DoDocumentAActionDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_LoadPage", typeof(Imports.FPDF_LoadPageDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFText_LoadPage", typeof(Imports.FPDFText_LoadPageDelegate)));
			MethodsInfo.Add(new MethodInfo("FORM_OnAfterLoadPage", typeof(Imports.FORM_OnAfterLoadPageDelegate)));
			MethodsInfo.Add(new MethodInfo("FORM_DoPageAAction", typeof(Imports.FORM_DoPageAActionDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_GetPageWidth", typeof(Imports.FPDF_GetPageWidthDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_GetPageHeight", typeof(Imports.FPDF_GetPageHeightDelegate)));
			MethodsInfo.Add(new MethodInfo("FORM_OnBeforeClosePage", typeof(Imports.FORM_OnBeforeClosePageDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFText_ClosePage", typeof(Imports.FPDFText_ClosePageDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_ClosePage", typeof(Imports.FPDF_ClosePageDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_RenderPage", typeof(Imports.FPDF_RenderPageDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_SetPrintMode", typeof(Imports.FPDF_SetPrintModeDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_RenderPageBitmap", typeof(Imports.FPDF_RenderPageBitmapDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_GetPageSizeByIndex", typeof(Imports.FPDF_GetPageSizeByIndexDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBitmap_CreateEx", typeof(Imports.FPDFBitmap_CreateExDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBitmap_FillRect", typeof(Imports.FPDFBitmap_FillRectDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBitmap_Destroy", typeof(Imports.FPDFBitmap_DestroyDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFText_FindStart", typeof(Imports.FPDFText_FindStartDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFText_GetSchResultIndex", typeof(Imports.FPDFText_GetSchResultIndexDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFText_GetSchCount", typeof(Imports.FPDFText_GetSchCountDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFText_GetText", typeof(Imports.FPDFText_GetTextDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFText_CountChars", typeof(Imports.FPDFText_CountCharsDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFText_GetCharBox", typeof(Imports.FPDFText_GetCharBoxDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFText_FindNext", typeof(Imports.FPDFText_FindNextDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFText_FindClose", typeof(Imports.FPDFText_FindCloseDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFLink_Enumerate", typeof(Imports.FPDFLink_EnumerateDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFLink_GetDest", typeof(Imports.FPDFLink_GetDestDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFDest_GetDestPageIndex", typeof(Imports.FPDFDest_GetDestPageIndexDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFLink_GetAnnotRect", typeof(Imports.FPDFLink_GetAnnotRectDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_PageToDevice", typeof(Imports.FPDF_PageToDeviceDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFLink_GetAction", typeof(Imports.FPDFLink_GetActionDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFAction_GetURIPath", typeof(Imports.FPDFAction_GetURIPathDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFAction_GetFilePath", typeof(Imports.FPDFAction_GetFilePathDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBookmark_GetFirstChild", typeof(Imports.FPDFBookmark_GetFirstChildDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBookmark_GetNextSibling", typeof(Imports.FPDFBookmark_GetNextSiblingDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBookmark_GetTitle", typeof(Imports.FPDFBookmark_GetTitleDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBookmark_GetAction", typeof(Imports.FPDFBookmark_GetActionDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBookmark_GetDest", typeof(Imports.FPDFBookmark_GetDestDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFAction_GetType", typeof(Imports.FPDFAction_GetTypeDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_FFLDraw", typeof(Imports.FPDF_FFLDrawDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_GetMetaText", typeof(Imports.FPDF_GetMetaTextDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_GetFileVersion", typeof(Imports.FPDF_GetFileVersionDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFText_CountRects", typeof(Imports.FPDFText_CountRectsDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFText_GetRect", typeof(Imports.FPDFText_GetRectDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFPageObj_GetType", typeof(Imports.FPDFPageObj_GetTypeDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFPage_CountObjects", typeof(Imports.FPDFPage_CountObjectsDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFPage_GetObject", typeof(Imports.FPDFPage_GetObjectDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFTextObj_CountChars", typeof(Imports.FPDFTextObj_CountCharsDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFTextObj_GetFont2", typeof(Imports.FPDFTextObj_GetFont2Delegate)));
			MethodsInfo.Add(new MethodInfo("FPDFFont_UnicodeFromCharCode", typeof(Imports.FPDFFont_UnicodeFromCharCodeDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFTextObj_GetCharCode", typeof(Imports.FPDFTextObj_GetCharCodeDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFTextObj_GetPos", typeof(Imports.FPDFTextObj_GetPosDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFPageObj_GetBoundingBox", typeof(Imports.FPDFPageObj_GetBoundingBoxDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBitmap_GetBuffer", typeof(Imports.FPDFBitmap_GetBufferDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBitmap_GetWidth", typeof(Imports.FPDFBitmap_GetWidthDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBitmap_GetHeight", typeof(Imports.FPDFBitmap_GetHeightDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBitmap_GetStride", typeof(Imports.FPDFBitmap_GetStrideDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBitmap_GetFormat", typeof(Imports.FPDFBitmap_GetFormatDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBitmap_GetPaletteSize", typeof(Imports.FPDFBitmap_GetPaletteSizeDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBitmap_GetBPP", typeof(Imports.FPDFBitmap_GetBPPDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFBitmap_GetPaletteEntry", typeof(Imports.FPDFBitmap_GetPaletteEntryDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFImageObj_GetBitmap", typeof(Imports.FPDFImageObj_GetBitmapDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFLink_LoadWebLinks", typeof(Imports.FPDFLink_LoadWebLinksDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFLink_CloseWebLinks", typeof(Imports.FPDFLink_CloseWebLinksDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFLink_CountWebLinks", typeof(Imports.FPDFLink_CountWebLinksDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFLink_GetURL", typeof(Imports.FPDFLink_GetURLDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFLink_CountRects", typeof(Imports.FPDFLink_CountRectsDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFLink_GetRect", typeof(Imports.FPDFLink_GetRectDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFAction_GetDest", typeof(Imports.FPDFAction_GetDestDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_GetPageDisplayMatrix", typeof(Imports.FPDF_GetPageDisplayMatrixDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_LoadXFA", typeof(Imports.FPDF_LoadXFADelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_GetFormType", typeof(Imports.FPDF_GetFormTypeDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFPage_GetAnnotCount", typeof(Imports.FPDFPage_GetAnnotCountDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFPage_GetAnnot", typeof(Imports.FPDFPage_GetAnnotDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFAnnot_GetObject", typeof(Imports.FPDFAnnot_GetObjectDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFPage_Flatten", typeof(Imports.FPDFPage_FlattenDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_SaveAsCopy", typeof(Imports.FPDF_SaveAsCopyDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_CopyViewerPreferences", typeof(Imports.FPDF_CopyViewerPreferencesDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_CreateNewDocument", typeof(Imports.FPDF_CreateNewDocumentDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_ImportPages", typeof(Imports.FPDF_ImportPagesDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_SetSandBoxPolicy", typeof(Imports.FPDF_SetSandBoxPolicyDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDF_GetLastError", typeof(Imports.FPDF_GetLastErrorDelegate)));
			MethodsInfo.Add(new MethodInfo("FPDFFont_GetBaseFontName", typeof(Imports.FPDFFont_GetBaseFontNameDelegate)));

		}

		/// <summary>
		/// Linear search using string.Equals, which is ordinal and case-sensitive, so
		/// "fpdf_loadpage" would not match FPDF_LoadPage. It returns null for an unregistered name,
		/// and with a duplicated name the earlier entry wins. Cost grows with position:
		/// FPDFFont_GetBaseFontName, registered last, is reached only after every other entry has
		/// been compared.
		/// </summary>
		private static MethodInfo FindPDFMethod(string name)
		{
			// The registry is built lazily on the first lookup; the Count test works because
			// AddMethodsToList always adds entries, so it runs only once.
			if (MethodsInfo.Count == 0)
			{
				AddMethodsToList();
			}
			for (int i = 0; i < MethodsInfo.Count; i++)
			{
				if (MethodsInfo[i].Name.Equals(name))
				{
					return MethodsInfo[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Load first, then find: LoadPDFMethod fills the Address of the very MethodInfo object
		/// that the second lookup returns, so the caller sees the resolved address. For an
		/// unregistered name both steps find nothing and null comes back.
		/// </summary>
		private static MethodInfo GetPDFMethod(string name)
		{
			LoadPDFMethod(name);
			return FindPDFMethod(name);
		}

		/// <summary>
		/// Does work only while the entry's Address is null. On the pointer path each export is
		/// therefore resolved once, and later calls stop at the Address check.
		/// </summary>
		private static unsafe void LoadPDFMethod(string name)
		{
			MethodInfo method = FindPDFMethod(name);
			if (method == null)
			{
				return;
			}

			if (method.Address == null)
			{
				DaldeRex.Log.Instance.Write("LoadPDFMethod ==null   - >" + name, LogLevel.INFO);
				// A 32-bit image cannot run inside a 64-bit process, so the branch keeps the two
				// loaders, modules and resources apart.
				if (!Helper.Is64BitProcess)
				{
					// On this path only the library is ensured; Address is never set, so this
					// branch runs and logs on every call, and GetDelegate resolves the name
					// through _dnl instead.
					if (Helper.UseMemoryLoader2)
					{
						_lib = LoadLibrary32();
						return;
					}

					NativeDllLoader32.MEMORYMODULE* mod = LoadDLL32();
					// MemoryGetProcAddress takes the export name as a NUL-terminated narrow
					// string; the unmanaged copy is freed straight after the lookup.
					byte* procName = ConvertStringToAnsi(name);
					method.Address = NativeDllLoader32.MemoryGetProcAddress(mod, procName);
					Marshal.FreeHGlobal((IntPtr)procName);
				}
				else
				{
					if (Helper.UseMemoryLoader2)
					{
						_lib64 = LoadLibrary64();
						return;
					}

					// 64-bit counterpart of the lookup above, with the same allocate, look up and
					// free sequence for the name.
					NativeDll64Loader.MEMORYMODULE* mod = LoadDLL64();
					byte* procName = ConvertStringToAnsi(name);
					method.Address = NativeDll64Loader.MemoryGetProcAddress(mod, procName);
					Marshal.FreeHGlobal((IntPtr)procName);
				}
			}
		}

		/// <summary>
		/// Entry and exit tracing gated by Helper.LogPdfium. The callers still build the
		/// concatenated message before this check runs.
		/// </summary>
		internal static void WriteToLog(string text)
		{
			if (Helper.LogPdfium)
			{
				DaldeRex.Log.Instance.Write(text, LogLevel.INFO);
			}
		}

		/// <summary>
		/// Releases the raw modules first, then the DynamicNativeLibrary instances. Call it only
		/// after all native work is finished, since every wrapper runs code inside the images
		/// released here.
		/// </summary>
		internal static unsafe void DisposeMemoryLoader()
		{
			if ((IntPtr)_mModule32 != IntPtr.Zero)
			{
				NativeDllLoader32.MemoryFreeLibrary(_mModule32);
			}
			if ((IntPtr)_mModule64 != IntPtr.Zero)
			{
				NativeDll64Loader.MemoryFreeLibrary(_mModule64);
			}

			if (_dnl != null)
				_dnl.Dispose();

			if (_lib != null)
				_lib.Dispose();

			if (_lib64 != null)
				_lib64.Dispose();
		}

		/// <summary>
		/// Resolves the export through GetPDFMethod and wraps it in a delegate of the registered
		/// type. Nothing here caches the delegate; only the address is cached, and only on the
		/// pointer path. This log line is written on every request at INFO, whatever
		/// Helper.LogPdfium says. A name missing from the registry leaves mi null, and the member
		/// access then throws NullReferenceException.
		/// </summary>
		unsafe internal static Delegate GetDelegate(string name)
		{
			DaldeRex.Log.Instance.Write("GetDelegate-->>" + name, LogLevel.INFO);

			var mi = GetPDFMethod(name);
			// Address was never filled on this path, so the function is found by name through
			// _dnl, which GetPDFMethod has just made non-null via LoadLibrary32 or LoadLibrary64.
			if (Helper.UseMemoryLoader2)
				return _dnl.GetDelegateForFunction(mi.Name, mi.DelegateType);


			// The cached pointer is widened to IntPtr and bound to the registered delegate type.
			// These delegate types carry no UnmanagedFunctionPointer attribute, so the platform
			// default calling convention applies, which is stdcall in a 32-bit Windows process.
			return Marshal.GetDelegateForFunctionPointer(
			   new System.IntPtr((char*)mi.Address),
			   mi.DelegateType);

		}

		/// <summary>
		/// The delegate types below mirror the native signatures parameter by parameter. Native
		/// code reads arguments by position and size, so an int where a pointer-sized value is
		/// expected would misalign the arguments that follow it in a 64-bit process. Enum
		/// parameters such as this one travel as their underlying integer value.
		/// </summary>
		internal delegate void FORM_DoDocumentAActionDelegate(IntPtr p0, PdfEnum.FPDFDOC_AACTION p1);

		internal delegate void FORM_DoDocumentJSActionDelegate(IntPtr p0);

		internal delegate void FORM_DoDocumentOpenActionDelegate(IntPtr p0);

		internal delegate void FORM_DoPageAActionDelegate(IntPtr p0, IntPtr p1, PdfEnum.FPDFPAGE_AACTION p2);

		internal delegate void FORM_OnAfterLoadPageDelegate(IntPtr p0, IntPtr p1);

		internal delegate void FORM_OnBeforeClosePageDelegate(IntPtr p0, IntPtr p1);

		internal delegate IntPtr FPDFAction_GetDestDelegate(IntPtr p0, IntPtr p1);

		/// <summary>
		/// The byte[] is passed as a pointer to its first element and stays pinned only for the
		/// duration of the call, so native code must not keep the pointer.
		/// </summary>
		internal delegate uint FPDFAction_GetFilePathDelegate(IntPtr p0, [MarshalAs(UnmanagedType.LPArray)] byte[] p1, uint p2);

		internal delegate uint FPDFAction_GetTypeDelegate(IntPtr p0);

		internal delegate uint FPDFAction_GetURIPathDelegate(IntPtr p0, IntPtr p1, [MarshalAs(UnmanagedType.LPArray)] byte[] p2, uint p3);

		internal delegate IntPtr FPDFAnnot_GetObjectDelegate(IntPtr p0, int p1);

		internal delegate IntPtr FPDFBitmap_CreateExDelegate(int p0, int p1, int p2, IntPtr p3, int p4);

		internal delegate IntPtr FPDFBitmap_DestroyDelegate(IntPtr p0);

		internal delegate void FPDFBitmap_FillRectDelegate(IntPtr p0, int p1, int p2, int p3, int p4, uint p5);

		internal delegate int FPDFBitmap_GetBPPDelegate(IntPtr p0);

		internal delegate IntPtr FPDFBitmap_GetBufferDelegate(IntPtr p0);

		internal delegate BitmapFormats FPDFBitmap_GetFormatDelegate(IntPtr p0);

		internal delegate int FPDFBitmap_GetHeightDelegate(IntPtr p0);

		internal delegate int FPDFBitmap_GetPaletteEntryDelegate(IntPtr p0, int p1);

		internal delegate int FPDFBitmap_GetPaletteSizeDelegate(IntPtr p0);

		internal delegate int FPDFBitmap_GetStrideDelegate(IntPtr p0);

		internal delegate int FPDFBitmap_GetWidthDelegate(IntPtr p0);

		internal delegate IntPtr FPDFBookmark_GetActionDelegate(IntPtr p0);

		internal delegate IntPtr FPDFBookmark_GetDestDelegate(IntPtr p0, IntPtr p1);

		internal delegate IntPtr FPDFBookmark_GetFirstChildDelegate(IntPtr p0, IntPtr p1);

		internal delegate IntPtr FPDFBookmark_GetNextSiblingDelegate(IntPtr p0, IntPtr p1);

		/// <summary>
		/// Even without MarshalAs, a byte[] parameter still marshals as a pointer to the array
		/// contents.
		/// </summary>
		internal delegate uint FPDFBookmark_GetTitleDelegate(IntPtr p0, byte[] p1, uint p2);

		internal delegate void FPDFDOC_ExitFormFillEnvironmentDelegate(IntPtr p0);

		internal delegate IntPtr FPDFDOC_InitFormFillEnvironmentDelegate(IntPtr p0, IntPtr p1);

		internal delegate uint FPDFDest_GetDestPageIndexDelegate(IntPtr p0, IntPtr p1);

		internal delegate char FPDFFont_UnicodeFromCharCodeDelegate(IntPtr p0, [MarshalAs(UnmanagedType.I4)] int p1);

		internal delegate IntPtr FPDFImageObj_GetBitmapDelegate(IntPtr p0);

		internal delegate void FPDFLink_CloseWebLinksDelegate(IntPtr p0);

		internal delegate int FPDFLink_CountRectsDelegate(IntPtr p0, int p1);

		internal delegate int FPDFLink_CountWebLinksDelegate(IntPtr p0);

		/// <summary>
		/// A bool return marshals by default as a 4-byte Win32 BOOL, where any non-zero value is
		/// true. ref int is both read and written, which the enumeration position needs.
		/// </summary>
		internal delegate bool FPDFLink_EnumerateDelegate(IntPtr p0, ref int p1, out IntPtr p2);

		internal delegate IntPtr FPDFLink_GetActionDelegate(IntPtr p0);

		internal delegate bool FPDFLink_GetAnnotRectDelegate(IntPtr p0, NativeMethods.FS_RECTF p1);

		internal delegate IntPtr FPDFLink_GetDestDelegate(IntPtr p0, IntPtr p1);

		/// <summary>
		/// The out doubles are filled in order from the native side, so the names the wrapper gives
		/// them decide which edge each value is reported as.
		/// </summary>
		internal delegate void FPDFLink_GetRectDelegate(IntPtr p0, int p1, int p2, out double p3, out double p4, out double p5, out double p6);

		internal delegate int FPDFLink_GetURLDelegate(IntPtr p0, int p1, [MarshalAs(UnmanagedType.LPArray)] byte[] p2, int p3);

		internal delegate IntPtr FPDFLink_LoadWebLinksDelegate(IntPtr p0);

		internal delegate void FPDFPageObj_GetBoundingBoxDelegate(IntPtr p0, [MarshalAs(UnmanagedType.LPStruct)] NativeMethods.FS_MATRIX p1, out float p2, out float p3, out float p4, out float p5);

		internal delegate int FPDFPageObj_GetTypeDelegate(IntPtr p0);

		internal delegate int FPDFPage_CountObjectsDelegate(IntPtr p0);

		internal delegate int FPDFPage_FlattenDelegate(IntPtr p0, int p1);

		internal delegate int FPDFPage_GetAnnotCountDelegate(IntPtr p0);

		internal delegate IntPtr FPDFPage_GetAnnotDelegate(IntPtr p0, int p1);

		internal delegate IntPtr FPDFPage_GetObjectDelegate(IntPtr p0, int p1);

		internal delegate int FPDFTextObj_CountCharsDelegate(IntPtr p0);

		internal delegate void FPDFTextObj_GetCharCodeDelegate(IntPtr p0, int p1, out int p2);

		internal delegate IntPtr FPDFTextObj_GetFont2Delegate(IntPtr p0);

		internal delegate void FPDFTextObj_GetPosDelegate(IntPtr p0, [MarshalAs(UnmanagedType.R4)] out float p1, [MarshalAs(UnmanagedType.R4)] out float p2);

		internal delegate void FPDFText_ClosePageDelegate(IntPtr p0);

		internal delegate int FPDFText_CountCharsDelegate(IntPtr p0);

		internal delegate int FPDFText_CountRectsDelegate(IntPtr p0, int p1, int p2);
		internal delegate void FPDFText_FindCloseDelegate(IntPtr p0);

		internal delegate bool FPDFText_FindNextDelegate(IntPtr p0);

		/// <summary>
		/// findWhat goes to native code as a pointer to the byte array; the wrapper does no
		/// encoding, so the caller supplies the bytes ready to use.
		/// </summary>
		internal delegate IntPtr FPDFText_FindStartDelegate(IntPtr p0, byte[] p1, PdfEnum.FPDF_SEARCH_FLAGS p2, int p3);

		internal delegate void FPDFText_GetCharBoxDelegate(IntPtr p0, int p1, out double p2, out double p3, out double p4, out double p5);

		internal delegate void FPDFText_GetRectDelegate(IntPtr p0, int p1, [MarshalAs(UnmanagedType.R8)] out double p2, [MarshalAs(UnmanagedType.R8)] out double p3, [MarshalAs(UnmanagedType.R8)] out double p4, [MarshalAs(UnmanagedType.R8)] out double p5);

		internal delegate int FPDFText_GetSchCountDelegate(IntPtr p0);

		internal delegate int FPDFText_GetSchResultIndexDelegate(IntPtr p0);

		internal delegate int FPDFText_GetTextDelegate(IntPtr p0, int p1, int p2, byte[] p3);

		internal delegate IntPtr FPDFText_LoadPageDelegate(IntPtr p0);

		internal delegate void FPDF_AddRefDelegate();
		internal delegate void FPDF_CloseDocumentDelegate(IntPtr p0);

		internal delegate void FPDF_ClosePageDelegate(IntPtr p0);

		internal delegate bool FPDF_CopyViewerPreferencesDelegate(IntPtr p0, IntPtr p1);

		internal delegate IntPtr FPDF_CreateNewDocumentDelegate();
		internal delegate void FPDF_FFLDrawDelegate(IntPtr p0, IntPtr p1, IntPtr p2, int p3, int p4, int p5, int p6, int p7, PdfEnum.FPDF p8);

		internal delegate uint FPDF_GetDocPermissionsDelegate(IntPtr p0);

		internal delegate int FPDF_GetFileVersionDelegate(IntPtr p0, [MarshalAs(UnmanagedType.I4)] out int p1);
		internal delegate int FPDF_GetFormTypeDelegate(IntPtr p0);

		/// <summary>
		/// LPStr makes a NUL-terminated ANSI copy of the tag for the duration of the call.
		/// </summary>
		internal delegate int FPDF_GetMetaTextDelegate(IntPtr p0, [MarshalAs(UnmanagedType.LPStr)] string p1, [MarshalAs(UnmanagedType.LPArray)] byte[] p2, int p3);

		internal delegate int FPDF_GetPageCountDelegate(IntPtr p0);
		internal delegate void FPDF_GetPageDisplayMatrixDelegate(IntPtr p0, int p1, int p2, int p3, int p4, int p5, out double p6, out double p7, out double p8, out double p9, out double p10, out double p11);

		internal delegate double FPDF_GetPageHeightDelegate(IntPtr p0);

		internal delegate int FPDF_GetPageSizeByIndexDelegate(IntPtr p0, int p1, out double p2, out double p3);

		internal delegate double FPDF_GetPageWidthDelegate(IntPtr p0);

		internal delegate bool FPDF_ImportPagesDelegate(IntPtr p0, IntPtr p1, [MarshalAs(UnmanagedType.LPStr)] string p2, int p3);

		/// <summary>
		/// The password string uses the default ANSI marshaling for delegate strings, and a null
		/// password is passed as a null pointer.
		/// </summary>
		internal delegate IntPtr FPDF_LoadMemDocumentDelegate(IntPtr p0, int p1, string p2);
		/// <summary>
		/// A SafeHandle argument marshals as its handle value while holding a reference that keeps
		/// the handle from being released during the call.
		/// </summary>
		internal delegate IntPtr FPDF_LoadMemDocumentDelegate2(SafeHandle p0, int p1, string p2);

		internal delegate IntPtr FPDF_LoadPageDelegate(IntPtr p0, int p1);

		internal delegate bool FPDF_LoadXFADelegate(IntPtr p0);

		internal delegate void FPDF_PageToDeviceDelegate(IntPtr p0, int p1, int p2, int p3, int p4, int p5, double p6, double p7, out int p8, out int p9);

		internal delegate void FPDF_ReleaseDelegate();

		internal delegate void FPDF_RenderPageBitmapDelegate(IntPtr p0, IntPtr p1, int p2, int p3, int p4, int p5, int p6, PdfEnum.FPDF p7);

		internal delegate void FPDF_RenderPageDelegate(IntPtr p0, IntPtr p1, int p2, int p3, int p4, int p5, int p6, PdfEnum.FPDF p7, out int p8);
		internal delegate bool FPDF_SaveAsCopyDelegate(IntPtr p0, [MarshalAs(UnmanagedType.LPStruct)] FPDF_FILEWRITE p1, int p2);

		internal delegate void FPDF_SetFormFieldHighlightAlphaDelegate(IntPtr p0, byte p1);

		internal delegate void FPDF_SetFormFieldHighlightColorDelegate(IntPtr p0, int p1, uint p2);

		internal delegate int FPDF_SetPrintModeDelegate(int p0);
		/// <summary>
		/// MarshalAs Bool sends the flag as a 4-byte value, 1 for true and 0 for false.
		/// </summary>
		internal delegate void FPDF_SetSandBoxPolicyDelegate(uint p0, [MarshalAs(UnmanagedType.Bool)] bool p1);
		internal delegate uint FPDF_GetLastErrorDelegate();
		/// <summary>
		/// UIntPtr matches a native size_t: 4 bytes in a 32-bit process and 8 in a 64-bit one.
		/// </summary>
		internal delegate UIntPtr FPDFFont_GetBaseFontNameDelegate(IntPtr p0, [MarshalAs(UnmanagedType.LPArray)] byte[] p1, UIntPtr p2);
		/// <summary>
		/// Like every wrapper below, this logs entry, fetches the delegate, calls it and logs exit.
		/// If GetDelegate or the native call throws, the Exit line is skipped, so a trace with
		/// Entry but no Exit marks the failing step. MarshalAs on an ordinary managed method has no
		/// effect on the call; the marshaling comes from the delegate type's own attributes.
		/// </summary>
		internal static bool FPDF_SaveAsCopy(IntPtr document, [MarshalAs(UnmanagedType.LPStruct)] FPDF_FILEWRITE write, int flags)
		{
			string methodName = "FPDF_SaveAsCopy";
			WriteToLog(methodName + ":Entry");

			bool result = ((FPDF_SaveAsCopyDelegate)GetDelegate(methodName))(document, write, flags);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Unlike the WriteToLog wrappers, this one always logs through Log.Instance, whatever
		/// Helper.LogPdfium is set to.
		/// </summary>
		internal static void FPDF_AddRef()
		{
			string methodName = "FPDF_AddRef";
			Log.Instance.Write(methodName + ":Entry", LogLevel.INFO);

			(((FPDF_AddRefDelegate)GetDelegate(methodName)))();
			Log.Instance.Write(methodName + ":Exit", LogLevel.INFO);

		}

		/// <summary>
		/// Same unconditional logging as FPDF_AddRef, bypassing the LogPdfium switch.
		/// </summary>
		internal static void FPDF_Release()
		{
			string methodName = "FPDF_Release";
			Log.Instance.Write(methodName + ":Entry", LogLevel.INFO);

			(((FPDF_ReleaseDelegate)GetDelegate(methodName)))();
			Log.Instance.Write(methodName + ":Exit", LogLevel.INFO);

		}

		/// <summary>
		/// Pages and any form-fill handle belong to the document. Close the pages and call
		/// FPDFDOC_ExitFormFillEnvironment before this call, because those handles are not valid
		/// once the document is gone.
		/// </summary>
		internal static void FPDF_CloseDocument(IntPtr document)
		{
			string methodName = "FPDF_CloseDocument";
			WriteToLog(methodName + ":Entry");

			(((FPDF_CloseDocumentDelegate)GetDelegate(methodName)))(document);
			WriteToLog(methodName + ":Exit");

		}
		/// <summary>
		/// The native BOOL comes back through the delegate's default bool marshaling, so any
		/// non-zero result reads as true.
		/// </summary>
		internal static bool FPDF_LoadXFA(IntPtr document)
		{
			string methodName = "FPDF_LoadXFA";
			WriteToLog(methodName + ":Entry");

			bool result = ((FPDF_LoadXFADelegate)GetDelegate(methodName))(document);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// In PDFium, nFlag 0 flattens for normal display and 1 for print. The result is 0 on
		/// failure, 1 on success and 2 when the page had nothing to flatten.
		/// </summary>
		internal static int FPDFPage_Flatten(IntPtr page, int nFlag)
		{
			string methodName = "FPDFPage_Flatten";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFPage_FlattenDelegate)GetDelegate(methodName))(page, nFlag);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// PDFium reports 0 for no form, 1 for an AcroForm, and 2 or 3 for the two XFA variants; a
		/// caller can use 0 to skip setting up a form-fill environment.
		/// </summary>
		internal static int FPDF_GetFormType(IntPtr document)
		{
			string methodName = "FPDF_GetFormType";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDF_GetFormTypeDelegate)GetDelegate(methodName))(document);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Valid indexes for FPDF_LoadPage and FPDF_GetPageSizeByIndex run from 0 to count minus 1;
		/// a count of 3 allows 0, 1 and 2.
		/// </summary>
		internal static int FPDF_GetPageCount(IntPtr document)
		{
			string methodName = "FPDF_GetPageCount";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDF_GetPageCountDelegate)GetDelegate(methodName))(document);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Returns the permission bit field as an unsigned value, so high bits do not turn the
		/// result negative.
		/// </summary>
		internal static uint FPDF_GetDocPermissions(IntPtr document)
		{
			string methodName = "FPDF_GetDocPermissions";
			WriteToLog(methodName + ":Entry");

			uint result = ((FPDF_GetDocPermissionsDelegate)GetDelegate(methodName))(document);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// formInfo points to the caller's form-fill callback structure. PDFium keeps using it, so
		/// it must stay at the same address until FPDFDOC_ExitFormFillEnvironment. The returned
		/// handle is what the FORM_ calls and FPDF_FFLDraw expect.
		/// </summary>
		internal static IntPtr FPDFDOC_InitFormFillEnvironment(IntPtr document, IntPtr formInfo)
		{
			string methodName = "FPDFDOC_InitFormFillEnvironment";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFDOC_InitFormFillEnvironmentDelegate)GetDelegate(methodName))(document, formInfo);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// In PDFium a fieldType of 0 applies the color to every field type, and the color is
		/// packed as 0xRRGGBB, so 0xFFE4DD is a light pink.
		/// </summary>
		internal static void FPDF_SetFormFieldHighlightColor(IntPtr hHandle, int fieldType, uint color)
		{
			string methodName = "FPDF_SetFormFieldHighlightColor";
			WriteToLog(methodName + ":Entry");

			(((FPDF_SetFormFieldHighlightColorDelegate)GetDelegate(methodName)))(hHandle, fieldType, color);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Alpha runs from 0 for invisible to 255 for opaque; the byte parameter keeps callers
		/// inside that range.
		/// </summary>
		internal static void FPDF_SetFormFieldHighlightAlpha(IntPtr hHandle, byte alpha)
		{
			string methodName = "FPDF_SetFormFieldHighlightAlpha";
			WriteToLog(methodName + ":Entry");

			(((FPDF_SetFormFieldHighlightAlphaDelegate)GetDelegate(methodName)))(hHandle, alpha);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Runs the document-level JavaScript through the form handle, so it needs a live handle
		/// from FPDFDOC_InitFormFillEnvironment.
		/// </summary>
		internal static void FORM_DoDocumentJSAction(IntPtr hHandle)
		{
			string methodName = "FORM_DoDocumentJSAction";
			WriteToLog(methodName + ":Entry");

			(((FORM_DoDocumentJSActionDelegate)GetDelegate(methodName)))(hHandle);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Triggers the document's open action through the same form handle; it belongs after the
		/// environment is initialized.
		/// </summary>
		internal static void FORM_DoDocumentOpenAction(IntPtr hHandle)
		{
			string methodName = "FORM_DoDocumentOpenAction";
			WriteToLog(methodName + ":Entry");

			(((FORM_DoDocumentOpenActionDelegate)GetDelegate(methodName)))(hHandle);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// After this call the handle is released, and no FORM_ call or FPDF_FFLDraw may use it
		/// again.
		/// </summary>
		internal static void FPDFDOC_ExitFormFillEnvironment(IntPtr hHandle)
		{
			string methodName = "FPDFDOC_ExitFormFillEnvironment";
			WriteToLog(methodName + ":Entry");

			(((FPDFDOC_ExitFormFillEnvironmentDelegate)GetDelegate(methodName)))(hHandle);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// The enum value is passed as its integer, selecting which document-level additional
		/// action to run.
		/// </summary>
		internal static void FORM_DoDocumentAAction(IntPtr hHandle, PdfEnum.FPDFDOC_AACTION aaType)
		{
			string methodName = "FORM_DoDocumentAAction";
			WriteToLog(methodName + ":Entry");

			(((FORM_DoDocumentAActionDelegate)GetDelegate(methodName)))(hHandle, aaType);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Returns a zero handle when the page cannot be loaded, for example an index outside 0 to
		/// FPDF_GetPageCount minus 1. Each loaded page must later go through FPDF_ClosePage.
		/// </summary>
		internal static IntPtr FPDF_LoadPage(IntPtr document, int page_index)
		{
			string methodName = "FPDF_LoadPage";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDF_LoadPageDelegate)GetDelegate(methodName))(document, page_index);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Takes a page from FPDF_LoadPage and returns a text-page handle. That handle must be
		/// closed with FPDFText_ClosePage before the page itself is closed.
		/// </summary>
		internal static IntPtr FPDFText_LoadPage(IntPtr hHandle)
		{
			string methodName = "FPDFText_LoadPage";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFText_LoadPageDelegate)GetDelegate(methodName))(hHandle);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Tells the form layer a page is loaded; the page comes first and the form handle second,
		/// which is the reverse of FORM_DoDocumentAAction's single-handle shape.
		/// </summary>
		internal static void FORM_OnAfterLoadPage(IntPtr hPage, IntPtr hHandle)
		{
			string methodName = "FORM_OnAfterLoadPage";
			WriteToLog(methodName + ":Entry");

			(((FORM_OnAfterLoadPageDelegate)GetDelegate(methodName)))(hPage, hHandle);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Runs a page-level additional action; the page and form handle must both still be open.
		/// </summary>
		internal static void FORM_DoPageAAction(IntPtr hPage, IntPtr hHandle, PdfEnum.FPDFPAGE_AACTION aaType)
		{
			string methodName = "FORM_DoPageAAction";
			WriteToLog(methodName + ":Entry");

			(((FORM_DoPageAActionDelegate)GetDelegate(methodName)))(hPage, hHandle, aaType);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// PDF page sizes are in points, 1/72 inch, so an A4 page reports about 595 here.
		/// </summary>
		internal static double FPDF_GetPageWidth(IntPtr page)
		{
			string methodName = "FPDF_GetPageWidth";
			WriteToLog(methodName + ":Entry");

			double result = ((FPDF_GetPageWidthDelegate)GetDelegate(methodName))(page);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// A Letter page reports 792 points: 792 divided by 72 gives 11 inches, which at 96 dpi is
		/// 1056 pixels.
		/// </summary>
		internal static double FPDF_GetPageHeight(IntPtr page)
		{
			string methodName = "FPDF_GetPageHeight";
			WriteToLog(methodName + ":Entry");

			double result = ((FPDF_GetPageHeightDelegate)GetDelegate(methodName))(page);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Must run before FPDF_ClosePage, because the form layer still refers to the page while it
		/// detaches.
		/// </summary>
		internal static void FORM_OnBeforeClosePage(IntPtr page, IntPtr handle)
		{
			string methodName = "FORM_OnBeforeClosePage";
			WriteToLog(methodName + ":Entry");

			(((FORM_OnBeforeClosePageDelegate)GetDelegate(methodName)))(page, handle);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Frees the text page; search handles and web-link lists built on it should be closed
		/// before this.
		/// </summary>
		internal static void FPDFText_ClosePage(IntPtr hHandle)
		{
			string methodName = "FPDFText_ClosePage";
			WriteToLog(methodName + ":Entry");

			(((FPDFText_ClosePageDelegate)GetDelegate(methodName)))(hHandle);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Last step of page teardown: FORM_OnBeforeClosePage, then FPDFText_ClosePage, then this
		/// call.
		/// </summary>
		internal static void FPDF_ClosePage(IntPtr page)
		{
			string methodName = "FPDF_ClosePage";
			WriteToLog(methodName + ":Entry");

			(((FPDF_ClosePageDelegate)GetDelegate(methodName)))(page);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Renders straight to a Windows device context. rotate counts clockwise quarter turns from
		/// 0 to 3, so 1 means 90 degrees; the trailing out value is filled by the native call.
		/// </summary>
		internal static void FPDF_RenderPage(IntPtr dc, IntPtr page, int start_x, int start_y, int width, int height, int rotate, PdfEnum.FPDF flags, out int lastError)
		{
			string methodName = "FPDF_RenderPage";
			WriteToLog(methodName + ":Entry");

			((FPDF_RenderPageDelegate)GetDelegate(methodName))(dc, page, start_x, start_y, width, height, rotate, flags, out lastError);
			WriteToLog(methodName + ":Exit");

		}
		/// <summary>
		/// Logs the requested mode on entry in place of the plain Entry marker, so traces show
		/// which print mode was set.
		/// </summary>
		internal static int FPDF_SetPrintMode(int mode) 
		{
			string methodName = "FPDF_SetPrintMode";
			WriteToLog(methodName + ": with args Mode - " + mode.ToString());

			int result = ((FPDF_SetPrintModeDelegate)GetDelegate(methodName))(mode);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Draws into a PDFium bitmap within the start and size rectangle in pixels. An 8.5-inch
		/// page at 150 dpi fills a width of 8.5 times 150, which is 1275 pixels.
		/// </summary>
		internal static void FPDF_RenderPageBitmap(IntPtr bitmap, IntPtr page, int start_x, int start_y, int width, int height, int rotate, PdfEnum.FPDF flags)
		{
			string methodName = "FPDF_RenderPageBitmap";
			WriteToLog(methodName + ":Entry");

			(((FPDF_RenderPageBitmapDelegate)GetDelegate(methodName)))(bitmap, page, start_x, start_y, width, height, rotate, flags);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Reads a page's size in points without loading the page; a non-zero result means the out
		/// values are valid.
		/// </summary>
		internal static int FPDF_GetPageSizeByIndex(IntPtr document, int page_index, out double width, out double height)
		{
			string methodName = "FPDF_GetPageSizeByIndex";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDF_GetPageSizeByIndexDelegate)GetDelegate(methodName))(document, page_index, out width, out height);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// index runs from 0 to FPDFPage_GetAnnotCount minus 1 for the same page.
		/// </summary>
		internal static IntPtr FPDFPage_GetAnnot(IntPtr page, int index)
		{
			string methodName = "FPDFPage_GetAnnot";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFPage_GetAnnotDelegate)GetDelegate(methodName))(page, index);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Gives the upper bound for the index passed to FPDFPage_GetAnnot.
		/// </summary>
		internal static int FPDFPage_GetAnnotCount(IntPtr page)
		{
			string methodName = "FPDFPage_GetAnnotCount";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFPage_GetAnnotCountDelegate)GetDelegate(methodName))(page);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// A zero first_scan lets PDFium allocate the pixels, and stride is then ignored. Otherwise
		/// the caller's buffer must outlive the bitmap, and stride is bytes per row: 100 pixels at
		/// 4 bytes each gives 400.
		/// </summary>
		internal static IntPtr FPDFBitmap_CreateEx(int width, int height, int format, IntPtr first_scan, int stride)
		{
			string methodName = "FPDFBitmap_CreateEx";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFBitmap_CreateExDelegate)GetDelegate(methodName))(width, height, format, first_scan, stride);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// PDFium packs color as 0xAARRGGBB, so 0xFFFFFFFF fills opaque white, a common step before
		/// rendering a page onto the bitmap.
		/// </summary>
		internal static void FPDFBitmap_FillRect(IntPtr bitmap, int left, int top, int width, int height, uint color)
		{
			string methodName = "FPDFBitmap_FillRect";
			WriteToLog(methodName + ":Entry");

			(((FPDFBitmap_FillRectDelegate)GetDelegate(methodName)))(bitmap, left, top, width, height, color);
			WriteToLog(methodName + ":Exit");

		}
		/// <summary>
		/// Frees the bitmap; any pointer obtained from FPDFBitmap_GetBuffer is invalid afterwards
		/// unless the memory was supplied by the caller.
		/// </summary>
		internal static IntPtr FPDFBitmap_Destroy(IntPtr bitmap)
		{
			string methodName = "FPDFBitmap_Destroy";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFBitmap_DestroyDelegate)GetDelegate(methodName))(bitmap);
			WriteToLog(methodName + ":Exit");

			return result;

		}


		/// <summary>
		/// PDFium reads findWhat as UTF-16LE with a 2-byte terminator, so "ab" takes 6 bytes. The
		/// returned search handle must be released with FPDFText_FindClose.
		/// </summary>
		internal static IntPtr FPDFText_FindStart(IntPtr hHandle, byte[] findWhat, PdfEnum.FPDF_SEARCH_FLAGS flags, int startIndex)
		{
			string methodName = "FPDFText_FindStart";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFText_FindStartDelegate)GetDelegate(methodName))(hHandle, findWhat, flags, startIndex);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Meaningful only after FPDFText_FindNext has returned true; gives the character index
		/// where the current match starts.
		/// </summary>
		internal static int FPDFText_GetSchResultIndex(IntPtr findIndex)
		{
			string methodName = "FPDFText_GetSchResultIndex";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFText_GetSchResultIndexDelegate)GetDelegate(methodName))(findIndex);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Number of characters in the current match, paired with the start index to highlight it.
		/// </summary>
		internal static int FPDFText_GetSchCount(IntPtr findIndex)
		{
			string methodName = "FPDFText_GetSchCount";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFText_GetSchCountDelegate)GetDelegate(methodName))(findIndex);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// PDFium returns -1 on error, so a caller looping to this count should check for a
		/// negative value first.
		/// </summary>
		internal static int FPDFText_CountChars(IntPtr hHandle)
		{
			string methodName = "FPDFText_CountChars";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFText_CountCharsDelegate)GetDelegate(methodName))(hHandle);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// PDFium writes UTF-16LE, two bytes per character plus a terminator, so a count of 10
		/// needs 22 bytes. The result is the number of characters written, terminator included.
		/// </summary>
		internal static int FPDFText_GetText(IntPtr hHandle, int startIndex, int count, byte[] sValue)
		{
			string methodName = "FPDFText_GetText";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFText_GetTextDelegate)GetDelegate(methodName))(hHandle, startIndex, count, sValue);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Values arrive positionally as left, right, bottom, top, in page coordinates whose origin
		/// is the bottom-left corner.
		/// </summary>
		internal static void FPDFText_GetCharBox(IntPtr hHandle, int i, out double left, out double right, out double bottom, out double top)
		{
			string methodName = "FPDFText_GetCharBox";
			WriteToLog(methodName + ":Entry");

			(((FPDFText_GetCharBoxDelegate)GetDelegate(methodName)))(hHandle, i, out left, out right, out bottom, out top);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Advances the search and returns false when no further match exists, which ends a typical
		/// match loop.
		/// </summary>
		internal static bool FPDFText_FindNext(IntPtr findIndex)
		{
			string methodName = "FPDFText_FindNext";
			WriteToLog(methodName + ":Entry");

			bool result = ((FPDFText_FindNextDelegate)GetDelegate(methodName))(findIndex);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Releases the search handle created by FPDFText_FindStart.
		/// </summary>
		internal static void FPDFText_FindClose(IntPtr findIndex)
		{
			string methodName = "FPDFText_FindClose";
			WriteToLog(methodName + ":Entry");

			(((FPDFText_FindCloseDelegate)GetDelegate(methodName)))(findIndex);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// startPos should begin at 0; native code advances it, so passing the same variable each
		/// time walks all links until the call returns false.
		/// </summary>
		internal static bool FPDFLink_Enumerate(IntPtr page, ref int startPos, out IntPtr linkAnnot)
		{
			string methodName = "FPDFLink_Enumerate";
			WriteToLog(methodName + ":Entry");

			bool result = ((FPDFLink_EnumerateDelegate)GetDelegate(methodName))(page, ref startPos, out linkAnnot);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Returns zero when the link carries an action rather than a direct destination;
		/// FPDFLink_GetAction then covers the other case.
		/// </summary>
		internal static IntPtr FPDFLink_GetDest(IntPtr document, IntPtr linkAnnot)
		{
			string methodName = "FPDFLink_GetDest";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFLink_GetDestDelegate)GetDelegate(methodName))(document, linkAnnot);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Turns a destination into the zero-based index of its target page in the same document.
		/// </summary>
		internal static uint FPDFDest_GetDestPageIndex(IntPtr document, IntPtr dest)
		{
			string methodName = "FPDFDest_GetDestPageIndex";
			WriteToLog(methodName + ":Entry");

			uint result = ((FPDFDest_GetDestPageIndexDelegate)GetDelegate(methodName))(document, dest);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// The rectangle travels through the FS_RECTF argument exactly as the delegate declares it;
		/// the bool reports whether native code succeeded.
		/// </summary>
		internal static bool FPDFLink_GetAnnotRect(IntPtr linkAnnot, NativeMethods.FS_RECTF rect)
		{
			string methodName = "FPDFLink_GetAnnotRect";
			WriteToLog(methodName + ":Entry");

			bool result = ((FPDFLink_GetAnnotRectDelegate)GetDelegate(methodName))(linkAnnot, rect);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Maps a page point into the pixel rectangle given by start, size and rotation. For a 612
		/// by 792 page shown at 0, 0, 1275, 1650 with rotate 0, the page point (0, 792), the
		/// top-left corner, maps to device (0, 0).
		/// </summary>
		internal static void FPDF_PageToDevice(IntPtr page, int start_x, int start_y, int size_x, int size_y, int rotate, double page_x, double page_y, out int device_x, out int device_y)
		{
			string methodName = "FPDF_PageToDevice";
			WriteToLog(methodName + ":Entry");

			(((FPDF_PageToDeviceDelegate)GetDelegate(methodName)))(page, start_x, start_y, size_x, size_y, rotate, page_x, page_y, out device_x, out device_y);
			WriteToLog(methodName + ":Exit");

		}
		/// <summary>
		/// Returns the link's action handle, whose kind FPDFAction_GetType reports.
		/// </summary>
		internal static IntPtr FPDFLink_GetAction(IntPtr linkAnnot)
		{
			string methodName = "FPDFLink_GetAction";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFLink_GetActionDelegate)GetDelegate(methodName))(linkAnnot);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// The result is the byte length including the terminator, so a call with a zero length
		/// first gives the size to allocate; a path "abc" reports 4.
		/// </summary>
		internal static uint FPDFAction_GetURIPath(IntPtr document, IntPtr action, byte[] buffer, uint bufferLen)
		{
			string methodName = "FPDFAction_GetURIPath";
			WriteToLog(methodName + ":Entry");

			uint result = ((FPDFAction_GetURIPathDelegate)GetDelegate(methodName))(document, action, buffer, bufferLen);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Same two-call sizing as FPDFAction_GetURIPath: the returned length includes the
		/// terminator.
		/// </summary>
		internal static uint FPDFAction_GetFilePath(IntPtr action, byte[] buffer, uint bufferLen)
		{
			string methodName = "FPDFAction_GetFilePath";
			WriteToLog(methodName + ":Entry");

			uint result = ((FPDFAction_GetFilePathDelegate)GetDelegate(methodName))(action, buffer, bufferLen);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// A zero bookmark asks for the first top-level entry, so outline walks start here with
		/// IntPtr.Zero.
		/// </summary>
		internal static IntPtr FPDFBookmark_GetFirstChild(IntPtr document, IntPtr bookmark)
		{
			string methodName = "FPDFBookmark_GetFirstChild";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFBookmark_GetFirstChildDelegate)GetDelegate(methodName))(document, bookmark);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Returns zero after the last sibling, which ends a sibling loop at each outline level.
		/// </summary>
		internal static IntPtr FPDFBookmark_GetNextSibling(IntPtr document, IntPtr bookmark)
		{
			string methodName = "FPDFBookmark_GetNextSibling";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFBookmark_GetNextSiblingDelegate)GetDelegate(methodName))(document, bookmark);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// The title comes back as UTF-16LE and the result counts bytes including the 2-byte
		/// terminator, so "Intro" reports 12.
		/// </summary>
		internal static uint FPDFBookmark_GetTitle(IntPtr bookmark, byte[] buffer, uint bufLen)
		{
			string methodName = "FPDFBookmark_GetTitle";
			WriteToLog(methodName + ":Entry");

			uint result = ((FPDFBookmark_GetTitleDelegate)GetDelegate(methodName))(bookmark, buffer, bufLen);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Returns the bookmark's action handle when it has one, otherwise zero.
		/// </summary>
		internal static IntPtr FPDFBookmark_GetAction(IntPtr bookmark)
		{
			string methodName = "FPDFBookmark_GetAction";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFBookmark_GetActionDelegate)GetDelegate(methodName))(bookmark);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Returns a direct destination, or zero when the bookmark uses an action instead.
		/// </summary>
		internal static IntPtr FPDFBookmark_GetDest(IntPtr document, IntPtr bookmark)
		{
			string methodName = "FPDFBookmark_GetDest";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFBookmark_GetDestDelegate)GetDelegate(methodName))(document, bookmark);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// PDFium action kinds: 0 unsupported, 1 go-to in this document, 2 remote go-to, 3 URI, 4
		/// launch. A 3 leads to FPDFAction_GetURIPath and a 4 to FPDFAction_GetFilePath.
		/// </summary>
		internal static uint FPDFAction_GetType(IntPtr action)
		{
			string methodName = "FPDFAction_GetType";
			WriteToLog(methodName + ":Entry");

			uint result = ((FPDFAction_GetTypeDelegate)GetDelegate(methodName))(action);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// PDFium reads data_buf lazily, so the memory must stay valid and unchanged until
		/// FPDF_CloseDocument. size is an int, which caps a document at int.MaxValue bytes. A zero
		/// result means the load failed, and FPDF_GetLastError gives the reason.
		/// </summary>
		internal static IntPtr FPDF_LoadMemDocument(IntPtr data_buf, int size, string password)
		{
			string methodName = "FPDF_LoadMemDocument";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDF_LoadMemDocumentDelegate)GetDelegate(methodName))(data_buf, size, password);
			WriteToLog(methodName + ":Exit");

			return result;

		}
	
		/// <summary>
		/// tag names an info entry such as "Title". The buffer receives UTF-16LE, and the result
		/// counts bytes with the terminator, so "Report" gives 14 and an absent entry gives 2.
		/// </summary>
		internal static int FPDF_GetMetaText(IntPtr document, string tag, byte[] buffer, int buflen)
		{
			string methodName = "FPDF_GetMetaText";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDF_GetMetaTextDelegate)GetDelegate(methodName))(document, tag, buffer, buflen);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// On success fileVersion holds the version times ten, for example 17 for PDF 1.7; a zero
		/// result leaves it meaningless.
		/// </summary>
		internal static int FPDF_GetFileVersion(IntPtr doc, out int fileVersion)
		{
			string methodName = "FPDF_GetFileVersion";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDF_GetFileVersionDelegate)GetDelegate(methodName))(doc, out fileVersion);
			WriteToLog(methodName + ":Exit");

			return result;

		}


		/// <summary>
		/// Computes the rectangles covering the given character range; FPDFText_GetRect indexes
		/// into this most recent result, so this call must come first.
		/// </summary>
		internal static int FPDFText_CountRects(IntPtr hHandle, int startIndex, int count)
		{
			string methodName = "FPDFText_CountRects";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFText_CountRectsDelegate)GetDelegate(methodName))(hHandle, startIndex, count);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// rect runs from 0 to the last FPDFText_CountRects result minus 1, and its values come
		/// from the rectangles computed by that call.
		/// </summary>
		internal static void FPDFText_GetRect(IntPtr hHandle, int rect, out double left, out double right, out double bottom, out double top)
		{
			string methodName = "FPDFText_GetRect";
			WriteToLog(methodName + ":Entry");

			(((FPDFText_GetRectDelegate)GetDelegate(methodName)))(hHandle, rect, out left, out right, out bottom, out top);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// PDFium object kinds: 1 text, 2 path, 3 image, 4 shading, 5 form XObject; 0 means
		/// unknown.
		/// </summary>
		internal static int FPDFPageObj_GetType(IntPtr obj)
		{
			string methodName = "FPDFPageObj_GetType";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFPageObj_GetTypeDelegate)GetDelegate(methodName))(obj);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Gives the upper bound for FPDFPage_GetObject's index.
		/// </summary>
		internal static int FPDFPage_CountObjects(IntPtr page)
		{
			string methodName = "FPDFPage_CountObjects";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFPage_CountObjectsDelegate)GetDelegate(methodName))(page);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// index runs from 0 to FPDFPage_CountObjects minus 1; the returned object belongs to the
		/// page and is not freed on its own.
		/// </summary>
		internal static IntPtr FPDFPage_GetObject(IntPtr page, int index)
		{
			string methodName = "FPDFPage_GetObject";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFPage_GetObjectDelegate)GetDelegate(methodName))(page, index);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Passes the annotation handle and index straight through, returning the native handle
		/// unchanged.
		/// </summary>
		internal static IntPtr FPDFAnnot_GetObject(IntPtr annot, int index)
		{
			string methodName = "FPDFAnnot_GetObject";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFAnnot_GetObjectDelegate)GetDelegate(methodName))(annot, index);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Returns the native count unchanged; the wrapper applies no range check.
		/// </summary>
		internal static int FPDFTextObj_CountChars(IntPtr textObject)
		{
			string methodName = "FPDFTextObj_CountChars";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFTextObj_CountCharsDelegate)GetDelegate(methodName))(textObject);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Returns a font handle for the text object, which FPDFFont_UnicodeFromCharCode and
		/// FPDFFont_GetBaseFontName take as their first argument.
		/// </summary>
		internal static IntPtr FPDFTextObj_GetFont2(IntPtr textObj)
		{
			string methodName = "FPDFTextObj_GetFont2";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFTextObj_GetFont2Delegate)GetDelegate(methodName))(textObj);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// The char code goes across as a 4-byte integer, and the result comes back as a single
		/// char.
		/// </summary>
		internal static char FPDFFont_UnicodeFromCharCode(IntPtr font, int charCode)
		{
			string methodName = "FPDFFont_UnicodeFromCharCode";
			WriteToLog(methodName + ":Entry");

			char result = ((FPDFFont_UnicodeFromCharCodeDelegate)GetDelegate(methodName))(font, charCode);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// charCode is filled through the out parameter; the call itself returns nothing to check.
		/// </summary>
		internal static void FPDFTextObj_GetCharCode(IntPtr textObj, int index, out int charCode)
		{
			string methodName = "FPDFTextObj_GetCharCode";
			WriteToLog(methodName + ":Entry");

			(((FPDFTextObj_GetCharCodeDelegate)GetDelegate(methodName)))(textObj, index, out charCode);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Both values are marshaled as 4-byte floats; the names are kept as the delegate declares
		/// them.
		/// </summary>
		internal static void FPDFTextObj_GetPos(IntPtr textObj, out float funitsPerEmX, out float funitsPerEmY)
		{
			string methodName = "FPDFTextObj_GetPos";
			WriteToLog(methodName + ":Entry");

			(((FPDFTextObj_GetPosDelegate)GetDelegate(methodName)))(textObj, out funitsPerEmX, out funitsPerEmY);
			WriteToLog(methodName + ":Exit");

		}
		/// <summary>
		/// The matrix is handed over as the delegate declares it, and the four floats arrive
		/// positionally as left, bottom, right, top.
		/// </summary>
		internal static void FPDFPageObj_GetBoundingBox(IntPtr pageObj, NativeMethods.FS_MATRIX matrix, out float left, out float bottom, out float right, out float top)
		{
			string methodName = "FPDFPageObj_GetBoundingBox";
			WriteToLog(methodName + ":Entry");

			(((FPDFPageObj_GetBoundingBoxDelegate)GetDelegate(methodName)))(pageObj, matrix, out left, out bottom, out right, out top);
			WriteToLog(methodName + ":Exit");

		}
		/// <summary>
		/// Points at the first scan line. With 4 bytes per pixel, pixel (x, y) sits at y times
		/// stride plus x times 4, so stride 400 puts (10, 2) at byte 840.
		/// </summary>
		internal static IntPtr FPDFBitmap_GetBuffer(IntPtr bitmap)
		{
			string methodName = "FPDFBitmap_GetBuffer";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFBitmap_GetBufferDelegate)GetDelegate(methodName))(bitmap);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Width in pixels, matching the value given to FPDFBitmap_CreateEx.
		/// </summary>
		internal static int FPDFBitmap_GetWidth(IntPtr bitmap)
		{
			string methodName = "FPDFBitmap_GetWidth";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFBitmap_GetWidthDelegate)GetDelegate(methodName))(bitmap);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Height in pixels; rows from FPDFBitmap_GetBuffer number this many.
		/// </summary>
		internal static int FPDFBitmap_GetHeight(IntPtr bitmap)
		{
			string methodName = "FPDFBitmap_GetHeight";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFBitmap_GetHeightDelegate)GetDelegate(methodName))(bitmap);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Bytes per row, which can exceed width times bytes per pixel when rows are padded.
		/// </summary>
		internal static int FPDFBitmap_GetStride(IntPtr bitmap)
		{
			string methodName = "FPDFBitmap_GetStride";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFBitmap_GetStrideDelegate)GetDelegate(methodName))(bitmap);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// The native integer is read straight into the BitmapFormats enum, so a value the enum
		/// does not name still comes through as a number.
		/// </summary>
		internal static BitmapFormats FPDFBitmap_GetFormat(IntPtr bitmap)
		{
			string methodName = "FPDFBitmap_GetFormat";
			WriteToLog(methodName + ":Entry");

			BitmapFormats result = ((FPDFBitmap_GetFormatDelegate)GetDelegate(methodName))(bitmap);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Returns the native value unchanged.
		/// </summary>
		internal static int FPDFBitmap_GetPaletteSize(IntPtr bitmap)
		{
			string methodName = "FPDFBitmap_GetPaletteSize";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFBitmap_GetPaletteSizeDelegate)GetDelegate(methodName))(bitmap);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Returns the native value unchanged, as an int.
		/// </summary>
		internal static int FPDFBitmap_GetBPP(IntPtr bitmap)
		{
			string methodName = "FPDFBitmap_GetBPP";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFBitmap_GetBPPDelegate)GetDelegate(methodName))(bitmap);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// pindex is passed through without any range check.
		/// </summary>
		internal static int FPDFBitmap_GetPaletteEntry(IntPtr bitmap, int pindex)
		{
			string methodName = "FPDFBitmap_GetPaletteEntry";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFBitmap_GetPaletteEntryDelegate)GetDelegate(methodName))(bitmap, pindex);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// In PDFium the returned bitmap is a new object owned by the caller and must be released
		/// with FPDFBitmap_Destroy.
		/// </summary>
		internal static IntPtr FPDFImageObj_GetBitmap(IntPtr imageObj)
		{
			string methodName = "FPDFImageObj_GetBitmap";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFImageObj_GetBitmapDelegate)GetDelegate(methodName))(imageObj);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// In PDFium this takes a text-page handle from FPDFText_LoadPage, not a plain page, and
		/// scans its text for web addresses. The list must be released with FPDFLink_CloseWebLinks.
		/// </summary>
		internal static IntPtr FPDFLink_LoadWebLinks(IntPtr pageHandle)
		{
			string methodName = "FPDFLink_LoadWebLinks";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFLink_LoadWebLinksDelegate)GetDelegate(methodName))(pageHandle);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Frees the list from FPDFLink_LoadWebLinks; close it before the text page it was built
		/// from.
		/// </summary>
		internal static void FPDFLink_CloseWebLinks(IntPtr linkList)
		{
			string methodName = "FPDFLink_CloseWebLinks";
			WriteToLog(methodName + ":Entry");

			(((FPDFLink_CloseWebLinksDelegate)GetDelegate(methodName)))(linkList);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Gives the bound for the link index used by FPDFLink_GetURL and FPDFLink_CountRects.
		/// </summary>
		internal static int FPDFLink_CountWebLinks(IntPtr linkList)
		{
			string methodName = "FPDFLink_CountWebLinks";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFLink_CountWebLinksDelegate)GetDelegate(methodName))(linkList);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// PDFium counts this buffer in UTF-16 code units, not bytes, terminator included: a
		/// 40-byte array holds 20 units, so bufferLen would be 20.
		/// </summary>
		internal static int FPDFLink_GetURL(IntPtr linkList, int index, byte[] buffer, int bufferLen)
		{
			string methodName = "FPDFLink_GetURL";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFLink_GetURLDelegate)GetDelegate(methodName))(linkList, index, buffer, bufferLen);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Number of rectangles a single detected link covers; a link that wraps across lines has
		/// more than one.
		/// </summary>
		internal static int FPDFLink_CountRects(IntPtr linkList, int index)
		{
			string methodName = "FPDFLink_CountRects";
			WriteToLog(methodName + ":Entry");

			int result = ((FPDFLink_CountRectsDelegate)GetDelegate(methodName))(linkList, index);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Values arrive positionally as left, top, right, bottom for rectangle rectIdx of link
		/// index.
		/// </summary>
		internal static void FPDFLink_GetRect(IntPtr linkList, int index, int rectIdx, out double left, out double top, out double right, out double bottom)
		{
			string methodName = "FPDFLink_GetRect";
			WriteToLog(methodName + ":Entry");

			(((FPDFLink_GetRectDelegate)GetDelegate(methodName)))(linkList, index, rectIdx, out left, out top, out right, out bottom);
			WriteToLog(methodName + ":Exit");

		}
		/// <summary>
		/// Gives the destination of a go-to action, which FPDFDest_GetDestPageIndex turns into a
		/// page index.
		/// </summary>
		internal static IntPtr FPDFAction_GetDest(IntPtr document, IntPtr action)
		{
			string methodName = "FPDFAction_GetDest";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDFAction_GetDestDelegate)GetDelegate(methodName))(document, action);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// All six coefficients come back positionally through the out parameters; their order in
		/// this signature decides which name receives which value.
		/// </summary>
		internal static void FPDF_GetPageDisplayMatrix(IntPtr pageHandle, int dpiX, int dpiY, int startX, int startY, int pageSizeX, out double aX, out double bX, out double cX, out double aY, out double bY, out double cY)
		{
			string methodName = "FPDF_GetPageDisplayMatrix";
			WriteToLog(methodName + ":Entry");

			(((FPDF_GetPageDisplayMatrixDelegate)GetDelegate(methodName)))(pageHandle, dpiX, dpiY, startX, startY, pageSizeX, out aX, out bX, out cX, out aY, out bY, out cY);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Draws form widgets over a bitmap already rendered by FPDF_RenderPageBitmap. It must use
		/// the same start, size and rotation so the fields line up with the page.
		/// </summary>
		internal static void FPDF_FFLDraw(IntPtr hHandle, IntPtr bitmap, IntPtr page, int start_x, int start_y, int width, int height, int rotate, PdfEnum.FPDF flags)
		{
			string methodName = "FPDF_FFLDraw";
			WriteToLog(methodName + ":Entry");

			(((FPDF_FFLDrawDelegate)GetDelegate(methodName)))(hHandle, bitmap, page, start_x, start_y, width, height, rotate, flags);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// Copies viewer preferences from src_doc into dest_doc; both handles must be open, and the
		/// bool reports success.
		/// </summary>
		internal static bool FPDF_CopyViewerPreferences(IntPtr dest_doc, IntPtr src_doc)
		{
			string methodName = "FPDF_CopyViewerPreferences";
			WriteToLog(methodName + ":Entry");

			bool result = ((FPDF_CopyViewerPreferencesDelegate)GetDelegate(methodName))(dest_doc, src_doc);
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// Returns an empty document, typically a target for FPDF_ImportPages, which must also be
		/// closed with FPDF_CloseDocument.
		/// </summary>
		internal static IntPtr FPDF_CreateNewDocument()
		{
			string methodName = "FPDF_CreateNewDocument";
			WriteToLog(methodName + ":Entry");

			IntPtr result = ((FPDF_CreateNewDocumentDelegate)GetDelegate(methodName))();
			WriteToLog(methodName + ":Exit");

			return result;

		}
		/// <summary>
		/// In PDFium pagerange is 1-based, such as "1,3,5-7", with null meaning all pages; index is
		/// the zero-based position in dest_doc where the imported pages are inserted.
		/// </summary>
		internal static bool FPDF_ImportPages(IntPtr dest_doc, IntPtr src_doc, [MarshalAs(UnmanagedType.LPStr)] string pagerange, int index)
		{
			string methodName = "FPDF_ImportPages";
			WriteToLog(methodName + ":Entry");

			bool result = ((FPDF_ImportPagesDelegate)GetDelegate(methodName))(dest_doc, src_doc, pagerange, index);
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Logs both arguments on entry, so traces show which policy was changed and how.
		/// </summary>
		internal static void FPDF_SetSandBoxPolicy(uint policy, bool enable)
		{
			string methodName = "FPDF_SetSandBoxPolicy";
			WriteToLog(methodName + ":Entry:  policy " + policy.ToString() + " enable " + enable.ToString());

			(((FPDF_SetSandBoxPolicyDelegate)GetDelegate(methodName)))(policy, enable);
			WriteToLog(methodName + ":Exit");

		}

		/// <summary>
		/// The reason the last load failed: 1 unknown, 2 file, 3 format, 4 password, 5 security
		/// handler, 6 page.
		/// </summary>
		internal static uint FPDF_GetLastError()
		{
			// Read this straight after a failed load, such as FPDF_LoadMemDocument returning zero,
			// before another load can replace the value.
			string methodName = "FPDF_GetLastError";
			WriteToLog(methodName + ":Entry");

			uint result = ((FPDF_GetLastErrorDelegate)GetDelegate(methodName))();
			WriteToLog(methodName + ":Exit");

			return result;

		}

		/// <summary>
		/// Writes the font's base name as UTF-8 with a terminator; the result is the byte length
		/// including it, so call with a null buffer first for the size.
		/// </summary>
		internal static UIntPtr FPDFFont_GetBaseFontName(IntPtr font, byte[] buffer, UIntPtr length)
		{
			string methodName = "FPDFFont_GetBaseFontName";
			WriteToLog(methodName + ":Entry");

			// A base name "Helvetica" reports 10, its nine bytes plus the terminator; the size
			// travels as a pointer-sized UIntPtr.
			UIntPtr result = ((FPDFFont_GetBaseFontNameDelegate)GetDelegate(methodName))(font, buffer, length);
			WriteToLog(methodName + ":Exit");

			return result;

		}
	}
}
