using System;
using System.Security.Cryptography;
using PdfEdit.Pdf.Internal;

namespace PdfEdit.Pdf.Security
{
    /// <summary>
    /// Cipher and password helpers of the standard security handler (ISO 32000-2, 7.6).
    /// </summary>
    internal static class SecurityUtil
    {
        static readonly RandomNumberGenerator _random = RandomNumberGenerator.Create();

        /// <summary>
        /// The 32 bytes that pad a password (Algorithm 2, step a).
        /// </summary>
        internal static readonly byte[] PasswordPadding =
        {
            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
            0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A,
        };

        /// <summary>
        /// The first 32 bytes of the password, filled up from PasswordPadding.
        /// </summary>
        internal static byte[] PadPassword(string password)
        {
            byte[] bytes = PdfEncoders.RawEncoding.GetBytes(password ?? string.Empty);
            byte[] padded = new byte[32];
            int length = Math.Min(bytes.Length, 32);
            Array.Copy(bytes, padded, length);
            Array.Copy(PasswordPadding, 0, padded, length, 32 - length);
            return padded;
        }

        /// <summary>
        /// n random bytes.
        /// </summary>
        internal static byte[] RandomBytes(int n)
        {
            byte[] bytes = new byte[n];
            _random.GetBytes(bytes);
            return bytes;
        }

        /// <summary>
        /// True when the first n bytes of both arrays are equal.
        /// </summary>
        internal static bool AreArraysEqual(byte[] a, byte[] b, int n)
        {
            if (a == null || b == null || a.Length < n || b.Length < n)
                return false;
            for (int i = 0; i < n; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The 16 bytes as one big-endian number, modulo 3. As 256 mod 3 is 1, that is the sum of
        /// the bytes modulo 3.
        /// </summary>
        internal static int BigEndianMod3(byte[] bytes)
        {
            int sum = 0;
            for (int i = 0; i < 16; i++)
                sum += bytes[i];
            return sum % 3;
        }

        static Aes CreateAes(byte[] key, byte[] iv, PaddingMode padding)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = padding;
            aes.Key = key;
            aes.IV = iv;
            return aes;
        }

        /// <summary>
        /// AES-CBC encryption without padding; the length of data is a multiple of 16.
        /// </summary>
        internal static byte[] AES_Encrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (Aes aes = CreateAes(key, iv, PaddingMode.None))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        /// <summary>
        /// AES-CBC decryption without padding (the UE, OE and Perms values).
        /// </summary>
        internal static byte[] AES_Decrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (Aes aes = CreateAes(key, iv, PaddingMode.None))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(data, 0, data.Length - data.Length % 16);
            }
        }

