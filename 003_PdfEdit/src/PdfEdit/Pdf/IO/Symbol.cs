/*
 * The token kinds run from comments and scalar values, through the four string forms and the array
 * and dictionary delimiters, to the keywords that frame objects, streams and the file's tail.
 */
namespace PdfEdit.Pdf.IO
{
    /// <summary>
    /// The kinds of token the Lexer gives.
    /// </summary>
    internal enum Symbol
    {
        None,
        Comment,
        Null,
        Integer,
        UInteger,
        Real,
        Boolean,
        String,
        HexString,
        UnicodeString,
        UnicodeHexString,
        Name,
        Keyword,
        BeginStream,
        EndStream,
        BeginArray,
        EndArray,
        BeginDictionary,
        EndDictionary,
        Obj,
        EndObj,
        R,
        XRef,
        Trailer,
        StartXRef,
        Eof,
    }
}
