/*
 * Turns the token stream of a Lexer into PDF values and indirect objects, with the lexer's
 * position as state shared by every method. ReadIndirectObject checks the "n g obj" header, reads
 * one value through ReadValue, which recurses into ReadArray and ReadDictionary, and hands a
 * dictionary to ReadStream to pick up any stream body after it. Several steps scan ahead and then
 * rewind the lexer, so the position after each call is exactly where the value ended. Stream bytes
 * are copied raw; an indirect /Length goes through the resolveLength callback, and a wrong or
 * unknown length falls back to a byte search.
 */
using System;
using System.Globalization;
using System.Text;
using PdfEdit.Pdf.Advanced;

namespace PdfEdit.Pdf.IO
{
    /// <summary>
    /// Reads PDF values and indirect objects from a Lexer. "n g R" becomes the document's one
    /// PdfReference for that id; stream data is taken as stored, using /Length when it fits and
    /// the "endstream" keyword otherwise.
    /// </summary>
    internal sealed class Parser
    {
        /// <summary>
        /// New arrays, dictionaries and wrapped values belong to this document, and its _irefTable
        /// supplies the references built for "n g R".
        /// </summary>
        private readonly PdfDocument _document;
        private readonly Lexer _lexer;
        /// <summary>
        /// Used only by ReadStream for an indirect /Length; a result of -1 makes it search for
        /// "endstream" instead.
        /// </summary>
        private readonly Func<PdfReference, int> _resolveLength;

        /// <param name="resolveLength">Gives the value of an indirect /Length, or -1.</param>
        public Parser(PdfDocument document, Lexer lexer, Func<PdfReference, int> resolveLength)
        {
            _document = document;
            _lexer = lexer;
            _resolveLength = resolveLength;
        }

        /// <summary>
        /// Reads "n g obj value [stream] endobj" at position. A plain value is wrapped in a
        /// PdfValueObject.
        /// </summary>
        public PdfObject ReadIndirectObject(int position, out PdfObjectID id)
        {
            // The lexer is moved here, so any position the caller held on the same lexer is lost.
            _lexer.Position = position;
            Symbol number = _lexer.ScanNextToken();
            string numberText = _lexer.Token;
            Symbol generation = _lexer.ScanNextToken();
            string generationText = _lexer.Token;
            // All three tokens are always scanned first; e.g. "12 0 obj" passes, while "12 obj" or
            // "12 0 R" throws with the offset given.
            if (number != Symbol.Integer || generation != Symbol.Integer || _lexer.ScanNextToken() != Symbol.Obj)
                throw new PdfReaderException(string.Format("No object found at byte {0}.", position));
            id = new PdfObjectID(int.Parse(numberText, CultureInfo.InvariantCulture), int.Parse(generationText, CultureInfo.InvariantCulture));

            // A dictionary may be followed by "stream", so only dictionaries are handed on to
            // ReadStream.
            PdfItem value = ReadValue(_lexer.ScanNextToken());
            PdfDictionary dict = value as PdfDictionary;
            if (dict != null)
                ReadStream(dict);
            // A value that is not itself a PdfObject, such as a number or a name, is wrapped so it
            // can stand as an indirect object.
            return value as PdfObject ?? new PdfValueObject(_document, value);
        }

        /// <summary>
        /// Scans the next token itself, unlike the overload below, which expects the caller to have
        /// scanned it already.
        /// </summary>
        public PdfItem ReadValue()
        {
            return ReadValue(_lexer.ScanNextToken());
        }

        /// <summary>
        /// Reads the value that starts with the token just scanned.
        /// </summary>
        public PdfItem ReadValue(Symbol symbol)
        {
            // Token is saved before the look-ahead for "n g R" overwrites _lexer.Token.
            string token = _lexer.Token;
            switch (symbol)
            {
                case Symbol.Integer:
                    int value = int.Parse(token, CultureInfo.InvariantCulture);
                    // Position just after the first integer, so the look-ahead can be undone.
                    int position = _lexer.Position;
                    // Only a non-negative integer followed by another integer and "R" becomes a
                    // reference; e.g. "5 0 R" gives the reference for object 5, generation 0.
                    if (value >= 0 && _lexer.ScanNextToken() == Symbol.Integer)
                    {
                        int generation = int.Parse(_lexer.Token, CultureInfo.InvariantCulture);
                        if (_lexer.ScanNextToken() == Symbol.R)
                            return _document._irefTable.GetReference(new PdfObjectID(value, generation));
                    }
                    // Not a reference: rewind so the tokens scanned ahead are read again; in "[1 2
                    // 3]" the 1 becomes a PdfInteger and 2 is scanned anew.
                    _lexer.Position = position;
                    return new PdfInteger(value);
                case Symbol.UInteger:
                    return new PdfUInteger(uint.Parse(token, CultureInfo.InvariantCulture));
                case Symbol.Real:
                    return new PdfReal(double.Parse(token, NumberStyles.Float, CultureInfo.InvariantCulture));
                case Symbol.Boolean:
                    // Any Boolean token other than "true" gives false.
                    return new PdfBoolean(token == "true");
                case Symbol.String:
                    // Literal strings keep the lexer's text with raw encoding; hex strings are
                    // flagged so their form is kept.
                    return new PdfString(token, PdfStringFlags.RawEncoding);
                case Symbol.HexString:
                    return new PdfString(token, PdfStringFlags.HexLiteral);
                case Symbol.Name:
                    return new PdfName(token);
                case Symbol.BeginArray:
                    return ReadArray();
                case Symbol.BeginDictionary:
                    return ReadDictionary();
                // Only end of file throws here; every other symbol without a case falls through to
                // PdfNull.
                case Symbol.Eof:
                    throw new PdfReaderException("Unexpected end of file.");
            }
            return PdfNull.Value;
        }

