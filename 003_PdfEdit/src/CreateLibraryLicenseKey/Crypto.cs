/*
 * Does raw RSA with PKCS#1 block-type-1 padding by hand on BigInteger. Encrypt pads the UTF-8 text
 * into a block as long as the modulus and raises it to the private exponent. Decrypt raises a
 * block to the public exponent and strips the padding. Both go through Transform, which works on
 * big-endian byte arrays. CalculateMD5Hash is separate and returns an uppercase hex digest.
 */
using System;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace CreateLibraryLicenseKey
{
    /// <summary>
    /// Licence key cipher: a key is the Base64 of an RSA block made with the private key, which is
    /// not part of this code. Decrypt opens it with the public key below; Encrypt needs the private
    /// key as RSA XML in the file that PDFEDIT_LICENSE_PRIVATE_KEY names.
    /// </summary>
    internal static class Crypto
    {
        private const string PublicModulus = "ncev2Sg4yfSwmnZPNGYNo89F8wHwSy1wXz0e/mcdBNdfThvIxZVQJyZmZ1jlipDnLTKCO8HvG9mu2FNp4EGTvFSu/Vy2pY5JcF4anUDhHfX0uVt82hfWA7fClvBaPqyjrMeloBIdKNAvx1lZUijNRy8t5k57IcR2FmIyp06Zi9zKlATg4H7NbzjuHqAMxynP7x7zGMKyEY3BOxp3SBaWEILvS2UsAVg1q6k6GqItoCa6GAXsVK5UNy4VFFufR3JKfWJqI/gbqRw1GGN7LLdVyBivk6u/x4UHFKzOQ9QJsbPLuP2tMTib5e6XXDOg+FT/QA47Tu7GWEzN3kSSTS0SQQ==";
        /// <summary>
        /// Decoded once; its length sets the block size for every check and result below.
        /// </summary>
        private static readonly byte[] Modulus = Convert.FromBase64String(PublicModulus);

        internal static string Decrypt(string cipherText)
        {
            byte[] block = Convert.FromBase64String(cipherText);
            // Checked before any arithmetic, so a truncated or padded Base64 value fails here.
            if (block.Length != Modulus.Length)
                throw new CryptographicException("The key has the wrong length.");
            byte[] plain = Transform(block, new byte[] { 1, 0, 1 });
            // PKCS#1 block type 1: 00 01 FF..FF 00 text
            if (plain[0] != 0 || plain[1] != 1)
                throw new CryptographicException("The key is not valid.");
            int i = 2;
            while (i < plain.Length && plain[i] == 0xFF)
                i++;
            // i starts at 2, so i < 10 means fewer than eight FF bytes. Reaching the end means
            // there was no zero separator.
            if (i < 10 || i >= plain.Length || plain[i] != 0)
                throw new CryptographicException("The key is not valid.");
            return Encoding.UTF8.GetString(plain, i + 1, plain.Length - i - 1);
        }

        internal static string Encrypt(string plainText)
        {
            string path = Environment.GetEnvironmentVariable("PDFEDIT_LICENSE_PRIVATE_KEY");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                throw new CryptographicException("The private licence key is not available.");
            RSAParameters key;
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(File.ReadAllText(path));
                key = rsa.ExportParameters(true);
            }
            // The private key must belong to the embedded modulus; otherwise the keys it makes
            // would never open in Decrypt.
            if (Convert.ToBase64String(key.Modulus) != PublicModulus)
                throw new CryptographicException("The private key does not match the public key.");
            byte[] text = Encoding.UTF8.GetBytes(plainText);
            // Eleven bytes go to padding: 00 01, at least eight FF and the 00 separator.
            if (text.Length > Modulus.Length - 11)
                throw new CryptographicException("The licence text is too long.");
            byte[] block = new byte[Modulus.Length];
            block[1] = 1;
            // Fills FF up to just before the separator. The first byte and the separator stay zero
            // from the array's initial values, and the text fills the end of the block.
            for (int i = 2; i < block.Length - text.Length - 1; i++)
                block[i] = 0xFF;
            Buffer.BlockCopy(text, 0, block, block.Length - text.Length, text.Length);
            return Convert.ToBase64String(Transform(block, key.D));
        }

        internal static string CalculateMD5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Encoding.ASCII turns each non-ASCII character into '?', so such inputs can hash
                // alike.
                byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(input));
                var sb = new StringBuilder();
                foreach (byte b in hash)
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }

        // block ^ exponent mod n, all big-endian
        private static byte[] Transform(byte[] block, byte[] exponent)
        {
            BigInteger n = FromBigEndian(Modulus);
            BigInteger value = FromBigEndian(block);
            // A value of at least n would be reduced by ModPow and could not come back out as the
            // same block.
            if (value >= n)
                throw new CryptographicException("The key is not valid.");
            byte[] little = BigInteger.ModPow(value, FromBigEndian(exponent), n).ToByteArray();
            byte[] result = new byte[Modulus.Length];
            // ToByteArray is little-endian and may end with an extra sign byte. Copying in reverse
            // into a right-aligned buffer drops that byte and leaves leading zeros.
            for (int i = 0; i < little.Length && i < result.Length; i++)
                result[result.Length - 1 - i] = little[i];
            return result;
        }

        private static BigInteger FromBigEndian(byte[] bytes)
        {
            // The extra top byte stays zero, so BigInteger reads the value as non-negative even
            // when the first big-endian byte has its high bit set.
            byte[] little = new byte[bytes.Length + 1];
            for (int i = 0; i < bytes.Length; i++)
                little[i] = bytes[bytes.Length - 1 - i];
            return new BigInteger(little);
        }
    }
}
