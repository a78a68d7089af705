/*
 * Holds the settings for one receipt line: text, alignment, font size, whether a separator bar
 * follows and whether it wraps. PrintFunctions reads these and builds a new instance for each
 * wrapped piece. Constructors that take text trim it, while the LineText setter stores its value
 * as given.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace Zalnevel
{
    public sealed class PrintLine
    {
        /// <summary>
        /// Line alignments.
        /// </summary>
        public enum Alignment
        {
            Left,

            Center,

            Right,
        }

        /// <summary>
        /// Font sizes 
        /// </summary>
        public enum FontSize
        {
            Small,

            Medium,

            Large,
        }

        /// <summary>
        /// Defaults for the constructors that leave a setting out: Left, Medium, empty text, no
        /// separator, and wrapping on.
        /// </summary>
        private PrintLine.Alignment _alignment = PrintLine.Alignment.Left;

        private PrintLine.FontSize _fontSize = PrintLine.FontSize.Medium;

        private string _text = string.Empty;

        private bool _seperatorAfter = false;

        private bool _wordWrap = true;

        /// <summary>
        /// Gets or sets the alignment of a line.
        /// </summary>
        public PrintLine.Alignment LineAlignment
        {
            get
            {
                return _alignment;
            }

            set
            {
                if (_alignment != value)
                {
                    _alignment = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the font size for a line.
        /// </summary>
        public PrintLine.FontSize LineFontSize
        {
            get
            {
                return _fontSize;
            }

            set
            {
                if (_fontSize != value)
                {
                    _fontSize = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text of the line.
        /// </summary>
        public string LineText
        {
            get
            {
                return _text;
            }

            set
            {
                // Uses binary comparison, and assigns only on a difference, which ends with the
                // same value as a direct assignment. Operators.CompareString treats null like an
                // empty string, so setting null while the text is empty leaves it empty.
                if (Operators.CompareString(_text, value, false) != 0)
                {
                    _text = value;
                }
            }
        }

        public bool SeperatorAfter
        {
            get
            {
                return _seperatorAfter;
            }

            set
            {
                if (_seperatorAfter != value)
                {
                    _seperatorAfter = value;
                }
            }
        }

        public bool WordWrap
        {
            get
            {
                return _wordWrap;
            }

            set
            {
                if (_wordWrap != value)
                {
                    _wordWrap = value;
                }
            }
        }

        /// <summary>
        /// Trims the text, so a null text throws here. The separator stays off and wrapping stays
        /// on.
        /// </summary>
        public PrintLine(PrintLine.Alignment alignment, PrintLine.FontSize fontSize, string text)
        {
            _alignment = alignment;
            _fontSize = fontSize;
            _text = text.Trim();
        }

        public PrintLine(PrintLine.Alignment alignment, PrintLine.FontSize fontSize, string text, bool seperatorAfter, bool wordWrap)
        {
            _alignment = alignment;
            _fontSize = fontSize;
            _text = text.Trim();
            _seperatorAfter = seperatorAfter;
            _wordWrap = wordWrap;
        }

        /// <summary>
        /// Only the text is set, so alignment Left and font Medium come from the field defaults.
        /// </summary>
        public PrintLine(string text)
        {
            _text = text.Trim();
        }

        /// <summary>
        /// Leaves every field at its default, and PrintFunctions then fills the properties one by
        /// one.
        /// </summary>
        public PrintLine()
        {
        }
    }
}
