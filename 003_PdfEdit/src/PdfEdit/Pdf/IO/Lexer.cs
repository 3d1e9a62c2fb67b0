/*
 * Tokenizes PDF bytes held wholly in memory. ScanNextToken skips white space and % comments, then
 * picks a scanner by the first byte. The name, literal-string, hex-string, number and keyword
 * scanners each advance _position past the token and set _token. Callers can set Position to jump
 * to an offset before scanning. ScanNextChar and ScanKeyword are public for callers that step
 * through the bytes themselves.
 */
using System.Globalization;
using System.IO;
using System.Text;

namespace PdfEdit.Pdf.IO
{
    /// <summary>
    /// Splits PDF bytes into tokens. The whole input is held in memory; Position is the index of
    /// the next byte to read. String and name tokens hold their bytes one char per byte, with
    /// escapes and #xx already undone; hex strings hold the decoded bytes.
    /// </summary>
    internal class Lexer
    {
        private readonly byte[] _data;
        private int _position;
        private string _token = "";

        public Lexer(Stream stream)
        {
            // Copies from the stream's current position to its end.
            MemoryStream memory = new MemoryStream();
            stream.CopyTo(memory);
            _data = memory.ToArray();
        }

        internal Lexer(byte[] data)
        {
            // The array is shared rather than copied, so later changes to it show in the lexer.
            _data = data;
        }

        internal byte[] Data
        {
            get { return _data; }
        }

        public int Position
        {
            get { return _position; }
            // No range check; a Position at or past the end makes the next ScanNextToken return
            // Eof.
            set { _position = value; }
        }

        /// <summary>
        /// Text of the last token.
        /// </summary>
        public string Token
        {
            get { return _token; }
        }

        internal static bool IsWhiteSpace(int ch)
        {
            // NUL counts as white space along with the usual space and line-break characters.
            return ch == ' ' || ch == '\n' || ch == '\r' || ch == '\t' || ch == '\f' || ch == 0;
        }

        internal static bool IsDelimiter(int ch)
        {
            // These bytes end a name, keyword or number.
            return ch == '(' || ch == ')' || ch == '<' || ch == '>' || ch == '[' || ch == ']' || ch == '{' || ch == '}' || ch == '/' || ch == '%';
        }

        private int Peek(int offset)
        {
            int index = _position + offset;
            // Gives -1 past the end, so lookahead never throws and never matches a byte.
            return index < _data.Length ? _data[index] : -1;
        }

        public Symbol ScanNextToken()
        {
            while (_position < _data.Length)
            {
                int ch = _data[_position];
                if (IsWhiteSpace(ch))
                {
                    _position++;
                }
                else if (ch == '%')
                {
                    // A comment runs to the end of the line; the line-end byte itself is skipped
                    // as white space on the next pass.
                    while (_position < _data.Length && _data[_position] != '\n' && _data[_position] != '\r')
                        _position++;
                }
                else
                {
                    break;
                }
            }
            if (_position >= _data.Length)
            {
                // At the end the token is empty, so no text from the previous token is left
                // behind.
                _token = "";
                return Symbol.Eof;
            }

            int c = _data[_position];
            switch (c)
            {
                case '/':
                    return ScanName();
                case '(':
                    return ScanLiteralString();
                case '<':
                    // A double "<<" opens a dictionary; a single "<" starts a hex string.
                    if (Peek(1) == '<')
                    {
                        _position += 2;
                        _token = "<<";
                        return Symbol.BeginDictionary;
                    }
                    return ScanHexString();
                case '>':
                    // A lone ">" is also reported as EndDictionary, advancing one byte instead of
                    // two.
                    _position += Peek(1) == '>' ? 2 : 1;
                    _token = ">>";
                    return Symbol.EndDictionary;
                case '[':
                    _position++;
                    _token = "[";
                    return Symbol.BeginArray;
                case ']':
                    _position++;
                    _token = "]";
                    return Symbol.EndArray;
                case '{':
                case '}':
                case ')':
                    // Braces and a ")" outside a string become one-character keywords, so scanning
                    // still moves forward.
                    _position++;
                    _token = ((char)c).ToString();
                    return Symbol.Keyword;
            }
            // A sign or a dot can start a number, as in "-.5".
            if ((c >= '0' && c <= '9') || c == '+' || c == '-' || c == '.')
                return ScanNumber();
            return ScanKeyword();
        }

        /// <summary>
        /// Moves one byte on (a CR LF pair counts as one when handleCRLF) and gives the byte now
        /// at Position, char.MaxValue at the end.
        /// </summary>
        public char ScanNextChar(bool handleCRLF)
        {
            if (_position >= _data.Length)
                return char.MaxValue;
            // CR LF is stepped over as one line end: at the "\r" of "stream\r\n" the result is the
            // byte after "\n".
            if (handleCRLF && _data[_position] == '\r' && Peek(1) == '\n')
                _position++;
            _position++;
            return _position < _data.Length ? (char)_data[_position] : char.MaxValue;
        }

        /// <summary>
        /// Reads the run of regular characters at Position as a keyword; None (nothing read) when
        /// there is none.
        /// </summary>
        public Symbol ScanKeyword()
        {
            int start = _position;
            while (_position < _data.Length && !IsWhiteSpace(_data[_position]) && !IsDelimiter(_data[_position]))
                _position++;
            _token = Encoding.ASCII.GetString(_data, start, _position - start);
            switch (_token)
            {
                // Nothing was read when Position sat on white space, a delimiter or the end, for
                // example on "(".
                case "":
                    return Symbol.None;
                case "obj":
                    return Symbol.Obj;
                case "endobj":
                    return Symbol.EndObj;
                case "R":
                    return Symbol.R;
                case "stream":
                    return Symbol.BeginStream;
                case "endstream":
                    return Symbol.EndStream;
                case "true":
                case "false":
                    return Symbol.Boolean;
                case "null":
                    return Symbol.Null;
                case "xref":
                    return Symbol.XRef;
                case "trailer":
                    return Symbol.Trailer;
                case "startxref":
                    return Symbol.StartXRef;
            }
            return Symbol.Keyword;
        }

