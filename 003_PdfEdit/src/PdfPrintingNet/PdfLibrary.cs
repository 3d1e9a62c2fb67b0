/*
 * Keeps one process-wide instance that holds a reference on the native PDF library. EnsureLoaded
 * creates it under a lock the first time it runs, and the constructor calls FPDF_AddRef.
 */
using System;
using System.Runtime.CompilerServices;
using DaldeRex;

namespace PdfPrintingNet
{

	internal class PdfLibrary : IDisposable
	{
		private PdfLibrary()
		{
			Log.Instance.Write(af.ew(1838286114), LogLevel.INFO);
			Log.Instance.Write(af.ew(1838286085), LogLevel.INFO);
			NativeMethods.FPDF_AddRef();
			Log.Instance.Write(af.ew(1838286190), LogLevel.INFO);
		}

		public static void EnsureLoaded()
		{
			lock (syncRoot)
			{
				if (PdfLibrary.singleton == null)
				{
					PdfLibrary.singleton = new PdfLibrary();
				}
			}
		}

		~PdfLibrary()
		{
			Log.Instance.Write(af.ew(1838286193), LogLevel.INFO);
			this.Dispose(false);
		}

		public void Dispose()
		{
			Log.Instance.Write(af.ew(1838286168), LogLevel.INFO);
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs from both Dispose and the finalizer. On its first call it calls FPDF_Release and
		/// disposes the memory loader; the disposed flag makes later calls only log.
		/// </summary>
		private void Dispose(bool disposing)
		{
			Log.Instance.Write(af.ew(1838287529), LogLevel.INFO);
			if (!this.disposed)
			{
				Log.Instance.Write(af.ew(1838287500), LogLevel.INFO);
				NativeMethods.FPDF_Release();
				Imports.DisposeMemoryLoader();
				this.disposed = true;
			}
		}

		private static PdfLibrary singleton = null;

		private static readonly object syncRoot = new object();

		private bool disposed = false;
	}
}
