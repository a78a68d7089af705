/*
 * Holds one line for PrintHelperEx.PrintLines: the text, which PrintLines escapes, the font number
 * written into the text command, and how many dots to move after the line. The move goes downward
 * for rotations 0 and 180 and sideways for 90 and 270, and the properties store their values
 * without checks.
 */
using Zalnevel;

namespace Zalnevel
{
    public class PrintLineEx
    {
        public PrintLineEx(string textToPrint, PrintHelperEx.FontSize fontSize, int lineSpacingAfter)
        {
            _textToPrint = textToPrint;
            _fontSize = fontSize;
            _lineSpacingAfter = lineSpacingAfter;
        }
    
        private string _textToPrint;

        public string TextToPrint 
        { 
            get => _textToPrint;
            set
            {
                _textToPrint = value;
            }
        }
        
        private PrintHelperEx.FontSize _fontSize;

        public PrintHelperEx.FontSize FontSize 
        { 
            get => _fontSize;
            set
            {
                _fontSize = value;    
            }
        }
            
        
        private int _lineSpacingAfter;
        
        public int LineSpacingAfter 
        { 
            get => _lineSpacingAfter;
            set
            {
                _lineSpacingAfter = value;  
            }
        }
    }
}
