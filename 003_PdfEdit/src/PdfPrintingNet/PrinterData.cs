using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using DaldeRex;

namespace PdfPrintingNet
{
    #region docs
    /// <summary> 
    /// The PrinterData class encapsulates all data about a printer that can be used to
    /// print to that printer using generic .NET code, thus bypassing the .NET limitations.
    /// This class wraps the Win32 API functions OpenPrinter, ClosePrinter, GetPrinter,
    /// CreateDC, DocumentProperties, and ResetDC.
    /// For more information about Win32 API PrintDocument functions, consult 
    /// MSDN online at "http://msdn2.microsoft.com/en-us/default.aspx"
    /// </summary>
    #endregion docs
    internal class PrinterData
    {
        #region private data
        
        private DEVMODE defaultDevMode;
        private DEVMODE currentDevMode;
        private List<PaperSize> paperSizes;
        private List<PrinterResolution> printerResolutions;
        private List<PaperSource> paperSources;
        private string printerName;
        private IntPtr devModePtr;
        private string port;
        private IntPtr hDeviceContext;
        private string pages;
        private PdfPrintPageSettings defaultPageSettings;
        private PdfPrintPageSettings currentPageSettings;
        private byte[] devArray;
        private Dictionary<SizeF, PaperSize> autoPaperSizes = new Dictionary<SizeF, PaperSize>();
        #endregion private data

        #region PrinterData
        /// <summary>
        /// Constructor creates the .NET PrintDocument Default/Current PageSettings.
        /// It initializes the properties of PrinterData from the Win32 API calls,
        /// and retrieves the default and current DEVMODE structures.  Finally,
        /// is copies the DEVMODE into a byte array buffer.
        /// </summary>
        /// <param name="strPrinterName"></param>
        public PrinterData(string strPrinterName)
        {
            // The default and current DEVMODE objects must exist before InitPrinterData, because
            // it fills them by copying fields into them.
            this.PrinterName = strPrinterName;
            this.CurrentPageSettings = new PdfPrintPageSettings();
            this.DefaultPageSettings = new PdfPrintPageSettings();
            this.DefaultDevMode = new DEVMODE();

            InitPrinterData();
        }
        #endregion PrinterData

        //Used internally for copies
        private PrinterData() { }
        #region Properties
        /// <summary>
        /// Gets or sets the default DevMode.
        /// </summary>
        public DEVMODE DefaultDevMode
        {
            get { return defaultDevMode; }
            set { defaultDevMode = value; }
        }
        /// <summary>
        /// Gets or sets the current DevMode.
        /// </summary>
        public DEVMODE CurrentDevMode
        {
            get { return currentDevMode; }
            set { currentDevMode = value; }
        }
        /// <summary>
        /// Gets or sets the list of available paper sizes.
        /// </summary>
        public List<PaperSize> PaperSizes
        {
            get { return paperSizes; }
            set { paperSizes = value; }
        }
        /// <summary>
        /// Gets or sets the list of available printer resolutions.
        /// </summary>
        public List<PrinterResolution> PrinterResolutions
        {
            get { return printerResolutions; }
            set { printerResolutions = value; }
        }
        /// <summary>
        /// Gets or sets the list of available paper sources.
        /// </summary>
        public List<PaperSource> PaperSources
        {
            get { return paperSources; }
            set { paperSources = value; }
        }
        /// <summary>
        /// Find a paper source in the list of available paper sources based on
        /// paper source name.
        /// </summary>
        /// <param name="strName">The name of the paper source to find.</param>
        /// <returns></returns>
        public PaperSource GetPaperSource(string strName)
        {
            // The match ignores case and surrounding spaces. strName must not be null, and null is
            // returned when no source matches.
            foreach (PaperSource src in this.PaperSources)
            {
                if (src.SourceName.ToLower().Trim().Equals(strName.ToLower().Trim()))
                {
                    return src;
                }
            }
            return null;
        }
        /// <summary>
        /// Gets or sets the printer name.
        /// </summary>
        public string PrinterName
        {
            get { return printerName; }
            set { printerName = value; }
        }
        /// <summary>
        /// Gets or sets the device mode pointer.
        /// </summary>
        private IntPtr DevModePtr
        {
            get { return devModePtr; }
            set { devModePtr = value; }
        }
        /// <summary>
        /// Gets or sets the port name.
        /// </summary>
        public string Port
        {
            get { return port; }
            set { port = value; }
        }
        /// <summary>
        /// Gets or sets the device context for the current page settings.
        /// </summary>
        public IntPtr HDeviceContext
        {
            get { return hDeviceContext; }
            set { hDeviceContext = value; }
        }
        /// <summary>
        /// Gets or sets the pages that will be printed.
        /// </summary>
        public string Pages
        {
            get { return pages; }
            set { pages = value; }
        }
        /// <summary>
        /// Gets or sets the default page settings.
        /// </summary>
        public PdfPrintPageSettings DefaultPageSettings
        {
            get { return defaultPageSettings; }
            set { defaultPageSettings = value; }
        }
        /// <summary>
        /// Gets or sets the current page settings.
        /// </summary>
        public PdfPrintPageSettings CurrentPageSettings
        {
            get { return currentPageSettings; }
            set { currentPageSettings = value; }
        }
        #endregion Properties

        #region InitPrinterData

