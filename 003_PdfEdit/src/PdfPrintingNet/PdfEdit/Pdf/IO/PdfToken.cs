/*
 * Holds one lexer token as text, position and symbol type. PdfEditIOHelper.GetAllTokens fills a
 * list of these for a whole PDF, and the trailer and object readers then walk that list by index.
 */
using PdfEdit.Pdf.IO;
namespace PdfPrintingNet.PdfEdit.Pdf.IO
{
    internal class PdfToken
    {
        private string _token = null;
        private int _position = 0;
        private Symbol _symbol = Symbol.None;
    
        public PdfToken(string token, int position, Symbol symbol)
        {
            Token = token;
            // Stored as given; GetAllTokens passes the lexer position minus one, and
            // GetIndirectObjects reuses it as an object's offset.
            Position = position;
            TokenType = symbol;
        }

        public string Token
        {
            get
            {
                return this._token;
            }

            set
            {
                this._token = value;
            }
        }

        public int Position
        {
            get
            {
                return this._position;
            }

            set
            {
                this._position = value;
            }
        }

        public Symbol TokenType
        {
            get
            {
                return this._symbol;
            }

            set
            {
                this._symbol = value;
            }
        }

        /// <summary>
        /// Debug text: the symbol name, a space, then the token text.
        /// </summary>
        public override string ToString()
        {
            return TokenType.ToString() + " " + Token;
        }
    }
}
