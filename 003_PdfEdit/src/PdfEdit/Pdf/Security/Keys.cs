/*
 * Holds the key and value names of the standard security handler's encryption dictionary. Each
 * keeps its leading slash, so it matches dictionary keys and PdfName.Value as they stand.
 */
namespace PdfEdit.Pdf.Security
{
    /// <summary>
    /// The names the standard security handler uses in the encryption dictionary.
    /// </summary>
    internal static class Keys
    {
        public const string Filter = "/Filter";
        public const string Standard = "/Standard";
        public const string V = "/V";
        public const string R = "/R";
        public const string Length = "/Length";
        public const string O = "/O";
        public const string U = "/U";
        public const string OE = "/OE";
        public const string UE = "/UE";
        public const string P = "/P";
        public const string Perms = "/Perms";
        public const string EncryptMetadata = "/EncryptMetadata";
        /// <summary>
        /// /CF holds the crypt filter dictionaries; /StmF, /StrF and /EFF name the filter used for
        /// streams, strings and embedded files.
        /// </summary>
        public const string CF = "/CF";
        public const string CFM = "/CFM";
        public const string StmF = "/StmF";
        public const string StrF = "/StrF";
        public const string EFF = "/EFF";
        public const string AuthEvent = "/AuthEvent";
        public const string DocOpen = "/DocOpen";
        public const string EFOpen = "/EFOpen";
        public const string Identity = "/Identity";
        /// <summary>
        /// /CFM values of a crypt filter: /V2 is RC4, /AESV2 is AES-128 and /AESV3 is AES-256.
        /// </summary>
        public const string V2 = "/V2";
        public const string AESV2 = "/AESV2";
        public const string AESV3 = "/AESV3";
        public const string StandardCryptFilter = "/StdCF";
    }
}
