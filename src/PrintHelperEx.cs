using System.Collections.Generic;
using System;

namespace Zalnevel
{
    public class PrintHelperEx
    {

        private string _printerName;

        const string FmtCmd = "\n{0}\n";

        // A<Horz>,<Vert>,<rotation><MobileFont>,<Hori Mult><Vert Mult>,<Reverse>,"Text to Print"
        // texts coords: (0,0) is the top left corner and they always draw to the right of the specified coordinates
        // graphics coords: (0,0) is the top left corner of the bottom line
        const string FmtPrintLine = "A{0},{1},{2},{3},{4},{5},{6},\"{7}\"\n";

        /// <summary>
        /// Wraps the commands with N at the start and P1 at the end, so each call prints one label.
        /// </summary>
        const string FmtPrintFinal = "\nN\n{0}P1\n";

        // smallest is 1 height and 1 width; largest is 5 height and 5 width
        public enum FontSize
        {
            SZ1 = 1,
            SZ2 = 2,
            SZ3 = 3,
            SZ4 = 4,
            SZ5 = 5
        }

        // rotation orientation from a common preprinted job stock label
        // we will most likely only use TopLeft_0 and BottomRight_180
        public enum LabelRotation
        {
            TopLeft_0 = 0, //0 is upside down, no rotation of stock
            TopRight_90 = 1, //1 is rotate 90 degrees right
            BottomRight_180 = 2, //2 is upright
            BottomLeft_270 = 3 //3 is rotate 270 degrees right
        }


        public PrintHelperEx(string printerName)
        {
            if (string.IsNullOrEmpty(printerName))
            {
                // An empty name is rejected as well as null.
                throw new ArgumentNullException(nameof(printerName));
            }

            _printerName = printerName;
        }

        public void PrintInfoDump()
        {
            string cmd = string.Format(FmtCmd, "U");
            WinImports.SendStringToPrinter(_printerName, cmd);
        }

        public void AutoSenseMediaLabelAndGapLength()
        {
            string cmd = string.Format(FmtCmd, "xa");
            WinImports.SendStringToPrinter(_printerName, cmd);
        }

        public void PrintGraphicalLine(int horizontalStart, int verticalStart)
        {
            //for top of label graphically, start at (0,3), scoot down if needed (0,4 and 0,5)
            //for bottom of label graphically, start at (0,190) which gets us to 0,193 or so; 
            //   take which ever of the 3 for bottom results in top and bottom being same number;
            string graphicCoords = "LO{0},{1},{2},{3}\n";
            // 203 by 13 dots, set at the given start point.
            int width = 203; //length of line
            int height = 13; //thickness of line

            //horizontalStart is to the right, verticalStart is down
            string line = string.Format(graphicCoords, horizontalStart, verticalStart, width, height);
            string cmd = string.Format(FmtPrintFinal, line);
            WinImports.SendStringToPrinter(_printerName, cmd);
        }

        /// <summary>
        /// Each line moves down for 0 and 180 degree rotation, or to the right for 90 and 270, by
        /// that line's LineSpacingAfter.
        /// </summary>
        public void PrintLines(int horizontalStart, int verticalStart, LabelRotation rotation, List<PrintLineEx> lines)
        {
            int x = horizontalStart;
            int y = verticalStart;

            string printCmd = string.Empty;
            foreach (PrintLineEx line in lines)
            {
                printCmd += string.Format(FmtPrintLine, x, y, (int)rotation, (int)line.FontSize, '1', '1', 'N', PrintFunctions.EscapeText(line.TextToPrint));

                if (rotation == LabelRotation.TopLeft_0 || rotation == LabelRotation.BottomRight_180)
                {
                    y += line.LineSpacingAfter;
                }
                else
                {
                    x += line.LineSpacingAfter;
                }
            }

            string cmd = string.Format(FmtPrintFinal, printCmd);
            WinImports.SendStringToPrinter(_printerName, cmd);
        }
    }
}
