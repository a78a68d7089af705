using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;


namespace Zalnevel
{
    /// <summary>
    /// Class creates the command strings to send to the printer.  Methods provided to print a receipt.
    /// </summary>
    public sealed class PrintHelper
    {
        private string _printerName;

        private double _paperSize;

        private bool _hasCutter;

        public PrintHelper(string printerName, double paperSize, bool hasCutter)
        {
            _printerName = printerName;
            // Paper width is never below 2 inches.
            _paperSize = Math.Max(paperSize, 2);
            _hasCutter = hasCutter;
        }

        /// <summary>
        /// This media type enumeration is not used in this work.
        /// </summary>
        public enum MediaType
        {
            TransmissiveGapSensor,

            BlackLineSensor,

            ContinuousStock,
        }

        /// <summary>
        ///  This print routine builds the printer commands for the lines and sends them to the printer.
        /// </summary>
        public void Print(List<PrintLine> printList)
        {
            if (printList.Count > 0)
            {
                string PrintString = PrintFunctions.AddBeginning();
                // The start offset is read back from the command text; the header has no "A50,"
                // line, so the first line starts from 0.
                PrintString += PrintFunctions.MakeString(printList, _paperSize, getLastLine(PrintString));
                // The ending is placed relative to the last "A50," line written, which includes
                // the blank line after a separator.
                PrintString += PrintFunctions.AddEnding(getLastLine(PrintString), _hasCutter);
                WinImports.SendStringToPrinter(_printerName, PrintString);
            }
        }

        /// <summary>
        /// Reads the vertical position from the last "\nA50,&lt;y&gt;," command, or returns 0 when
        /// none is found or the value is not numeric.
        /// </summary>
        private int getLastLine(string printString)
        {
            int Location = 0;
            int t_idx = printString.LastIndexOf("\nA50,", StringComparison.Ordinal);
            if (t_idx > 0)
            {
                // Takes 10 characters after "\nA50,", which includes the next comma for any
                // position with up to 9 digits.
                string parseString = printString.Substring(t_idx + 5, 10);
                t_idx = parseString.IndexOf(",", StringComparison.Ordinal);
                parseString = parseString.Substring(0, t_idx);
                if (Versioned.IsNumeric(parseString))
                {
                    Location = int.Parse(parseString);
                }
                else
                {
                    Location = 0;
                }
            }
            else
            {
                Location = 0;
            }

            return Location;
        }

        /// <summary>
        /// Sets paper stock 
        /// </summary>
        public void SetContinuousStock()
        {
            WinImports.SendStringToPrinter(_printerName, "\nQ25,0\n");
        }

        /// <summary>
        /// Resets printer back to factory settings.
        /// </summary>
        public void ResetFactoryDefaultsPrinter()
        {
            WinImports.SendStringToPrinter(_printerName, "\n^default\n");
            // Paper stock is set again right after the defaults are restored.
            SetContinuousStock();
        }

        public void OptionsSelect()
        {
            WinImports.SendStringToPrinter(_printerName, "\nO0D\n");
        }

        /// <summary>
        /// This method strictly tests the capabilities of the build a very simple set of printer commands.
        /// </summary>
        public void PrintTest()
        {
            string PrintString = "\nN\n";

            PrintString += "A50,50,0,1,1,1,N,\"Example 1\"\n";
            PrintString += "A50,100,0,2,1,1,N,\"Example 2\"\n";
            PrintString += "A50,150,0,3,1,1,N,\"Example 3\"\n";
            PrintString += "A50,200,0,4,1,1,N,\"Example 4\"\n";
            PrintString += "A50,250,0,5,1,1,N,\"EXAMPLE 5\"\n";
            PrintString += "A50,325,0,3,2,2,R,\"Example 6\"\n";
            PrintString += "A50,400,0,3,2,2,R,\"" + Conversions.ToString(DateAndTime.Now) + "\"\n";
            PrintString += "P1\n";
            WinImports.SendStringToPrinter(_printerName, PrintString);
        }
    }
}
