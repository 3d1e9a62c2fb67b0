using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PdfEdit.Internal;
using PdfEdit.Pdf.Advanced;
using PdfEdit.Pdf;
using PdfEdit.Pdf.IO;
using DaldeRex;
namespace PdfPrintingNet.PdfEdit.Pdf.IO
{
    internal class PdfEditIOHelper
    {
        #region Methods

        #region Public methods for internal use

        /// <summary>
        /// Gets all tokens from file and store them.
        /// Useful for a fast browsing in PDF file.
        /// </summary>
        /// <param name="filename">File path</param>
        /// <returns>List of tokens</returns>
        public static List<PdfToken> GetAllTokens(string filename)
        {
            // The stream is disposed in finally, so the file is closed even when scanning throws.
            Stream stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            try
            {
                return PdfEditIOHelper.GetAllTokens(new Lexer(stream));
            }
            finally
            {
                if (stream is IDisposable)
                    ((IDisposable)stream).Dispose();
            }

        }
        /// <summary>
        /// Gets all tokens from file and store them.
        /// Useful for a fast browsing in PDF file.
        /// </summary>
        /// <param name="lex"></param>
        /// <returns>List of tokens</returns>
        public static List<PdfToken> GetAllTokens(Lexer lex)
        {
            // Rewinding to the start makes the token list cover the whole file whatever the
            // lexer's previous position.
            lex.Position = 0;
            List<PdfToken> tokens = new List<PdfToken>();
            List<Symbol> symbols = new List<Symbol>();//For Debug
            Symbol symbol = Symbol.None;
            PdfToken token = null;

            try
            {
                // The Eof token is added before the loop ends, so a successful scan always ends
                // the list with Eof.
                while (symbol != Symbol.Eof)
                {
                    symbol = lex.ScanNextToken();
                    symbols.Add(symbol);

                    // The position is read after the scan, so it is derived from where the lexer
                    // stopped rather than from the token's start.
                    token = new PdfToken(lex.Token, lex.Position - 1, symbol);
                    tokens.Add(token);

                    //It sets position to begin obj after end stream.
                    if (symbol == Symbol.BeginStream)
                    {
                        // Stream bytes are skipped keyword by keyword up to EndStream, so only the
                        // BeginStream and EndStream tokens enter the list. Reaching end of input
                        // first throws.
                        while (symbol != Symbol.EndStream)
                        {
                            char ch = lex.ScanNextChar(true);
                            symbol = lex.ScanKeyword();
                            if (ch == char.MaxValue)
                                PdfEditDiagnostics.ThrowException("Found an object with inconsistent Stream. Perhaps starts with a null stream?");
                        }

                        token = new PdfToken(lex.Token, lex.Position - 1, symbol);
                        tokens.Add(token);

                        symbols.Add(symbol); //For debug
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged at INFO and rethrown, so callers still receive the original
                // exception.
                Log.Instance.Write("PdfPrinting: GetAllTokens() Error: " + ex.Message, LogLevel.INFO);
                throw;
            }

            return tokens;
        }

        internal static void ReadTrailerDictionary(List<PdfToken> tokens, PdfTrailer trailer)
        {
            PdfDictionary dict = new PdfDictionary(trailer._document);

            // Every trailer keyword is read and each one overwrites dict, so the last trailer in
            // the file wins. With no trailer, the result is empty.
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].TokenType == Symbol.Trailer)
                {
                    i = i + 2; //bypass trailer and beginDictionary tags
                    dict = ReadTrailerDictionaryCore(tokens, ref i);
                }
            }

            // Existing trailer entries are replaced, not merged.
            trailer.Elements.Clear();
            
            foreach (var item in dict.Elements)
            {
                trailer.Elements.Add(item);
            }
        }