        /// <summary>
        /// Initializes all settings for the printer
        /// </summary>
        private void InitPrinterData()
        {
            //Get the device mode information
            IntPtr hPrinter = PrinterAPI.OpenPrinter(this.PrinterName);
            this.DevModePtr = PrinterAPI.GetDevMode(this.PrinterName, hPrinter);

            //Convert the unmanaged memory to a managed struct object
            this.CurrentDevMode = (DEVMODE)Marshal.PtrToStructure(this.DevModePtr, typeof(DEVMODE));
            DaldeRex.Log.Instance.Write("dmSize: " + this.CurrentDevMode.dmSize.ToString() + " dmDriverExtra:" + this.CurrentDevMode.dmDriverExtra.ToString(), LogLevel.MEDIUM);
            //Dump the driver extra bytes into a managed buffer
           this.DevArray = new byte[this.CurrentDevMode.dmSize + this.CurrentDevMode.dmDriverExtra];
            Marshal.Copy(DevModePtr, DevArray, 0, DevArray.Length);
            
            //Close the open printer
            PrinterAPI.ClosePrinter(hPrinter);
            
            //Copy the DEVMODE into our default devmode
            CopyCurrentDevModeToDefaultDevMode();
          
            //Get the list of supported paper sizes for this printer
            Port = PrinterAPI.GetPrinterPort(PrinterName);
            
            this.PaperSizes = PrinterAPI.GetPaperSizes(this.PrinterName, IntPtr.Zero, Port);
            
            //Get the list of resolutions for this printer
             this.PrinterResolutions = PrinterAPI.GetPrinterResolutions(this.PrinterName, IntPtr.Zero, Port);
            
            //Get the list of paper sources for this printer
            this.PaperSources = PrinterAPI.GetPaperSources(this.PrinterName, IntPtr.Zero, Port);
           
            // These run while HDeviceContext is still zero, because the context is created only by
            // RefreshHDC. Device-cap values read here come from that zero handle.
            this.DefaultPageSettings = GetPageSettings();
            this.CurrentPageSettings = GetPageSettings();
            // Pages starts as an empty string, never null.
            this.Pages = string.Empty;
        }

        /// <summary>
        /// Update the device mode pointer with the current changes, and
        /// reflect those changes to the current device context.
        /// </summary>
        public void UpdatePDevArray()
        {
            //Convert the buffer to a DEVMODE struct until the settings, which
            //are stored back in the buffer, have been updated.
            IntPtr ptr = Marshal.AllocHGlobal(Math.Max((int)this.CurrentDevMode.dmSize, Marshal.SizeOf(this.CurrentDevMode)));
            // The block holds the whole managed struct, also when the driver's dmSize is smaller.
            // fDeleteOld is false because the block is fresh and holds nothing to release.
            Marshal.StructureToPtr(this.CurrentDevMode, ptr, false/*fDeleteOld*/);

            // Only the first dmSize bytes are overwritten. The driver's private bytes after them
            // stay as they were read from the printer, because the managed DEVMODE struct has no
            // fields for them.
            Marshal.Copy(ptr, this.DevArray, 0, (int)this.CurrentDevMode.dmSize);//overwrite everything up to the driver extra bytes
           
            // Writes the merged buffer back into the unmanaged DEVMODE, so that CreateDC and
            // ResetDC in RefreshHDC see the updated settings. DevModePtr must point to at least
            // DevArray.Length bytes.
            Marshal.Copy(DevArray, 0, DevModePtr, DevArray.Length);
            Marshal.FreeHGlobal(ptr);
        }

