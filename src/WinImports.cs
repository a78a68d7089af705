using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Zalnevel
{
    /// <summary>
    /// Sends raw bytes to a Windows printer through the Print Spooler API.
    /// </summary>
    internal class WinImports
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DOCINFOW
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDocName;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string pOutputFile;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDataType;
        }

        #region "Windows imports"
        // OpenPrinter - Retrieves a handle to the specified printer.
        [DllImport("winspool.Drv", EntryPoint = "OpenPrinterW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool OpenPrinter(string src, ref IntPtr hPrinter, IntPtr pd);

        // ClosePrinter - Closes an open printer handle.
        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool ClosePrinter(IntPtr hPrinter);

        // Notifies the spooler that a document is going to be spooled.
        [DllImport("winspool.Drv", EntryPoint = "StartDocPrinterW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool StartDocPrinter(IntPtr hPrinter, Int32 level, ref DOCINFOW pDI);

        // Notifies the spooler that a document is ending.
        [DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool EndDocPrinter(IntPtr hPrinter);

        // Notifies the spooler that a page is beginning.
        [DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool StartPagePrinter(IntPtr hPrinter);

        // Notifies the spooler that the application is finished writing to a page. 
        [DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool EndPagePrinter(IntPtr hPrinter);

        // Copies data to the specified printer. 
        [DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, ref Int32 dwWritten);
        #endregion

        /// <summary>
        /// Send commands to a printer.
        /// </summary>
        internal static bool SendBytesToPrinter(string printerName, IntPtr pBytes, Int32 dwCount)
        {
            // Open the printer. 
            IntPtr hPrinter = IntPtr.Zero;

            DOCINFOW di = new DOCINFOW();
            di.pDocName = @"ZalneVel Receipt";
            // RAW makes the spooler pass the bytes to the printer unchanged, as printer commands.
            di.pDataType = "RAW";

            int dwWritten = 0;
            bool bSuccess = false;

            // Each step runs only if the one before it succeeded, and each opened stage is closed
            // in reverse order.
            if (OpenPrinter(printerName, ref hPrinter, 0))
            {
                if (StartDocPrinter(hPrinter, 1, ref di))
                {
                    if (StartPagePrinter(hPrinter))
                    {
                        // Write the bytes.
                        bSuccess = WritePrinter(hPrinter, pBytes, dwCount, ref dwWritten);
                        // The page and document are ended even when the write fails.
                        EndPagePrinter(hPrinter);
                    }
                    EndDocPrinter(hPrinter);
                }
                ClosePrinter(hPrinter);
            }

            // check if error
            if (!bSuccess)
                Marshal.GetLastWin32Error();

            return bSuccess;
        }

        /// <summary>
        /// This method sends a file to the printer.
        /// </summary>
        internal static bool SendFileToPrinter(string printerName, string szFileName)
        {
            // Open the file.
            FileStream fs = new FileStream(szFileName, FileMode.Open);

            // Create a BinaryReader on the file. 
            BinaryReader br = new BinaryReader(fs);

            byte[] bytes = br.ReadBytes((int)fs.Length);

            // Allocate some unmanaged memory for those bytes.

            IntPtr pUnmanagedBytes = Marshal.AllocCoTaskMem((int)fs.Length);
            // Copy the managed byte array into the unmanaged array.

            Marshal.Copy(bytes, 0, pUnmanagedBytes, (int)fs.Length);
            // Send the unmanaged bytes to the printer.

            bool bSuccess = SendBytesToPrinter(printerName, pUnmanagedBytes, (int)fs.Length);
            // Free the unmanaged memory that you allocated earlier.

            Marshal.FreeCoTaskMem(pUnmanagedBytes);
            br.Close();
            return bSuccess;
        }

        /// <summary>
        /// Send a string to printer.
        /// </summary>
        internal static bool SendStringToPrinter(string printerName, string szString)
        {
            bool bSuccess = false;

            // Allocate some unmanaged memory for those bytes.
            IntPtr pBytes = Marshal.StringToCoTaskMemAnsi(szString);
            // The copy's bytes are counted up to its terminating zero, as a character may take
            // more than one byte.
            int dwCount = 0;
            while (Marshal.ReadByte(pBytes, dwCount) != 0)
                dwCount++;

            // Send the unmanaged bytes to the printer.
            bSuccess = SendBytesToPrinter(printerName, pBytes, dwCount);

            // Free the unmanaged memory that you allocated earlier.
            Marshal.FreeCoTaskMem(pBytes);
            return bSuccess;
        }
        
    }
}