        /// <summary>
        /// Gets information for all Indirect objects.
        /// Loop between tokens and search uncompressed objects.
        /// </summary>
        public static Dictionary<PdfObjectID, int> GetIndirectObjects(List<PdfToken> tokens)
        {
            // Maps each object id to the position of its object-number token. The two tokens
            // before "obj" must be integers, or int.Parse throws. A repeated id (an incremental
            // update) keeps the later definition.
            // Objects inside compressed streams are never seen, because stream contents are not
            // tokenized.
            Dictionary<PdfObjectID, int> objects = new Dictionary<PdfObjectID, int>();

            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].TokenType == Symbol.Obj)
                {
                    //Gets object numnber and generation.
                    int num = int.Parse(tokens[i - 2].Token);
                    int gen = int.Parse(tokens[i - 1].Token);
                    int position = tokens[i - 2].Position;

                    // Add to Xref
                    PdfObjectID id = new PdfObjectID(num, gen);
                    objects[id] = position;
                }
            }

            return objects;
        }

        #endregion

        #region Private methods

        #region Trailer and xref tables methods

        /// <summary>
        /// Reads from i up to the next EndDictionary and returns with i on that token, which the
        /// caller's loop then steps over. Running off the list without one throws.
        /// </summary>
        private static PdfDictionary ReadTrailerDictionaryCore(List<PdfToken> tokens, ref int i)
        {
            PdfDictionary dict = new PdfDictionary();

            while (tokens[i].TokenType != Symbol.EndDictionary)
            {
                if (tokens[i].TokenType == Symbol.Name)
                {
                    string itemKey = tokens[i].Token;

                    //Next item
                    i = i + 1;

                    if (tokens[i].TokenType == Symbol.BeginArray)
                    {
                        i = i + 1; //bypass BeginArray

                        PdfArray arrayCollection = ReadTrailerArrayCore(tokens, ref i);
                        dict.Elements.Add(itemKey, arrayCollection);
                    }
                    //To support color scheme where /Info contains an dictionary...
                    else if (tokens[i].TokenType == Symbol.BeginDictionary)
                    {
                        i = i + 1; //bypass BeginDict
                        PdfDictionary dictCollection = ReadTrailerDictionaryCore(tokens, ref i);
                        dict.Elements.Add(itemKey, dictCollection);
                        i = i + 1; //bypass EndDict
                    }
                    //To support default PDF trailers, i.e:
                    //"Root" "4" "0" "R" ">>" or
                    //"Encrypt" "16" "0" "R" ">>"
                    else if (tokens[i + 2].TokenType == Symbol.R)
                    {
                        int objNum = int.Parse(tokens[i].Token);
                        int genNum = int.Parse(tokens[i + 1].Token);
                        int startValue = tokens[i].Position;
                        PdfReference itemRef = new PdfReference(new PdfObjectID(objNum, genNum), startValue);
                        dict.Elements.Add(itemKey, itemRef);
                        i = i + 2;
                    }
                    else
                    {
                        // Any other single token goes through GetValue, where unknown symbol types
                        // become a plain PdfString.
                        dict.Elements.Add(itemKey, GetValue(tokens[i].TokenType, tokens[i].Token));
                        i = i + 1; //Bypass data (value)
                    }

                }
                else
                {
                    //Bypass ("trailer and begin tags")
                    i = i + 1;
                }

            }

            return dict;
        }

        /// <summary>
        /// Numbers are parsed with the invariant culture, so '.' is the decimal separator in any
        /// locale. A Boolean is true only for a case-insensitive "true".
        /// </summary>
        private static PdfItem GetValue(Symbol symbol, string token)
        {
            switch (symbol)
            {
                case Symbol.Null:
                    return PdfNull.Value;
                case Symbol.Boolean:
                    return new PdfBoolean(token.ToLower().Equals("true"));
                case Symbol.Integer:
                    return new PdfInteger(int.Parse(token, CultureInfo.InvariantCulture));
                case Symbol.UInteger:
                    return new PdfUInteger(uint.Parse(token, CultureInfo.InvariantCulture));
                case Symbol.Real:
                    return new PdfReal(double.Parse(token, CultureInfo.InvariantCulture));
                case Symbol.String:
                    return new PdfString(token, PdfStringFlags.RawEncoding);
                case Symbol.UnicodeString:
                    return new PdfString(token, PdfStringFlags.Unicode);
                case Symbol.HexString:
                    return new PdfString(token, PdfStringFlags.HexLiteral);
                case Symbol.UnicodeHexString:
                    return new PdfString(token, PdfStringFlags.PDFDocEncoding | PdfStringFlags.MacRomanEncoding | PdfStringFlags.HexLiteral);
                case Symbol.Name:
                    return new PdfName(token);
            }

            return new PdfString(token);
        }
        /// <summary>
        /// Returns with i on the matching EndArray. Nested arrays and dictionaries recurse.
        /// </summary>
        private static PdfArray ReadTrailerArrayCore(List<PdfToken> tokens, ref int i)
        {
            PdfArray array = new PdfArray();

            while (tokens[i].TokenType != Symbol.EndArray)
            {
                if (tokens[i].TokenType == Symbol.BeginArray)
                {
                    i = i + 1; //bypass BeginArray

                    PdfArray arrayCollection = ReadTrailerArrayCore(tokens, ref i);
                    array.Elements.Add(arrayCollection);
                    i = i + 1; //bypass EndArray
                }
                //To support color scheme where /Info contains an dictionary...
                else if (tokens[i].TokenType == Symbol.BeginDictionary)
                {
                    i = i + 1; //bypass BeginDict
                    PdfDictionary dictCollection = ReadTrailerDictionaryCore(tokens, ref i);
                    array.Elements.Add(dictCollection);
                    i = i + 1; //bypass EndDict
                }
                else
                {
                    array.Elements.Add(GetValue(tokens[i].TokenType, tokens[i].Token));
                    i = i + 1; //Bypass data (value)
                }
            }

            return array;
        }
        #endregion

        #endregion

        #endregion

    }
}
