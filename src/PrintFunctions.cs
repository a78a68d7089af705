/*
 * Builds the command text for a receipt printer from a list of PrintLine objects, using static
 * functions and constants with no shared state. MakeString sends every line through WordWrapText,
 * which escapes the text, splits it on newlines, wraps it to font characters per inch times paper
 * size, and pads it through AlignText. It then writes one text command per piece, moving a
 * vertical position down by a font-based spacing, and adds AddLine bars where asked. AddBeginning
 * comes first and AddEnding last, and PrintHelper.Print carries the last vertical position from
 * one call into the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Zalnevel
{
    public sealed class PrintFunctions
    {
        private const string QT = "\"";
        private const string LF = "\n";

        /// <summary>
        /// Characters per inch for each font. WordWrapText multiplies one by the paper size and
        /// floors it, so paper size 3 gives 38 Small, 24 Medium or 16 Large characters per line.
        /// </summary>
        private const double SMALL_FONT_CPI = 12.7;
        private const double MEDIUM_FONT_CPI = 8.18;
        private const double LARGE_FONT_CPI = 5.6;

        // this creates the print lines and commands for printing to a zebra receipt printer
        public PrintFunctions()
        {
        }

        /// <summary>
        /// This header goes ahead of every line command and holds no "A50," text command, so the
        /// first position PrintHelper reads from it is 0.
        /// </summary>
        public static string AddBeginning()
        {
            return "\nN" + LF;
        }

        /// <summary>
        /// Places a one-space text command at vertical 600 when lastLocation is under 600, and
        /// otherwise 75 below it, so 420 gives 600 and 700 gives 775. P1 follows, and C is added
        /// only when hasCutter is true.
        /// </summary>
        public static string AddEnding(int lastLocation, bool hasCutter)
        {
            string PrintString = string.Empty;

            if (lastLocation < 600)
            {
                PrintString += "A50,600,0,3,1,2,N,\" \"" + LF;
            }
            else
            {
                PrintString += "A50," + Conversions.ToString(lastLocation + 75) + ",0,3,1,2,N,\" \"" + LF;
            }
            PrintString += "P1" + LF;
            if (hasCutter)
            {
                PrintString += "C" + LF;
            }
            return PrintString;
        }

        /// <summary>
        /// Draws a bar with LO at x 50, one spacing below lastLocation, floor(PaperSize * 175) dots
        /// long and 2 thick, then puts a one-space text two spacings below. For lastLocation 60,
        /// spacing 30 and paper 3, the bar sits at 90 and is 525 long, with the blank text at 120.
        /// </summary>
        public static string AddLine(int lastLocation, int lineSpacing, double PaperSize)
        {
            string PrintString = string.Empty;
            double barLength = Math.Floor(PaperSize * 175);

            PrintString += string.Format("LO50,{0},{1},2{2}", lastLocation + lineSpacing, barLength, LF);
            PrintString += string.Format("A50,{0},0,3,1,2,N,{1} {1}{2}", lastLocation + (lineSpacing * 2), QT, LF);
            return PrintString;
        }

        /// <summary>
        /// Wraps every input line before writing any, so one PrintLine may yield several commands.
        /// lineLocation is a local copy of the caller's value, and only the command text is
        /// returned.
        /// </summary>
        public static string MakeString(List<PrintLine> printList, double PaperSize, int lineLocation)
        {
            StringBuilder PrintString = new StringBuilder();
            List<PrintLine> DataCollection = new List<PrintLine>();

            foreach (PrintLine pline in printList)
            {
                DataCollection.AddRange(WordWrapText(pline, PaperSize));
            }

            foreach (PrintLine pline in DataCollection)
            {
                string formatString = string.Empty;
                int lineSpacing = 0;
                // The fields after the position follow the A command layout shown in
                // PrintHelperEx: rotation 0, font, horizontal and vertical multipliers, then N.
                // Medium is font 1 doubled, Large is font 3 doubled, and Small or any other value
                // is font 3 at single size.
                switch (pline.LineFontSize)
                {
                    case PrintLine.FontSize.Medium:
                        formatString = ",0,1,2,2,N,";
                        lineSpacing = 30;
                        break;
                    case PrintLine.FontSize.Large:
                        formatString = ",0,3,2,2,N,";
                        lineSpacing = 45;
                        break;
                    default:
                        formatString = ",0,3,1,1,N,";
                        lineSpacing = 25;
                        break;
                }

                lineLocation += lineSpacing;
                PrintString.Append(string.Format("A50,{0}{1}{2}{3}{2}{4}",
                                        lineLocation,
                                        formatString,
                                        QT,
                                        pline.LineText,
                                        LF));

                // Tracing Medium from a line at 30: the position goes to 60 and AddLine puts its
                // bar at 90 and its blank text at 120. The position then gains 15 (30 / 2 in
                // integer division) and 30, reaching 105, so the next line prints at 135.
                if (pline.SeperatorAfter)
                {
                    lineLocation += lineSpacing;
                    PrintString.Append(AddLine(lineLocation, lineSpacing, PaperSize));
                    lineLocation += (lineSpacing / 2);
                    lineLocation += lineSpacing;
                }
            }
            return PrintString.ToString();
        }

        /// <summary>
        /// Returns 0 for any value outside the three named sizes.
        /// </summary>
        private static double FontCPI(PrintLine.FontSize LineFontSize)
        {
            double Result = 0;

            switch (LineFontSize)
            {
                case PrintLine.FontSize.Small:
                    Result = SMALL_FONT_CPI;
                    break;

                case PrintLine.FontSize.Medium:
                    Result = MEDIUM_FONT_CPI;
                    break;

                case PrintLine.FontSize.Large:
                    Result = LARGE_FONT_CPI;
                    break;
            }
            return Result;
        }

        /// <summary>
        /// Splits text on "\n" and breaks each part at the last space within length + 1 characters;
        /// a word with no space is cut hard at length, never inside an escape. Only the last piece
        /// of a part keeps SeperatorAfter.
        /// </summary>
        private static List<PrintLine> WordWrapText(PrintLine pline, double PaperSize)
        {
            List<PrintLine> PrintList = new List<PrintLine>();
            // Characters per line. Pieces are measured after escaping, so each added backslash
            // uses up one of these characters.
            int length = (int)Math.Floor(FontCPI(pline.LineFontSize) * PaperSize);
            if (pline.WordWrap)
            {
                string[] split = Strings.Split(pline.LineText, LF, -1, CompareMethod.Binary);

                for (int c_idx = 0; c_idx < split.Length; c_idx++)
                {
                    string t_str = split[c_idx];

                    // A part that is empty or only whitespace becomes a single-space line that
                    // keeps SeperatorAfter, so blank lines still take up a printed line.
                    if (t_str.Trim().Length > 0)
                    {

                        t_str = EscapeText(t_str);
                        t_str = t_str.Replace(LF, " - ");
                        t_str = t_str.Replace("\t", " ");
                        t_str = t_str.Trim();

                        if (t_str.Length <= length)
                        {
                            PrintLine line = new PrintLine();
                            line.LineAlignment = pline.LineAlignment;
                            line.LineFontSize = pline.LineFontSize;
                            line.LineText = AlignText(t_str.Trim(), pline.LineAlignment, length);
                            line.SeperatorAfter = pline.SeperatorAfter;
                            line.WordWrap = pline.WordWrap;
                            PrintList.Add(line);
                        }
                        else
                        {
                            // Takes one piece per pass until the rest fits. With length 10, "hello
                            // world again" gives "hello", then "world", then "again", and only
                            // "again" keeps SeperatorAfter.
                            while (true)
                            {
                                if (t_str.Length <= length)
                                {
                                    PrintLine line = new PrintLine();
                                    line.LineAlignment = pline.LineAlignment;
                                    line.LineFontSize = pline.LineFontSize;
                                    line.LineText = AlignText(t_str.Trim(), pline.LineAlignment, length);
                                    line.SeperatorAfter = pline.SeperatorAfter;
                                    line.WordWrap = pline.WordWrap;
                                    PrintList.Add(line);
                                    break;
                                }

                                // Looks at length + 1 characters so that a space just after a
                                // full-width word counts as a break. This is reached only when the
                                // text is longer than length.
                                string t_substr = t_str.Substring(0, length + 1);
                                // In this case the extra character is the space, and trimming
                                // brings the piece back to length characters. With length 5,
                                // "abcde fgh" gives "abcde" and leaves "fgh".
                                if (t_substr.LastIndexOf(" ") == t_substr.Length - 1)
                                {
                                    PrintLine line = new PrintLine();
                                    line.LineAlignment = pline.LineAlignment;
                                    line.LineFontSize = pline.LineFontSize;
                                    line.LineText = AlignText(t_substr.Trim(), pline.LineAlignment, length);
                                    line.SeperatorAfter = false;
                                    line.WordWrap = pline.WordWrap;
                                    PrintList.Add(line);
                                }
                                else
                                {
                                    // Otherwise the piece ends before the last space. If there is
                                    // no space, or the only one is at index 0, the cut is made
                                    // hard at length characters.
                                    int spaceIndex = t_substr.LastIndexOf(" ");
                                    t_substr = t_substr.Substring(0, spaceIndex > 0 ? spaceIndex : length);
                                    // A hard cut moves back one character where it would part a backslash
                                    // from the character it escapes.
                                    if (spaceIndex <= 0 && (t_substr.Length - t_substr.TrimEnd('\\').Length) % 2 == 1)
                                        t_substr = t_substr.Substring(0, length - 1);
                                    PrintLine line = new PrintLine();
                                    line.LineAlignment = pline.LineAlignment;
                                    line.LineFontSize = pline.LineFontSize;
                                    line.LineText = AlignText(t_substr.Trim(), pline.LineAlignment, length);
                                    line.SeperatorAfter = false;
                                    line.WordWrap = pline.WordWrap;
                                    PrintList.Add(line);
                                }

                                // The rest starts right after the piece; a leading space left over
                                // is trimmed, so it takes no room from the next piece.
                                t_str = t_str.Substring(t_substr.Length, t_str.Length - t_substr.Length).TrimStart();
                            }
                        }
                    }
                    else
                    {
                        PrintLine line = new PrintLine();
                        line.LineAlignment = pline.LineAlignment;
                        line.LineFontSize = pline.LineFontSize;
                        line.LineText = " ";
                        line.SeperatorAfter = pline.SeperatorAfter;
                        line.WordWrap = pline.WordWrap;
                        PrintList.Add(line);
                    }
                }
            }
            else
            {
                // Without word wrap only the text before the first "\n" is printed, cut to length,
                // then escaped as above, with no alignment.
                string[] split = Strings.Split(pline.LineText, LF, -1, CompareMethod.Binary);
                string t_str = split[0];

                // The cut comes before escaping, so a quote or backslash in the kept text can make
                // the printed string longer than length.
                t_str = t_str.Substring(0, Math.Min(t_str.Length, length));
                t_str = EscapeText(t_str);

                var pline2 = new PrintLine();
                pline2.LineAlignment = pline.LineAlignment;
                pline2.LineFontSize = pline.LineFontSize;
                pline2.LineText = t_str;
                pline2.SeperatorAfter = pline.SeperatorAfter;
                pline2.WordWrap = pline.WordWrap;
                PrintList.Add(pline2);
            }

            return PrintList;
        }

        /// <summary>
        /// Escapes text for the quotes of a text command.
        /// </summary>
        internal static string EscapeText(string text)
        {
            // Backslashes are doubled before quotes are escaped, so the backslash added before a
            // quote is not doubled again. For example, C:\x "y" becomes C:\\x \"y\".
            text = text.Replace(@"\", @"\\");
            return text.Replace(QT, string.Format(@"\{0}", QT));
        }

        // font sizes, 5.6 p/i for 14 inches
        //             8.18 p/i for 9.8 inches
        //             12.70 p/i for 5.11 inches

        private static string AlignText(string text, PrintLine.Alignment align, int lineLength)
        {
            // Pads on the left only, with spaces. Center uses half the free room in integer
            // division and Right uses all of it, so 10 characters in a line of 24 get 7 or 14
            // spaces, while Left and any other value get none.
            int strLength = text.Length;
            int pad = 0;

            switch (align)
            {
                case PrintLine.Alignment.Center:
                    pad = (lineLength - strLength) / 2;
                    break;

                case PrintLine.Alignment.Right:
                    pad = lineLength - strLength;
                    break;

                default:
                    pad = 0;
                    break;
            }
            return string.Format("{0}{1}", Strings.Space(pad), text);
        }
    }
}
