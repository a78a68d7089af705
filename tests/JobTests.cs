/*
 * Checks the printer commands that PrintHelper, PrintHelperEx and PrintFunctions produce by
 * running each job against a fresh temporary printer name and comparing the text read back.
 * Printed gives every job its own path, Receipt builds a PrintHelper receipt from a list of lines,
 * and Texts pulls the quoted text out of the A50 commands so that layout tests can compare just
 * the strings. Exact-string tests pin positions and escapes, and the rest check wrapping,
 * alignment, settings commands and empty or nameless input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Zalnevel;

public class JobTests
{
    // Runs a job on a new printer of the stand-in and reads back the bytes it got ("" when none).
    static string Printed(Action<string> job)
    {
        // A GUID in the name gives each call its own file, so tests running in parallel never read
        // each other's output.
        string printer = Path.Combine(Path.GetTempPath(), "zalnevel-" + Guid.NewGuid().ToString("N"));
        job(printer);
        // No file means the job sent nothing, and EmptyReceipt_SendsNothing depends on that.
        return File.Exists(printer + ".prn") ? File.ReadAllText(printer + ".prn") : "";
    }

    static string Receipt(double paperSize, params PrintLine[] lines) =>
        Printed(p => new PrintHelper(p, paperSize, false).Print(lines.ToList()));

    static string[] Texts(string printed) =>
        Regex.Matches(printed, "A50,\\d+,[^\"]*\"(.*)\"\n").Select(m => m.Groups[1].Value).ToArray();

    [Fact]
    public void Receipt_WrapsLinesAndEnds()
    {
        // On 3.0-inch paper the default font wraps at 24 characters, so the 40-character line
        // breaks at the last space that fits. Lines step down 30 from 30, and the ending blank
        // line sits at 600.
        Assert.Equal("\nN\nA50,30,0,1,2,2,N,\"Coffee with oat milk and\"\nA50,60,0,1,2,2,N,\"extra shot 4.50\"\n"
            + "A50,600,0,3,1,2,N,\" \"\nP1\n", Receipt(3.0, new PrintLine("Coffee with oat milk and extra shot 4.50")));
    }

    [Fact]
    public void Receipt_KeepsEveryByteOfNonAsciiText()
    {
        // ReadAllText decodes UTF-8, so this match shows that é and € were written as their UTF-8
        // bytes and not replaced.
        string printed = Receipt(3.0, new PrintLine("Café € 5"));
        Assert.Contains("\"Café € 5\"", printed);
        Assert.EndsWith("P1\n", printed);
    }

    [Fact]
    public void PrinterSettings_SendTheirCommands()
    {
        Assert.Equal("\nQ25,0\n", Printed(p => new PrintHelper(p, 3.0, false).SetContinuousStock()));
        // The factory reset is followed by the same command that SetContinuousStock sends.
        Assert.Equal("\n^default\n\nQ25,0\n", Printed(p => new PrintHelper(p, 3.0, false).ResetFactoryDefaultsPrinter()));
        Assert.Equal("\nO0D\n", Printed(p => new PrintHelper(p, 3.0, false).OptionsSelect()));
        Assert.Equal("\nU\n", Printed(p => new PrintHelperEx(p).PrintInfoDump()));
        Assert.Equal("\nxa\n", Printed(p => new PrintHelperEx(p).AutoSenseMediaLabelAndGapLength()));
    }

    [Fact]
    public void PrintTest_SendsTheSampleLabel()
    {
        string printed = Printed(p => new PrintHelper(p, 3.0, false).PrintTest());
        Assert.StartsWith("\nN\nA50,50,0,1,1,1,N,\"Example 1\"\n", printed);
        Assert.Contains("A50,325,0,3,2,2,R,\"Example 6\"\nA50,400,0,3,2,2,R,\"", printed);
        // There are seven quoted texts in all, and the last must contain the current year.
        Assert.Equal(7, Texts(printed).Length);
        Assert.Contains(DateTime.Now.Year.ToString(), Texts(printed)[6]);
        Assert.EndsWith("\"\nP1\n", printed);
    }

    [Fact]
    public void GraphicalLine_IsABarOnItsOwnLabel()
    {
        Assert.Equal("\nN\nLO0,3,203,13\nP1\n", Printed(p => new PrintHelperEx(p).PrintGraphicalLine(0, 3)));
    }

    [Theory]
    [InlineData(PrintHelperEx.LabelRotation.TopLeft_0, "A10,20,0,2,1,1,N,\"One\"\nA10,50,0,3,1,1,N,\"Two\"\n")]
    [InlineData(PrintHelperEx.LabelRotation.TopRight_90, "A10,20,1,2,1,1,N,\"One\"\nA40,20,1,3,1,1,N,\"Two\"\n")]
    [InlineData(PrintHelperEx.LabelRotation.BottomRight_180, "A10,20,2,2,1,1,N,\"One\"\nA10,50,2,3,1,1,N,\"Two\"\n")]
    [InlineData(PrintHelperEx.LabelRotation.BottomLeft_270, "A10,20,3,2,1,1,N,\"One\"\nA40,20,3,3,1,1,N,\"Two\"\n")]
    public void LabelLines_MoveDownOrRightByTheirSpacing(PrintHelperEx.LabelRotation rotation, string commands)
    {
        var lines = new List<PrintLineEx>
        {
            new PrintLineEx("One", PrintHelperEx.FontSize.SZ2, 30),
            new PrintLineEx("Two", PrintHelperEx.FontSize.SZ3, 40),
        };
        // Spacing comes from the line before. Unrotated and 180 move y from 20 to 50 by One's 30,
        // while 90 and 270 move x from 10 to 40. Two's 40 does not show, because it is the last
        // line.
        Assert.Equal("\nN\n" + commands + "P1\n", Printed(p => new PrintHelperEx(p).PrintLines(10, 20, rotation, lines)));
    }

    [Fact]
    public void LabelLines_EscapeBackslashAndQuote()
    {
        var lines = new List<PrintLineEx> { new PrintLineEx("a\\b \"c\"", PrintHelperEx.FontSize.SZ2, 30) };
        // Each backslash is doubled and each quote gets a backslash before it.
        Assert.Equal("\nN\nA10,20,0,2,1,1,N,\"a\\\\b \\\"c\\\"\"\nP1\n",
            Printed(p => new PrintHelperEx(p).PrintLines(10, 20, PrintHelperEx.LabelRotation.TopLeft_0, lines)));
    }

    [Fact]
    public void PrintFunctions_BuildTheReceiptThatPrintSends()
    {
        var lines = new List<PrintLine> { new PrintLine("Tea") };
        // Offset 0 and AddEnding(30, true) give exactly what Print sends when the third
        // constructor argument is true, including the trailing C command.
        string text = PrintFunctions.AddBeginning() + PrintFunctions.MakeString(lines, 3.0, 0) + PrintFunctions.AddEnding(30, true);
        Assert.Equal("\nN\nA50,30,0,1,2,2,N,\"Tea\"\nA50,600,0,3,1,2,N,\" \"\nP1\nC\n", text);
        Assert.Equal(text, Printed(p => new PrintHelper(p, 3.0, true).Print(lines)));
        // For 30 and 30 the bar lands at 60 and the blank line at 90, with the bar 525 long on
        // 3.0-inch paper.
        Assert.Equal("LO50,60,525,2\nA50,90,0,3,1,2,N,\" \"\n", PrintFunctions.AddLine(30, 30, 3.0));
    }

    [Fact]
    public void Wrap_BreaksAtLastSpaceOrCutsHardAtTheWidth()
    {
        // Paper of 1 inch counts as 2, so Medium wraps at 16 characters.
        string printed = Receipt(1.0, new PrintLine("aaaa bbbb cccc dddd"), new PrintLine("eeeeeeeeeeeeeeee ff"),
            new PrintLine("gg hhhhhhhhhhhhhhhhhhhh"));
        // Each line breaks at its last space within 16 characters. The 16 e's fill a line, so ff
        // moves down. The 20 h's have no space, so they are cut hard into 16 and 4.
        Assert.Equal(new[] { "aaaa bbbb cccc", "dddd", "eeeeeeeeeeeeeeee", "ff", "gg", "hhhhhhhhhhhhhhhh", "hhhh", " " }, Texts(printed));
        printed = Receipt(1.0, new PrintLine(PrintLine.Alignment.Center, PrintLine.FontSize.Medium, "aaaa bbbb cccc dddd"));
        // Centering pads half the spare width: (16 - 14) / 2 = 1 before the first piece and (16 -
        // 4) / 2 = 6 before dddd.
        Assert.Equal(new[] { " aaaa bbbb cccc", new string(' ', 6) + "dddd", " " }, Texts(printed));
    }

    [Fact]
    public void ShortLines_AreAlignedEscapedAndBlanksKept()
    {
        string printed = Receipt(3.0, new PrintLine(PrintLine.Alignment.Center, PrintLine.FontSize.Medium, "Tea"),
            new PrintLine(PrintLine.Alignment.Right, PrintLine.FontSize.Medium, "Tea"),
            new PrintLine("a\\b \"c\"\n\t\nend"));
        // With width 24, centering pads (24 - 3) / 2 = 10 and right alignment pads 21. The
        // embedded newlines split the third line, and the tab-only line comes out as a single
        // space.
        Assert.Equal(new[] { new string(' ', 10) + "Tea", new string(' ', 21) + "Tea", "a\\\\b \\\"c\\\"", " ", "end", " " }, Texts(printed));
    }

    [Fact]
    public void WithoutWordWrap_OnlyTheFirstTextLineIsCutToWidth()
    {
        string printed = Receipt(3.0, new PrintLine(PrintLine.Alignment.Left, PrintLine.FontSize.Medium, "first line that is far too long\nsecond", false, false),
            new PrintLine(PrintLine.Alignment.Left, PrintLine.FontSize.Medium, "a\\b \"c\"", false, false));
        // Only the first text line is kept, cut to 24 characters, and escaping still applies.
        Assert.Equal(new[] { "first line that is far t", "a\\\\b \\\"c\\\"", " " }, Texts(printed));
    }

    [Fact]
    public void Separator_DrawsABarAndBlankLineBeforeTheNextLine()
    {
        string printed = Receipt(3.0, new PrintLine(PrintLine.Alignment.Left, PrintLine.FontSize.Medium, "Cafe", true, true), new PrintLine("Tea"));
        // The two flags on Cafe add a bar at 90 and a blank line at 120. Tea then follows 15 below
        // that, not 30.
        Assert.StartsWith("\nN\nA50,30,0,1,2,2,N,\"Cafe\"\nLO50,90,525,2\nA50,120,0,3,1,2,N,\" \"\nA50,135,0,1,2,2,N,\"Tea\"\n", printed);
    }

    [Fact]
    public void LongReceipt_EndsBelowItsLastLine()
    {
        string printed = Receipt(3.0, Enumerable.Range(0, 21).Select(i => new PrintLine("x")).ToArray());
        // Twenty-one lines put the last x at 630, past the fixed 600 ending, so the ending moves
        // down to 705, which is 75 below it.
        Assert.EndsWith("A50,630,0,1,2,2,N,\"x\"\nA50,705,0,3,1,2,N,\" \"\nP1\n", printed);
    }

    [Fact]
    public void EmptyReceipt_SendsNothing()
    {
        // With no lines, nothing is sent and no file appears.
        Assert.Equal("", Receipt(3.0));
    }

    [Fact]
    public void LabelPrinter_NeedsAName()
    {
        // An empty name is refused with ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => new PrintHelperEx(""));
    }
}