        /// <summary>
        /// Encrypts a string or stream: a random 16-byte IV, then AES-CBC with PKCS#5 padding.
        /// </summary>
        static byte[] EncryptWithIV(byte[] data, byte[] key)
        {
            byte[] iv = RandomBytes(16);
            using (Aes aes = CreateAes(key, iv, PaddingMode.PKCS7))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                byte[] result = new byte[16 + cipher.Length];
                Array.Copy(iv, result, 16);
                Array.Copy(cipher, 0, result, 16, cipher.Length);
                return result;
            }
        }

        /// <summary>
        /// Decrypts a string or stream: the first 16 bytes are the IV, the rest AES-CBC with
        /// PKCS#5 padding. Data shorter than one block decrypts to nothing.
        /// </summary>
        static byte[] DecryptWithIV(byte[] data, byte[] key)
        {
            int length = (data.Length - 16) / 16 * 16;
            if (length <= 0)
                return new byte[0];
            byte[] iv = new byte[16];
            Array.Copy(data, iv, 16);
            byte[] plain;
            using (Aes aes = CreateAes(key, iv, PaddingMode.None))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                plain = decryptor.TransformFinalBlock(data, 16, length);
            }
            int pad = plain[plain.Length - 1];
            if (pad < 1 || pad > 16)
                return plain;
            byte[] result = new byte[plain.Length - pad];
            Array.Copy(plain, result, result.Length);
            return result;
        }

        internal static byte[] AES128_Encrypt(byte[] data, byte[] key)
        {
            return EncryptWithIV(data, key);
        }

        /// <summary>
        /// Encrypts with the 32-byte file key (revisions 5 and 6).
        /// </summary>
        internal static byte[] AES256Weak_Encrypt(byte[] data, byte[] key)
        {
            return EncryptWithIV(data, key);
        }

        internal static byte[] AES128_Decrypt(byte[] data, byte[] key, int bits)
        {
            byte[] objectKey = new byte[bits / 8];
            Array.Copy(key, objectKey, objectKey.Length);
            return DecryptWithIV(data, objectKey);
        }

        internal static byte[] AES256_Decrypt(byte[] data, byte[] key)
        {
            return DecryptWithIV(data, key);
        }

        internal static byte[] AES256Weak_Decrypt(byte[] data, byte[] key)
        {
            return DecryptWithIV(data, key);
        }

        /// <summary>
        /// Algorithm 2.B: the hash of revision 6. userKey is the 48-byte U value when the owner
        /// password is hashed, else null.
        /// </summary>
        static byte[] Hash2B(byte[] password, byte[] salt, byte[] userKey)
        {
            byte[] u = userKey ?? new byte[0];
            byte[] k;
            using (SHA256 sha = SHA256.Create())
            {
                byte[] input = Concat(password, salt, u);
                k = sha.ComputeHash(input);
            }

            byte[] e = null;
            for (int round = 0; round < 64 || e[e.Length - 1] > round - 32; round++)
            {
                byte[] sequence = Concat(password, k, u);
                byte[] k1 = new byte[64 * sequence.Length];
                for (int i = 0; i < 64; i++)
                    Array.Copy(sequence, 0, k1, i * sequence.Length, sequence.Length);

                byte[] aesKey = new byte[16];
                byte[] aesIV = new byte[16];
                Array.Copy(k, 0, aesKey, 0, 16);
                Array.Copy(k, 16, aesIV, 0, 16);
                e = AES_Encrypt(k1, aesKey, aesIV);

                switch (BigEndianMod3(e))
                {
                    case 0:
                        using (SHA256 sha = SHA256.Create()) k = sha.ComputeHash(e);
                        break;
                    case 1:
                        using (SHA384 sha = SHA384.Create()) k = sha.ComputeHash(e);
                        break;
                    default:
                        using (SHA512 sha = SHA512.Create()) k = sha.ComputeHash(e);
                        break;
                }
            }

            byte[] result = new byte[32];
            Array.Copy(k, result, 32);
            return result;
        }

        static byte[] Concat(byte[] a, byte[] b, byte[] c)
        {
            byte[] result = new byte[a.Length + b.Length + c.Length];
            Array.Copy(a, result, a.Length);
            Array.Copy(b, 0, result, a.Length, b.Length);
            Array.Copy(c, 0, result, a.Length + b.Length, c.Length);
            return result;
        }

        static byte[] Part(byte[] bytes, int offset, int length)
        {
            byte[] result = new byte[length];
            Array.Copy(bytes, offset, result, 0, length);
            return result;
        }

        /// <summary>
        /// Algorithms 11 and 12 with 2.A of revision 6: checks the owner (checkOwner) or the user
        /// password against O or U. On success the file key, decrypted from OEorUE, is copied into
        /// keyOut32, and the Perms value must decrypt with it to the "adb" marker.
        /// </summary>
        internal static bool CheckPassword(string pw, byte[] O, byte[] U, bool checkOwner, byte[] keyOut32, byte[] OEorUE, byte[] Perms, uint P, bool encryptMetadata)
        {
            byte[] password = PdfEncoders.RawEncoding.GetBytes(pw ?? string.Empty);
            if (password.Length > 127)
                password = Part(password, 0, 127);
            if (O == null || U == null || O.Length < 48 || U.Length < 48 || OEorUE == null || OEorUE.Length < 32)
                return false;

            byte[] u48 = checkOwner ? Part(U, 0, 48) : null;
            byte[] entry = checkOwner ? O : U;
            byte[] hash = Hash2B(password, Part(entry, 32, 8), u48);
            if (!AreArraysEqual(hash, entry, 32))
                return false;

            byte[] intermediateKey = Hash2B(password, Part(entry, 40, 8), u48);
            byte[] fileKey = AES_Decrypt(Part(OEorUE, 0, 32), intermediateKey, new byte[16]);

            if (Perms != null && Perms.Length >= 16)
            {
                byte[] perms = AES_Decrypt(Part(Perms, 0, 16), fileKey, new byte[16]);
                if (perms[9] != 'a' || perms[10] != 'd' || perms[11] != 'b')
                    return false;
            }

            Array.Copy(fileKey, keyOut32, 32);
            return true;
        }
    }
}
