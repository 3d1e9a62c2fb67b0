using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace PdfPrintingNet
{
	/// <summary>
	/// Opens a native library image held in memory with dlopen/dlsym (Linux): the bytes are written
	/// to a memfd (a temporary file where memfd_create is missing) and opened through its path.
	/// Exports the image lacks are looked up in the stand-in libpdfiumstubs.so beside this assembly
	/// (built from stubs/pdfium), which is opened after the engine and calls into it.
	/// </summary>
	internal class DynamicNativeLibrary : IDisposable
	{
		internal const string StubLibraryName = "libpdfiumstubs.so";

		private const int RTLD_NOW = 2;
		private const int RTLD_GLOBAL = 0x100;

		[DllImport("libdl.so.2")]
		private static extern IntPtr dlopen(string fileName, int flags);

		[DllImport("libdl.so.2")]
		private static extern IntPtr dlsym(IntPtr handle, string name);

		[DllImport("libdl.so.2")]
		private static extern int dlclose(IntPtr handle);

		[DllImport("libdl.so.2")]
		private static extern IntPtr dlerror();

		[DllImport("libc", SetLastError = true)]
		private static extern int memfd_create(string name, uint flags);

		[DllImport("libc")]
		private static extern int close(int fd);

		private IntPtr handle;
		private IntPtr stubs;
		private readonly Dictionary<string, Delegate> delegates = new Dictionary<string, Delegate>();
		private bool disposed;

		public DynamicNativeLibrary(byte[] image)
		{
			if (image == null || image.Length == 0)
				throw new DllNotFoundException("No PDF engine image for this process architecture is embedded.");
			int fd = -1;
			try
			{
				fd = memfd_create("pdfium", 0);
			}
			catch (EntryPointNotFoundException)
			{
			}
			if (fd >= 0)
			{
				string path = "/proc/self/fd/" + fd;
				File.WriteAllBytes(path, image);
				// RTLD_GLOBAL lets the stand-in library resolve its calls into the engine.
				handle = dlopen(path, RTLD_NOW | RTLD_GLOBAL);
				close(fd);
			}
			else
			{
				string path = Path.GetTempFileName();
				File.WriteAllBytes(path, image);
				handle = dlopen(path, RTLD_NOW | RTLD_GLOBAL);
				File.Delete(path);
			}
			if (handle == IntPtr.Zero)
				throw new DllNotFoundException("dlopen of the PDF engine failed: " + Marshal.PtrToStringAnsi(dlerror()));
			string stubPath = FindStubLibrary();
			if (stubPath != null)
				stubs = dlopen(stubPath, RTLD_NOW);
		}

		/// <summary>
		/// Looks beside the assembly (also its original location when shadow-copied) and in the
		/// application folder.
		/// </summary>
		private static string FindStubLibrary()
		{
			var assembly = typeof(DynamicNativeLibrary).Assembly;
			var folders = new List<string> { Path.GetDirectoryName(assembly.Location), AppDomain.CurrentDomain.BaseDirectory };
			try
			{
				folders.Insert(1, Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath));
			}
			catch (Exception)
			{
			}
			foreach (string folder in folders)
			{
				if (!string.IsNullOrEmpty(folder) && File.Exists(Path.Combine(folder, StubLibraryName)))
					return Path.Combine(folder, StubLibraryName);
			}
			return null;
		}

		public Delegate GetDelegateForFunction(string name, Type delegateType)
		{
			if (disposed)
				throw new ObjectDisposedException(nameof(DynamicNativeLibrary));
			lock (delegates)
			{
				Delegate result;
				if (delegates.TryGetValue(name, out result))
					return result;
				IntPtr address = dlsym(handle, name);
				if (address == IntPtr.Zero && stubs != IntPtr.Zero)
					address = dlsym(stubs, name);
				if (address == IntPtr.Zero)
					throw new EntryPointNotFoundException(name + " is neither in the PDF engine nor in " + StubLibraryName + ".");
				result = Marshal.GetDelegateForFunctionPointer(address, delegateType);
				delegates[name] = result;
				return result;
			}
		}

		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			if (stubs != IntPtr.Zero)
				dlclose(stubs);
			dlclose(handle);
			stubs = IntPtr.Zero;
			handle = IntPtr.Zero;
		}
	}
}