        /// <summary>
        /// Print the contents of a PageSettings to the log and Console
        /// both in text and hex format
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="strLabel"></param>
        public void WritePageSettingsToLog(PdfPrintPageSettings ds, string strLabel)
        {
            try
            {
                // Returns at once when logging is off. Any exception while reading the settings is
                // logged instead of being thrown.
                if (!DaldeRex.Log.Instance.Settings.IsLoggingEnabled) return;
                DaldeRex.Log.Instance.Write(strLabel, LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write(string.Format("Bounds: Width=[{0}] Height=[{1}]",
                    ds.Bounds.Width,
                    ds.Bounds.Height), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("Color: " + ds.Color.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("Hard Margin X: " + ds.HardMarginX.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("Hard Margin Y: " + ds.HardMarginY.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("Landscape: " + ds.Landscape.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("Margins: " + ds.Margins?.ToString(), LogLevel.MEDIUM);
                if (ds.PaperSize != null)
                {
                    DaldeRex.Log.Instance.Write(string.Format("Paper Size: Kind=[{0}] Name=[{1}] Width=[{2}] Height=[{3}]",
                        ds.PaperSize.RawKind,
                        ds.PaperSize.PaperName,
                        ds.PaperSize.Width,
                        ds.PaperSize.Height), LogLevel.MEDIUM);
                }
                else
                    DaldeRex.Log.Instance.Write("Paper Size: NULL", LogLevel.MEDIUM);
                
                if (ds.PaperSource != null)
                {
                    DaldeRex.Log.Instance.Write(string.Format("Paper Source: Kind=[{0}] SourceName=[{1}]",
                        ds.PaperSource.RawKind,
                        ds.PaperSource.SourceName), LogLevel.MEDIUM);
                }
                else
                    DaldeRex.Log.Instance.Write("Paper Source: NULL", LogLevel.MEDIUM);

                if (ds.PrinterResolution != null)
                {
                    DaldeRex.Log.Instance.Write(string.Format("Printer Resolution: Kind=[{0}] X=[{1}] Y=[{2}]",
                        ds.PrinterResolution.Kind,
                        ds.PrinterResolution.X,
                        ds.PrinterResolution.Y), LogLevel.MEDIUM);
                }
                else
                    DaldeRex.Log.Instance.Write("Printer Resolution: NULL", LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("Scale: " + ds.Scale.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("Custom Scale: " + ds.CustomScale.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write(string.Format("Printable Area: [{0} x {1}]",
                                                                    ds.PrintableArea.Width,
                                                                    ds.PrintableArea.Height), LogLevel.MEDIUM);
            }

            catch (Exception e)
            {
                DaldeRex.Log.Instance.Write("WritePageSettingsToLog failed: " + e.Message, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Send the entire DevMode to the
        /// log with simple-name descriptions for each element.  This is
        /// useful for debugging as a pragmatic, but brute-force, function call.
        /// </summary>
        /// <param name="dm"></param>
        /// <param name="strLabel"></param>
        public void WriteDevModeToLog(DEVMODE dm, string strLabel)
        {
            try
            {
                if (!DaldeRex.Log.Instance.Settings.IsLoggingEnabled) return;
                DaldeRex.Log.Instance.Write("---------------" + strLabel + "--------------------------", LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmBitsPerPel: " + dm.dmBitsPerPel.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmCollate: " + dm.dmCollate.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmColor: " + dm.dmColor.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmCopies: " + dm.dmCopies.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmDefaultSource: " + dm.dmDefaultSource.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmDeviceName: " + dm.dmDeviceName, LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmDisplayFlags: " + dm.dmDisplayFlags.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmDisplayFrequency: " + dm.dmDisplayFrequency.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmDitherType: " + dm.dmDitherType.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmDriverExtra: " + dm.dmDriverExtra.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmDriverVersion: " + dm.dmDriverVersion.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmDuplex: " + dm.dmDuplex.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmFields: " + dm.dmFields.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmFormName: " + dm.dmFormName, LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmICMIntent: " + dm.dmICMIntent.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmICMMethod: " + dm.dmICMMethod.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmLogPixels: " + dm.dmLogPixels.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmMediaType: " + dm.dmMediaType.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmOrientation: " + dm.dmOrientation.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmPanningHeight: " + dm.dmPanningHeight.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmPanningWidth: " + dm.dmPanningWidth.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmPaperLength: " + dm.dmPaperLength.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmPaperSize: " + dm.dmPaperSize.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmPaperWidth: " + dm.dmPaperWidth.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmPelsHeight: " + dm.dmPelsHeight.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmPelsWidth: " + dm.dmPelsWidth.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmPrintQuality: " + dm.dmPrintQuality.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmReserved1: " + dm.dmReserved1.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmReserved2: " + dm.dmReserved2.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmScale: " + dm.dmScale.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmSize: " + dm.dmSize.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmSpecVersion: " + dm.dmSpecVersion.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmTTOption: " + dm.dmTTOption.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("dmYResolution: " + dm.dmYResolution.ToString(), LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("-----------------------------------------", LogLevel.MEDIUM);
            }
            catch (Exception e)
            {
                DaldeRex.Log.Instance.Write("WriteDevModeToLog failed: " + e.Message, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Write out everything known about the printer and devmode to the log
        /// WARNING: Using this function will generate a lot of output as the
        /// paper size, paper source and printer resolution properties are looped.
        /// </summary>
        public void WriteToLog(string strHeader)
        {
            try
            {
                // The paper, source and resolution lists must be non-null here, or the whole dump
                // stops and only the error message is logged.
                if (!DaldeRex.Log.Instance.Settings.IsLoggingEnabled) return;
                DaldeRex.Log.Instance.Write("-- DeviceData.WriteToLog --[" + strHeader + "]", LogLevel.MEDIUM);
                WriteDevModeToLog(this.DefaultDevMode, "DefaultDevMode");
                WriteDevModeToLog(this.CurrentDevMode, "CurrentDevMode");
                DaldeRex.Log.Instance.Write("PrinterName: " + this.PrinterName, LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("Pages: " + this.Pages, LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("-------- Paper Sizes ----------------------------", LogLevel.MEDIUM);
                foreach (PaperSize ps in this.PaperSizes)
                {
                    DaldeRex.Log.Instance.Write(string.Format("RawKind={0}, PaperName={1}, Width={2}, Height={3}",
                        ps.RawKind, ps.PaperName, ps.Width, ps.Height), LogLevel.MEDIUM);
                }
                DaldeRex.Log.Instance.Write("------------------------------------------------", LogLevel.MEDIUM);
                DaldeRex.Log.Instance.Write("-------- Paper Sources ---------- -----------------", LogLevel.MEDIUM);
                foreach (PaperSource pk in this.PaperSources)
                {
                    DaldeRex.Log.Instance.Write(string.Format("RawKind={0}, SourceName={1}",
                        pk.RawKind, pk.SourceName), LogLevel.MEDIUM);
                }
                DaldeRex.Log.Instance.Write("------------------------------------------------", LogLevel.MEDIUM);

                DaldeRex.Log.Instance.Write("-------- Printer Resolutions ---------------------", LogLevel.MEDIUM);
                foreach (PrinterResolution pr in this.PrinterResolutions)
                {
                    DaldeRex.Log.Instance.Write(string.Format("Kind={0}, X={1}, Y={2}", pr.Kind, pr.X, pr.Y), LogLevel.MEDIUM);
                }
                DaldeRex.Log.Instance.Write("------------------------------------------------", LogLevel.MEDIUM);

                WritePageSettingsToLog(this.DefaultPageSettings, "Default Page Settings");
                WritePageSettingsToLog(this.CurrentPageSettings, "Current Page Settings");
            }
            catch (Exception e)
            {
                DaldeRex.Log.Instance.Write("WriteToLog failed: " + e.Message, LogLevel.INFO);
            }
        }
        #endregion InitPrinterData

        #region IsSamePageSettings

        /// <summary>
        /// Returns true as soon as any compared field differs. Both arguments must have non-null
        /// PaperSize, PrinterResolution and PaperSource, and PaperSource.SourceName on ds1. A null
        /// Margins on ds1 always counts as a difference.
        /// </summary>
        public static bool IsDifferentPageSettings(PdfPrintPageSettings ds1, PdfPrintPageSettings ds2)
        {
            if (!ds1.Bounds.Equals(ds2.Bounds)) return true;
            if (ds1.Color != ds2.Color) return true;
            if (ds1.HardMarginX != ds2.HardMarginX) return true;
            if (ds1.HardMarginY != ds2.HardMarginY) return true;
            if (ds1.Landscape != ds2.Landscape) return true;
            // Margins, PaperSource and the other compared values use their own Equals, so two
            // equal values are treated as the same setting.
            if (ds1.Margins == null || !ds1.Margins.Equals(ds2.Margins)) return true;
            if (ds1.PaperSize.Height != ds2.PaperSize.Height) return true;
            if (ds1.PaperSize.Width != ds2.PaperSize.Width) return true;
            if (!ds1.PrintableArea.Equals(ds2.PrintableArea)) return true;
            if (ds1.PrinterResolution.X != ds2.PrinterResolution.X) return true;
            if (ds1.PrinterResolution.Y != ds2.PrinterResolution.Y) return true;
            if (ds1.PaperSource.Kind != ds2.PaperSource.Kind ||
                ds1.PaperSource.RawKind != ds2.PaperSource.RawKind ||
                !ds1.PaperSource.SourceName.Equals(ds2.PaperSource.SourceName))
                return true;
            if (ds1.Scale !=  ds2.Scale) return true;
            if (ds1.CustomScale != ds2.CustomScale) return true;

            return false;
        }
        /// <summary>
        /// Compare the current against the default page settings.
        /// Returns true if they differ, otherwise
        /// false.  Properties or fields in PageSettings we don't use
        /// are intentionally omitted from the comparison.
        /// </summary>
        /// <returns></returns>
        public bool IsDifferentPageSettings()
        {
            return PrinterData.IsDifferentPageSettings(this.DefaultPageSettings, this.CurrentPageSettings);
        }
 
        #endregion Pages

        ///<summary>
        ///Gets or sets the device array.
        ///</summary>
        public byte[] DevArray
        {
            get { return devArray; }
            set { devArray = value; }
        }

        /// <summary>
        /// Creates a new Device Context that attaches to the printer port and 
        /// uses the current IC settings.  This is useful when you need to reset
        /// the hDC via a call to ResetDC.  This function MUST be called prior to
        /// setting page settings or rendering, otherwise you'll get an invalid handle
        /// error when calling ResetDC in RefreshHDC().
        /// </summary>
        /// <returns></returns>
        public IntPtr RefreshHDC()
        {
            //Need to make a new device context or else page size settings will lag by one page
            //or if we go from small to big, it won't take the change at all.
            DaldeRex.Log.Instance.Write("++ RefreshHDC ++", LogLevel.INFO);
            // The merged DEVMODE must reach DevModePtr before the device context is created or
            // reset. Otherwise the context would use the previous page size.
            UpdatePDevArray();
            // The first call creates the context. Later calls reset the same handle, and the
            // handle returned by ResetDC is passed back to the caller.
            if (this.HDeviceContext == IntPtr.Zero)
            {
                this.HDeviceContext = PrinterAPI.CreateDC(this.PrinterName, this.DevModePtr);
                DaldeRex.Log.Instance.Write("Created device context to " + this.PrinterName, LogLevel.MEDIUM);
                return this.HDeviceContext;
            }
            else
            {
                IntPtr retVal = PrinterAPI.ResetDC(this.HDeviceContext, this.DevModePtr);

                DaldeRex.Log.Instance.Write("Reset device context", LogLevel.MEDIUM);
                return retVal;
            }

        }

        /// <summary>
        /// Updates both the CurrentDevMode and device context by reapplying
        /// our current settings.
        /// </summary>
        public void UpdatePageSettings()
        {
            DaldeRex.Log.Instance.Write("++ UpdatePageSettings ++", LogLevel.INFO);
            // The order matters. The settings go into the DEVMODE first, then the context is
            // refreshed from it, and only then are the page settings read back, because
            // GetPageSettings queries the device caps of HDeviceContext.
            UpdateCurrentDevModeFromCurrentPageSettings();
            this.HDeviceContext = RefreshHDC();
            // The read-back value replaces what the caller set, so the current settings reflect
            // what the driver accepted.
            this.CurrentPageSettings = GetPageSettings();
            DaldeRex.Log.Instance.Write("-- UpdatePageSettings --", LogLevel.INFO);
        }

        /// <summary>
        /// Maps a page size given at 72 pixels per inch to the closest listed paper size, whose
        /// sizes are in hundredths of an inch. Results are cached per input size, including a
        /// "Custom" size, but a null result is never cached.
        /// </summary>
        public PaperSize GetAutoPaperSize(SizeF sizeInPixels,bool bKeepExact)
        {
            if (this.autoPaperSizes.ContainsKey(sizeInPixels))
            {
                return this.autoPaperSizes[sizeInPixels];
            }

            PaperSize paperSize = null;
            // Converts to hundredths of an inch. For example, 612 x 792 pixels gives 850 x 1100.
            var width = (int)Math.Round(sizeInPixels.Width / 72.0f*100);
            var height = (int)Math.Round( sizeInPixels.Height / 72.0f*100);
            var delta = float.MaxValue;
            // The dimensions are put in portrait order, short side first, so that a landscape page
            // matches the same paper size as its portrait form.
            if (width > height)
            {
                var tmp = width;
                width = height;
                height = tmp;
            }

            foreach (PaperSize ps in this.PaperSizes)
            {
                // The distance is the sum of the width and height differences in hundredths of an
                // inch. An exact match ends the search early.
                var d = Math.Abs(ps.Width - width) + Math.Abs(ps.Height - height);
                if (delta > d)
                {
                    delta = d;
                    paperSize = ps;
                    if (delta == 0) break;
                }

                // An A4 page computed from pixels, 595 x 842, gives 826 x 1169 against the listed
                // 827 x 1169, which is d = 1. The search stops there so that A4 wins over later
                // entries at the same distance.
                if (d == 1 && ps.RawKind == (int)PaperKind.A4) break;
            }

            // A match off by more than 2 hundredths of an inch in total is rejected. With
            // bKeepExact the exact size is returned as a custom paper size instead, and without it
            // the result is null.
            if (delta > 2)
            {
                paperSize = null;
            }

            if (delta > 2 && bKeepExact)
            {
                paperSize = new PaperSize("Custom", width, height);
            }

            if (paperSize != null)
            {
                this.autoPaperSizes.Add(sizeInPixels, paperSize);
            }
            
            return paperSize;
        }

        /// <summary>
        /// Rounds the value divided by 2.54. For example, 254 gives 100.
        /// </summary>
        private int ConvertMillimetersToInches(int i)
        {
            return (int) Math.Round(i/ 2.54);
        }
        /// <summary>
        /// Set the paper size
        /// Note that PaperKind.Custom is equal to 0, so if we are not setting that, we
        /// also need to add that parameter to the flags
        /// </summary>
        /// <param name="ps"></param>
        public void SetPaperSize(PaperSize ps)
        {
            if (ps == null)
            {
                DaldeRex.Log.Instance.Write("SetPaperSize: NULL", LogLevel.INFO);
                return;
            }
            //dmPaperWidth and dmPaperLength accept data in tenths of a millimeter.
            DaldeRex.Log.Instance.Write(string.Format("SetPaperSize: RawKind={0},Width={1},Height={2},Name={3}",
                ps.RawKind, ps.Width, ps.Height, ps.PaperName), LogLevel.INFO);
            // dmPaperSize is written only when the driver marks it as used (DM_PAPERSIZE). A
            // custom size then carries RawKind 0.
            if ((CurrentDevMode.dmFields & PrinterAPI.Constants.DM_PAPERSIZE) == PrinterAPI.Constants.DM_PAPERSIZE) CurrentDevMode.dmPaperSize = (short)ps.RawKind;
           
            if ((CurrentDevMode.dmFields & PrinterAPI.Constants.DM_FORMNAME) == PrinterAPI.Constants.DM_FORMNAME)
            {
                CurrentDevMode.dmFormName = ps.PaperName;     //DM_FORMNAME       0x10000  0x00010000
            }
                  
            // For a custom size the width and length flags are added to dmFields, so that the
            // driver reads the explicit dimensions. Flag 4 is the length flag and flag 8 is the
            // width flag.
            if (ps.Kind == PaperKind.Custom || (CurrentDevMode.dmFields & PrinterAPI.Constants.DM_PAPERWIDTH) == PrinterAPI.Constants.DM_PAPERWIDTH)
            {
                if (ps.Kind == PaperKind.Custom)
                {
                    //add the width flag if necessary
                    CurrentDevMode.dmFields |= PrinterAPI.Constants.DM_PAPERWIDTH;
                } 
                // PaperSize dimensions are in hundredths of an inch (Display units), while DEVMODE
                // wants tenths of a millimetre. For example, 850 gives 2159. The result is cast to
                // short, so dimensions above 32767 tenths of a millimetre do not fit.
                CurrentDevMode.dmPaperWidth = (short)PrinterUnitConvert.Convert(ps.Width, PrinterUnit.Display, PrinterUnit.TenthsOfAMillimeter);
            }
            //give it a nudge
            CurrentDevMode.dmPaperWidth = (short)PrinterUnitConvert.Convert(ps.Width, PrinterUnit.Display, PrinterUnit.TenthsOfAMillimeter);
            
            if (ps.Kind == PaperKind.Custom || (CurrentDevMode.dmFields & PrinterAPI.Constants.DM_PAPERLENGTH) == PrinterAPI.Constants.DM_PAPERLENGTH)
            {
                if (ps.Kind == PaperKind.Custom)
                {
                    //add the height flag if necessary
                    CurrentDevMode.dmFields |= PrinterAPI.Constants.DM_PAPERLENGTH;
                }
                CurrentDevMode.dmPaperLength = (short)PrinterUnitConvert.Convert(ps.Height, PrinterUnit.Display, PrinterUnit.TenthsOfAMillimeter);
            }
                //give it a nudge
                CurrentDevMode.dmPaperLength = (short)PrinterUnitConvert.Convert(ps.Height, PrinterUnit.Display, PrinterUnit.TenthsOfAMillimeter);
            
        }
        /// <summary>
        /// Sets the printer resolution in dots per inch.  We are overriding the X and Y
        /// components because dmPrintQuality doesn't support all values defined in
        /// PrinterResolutionKind enum.
        /// </summary>
        /// <param name="pr"></param>
        public void SetPrinterResolution(PrinterResolution pr)
        {
            if (pr == null)
            {
                DaldeRex.Log.Instance.Write("SetPrinterResolution: NULL", LogLevel.INFO);
                return;
            }

            // When the driver uses both the quality and the Y-resolution fields, dmPrintQuality
            // holds the X dots per inch. Otherwise it holds the PrinterResolutionKind value, which
            // is negative for the draft to high kinds, or the X dots per inch of a custom one.
            if ((CurrentDevMode.dmFields & PrinterAPI.Constants.DM_PRINTQUALITY) == PrinterAPI.Constants.DM_PRINTQUALITY &&
                (CurrentDevMode.dmFields & PrinterAPI.Constants.DM_YRESOLUTION) == PrinterAPI.Constants.DM_YRESOLUTION)
            {
                CurrentDevMode.dmPrintQuality = (short)pr.X;
                CurrentDevMode.dmYResolution = (short)pr.Y;
            }
            else
            {
                CurrentDevMode.dmPrintQuality = (short)(pr.Kind == PrinterResolutionKind.Custom ? pr.X : (int)pr.Kind);
            }
        }
        /// <summary>
        /// Set the printer paper source, could be like Tray1, Tray2 or Main Tray
        /// </summary>
        /// <param name="ps"></param>
        public void SetPaperSource(PaperSource ps)
        {
            if (ps == null)
            {
                DaldeRex.Log.Instance.Write("SetPaperSource: NULL", LogLevel.INFO);
                return;
            }
            // dmDefaultSource is set without checking the DM_DEFAULTSOURCE flag in dmFields.
            CurrentDevMode.dmDefaultSource = (short)ps.RawKind;
        }

        private bool isFlagSet(int value)
        {
            // True only when every bit of value is set in dmFields.
            return ((CurrentDevMode.dmFields & value) == value);
        }

        /// <summary>
        /// Gets the PaperSource object from the device mode's
        /// _dmDefaultSource setting.
        /// </summary>
        public PaperSource GetPaperSource()
        {
            // Looks up the list only when the driver uses dmDefaultSource. If no entry matches, a
            // source named "Custom" is returned that carries the raw value, so the result is never
            // null.
            if (((CurrentDevMode.dmFields & PrinterAPI.Constants.DM_DEFAULTSOURCE) == PrinterAPI.Constants.DM_DEFAULTSOURCE))
            {
                for (int i = 0; i < this.PaperSources.Count; i++)
                {
                    if ((short)this.PaperSources[i].RawKind == CurrentDevMode.dmDefaultSource)
                    {
                        return this.PaperSources[i];
                    }
                }
            }
            return new PaperSource() { SourceName = "Custom", RawKind = CurrentDevMode.dmDefaultSource };
        }

        /// <summary>
        /// Gets the PaperSize object from the device mode.
        /// </summary>
        private PaperSize GetPaperSize()
        {
            // Same as the source lookup. If the flag is off or no RawKind matches, a custom size
            // is built from dmPaperWidth and dmPaperLength, converted back to hundredths of an
            // inch.
            if ((CurrentDevMode.dmFields & PrinterAPI.Constants.DM_PAPERSIZE) == PrinterAPI.Constants.DM_PAPERSIZE)
            {
                for (int i = 0; i < this.PaperSizes.Count; i++)
                {
                    if (this.PaperSizes[i].RawKind == CurrentDevMode.dmPaperSize)
                    {
                        return this.PaperSizes[i];
                    }
                }
            }

            return new PaperSize("Custom", PrinterUnitConvert.Convert(CurrentDevMode.dmPaperWidth, PrinterUnit.TenthsOfAMillimeter, PrinterUnit.Display), PrinterUnitConvert.Convert(CurrentDevMode.dmPaperLength, PrinterUnit.TenthsOfAMillimeter, PrinterUnit.Display)) { RawKind = (int)PaperKind.Custom };
        }

        /// <summary>
        /// Gets the PrinterResolution object from the device mode.  We override
        /// this if our driver supports dmYResolution and dmPrintQuality.
        /// </summary>
        private PrinterResolution GetPrinterResolution()
        {
            // The comparison mode follows the driver flags. X and Y are compared when both quality
            // and Y resolution are used, and the enumerated kind is compared when only quality is
            // used. If neither flag is set, nothing matches and the custom fallback is returned.
            for (int i = 0; i < this.PrinterResolutions.Count; i++)
            {
                if ((CurrentDevMode.dmFields & PrinterAPI.Constants.DM_PRINTQUALITY) == PrinterAPI.Constants.DM_PRINTQUALITY &&
                    (CurrentDevMode.dmFields & PrinterAPI.Constants.DM_YRESOLUTION) == PrinterAPI.Constants.DM_YRESOLUTION)
                {
                    //to compare on X and Y
                    if (this.PrinterResolutions[i].X == CurrentDevMode.dmPrintQuality &&
                        this.PrinterResolutions[i].Y == CurrentDevMode.dmYResolution)
                    {
                        return this.PrinterResolutions[i];
                    }
                }
                else if ((CurrentDevMode.dmFields & PrinterAPI.Constants.DM_PRINTQUALITY) == PrinterAPI.Constants.DM_PRINTQUALITY)
                {
                    //to compare on enumerated consts
                    if (this.PrinterResolutions[i].Kind == (PrinterResolutionKind)CurrentDevMode.dmPrintQuality)
                    {
                        return this.PrinterResolutions[i];
                    }
                }
            }
            //return a default one
            return new PrinterResolution()
            {
                Kind = PrinterResolutionKind.Custom,
                X = CurrentDevMode.dmPrintQuality,
                Y = CurrentDevMode.dmYResolution
            };
        }

        /// <summary>
        /// Copy the current page settings to the device mode in order
        /// to make the changes persist to the printer driver settings.
        /// </summary>
        public void UpdateCurrentDevModeFromCurrentPageSettings()
        {
            DaldeRex.Log.Instance.Write("++ UpdateCurrentDevModeFromCurrentPageSettings ++", LogLevel.INFO);
            //you must copy the default devmode to the current dev mode, because
            //it will not have the private driver extra bytes
            CopyDefaultDevModeToCurrentDevMode();//make sure we are starting from scratch

            //The order of these is extremiely important
            SetPaperSize(this.CurrentPageSettings.PaperSize);
            SetPrinterResolution(this.CurrentPageSettings.PrinterResolution);
            SetPaperSource(this.CurrentPageSettings.PaperSource);

            // In DEVMODE, orientation 1 means portrait and 2 means landscape, and color 1 means
            // monochrome and 2 means color.
            CurrentDevMode.dmOrientation = (short)(this.CurrentPageSettings.Landscape ? PrinterAPI.Constants.DMORIENT_LANDSCAPE : PrinterAPI.Constants.DMORIENT_PORTRAIT);
            CurrentDevMode.dmColor = (short)(this.CurrentPageSettings.Color ? PrinterAPI.Constants.DMCOLOR_COLOR : PrinterAPI.Constants.DMCOLOR_MONOCHROME);
            DaldeRex.Log.Instance.Write("-- UpdateCurrentDevModeFromCurrentPageSettings --", LogLevel.INFO);
        }
 
        /// <summary>
        /// Converts the standard .NET System.Drawing.Printing.PageSettings object to an instance
        /// of the PdfPrintPageSettings class.
        /// </summary>
        /// <param name="ps">The .NET PageSettings that will be converted to its PdfPrintPageSettings equivalent.</param>
        /// <returns></returns>
        public static PdfPrintPageSettings GetPdfPrintPageSettings(PageSettings ps)
        {
            // Only orientation, paper size, source, resolution and color are carried over. Bounds,
            // margins, printable area and scale keep the defaults of PdfPrintPageSettings.
            return new PdfPrintPageSettings()
            {
                Landscape = ps.Landscape,
                PaperSize = ps.PaperSize,
                PaperSource = ps.PaperSource,
                PrinterResolution = ps.PrinterResolution,
                Color = ps.Color
            };
        }

        /// <summary>
        /// Gets the current page settings from dev caps and device mode.
        /// </summary>
        public PdfPrintPageSettings GetPageSettings()
        {
            DaldeRex.Log.Instance.Write("++ GetPageSettings ++", LogLevel.INFO);
            //Create the return value
            PdfPrintPageSettings currentPageSettings = new PdfPrintPageSettings();
            currentPageSettings.Landscape = (CurrentDevMode.dmOrientation == PrinterAPI.Constants.DMORIENT_LANDSCAPE);
            currentPageSettings.PaperSize = GetPaperSize();

            // In landscape the bounds swap the paper's width and height, so the bounds are always
            // given in the page's displayed orientation.
            if (currentPageSettings.Landscape)
            {
                currentPageSettings.SetBounds(new Rectangle(0, 0, currentPageSettings.PaperSize.Height, currentPageSettings.PaperSize.Width));
            }
            else
            {
                currentPageSettings.SetBounds(new Rectangle(0, 0, currentPageSettings.PaperSize.Width, currentPageSettings.PaperSize.Height));
            }
            currentPageSettings.Color = (CurrentDevMode.dmColor == PrinterAPI.Constants.DMCOLOR_COLOR);

            float hardMarginX = 0;
            float hardMarginY = 0;

            //Get dots per inch x and y
            int dpix = PrinterAPI.GetDeviceCaps(HDeviceContext, (int)GetCapsValues.fLOGPIXELSX);
            // The physical offset is in device pixels and is turned into hundredths of an inch.
            // For example, 100 pixels at 600 dpi gives 16.67.
            hardMarginX = (float)((PrinterAPI.GetDeviceCaps(HDeviceContext, (int)GetCapsValues.PHYSICALOFFSETX) * 100.0) / dpix);
            currentPageSettings.SetHardMarginX(hardMarginX);

            int dpiy = PrinterAPI.GetDeviceCaps(HDeviceContext, (int)GetCapsValues.fLOGPIXELSY);
            hardMarginY = (float)((PrinterAPI.GetDeviceCaps(HDeviceContext, (int)GetCapsValues.PHYSICALOFFSETY) * 100.0) / dpiy);
            currentPageSettings.SetHardMarginY(hardMarginY);

            // Margins, Scale and CustomScale cannot be read from the driver, so they are taken
            // from the current page settings. During the constructor these are the values of a new
            // PdfPrintPageSettings.
            currentPageSettings.Margins = this.CurrentPageSettings.Margins;

            // HORZRES and VERTRES are the printable size in pixels, converted to hundredths of an
            // inch. For example, 4800 pixels at 600 dpi gives 800.
            var width = PrinterAPI.GetDeviceCaps(HDeviceContext, (int)GetCapsValues.HORZRES) * 100.0f / dpix;
            var height = PrinterAPI.GetDeviceCaps(HDeviceContext, (int)GetCapsValues.VERTRES) * 100.0f / dpiy;
            // In landscape the X and Y offsets and sizes are swapped to match the rotated bounds.
            currentPageSettings.SetPrintableArea(currentPageSettings.Landscape
            ? new RectangleF(hardMarginY, hardMarginX, height, width)
            : new RectangleF(hardMarginX, hardMarginY, width, height));

            currentPageSettings.PrinterResolution = GetPrinterResolution();
            currentPageSettings.PaperSource = GetPaperSource();
            currentPageSettings.Scale = this.CurrentPageSettings.Scale;
            currentPageSettings.CustomScale = this.CurrentPageSettings.CustomScale;

            DaldeRex.Log.Instance.Write("-- GetPageSettings --", LogLevel.INFO);
            return currentPageSettings;
        }

        /// <summary>
        /// Copy devmode src into devmode dest.
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dest"></param>
        public void CopyDevMode(DEVMODE src, DEVMODE dest)
        {
            // Only the public DEVMODE fields are set here, and the driver's private bytes are not
            // part of the copy. dest must be a separate object from src for the two to stay
            // independent.
            dest.dmBitsPerPel = src.dmBitsPerPel;
            dest.dmCollate = src.dmCollate;
            dest.dmColor = src.dmColor;
            dest.dmCopies = src.dmCopies;
            dest.dmDefaultSource = src.dmDefaultSource;
            dest.dmDeviceName = src.dmDeviceName;
            dest.dmDisplayFlags = src.dmDisplayFlags;
            dest.dmDisplayFrequency = src.dmDisplayFrequency;
            dest.dmDitherType = src.dmDitherType;
            dest.dmDriverExtra = src.dmDriverExtra;
            dest.dmDriverVersion = src.dmDriverVersion;
            dest.dmDuplex = src.dmDuplex;
            dest.dmFields = src.dmFields;
            dest.dmFormName = src.dmFormName;
            dest.dmICMIntent = src.dmICMIntent;
            dest.dmICMMethod = src.dmICMMethod;
            dest.dmLogPixels = src.dmLogPixels;
            dest.dmMediaType = src.dmMediaType;
            dest.dmOrientation = src.dmOrientation;
            dest.dmPanningHeight = src.dmPanningHeight;
            dest.dmPanningWidth = src.dmPanningWidth;
            dest.dmPaperLength = src.dmPaperLength;
            dest.dmPaperSize = src.dmPaperSize;
            dest.dmPaperWidth = src.dmPaperWidth;
            dest.dmPelsHeight = src.dmPelsHeight;
            dest.dmPelsWidth = src.dmPelsWidth;
            dest.dmPrintQuality = src.dmPrintQuality;
            dest.dmReserved1 = src.dmReserved1;
            dest.dmReserved2 = src.dmReserved2;
            dest.dmScale = src.dmScale;
            dest.dmSize = src.dmSize;
            dest.dmSpecVersion = src.dmSpecVersion;
            dest.dmTTOption = src.dmTTOption;
            dest.dmYResolution = src.dmYResolution;
        }
        public void CopyCurrentDevModeToDefaultDevMode()
        {
            CopyDevMode(this.CurrentDevMode, this.DefaultDevMode);
        }

        public void CopyDefaultDevModeToCurrentDevMode()
        {
            CopyDevMode(this.DefaultDevMode, this.CurrentDevMode);
        }

        /// <summary>
        /// Deeply copy this object into a new instance
        /// </summary>
        public PrinterData Copy()
        {
            // The parameterless constructor skips InitPrinterData, so no printer is opened and no
            // handle is created for the copy.
            PrinterData pd = new PrinterData();

            pd.DefaultDevMode = new DEVMODE();
            pd.CurrentDevMode = new DEVMODE();
            // The lists are new, but they hold the same PaperSize, PrinterResolution and
            // PaperSource objects as this instance.
            pd.PaperSizes = new List<PaperSize>();
            pd.PrinterResolutions = new List<PrinterResolution>();
            pd.PaperSources = new List<PaperSource>();
            // The byte buffer is new and filled below, so the two instances' private driver bytes
            // can change independently until UpdatePDevArray writes them to the shared pointer.
            pd.DevArray = new byte[this.DevArray.Length];

            CopyDevMode(this.DefaultDevMode, pd.DefaultDevMode);
            CopyDevMode(this.CurrentDevMode, pd.CurrentDevMode);
            pd.PaperSizes.AddRange(this.PaperSizes);
            pd.PrinterResolutions.AddRange(this.PrinterResolutions);
            pd.PaperSources.AddRange(this.PaperSources);

            pd.PrinterName = this.PrinterName;
            // The copy shares the same unmanaged DEVMODE pointer and device context handle as this
            // instance. Updates made through either instance write to the same memory and context.
            pd.DevModePtr = this.DevModePtr;
            pd.Port = this.Port;
            pd.HDeviceContext = this.HDeviceContext;
            pd.Pages = this.Pages;

            pd.DefaultPageSettings = this.DefaultPageSettings.Copy();
            pd.CurrentPageSettings = this.CurrentPageSettings.Copy();
            this.DevArray.CopyTo(pd.DevArray, 0);
            return pd;
        }

        /// <summary>
        /// Frees the device context and the unmanaged DEVMODE. Copies share both, so only the
        /// instance the printer was opened with is disposed.
        /// </summary>
        public void Dispose()
        {
            if (this.HDeviceContext != IntPtr.Zero)
            {
                PrinterAPI.DeleteDC(this.HDeviceContext);
                this.HDeviceContext = IntPtr.Zero;
            }
            if (this.DevModePtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(this.DevModePtr);
                this.DevModePtr = IntPtr.Zero;
            }
        }
    }
}
