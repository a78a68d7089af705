using System.Collections.Generic;
using Zalnevel;

// Prints one receipt on the printer named "receipt" (with the stand-in: the file receipt.prn).
var printer = new PrintHelper("receipt", 3.0, false);
printer.Print(new List<PrintLine>
{
    new PrintLine(PrintLine.Alignment.Center, PrintLine.FontSize.Large, "CORNER CAFE", true, true),
    new PrintLine("Muffin 3.25"),
    new PrintLine("Coffee with oat milk and extra shot 4.50"),
});