        private PdfArray ReadArray()
        {
            PdfArray array = new PdfArray(_document);
            while (true)
            {
                Symbol symbol = _lexer.ScanNextToken();
                if (symbol == Symbol.EndArray)
                    return array;
                // ">>", "endobj" or end of file before "]" means the array was never closed.
                if (symbol == Symbol.EndDictionary || symbol == Symbol.EndObj || symbol == Symbol.Eof)
                    throw new PdfReaderException(string.Format("Unterminated array before byte {0}.", _lexer.Position));
                array.Elements.Add(ReadValue(symbol));
            }
        }

        private PdfDictionary ReadDictionary()
        {
            PdfDictionary dict = new PdfDictionary(_document);
            while (true)
            {
                Symbol symbol = _lexer.ScanNextToken();
                if (symbol == Symbol.EndDictionary)
                    return dict;
                // A "stream" keyword inside a dictionary means its ">>" is missing.
                if (symbol == Symbol.Eof || symbol == Symbol.EndObj || symbol == Symbol.BeginStream)
                    throw new PdfReaderException(string.Format("Unterminated dictionary before byte {0}.", _lexer.Position));
                // A token that is not a name where a key is due is skipped without error.
                if (symbol != Symbol.Name)
                    continue;
                string key = _lexer.Token;
                symbol = _lexer.ScanNextToken();
                // A key directly before ">>" ends the dictionary and is not stored.
                if (symbol == Symbol.EndDictionary)
                    return dict;
                // A repeated key overwrites the earlier value.
                dict.Elements[key] = ReadValue(symbol);
            }
        }

        /// <summary>
        /// Reads the stream that follows dict, if any.
        /// </summary>
        private void ReadStream(PdfDictionary dict)
        {
            int position = _lexer.Position;
            // Peek for "stream"; if absent, rewind so the caller's next scan sees the token (for
            // example "endobj") again.
            if (_lexer.ScanNextToken() != Symbol.BeginStream)
            {
                _lexer.Position = position;
                return;
            }
            byte[] data = _lexer.Data;
            int start = _lexer.Position;
            // Skip the line end after "stream": CR LF, CR or LF.
            if (start < data.Length && data[start] == '\r')
                start++;
            if (start < data.Length && data[start] == '\n')
                start++;

            // -1 means the length is unknown.
            int length = -1;
            PdfItem lengthItem = dict.Elements["/Length"];
            if (lengthItem is PdfInteger)
                length = ((PdfInteger)lengthItem).Value;
            else if (lengthItem is PdfReference)
                length = _resolveLength((PdfReference)lengthItem);

            // The length is used only if it stays in the data and "endstream" follows it; e.g.
            // start 100 and /Length 50 require "endstream" after white space at byte 150.
            if (length < 0 || start + length > data.Length || !IsEndStreamAt(start + length))
            {
                // Fallback: the first "endstream" bytes at or after start end the data.
                int end = IndexOf(data, "endstream", start);
                if (end < 0)
                    throw new PdfReaderException(string.Format("Stream at byte {0} has no end.", start));
                // The lexer continues after the 9 bytes of "endstream".
                _lexer.Position = end + 9;
                // Drop one line end before "endstream", LF first and then CR, so CR LF goes
                // completely; e.g. start 100, "endstream" at 153 after "\r\n" gives end 151 and
                // length 51.
                if (end > start && data[end - 1] == '\n')
                    end--;
                if (end > start && data[end - 1] == '\r')
                    end--;
                length = end - start;
            }
            // Data is copied as stored, still encoded and possibly encrypted.
            byte[] value = new byte[length];
            Array.Copy(data, start, value, 0, length);
            dict.CreateStream(value);
        }

        /// <summary>
        /// True when "endstream" follows position after white space; the lexer is then after it.
        /// </summary>
        private bool IsEndStreamAt(int position)
        {
            // On failure the lexer returns to where it was; on success it stays after "endstream".
            int saved = _lexer.Position;
            _lexer.Position = position;
            if (_lexer.ScanNextToken() == Symbol.EndStream)
                return true;
            _lexer.Position = saved;
            return false;
        }

        /// <summary>
        /// Byte-by-byte search for the ASCII bytes of text; gives the first index at or after
        /// start, or -1, also when the pattern cannot fit in what is left.
        /// </summary>
        internal static int IndexOf(byte[] data, string text, int start)
        {
            byte[] pattern = Encoding.ASCII.GetBytes(text);
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }
}