        private Symbol ScanNumber()
        {
            int start = _position;
            _position++;
            // After the first byte only digits, dots and minus signs continue a number.
            while (_position < _data.Length && ((_data[_position] >= '0' && _data[_position] <= '9') || _data[_position] == '.' || _data[_position] == '-'))
                _position++;
            _token = Encoding.ASCII.GetString(_data, start, _position - start);
            long value;
            // Whole numbers in int range are Integer, 2147483648 to 4294967295 are UInteger, and
            // larger ones or those with a dot fall through to Real.
            if (_token.IndexOf('.') < 0 && long.TryParse(_token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value))
            {
                if (value >= int.MinValue && value <= int.MaxValue)
                    return Symbol.Integer;
                if (value > 0 && value <= uint.MaxValue)
                    return Symbol.UInteger;
            }
            double real;
            if (!double.TryParse(_token, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
                _token = "0";
            return Symbol.Real;
        }

        private Symbol ScanName()
        {
            StringBuilder sb = new StringBuilder("/");
            _position++;
            while (_position < _data.Length && !IsWhiteSpace(_data[_position]) && !IsDelimiter(_data[_position]))
            {
                int ch = _data[_position];
                // Only a "#" followed by two hex digits is decoded: "/A#20B" gives "/A B";
                // otherwise "#" is kept literally.
                int high = HexValue(Peek(1)), low = HexValue(Peek(2));
                if (ch == '#' && high >= 0 && low >= 0)
                {
                    sb.Append((char)(high * 16 + low));
                    _position += 3;
                }
                else
                {
                    sb.Append((char)ch);
                    _position++;
                }
            }
            _token = sb.ToString();
            return Symbol.Name;
        }

        private Symbol ScanLiteralString()
        {
            StringBuilder sb = new StringBuilder();
            // Counts unescaped open parentheses, so balanced pairs stay inside the string:
            // "(a(b)c)" gives "a(b)c".
            int depth = 0;
            _position++;
            while (_position < _data.Length)
            {
                int ch = _data[_position++];
                if (ch == '(')
                {
                    depth++;
                }
                else if (ch == ')')
                {
                    // Only a ")" at depth 0 ends the string, and it is not kept.
                    if (depth-- == 0)
                        break;
                }
                else if (ch == '\r')
                {
                    // An end of line inside a string is read as LF.
                    if (Peek(0) == '\n')
                        _position++;
                    ch = '\n';
                }
                else if (ch == '\\' && _position < _data.Length)
                {
                    // Escaped parentheses, backslashes and unknown escapes fall through to default
                    // and keep the character without its backslash; a backslash as the last byte
                    // is kept as it is.
                    ch = _data[_position++];
                    switch (ch)
                    {
                        case 'n': ch = '\n'; break;
                        case 'r': ch = '\r'; break;
                        case 't': ch = '\t'; break;
                        case 'b': ch = '\b'; break;
                        case 'f': ch = '\f'; break;
                        // A backslash before a line end continues the line; the backslash and the
                        // line end are both dropped.
                        case '\r':
                            if (Peek(0) == '\n')
                                _position++;
                            continue;
                        case '\n':
                            continue;
                        default:
                            if (ch >= '0' && ch <= '7')
                            {
                                int value = ch - '0';
                                // Takes up to three octal digits in all: "\101" gives 65.
                                for (int i = 0; i < 2 && Peek(0) >= '0' && Peek(0) <= '7'; i++)
                                    value = value * 8 + _data[_position++] - '0';
                                // Wraps overlong octal values: "\777" gives 511 & 0xFF = 255.
                                ch = value & 0xFF;
                            }
                            break;
                    }
                }
                sb.Append((char)ch);
            }
            _token = sb.ToString();
            return Symbol.String;
        }

        private Symbol ScanHexString()
        {
            StringBuilder sb = new StringBuilder();
            // Holds the first hex digit of a pair until its partner arrives; -1 means none is
            // pending.
            int high = -1;
            _position++;
            while (_position < _data.Length)
            {
                int ch = _data[_position++];
                if (ch == '>')
                    break;
                int value = HexValue(ch);
                // White space and any other non-hex bytes between the digits are ignored.
                if (value < 0)
                    continue;
                if (high < 0)
                {
                    high = value;
                }
                else
                {
                    sb.Append((char)(high * 16 + value));
                    high = -1;
                }
            }
            // An odd digit count treats the missing last digit as 0: "<901FA>" gives 0x90 0x1F
            // 0xA0.
            if (high >= 0)
                sb.Append((char)(high * 16));
            _token = sb.ToString();
            return Symbol.HexString;
        }

        private static int HexValue(int ch)
        {
            if (ch >= '0' && ch <= '9')
                return ch - '0';
            if (ch >= 'a' && ch <= 'f')
                return ch - 'a' + 10;
            if (ch >= 'A' && ch <= 'F')
                return ch - 'A' + 10;
            // Non-hex bytes, and the -1 that Peek gives past the end, return -1.
            return -1;
        }
    }
}
