/*
 * Implements the standard PDF password security handler as the Encrypt dictionary itself. On open,
 * ValidatePassword reads Filter, V, R, O, U, OE, UE, Perms and P, tests the password first as the
 * owner password and then as the user password, and leaves the document key in MasterKey. On save,
 * PrepareEncryption derives new O, U and related entries from the passwords and writes V, R,
 * Length and the crypt filters. RC4 and AES-128 encrypt and decrypt with a per-object key that
 * SetHashKeyForCurrentObject must set first; both AES-256 levels use MasterKey directly.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using PdfEdit.Pdf;
using PdfEdit.Pdf.IO;
using PdfEdit.Pdf.Internal;
using PdfEdit.Pdf.Advanced;

namespace PdfEdit.Pdf.Security
{
    /// <summary>
    /// Represents the standard security handler dictionary of a PDF document.
    /// </summary>	
    public sealed class PdfStandardSecurityHandler : PdfDictionary
    {
        /// <summary>
        /// Used for holding user password temporarily until master key is created
        /// </summary>
        internal string _userPassword;

        /// <summary>
        /// Set by the UserPassword setter. Any true value makes AreEncryptionSettingsUnchanged
        /// report a change, so PrepareEncryption always regenerates every key once a user password
        /// has been set through the API.
        /// </summary>
        internal bool _isUserPasswordChangedByUserInput;

        /// <summary>
        /// Used for holding owner password temporarily until master key is created. 
        /// </summary>
        internal string _ownerPassword;

        /// <summary>
        /// Set by the OwnerPassword setter. When true, the owner password is compared with the one
        /// recorded on open, and keys are regenerated only if the two differ.
        /// </summary>
        internal bool _isOwnerPasswordChangedByUserInput;

        /// <summary>
        /// Snapshot taken by PreserveEncryptionDetails after the document was opened. It stays null
        /// for a handler that never went through that call, and a null snapshot always counts as
        /// changed.
        /// </summary>
        EncryptionDetails encryptionDetailsOnOpen;

        /// <summary>
        /// Number of leading bytes of _hashKeyForCurrentObject used as the RC4 key. It is the
        /// MasterKey length plus 5, capped at 16; for example, 10 for a 5-byte key.
        /// </summary>
        int _hashKeyForCurrentObjectLength;

        /// <summary>
        /// Per-object MD5 key computed by SetHashKeyForCurrentObject. It belongs to whichever
        /// object was set last, so another object's data needs a fresh call before it is encrypted
        /// or decrypted.
        /// </summary>
        byte[] _hashKeyForCurrentObject;

        /// <summary>
        /// Document key. While it is empty, DecryptBytes returns data unchanged. ValidatePassword
        /// clears it at the start, and PrepareEncryption replaces it with a new array rather than
        /// writing into the old one.
        /// </summary>
        internal byte[] MasterKey = new byte[0];

        /// <summary>
        /// Source of the random master key, the four salts and the trailing Perms bytes for the
        /// revision 6 path.
        /// </summary>
        readonly RandomNumberGenerator _randomNumberGenerator = RandomNumberGenerator.Create();

        /// <summary>
        /// Algorithm type, key length and flags that drive encryption and decryption.
        /// ValidatePassword fills it from the dictionary. PrepareEncryption replaces it with the
        /// document's security settings object, so from then on both refer to one instance.
        /// </summary>
        public EncryptionAlgorithmInfo EncryptionAlgorithm = new EncryptionAlgorithmInfo();

        /// <summary>
        /// Initializes a new instance of PdfStandardSecurityHandler.
        /// </summary>
        internal PdfStandardSecurityHandler(PdfDocument document)
            : base(document)
        { }

        /// <summary>
        /// Initializes a new instance of the PdfStandardSecurityHandler class.
        /// </summary>
        internal PdfStandardSecurityHandler(PdfDictionary dict)
            : base(dict)
        { }

        /// <summary>
        /// User password used when initializing master key
        /// </summary>
        public string UserPassword
        {
            // Write-only. Makes sure the document settings carry an algorithm and turns an Unknown
            // type into AES_128, so PrepareEncryption later has a concrete level. The value is
            // kept here only until PrepareEncryption derives keys from it.
            set
            {
                if (_document._securitySettings.PdfDocumentEncryptionAlgorithm == null)
                {
                    _document._securitySettings.PdfDocumentEncryptionAlgorithm = new EncryptionAlgorithmInfo();
                }

                if (_document._securitySettings.PdfDocumentEncryptionAlgorithm.Type == PdfDocumentSecurityLevel.Unknown)
                {
                    _document._securitySettings.PdfDocumentEncryptionAlgorithm.Type = PdfDocumentSecurityLevel.AES_128;
                }

                _userPassword = value;
                _isUserPasswordChangedByUserInput = true;
            }
        }

        /// <summary>
        /// Owner password used when initializing master key
        /// </summary>
        public string OwnerPassword
        {
            // Applies the same defaulting as UserPassword. Unlike the user password, a new owner
            // password triggers regeneration only if it differs from the one recorded when the
            // document was opened.
            set
            {
                if (_document._securitySettings.PdfDocumentEncryptionAlgorithm == null)
                {
                    _document._securitySettings.PdfDocumentEncryptionAlgorithm = new EncryptionAlgorithmInfo();
                }

                if (_document._securitySettings.PdfDocumentEncryptionAlgorithm.Type == PdfDocumentSecurityLevel.Unknown)
                {
                    _document._securitySettings.PdfDocumentEncryptionAlgorithm.Type = PdfDocumentSecurityLevel.AES_128;
                }

                _ownerPassword = value;
                _isOwnerPasswordChangedByUserInput = true;
            }
        }

        /// <summary>
        /// Gets or sets the access permissions.
        /// </summary>
        internal PdfUserAccessPermission Permission
        {
            get
            {
                // P is read as an int and cast to the flags enum. A value equal to Unknown is
                // reported as PermitAll.
                PdfUserAccessPermission retVal = (PdfUserAccessPermission)Elements.GetInteger(Keys.P);
                if (retVal == PdfUserAccessPermission.Unknown)
                    retVal = PdfUserAccessPermission.PermitAll;

                return retVal;
            }
            // Stores the flags as given. PrepareEncryption later sets the reserved high bits and
            // clears the two low bits before writing P again.
            set { Elements.SetInteger(Keys.P, (int)value); }
        }

        internal EncryptionDetails EncryptionDetailsOnOpen
        {
            get { return encryptionDetailsOnOpen; }
            set { encryptionDetailsOnOpen = value; }
        }

        /// <summary>
        /// Takes a snapshot of the algorithm, key length, master key, passwords, change flags and
        /// permissions. OwnerKey and UserKey hold the bytes of the OE and UE entries, not of O and
        /// U. MasterKey is stored as the same array reference.
        /// </summary>
        internal EncryptionDetails GetCurrentEncryptionDetails()
        {
            EncryptionDetails currentEncryptionSettings = new EncryptionDetails();

            currentEncryptionSettings.EncryptionAlgorithmType = EncryptionAlgorithm.Type;
            currentEncryptionSettings.EncryptionAlgorithmKeyLength = EncryptionAlgorithm.KeyLength;

            currentEncryptionSettings.MasterKey = MasterKey;

            currentEncryptionSettings.OwnerPassword = _ownerPassword;
            currentEncryptionSettings.OwnerKey = PdfEncoders.RawEncoding.GetBytes(Elements.GetString(Keys.OE));
            currentEncryptionSettings.IsOwnerPasswordChangedByUserInput = _isOwnerPasswordChangedByUserInput;

            currentEncryptionSettings.UserPassword = _userPassword;
            currentEncryptionSettings.UserKey = PdfEncoders.RawEncoding.GetBytes(Elements.GetString(Keys.UE));
            currentEncryptionSettings.IsUserPasswordChangedByUserInput = _isUserPasswordChangedByUserInput;

            currentEncryptionSettings.Permissions = Permission;

            return currentEncryptionSettings;
        }

        /// <summary>
        /// Used to create a copy of the encryption details the first time the handler is instantiated
        /// </summary>
        /// <param name="providedPassword">The password the document was opened with.</param>
        /// <param name="passwordValidity">The kind of password that was provided.</param>
        internal void PreserveEncryptionDetails(string providedPassword, PasswordValidity passwordValidity)
        {
            // The snapshot comes first. Then the password slot for the validated role is
            // overwritten, because on open _userPassword and _ownerPassword hold only values set
            // through the setters.
            EncryptionDetailsOnOpen = GetCurrentEncryptionDetails();

            // We'll need to know which password the user supplied in order to compare it with what is
            // provided via the API
            if (passwordValidity == PasswordValidity.OwnerPassword)
            {
                EncryptionDetailsOnOpen.OwnerPassword = providedPassword;
            }
            else if (passwordValidity == PasswordValidity.UserPassword)
            {
                EncryptionDetailsOnOpen.UserPassword = providedPassword;
            }
            else
            {
                // Invalid, or any other validity, leaves both passwords as they were in the
                // snapshot; the only effect is a log message at medium level.
                DaldeRex.Log.Instance.Write("Why is PasswordValidity=" + passwordValidity.ToString(), DaldeRex.LogLevel.MEDIUM);
            }
        }

        /// <summary>
        /// Returns true only when both snapshots exist and the following hold: type, key length and
        /// permissions match; the type is not Unknown; no user password was set through its setter;
        /// and any owner password set through its setter equals the one recorded on open. For
        /// example, re-setting the owner password to the same value it was opened with still counts
        /// as unchanged.
        /// </summary>
        bool AreEncryptionSettingsUnchanged(EncryptionDetails oldEncryptionDetails, EncryptionDetails currentEncryptionDetails)
        {
            if (currentEncryptionDetails == null || oldEncryptionDetails == null)
            {
                return false;
            }

            if (currentEncryptionDetails.EncryptionAlgorithmType != oldEncryptionDetails.EncryptionAlgorithmType)
            {
                return false;
            }

            if (currentEncryptionDetails.EncryptionAlgorithmType == PdfDocumentSecurityLevel.Unknown)
            {
                return false;
            }

            if (currentEncryptionDetails.EncryptionAlgorithmKeyLength != oldEncryptionDetails.EncryptionAlgorithmKeyLength)
            {
                return false;
            }

            if (currentEncryptionDetails.IsOwnerPasswordChangedByUserInput && (currentEncryptionDetails.OwnerPassword != oldEncryptionDetails.OwnerPassword))
            {
                return false;
            }

            if (currentEncryptionDetails.IsUserPasswordChangedByUserInput)
            {
                return false;
            }

            if (currentEncryptionDetails.Permissions != oldEncryptionDetails.Permissions)
            {
                return false;
            }

            return true;
        }

        // Covers Encrypt Algorithm V5 Rev 6
        void PrepareAES256Encryption(out byte[] U, out byte[] O, out byte[] UE, out byte[] OE, out byte[] Perms, byte[] userPad, byte[] ownerPad, int P, bool encryptMetaData)
        {
            // Master key is a 32 byte key
            MasterKey = new byte[32];
            // A new random 32-byte key is drawn on every call, so each prepared document gets new
            // UE, OE and Perms even with identical passwords.
            _randomNumberGenerator.GetBytes(MasterKey);

            byte[] password = null;

            // Password usring algorithm 2.B
            if (userPad.Length > 127)
            {
                // Only the first 127 password bytes take part. For example, a 200-byte password is
                // cut to 127 bytes, while shorter ones are used as they are.
                password = new byte[127];
                Array.Copy(userPad, password, 127);
            }
            else
            {
                password = userPad;
            }

            // This salt is stored in U at bytes 32-39 and is hashed with the password to produce
            // the 32-byte hash at the start of U.
            byte[] userValidationSalt = new byte[8];
            _randomNumberGenerator.GetBytes(userValidationSalt);

            byte[] userPasswordHash = new byte[password.Length + userValidationSalt.Length];
            Array.Copy(password, userPasswordHash, password.Length);
            Array.Copy(userValidationSalt, 0, userPasswordHash, password.Length, userValidationSalt.Length);
            // The user hash input is the password followed by the 8-byte salt. No U value is
            // passed, since U does not exist yet at this point.
            byte[] userHashResult = _HashAlgorithm2B(userPasswordHash, password, null);

            // U is 48 bytes: the 32-byte hash, the validation salt and the key salt. Its size is
            // computed from the validation salt length twice, which holds because both salts are 8
            // bytes.
            U = new byte[userHashResult.Length + userValidationSalt.Length + userValidationSalt.Length];
            Array.Copy(userHashResult, U, userHashResult.Length);
            Array.Copy(userValidationSalt, 0, U, userHashResult.Length, userValidationSalt.Length);

            byte[] userKeySalt = new byte[8];
            _randomNumberGenerator.GetBytes(userKeySalt);
            Array.Copy(userKeySalt, 0, U, userHashResult.Length + userValidationSalt.Length, userKeySalt.Length);

            byte[] userKeyResultSalt = new byte[password.Length + userKeySalt.Length];
            Array.Copy(password, userKeyResultSalt, password.Length);
            Array.Copy(userKeySalt, 0, userKeyResultSalt, password.Length, userKeySalt.Length);
            // Password plus key salt, hashed the same way, gives the 32-byte key that wraps
            // MasterKey into UE.
            byte[] userKeyResult = _HashAlgorithm2B(userKeyResultSalt, password, null);

            // UE is MasterKey encrypted under the user-derived key with a 16-byte zero IV, so the
            // user password alone can recover the document key.
            UE = SecurityUtil.AES_Encrypt(MasterKey, userKeyResult, new byte[16]);

            password = null;
            // The owner side repeats the same steps with its own salts. Both owner hashes also
            // take the finished 48-byte U, so U must be complete before this point.
            if (ownerPad.Length > 127)
            {
                password = new byte[127];
                Array.Copy(ownerPad, password, 127);
            }
            else
            {
                password = ownerPad;
            }

            byte[] ownerValidationSalt = new byte[8];
            _randomNumberGenerator.GetBytes(ownerValidationSalt);

            // The owner validation input is the password, the owner validation salt and then all
            // 48 bytes of U. The same U is also passed to _HashAlgorithm2B for use inside every
            // round.
            byte[] ownerPasswordHash = new byte[password.Length + ownerValidationSalt.Length + U.Length];
            Array.Copy(password, ownerPasswordHash, password.Length);
            Array.Copy(ownerValidationSalt, 0, ownerPasswordHash, password.Length, ownerValidationSalt.Length);
            Array.Copy(U, 0, ownerPasswordHash, password.Length + ownerValidationSalt.Length, U.Length);
            byte[] ownerHashResult = _HashAlgorithm2B(ownerPasswordHash, password, U);

            // O has the same 48-byte layout as U: hash, validation salt, then key salt at bytes
            // 40-47.
            O = new byte[ownerHashResult.Length + ownerValidationSalt.Length + ownerValidationSalt.Length];
            Array.Copy(ownerHashResult, O, ownerHashResult.Length);
            Array.Copy(ownerValidationSalt, 0, O, ownerHashResult.Length, ownerValidationSalt.Length);

            byte[] ownerKeySalt = new byte[8];
            _randomNumberGenerator.GetBytes(ownerKeySalt);
            Array.Copy(ownerKeySalt, 0, O, ownerHashResult.Length + ownerValidationSalt.Length, ownerKeySalt.Length);

            byte[] ownerKeyResultSalt = new byte[password.Length + ownerKeySalt.Length + U.Length];
            Array.Copy(password, ownerKeyResultSalt, password.Length);
            Array.Copy(ownerKeySalt, 0, ownerKeyResultSalt, password.Length, ownerKeySalt.Length);
            Array.Copy(U, 0, ownerKeyResultSalt, password.Length + ownerKeySalt.Length, U.Length);
            byte[] ownerKeyResult = _HashAlgorithm2B(ownerKeyResultSalt, password, U);

            // OE wraps the same MasterKey under the owner-derived key, so either password leads to
            // one document key.
            OE = SecurityUtil.AES_Encrypt(MasterKey, ownerKeyResult, new byte[16]);

            // Perms is 16 bytes: P little-endian in bytes 0-3, 0xFF in bytes 4-7, 'T' or 'F' for
            // metadata encryption in byte 8, the letters a, d, b in bytes 9-11, and random bytes
            // in 12-15.
            byte[] permsPayload = new byte[16];

            // Little-endian split of P. For example, P = -3900 (0xFFFFF0C4) gives the bytes C4,
            // F0, FF, FF.
            permsPayload[0] = (byte)P;
            permsPayload[1] = (byte)(P >> 8);
            permsPayload[2] = (byte)(P >> 16);
            permsPayload[3] = (byte)(P >> 24);
            permsPayload[4] = 255;
            permsPayload[5] = 255;
            permsPayload[6] = 255;
            permsPayload[7] = 255;
            permsPayload[8] = (encryptMetaData ? (byte)'T' : (byte)'F');
            permsPayload[9] = (byte)'a';
            permsPayload[10] = (byte)'d';
            permsPayload[11] = (byte)'b';

            // Bytes 12-15 could be set to anything. Adobe, however, sets them to random bytes.
            byte[] randomTail = new byte[4];
            _randomNumberGenerator.GetBytes(randomTail);
            Array.Copy(randomTail, 0, permsPayload, 12, randomTail.Length);
            // Perms is encrypted with MasterKey itself as the key and a zero IV. The revision 5
            // check in ValidatePassword decrypts Perms and tests bytes 9-11 to confirm a recovered
            // key.
            Perms = SecurityUtil.AES_Encrypt(permsPayload, MasterKey, new byte[16]);
        }

        /// <summary>
        /// Computes the hash of algorithm 2.B.
        /// </summary>
        /// <param name="originalHash">The input that is hashed first.</param>
        /// <param name="password">The password bytes.</param>
        /// <param name="userKey">The 48 byte U value, or null.</param>
        /// <returns>The 32 byte hash.</returns>
        byte[] _HashAlgorithm2B(byte[] originalHash, byte[] password, byte[] userKey)
        {
            // The starting hash is SHA-256 of originalHash, 32 bytes. Each round may replace it
            // with a 32, 48 or 64-byte digest, depending on which algorithm that round selects.
            SHA256 Sha256 = SHA256.Create();

            Sha256.TransformFinalBlock(originalHash, 0, originalHash.Length);
#pragma warning disable IDE0019 // Use pattern matching
            byte[] hash = Sha256.Hash;
#pragma warning restore IDE0019 // Use pattern matching
            byte[] lastHash = null;

            // The loop runs at least 64 rounds, then continues while the last byte of the latest
            // AES output exceeds index - 32. For example, at index 64 it stops once that byte is
            // 32 or less. Because a byte is at most 255, the loop ends no later than index 287.
            for (int index = 0; index < 64 || (lastHash[lastHash.Length - 1] & 0xff) > (index - 32); index++)
            {
                byte[] roundHash;
                // The 48-byte U is appended only when it is given and long enough. User-side calls
                // pass null, so their rounds use only the password and the current hash.
                if (userKey != null && userKey.Length >= 48)
                {
                    // Each round's input is 64 copies of password, hash and optional U. For
                    // example, a 5-byte password with a 32-byte hash gives 64 * 37 = 2368 bytes.
                    // Every size is a multiple of 64, and so of the 16-byte AES block.
                    roundHash = new byte[64 * (password.Length + hash.Length + 48)];
                }
                else
                {
                    roundHash = new byte[64 * (password.Length + hash.Length)];
                }

                int position = 0;
                for (int i = 0; i < 64; i++)
                {
                    Array.Copy(password, 0, roundHash, position, password.Length);
                    position += password.Length;
                    Array.Copy(hash, 0, roundHash, position, hash.Length);
                    position += hash.Length;
                    if (userKey != null && userKey.Length >= 48)
                    {
                        Array.Copy(userKey, 0, roundHash, position, 48);
                        position += 48;
                    }
                }

                // The AES key is the first 16 bytes of the current hash and the IV is the next 16.
                // This needs at least 32 bytes, which all three digests provide.
                byte[] aesKey = new byte[16];
                byte[] aesIV = new byte[16];
                Array.Copy(hash, 0, aesKey, 0, 16);
                Array.Copy(hash, 16, aesIV, 0, 16);
                lastHash = SecurityUtil.AES_Encrypt(roundHash, aesKey, aesIV);

                // The first 16 output bytes, read as a big-endian number taken mod 3, select the
                // next digest: 0 gives SHA-256, 1 gives SHA-384, 2 gives SHA-512.
                byte[] sixteenHash = new byte[16];
                Array.Copy(lastHash, 0, sixteenHash, 0, 16);
                int sixteenHashAsNumberMod3 = SecurityUtil.BigEndianMod3(sixteenHash);

                if (sixteenHashAsNumberMod3 == 0)
                {
                    SHA256 roundSha256 = SHA256.Create();
                    roundSha256.TransformFinalBlock(lastHash, 0, lastHash.Length);
                    hash = roundSha256.Hash;
                }
                if (sixteenHashAsNumberMod3 == 1)
                {
                    SHA384 Sha384 = SHA384.Create();
                    Sha384.TransformFinalBlock(lastHash, 0, lastHash.Length);
                    hash = Sha384.Hash;
                }
                if (sixteenHashAsNumberMod3 == 2)
                {
                    SHA512 Sha512 = SHA512.Create();
                    Sha512.TransformFinalBlock(lastHash, 0, lastHash.Length);
                    hash = Sha512.Hash;
                }

            }

            // Callers depend on exactly 32 bytes: PrepareAES256Encryption sizes U and O from this
            // length and places the salts right after it.
            if (hash.Length > 32)
            {
                // SHA-384 and SHA-512 results are truncated to 32 bytes
                byte[] realHash = new byte[32];
                Array.Copy(hash, 0, realHash, 0, 32);
                return realHash;
            }
            else
            {
                return hash;
            }
        }

        /// <summary>
        /// Compute security dictionary encryption and algorithm entries
        /// </summary>
        public void PrepareEncryption()
        {

            // Builds a snapshot of the current settings and compares it with the one taken on
            // open. When nothing relevant changed, the method returns early and leaves O, U, P and
            // the other entries as read, so the existing keys stay valid.
            EncryptionDetails currentEncryptionDetails = GetCurrentEncryptionDetails();
            if (AreEncryptionSettingsUnchanged(EncryptionDetailsOnOpen, currentEncryptionDetails))
            {
                return;
            }

            // The permission flags are taken as read. The reserved-bit mask applied below changes
            // them before they enter any key derivation.
            int P = (int)Permission;

            // RC4_40 uses the mask -64 (0xFFFFFFC0, bits 6-31 set); every other level uses -3904
            // (0xFFFFF0C0, bits 6, 7 and 12-31 set). For example, P = 4 at AES_128 becomes
            // 0xFFFFF0C4, which is -3900, and clearing bits 0 and 1 then leaves it unchanged.
            bool isEncryptionRC4_40 = (_document._securitySettings.PdfDocumentEncryptionAlgorithm.Type == PdfDocumentSecurityLevel.RC4_40);

            // At least one password is required
            if (String.IsNullOrEmpty(_userPassword) && string.IsNullOrEmpty(_ownerPassword))
            {
                // This throws only when both passwords are null or empty. One password is enough,
                // because an empty owner password is then taken from the user password.
                throw new Exception("User and owner passwords are null but security was set as PdfDocumentEncryptionAlgorithm." + _document._securitySettings.PdfDocumentEncryptionAlgorithm.Type + ". Every document with this level of encryption MUST have a user and owner password.");
            }
            if (String.IsNullOrEmpty(_ownerPassword))
                _ownerPassword = _userPassword;

            // From here on, EncryptionAlgorithm is the document's settings object itself, so the
            // type, key length and metadata flag read below all come from those settings.
            EncryptionAlgorithm = _document._securitySettings.PdfDocumentEncryptionAlgorithm;

            // Set permission values
            // The reserved high bits have to be 1
            P |= isEncryptionRC4_40 ? -64 : -3904;

            // Values 1 and 2 are reserved and HAVE to be 0
            P &= ~3;

            // Prepare encryption dictionary
            byte[] ownerKey = new byte[0];
            byte[] userKey = new byte[0];
            byte[] userEncryptionKey = new byte[0];
            byte[] ownerEncryptionKey = new byte[0];
            byte[] permsKey = new byte[0];

            // The first element of the document ID, in raw encoding. It feeds the MD5 key and the
            // user key at the RC4 and AES-128 levels only.
            byte[] fileID = PdfEncoders.RawEncoding.GetBytes(_document.Internals.FirstDocumentID);
            // The raw, unpadded password bytes are what the AES-256 paths hash. The other levels
            // replace both arrays with padded passwords below.
            byte[] userPad = String.IsNullOrEmpty(_userPassword) ? PdfEncoders.RawEncoding.GetBytes(string.Empty) : PdfEncoders.RawEncoding.GetBytes(_userPassword);
            byte[] ownerPad = String.IsNullOrEmpty(_ownerPassword) ? PdfEncoders.RawEncoding.GetBytes(string.Empty) : PdfEncoders.RawEncoding.GetBytes(_ownerPassword);

            // The AES 256 bit algorithms create a new 32 byte master key
            if (_document.SecuritySettings.PdfDocumentEncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256_Weak)
            {
                // Revision 5 fills U, O, UE, OE and Perms and also sets a new random MasterKey.
                PrepareAES256WeakEncryption(out userKey, out ownerKey, out userEncryptionKey, out ownerEncryptionKey, out permsKey, userPad, ownerPad, P, EncryptionAlgorithm.EncryptMetaData);
            }
            else if (_document.SecuritySettings.PdfDocumentEncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256)
            {
                // Revision 6 fills the same five outputs, with every hash derived through
                // _HashAlgorithm2B.
                PrepareAES256Encryption(out userKey, out ownerKey, out userEncryptionKey, out ownerEncryptionKey, out permsKey, userPad, ownerPad, P, EncryptionAlgorithm.EncryptMetaData);
            }
            else
            {
                // Pad user and owner password to 32 bytes
                userPad = SecurityUtil.PadPassword(_userPassword);
                // Order matters in this branch: O is needed to derive MasterKey, and
                // _CreateStandardUserKey reads MasterKey to build U.
                ownerPad = SecurityUtil.PadPassword(_ownerPassword);

                // Create owner key
                ownerKey = _CreateStandardOwnerKey(userPad, ownerPad, _document._securitySettings.PdfDocumentEncryptionAlgorithm);

                // Create encryption key
                MasterKey = _CreateStandardEncryptionKey(fileID, _userPassword, ownerKey, P, _document._securitySettings.PdfDocumentEncryptionAlgorithm);

                // Create user key
                userKey = _CreateStandardUserKey(fileID, _document._securitySettings.PdfDocumentEncryptionAlgorithm);
            }
            // The key bytes become PdfStrings through the same raw encoding that ValidatePassword
            // and GetCurrentEncryptionDetails use to read them back.
            PdfString ownerKeyString = new PdfString(PdfEncoders.RawEncoding.GetString(ownerKey, 0, ownerKey.Length));
            PdfString userKeyString = new PdfString(PdfEncoders.RawEncoding.GetString(userKey, 0, userKey.Length));
            PdfInteger permissions = new PdfInteger(P);

            // EncryptMetadata is written at every level, taken from the current algorithm
            // settings.
            Elements.SetBoolean(Keys.EncryptMetadata, EncryptionAlgorithm.EncryptMetaData);

            // OE, UE and Perms are set only for the two AES-256 levels. For other levels, this
            // method does not write these keys.
            if (_document.SecuritySettings.PdfDocumentEncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256 || _document.SecuritySettings.PdfDocumentEncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256_Weak)
            {
                PdfString userEncryptionKeyString = new PdfString(PdfEncoders.RawEncoding.GetString(userEncryptionKey, 0, userEncryptionKey.Length));
                PdfString ownerEncryptionKeyString = new PdfString(PdfEncoders.RawEncoding.GetString(ownerEncryptionKey, 0, ownerEncryptionKey.Length));
                PdfString permsString = new PdfString(PdfEncoders.RawEncoding.GetString(permsKey, 0, permsKey.Length));

                Elements[Keys.OE] = ownerEncryptionKeyString;
                Elements[Keys.UE] = userEncryptionKeyString;
                Elements[Keys.Perms] = permsString;
            }

            int version = 0;
            int keyLengthForDictionary = 0;
            int revision = 0;
            PdfDictionary StdCFDict = null;
            string CFM = string.Empty;
            // Maps the level to V, Length and R: RC4_40 gives 1/40/2, RC4_Custom gives
            // 2/KeyLength/3, RC4_128 and AES_128 give 4/128/4, AES_256_Weak gives 5/256/5, and
            // AES_256 gives 5/256/6. Any other type leaves all three at 0 and sets no CFM.
            switch (_document._securitySettings.PdfDocumentEncryptionAlgorithm.Type)
            {
                case PdfDocumentSecurityLevel.RC4_40:
                    version = 1;
                    keyLengthForDictionary = 40;
                    revision = 2;
                    break;
                case PdfDocumentSecurityLevel.RC4_Custom:
                    version = 2;
                    keyLengthForDictionary = _document._securitySettings.PdfDocumentEncryptionAlgorithm.KeyLength;
                    revision = 3;
                    break;
                case PdfDocumentSecurityLevel.RC4_128:
                    CFM = Keys.V2;
                    version = 4;
                    keyLengthForDictionary = 128;
                    revision = 4;
                    break;
                case PdfDocumentSecurityLevel.AES_128:
                    CFM = Keys.AESV2;
                    version = 4;
                    keyLengthForDictionary = 128;
                    revision = 4;
                    break;
                case PdfDocumentSecurityLevel.AES_256_Weak:
                    version = 5;
                    CFM = Keys.AESV3;
                    keyLengthForDictionary = 256;
                    revision = 5;
                    break;
                case PdfDocumentSecurityLevel.AES_256:
                    version = 5;
                    CFM = Keys.AESV3;
                    keyLengthForDictionary = 256;
                    revision = 6;
                    break;
            }

            // A crypt filter is built only for levels that set CFM, that is V 4 and V 5. Its
            // Length is in bytes: 128 / 8 = 16 or 256 / 8 = 32.
            if (!string.IsNullOrEmpty(CFM))
            {
                StdCFDict = new PdfDictionary();
                StdCFDict.Elements.SetInteger(Keys.Length, keyLengthForDictionary / 8);
                StdCFDict.Elements.SetName(Keys.CFM, CFM);

                // EITHER
                if (EncryptionAlgorithm.EncryptEmbeddedFilesOnly)
                {
                    // Create Identity CF for streams (CF is required)
                    StdCFDict.Elements.Add(Keys.AuthEvent, new PdfName(Keys.EFOpen));
                    Elements.SetName(Keys.StmF, Keys.Identity);
                    Elements.SetName(Keys.StrF, Keys.Identity);
                    Elements.SetName(Keys.EFF, Keys.Identity);
                }
                else
                {
                    // OR
                    // All streams, and strings to be encrypted with same encryptor.    
                    StdCFDict.Elements.Add(Keys.AuthEvent, new PdfName(Keys.DocOpen));
                    // Streams, strings and embedded files all name the standard crypt filter,
                    // which is defined in the CF dictionary built next.
                    Elements.SetName(Keys.StmF, Keys.StandardCryptFilter);
                    Elements.SetName(Keys.StrF, Keys.StandardCryptFilter);
                    Elements.SetName(Keys.EFF, Keys.StandardCryptFilter);

                    PdfDictionary CFValue = new PdfDictionary();
                    CFValue.Elements.Add(Keys.StandardCryptFilter, StdCFDict);

                    // The CF dictionary will be shared between streams and strings, thus, the key 'CF' will be added to the Encrypt dictionary for this purpose.
                    if (Elements.ContainsKey(Keys.CF))
                    {
                        // An existing CF entry is replaced outright, so a CF dictionary read from
                        // the opened file is not kept.
                        Elements[Keys.CF] = CFValue;
                    }
                    else
                    {
                        Elements.Add(Keys.CF, CFValue);
                    }
                }
            }

            // These entries are written last and at every level, overwriting any values read on
            // open.
            Elements[Keys.Filter] = new PdfName(Keys.Standard);
            Elements[Keys.V] = new PdfInteger(version);
            Elements[Keys.Length] = new PdfInteger(keyLengthForDictionary);
            Elements[Keys.R] = new PdfInteger(revision);
            Elements[Keys.O] = ownerKeyString;
            Elements[Keys.U] = userKeyString;
            Elements[Keys.P] = permissions;
        }

        /// <summary>
        /// Decrypts the specified byte array.
        /// </summary>
        internal byte[] DecryptBytes(byte[] bytes, int objectNumber, int generationNumber)
        {
            // Without a master key the bytes are returned unchanged
            if (MasterKey.Length == 0)
            {
                return bytes;
            }

            // Both AES-256 levels decrypt with the document key directly; no per-object key is
            // derived for them.
            if (EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256)
            {
                return SecurityUtil.AES256_Decrypt(bytes, MasterKey);
            }
            else if (EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256_Weak)
            {
                return SecurityUtil.AES256Weak_Decrypt(bytes, MasterKey);
            }

            // Used only for the RC4 and AES-128 levels. The AES call replaces this array with its
            // result, while RC4 fills it.
            byte[] decryptedOutput = new byte[bytes.Length];

            if (EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_128)
            {
                // Document key assigned once validation is successful and before this code is ever called.
                SetHashKeyForCurrentObject(objectNumber, generationNumber);

                // AES-128 uses the full 16-byte per-object MD5 key.
                decryptedOutput = SecurityUtil.AES128_Decrypt(bytes, _hashKeyForCurrentObject, 128);
            }
            else
            {
                // Document key assigned once validation is successful and before this code is ever called.
                SetHashKeyForCurrentObject(objectNumber, generationNumber);
                // RC4 uses only the first _hashKeyForCurrentObjectLength bytes, for example 10 for
                // a 40-bit key. A new key schedule is built for each call because the RC4 routine
                // permutes it.
                byte[] hash = _CreateHashKeyForRC4Encryption(_hashKeyForCurrentObject, 0, _hashKeyForCurrentObjectLength);
                _PerformRC4EncryptionWithKey(bytes, decryptedOutput, 0, bytes.Length, hash);
            }
            return decryptedOutput;
        }

        /// <summary>
        /// Validates user and / or owner password, computes decryption key and saves it in MasterKey
        /// </summary>
        /// <param name="inputPassword">User or owner password</param>
        /// <returns>Password validity (owner or user)</returns>

        public PasswordValidity ValidatePassword(string inputPassword)
        {
            // Cleared at the start of each attempt. The RC4 and AES-128 paths then assign each
            // candidate key before checking it, so after an Invalid result it holds the last
            // candidate.
            MasterKey = new byte[0];
            string standard = Elements.GetName(Keys.Filter);

            int version = Elements.GetInteger(Keys.V);
            // Only the Standard filter with V from 1 to 5 is accepted; anything else throws a
            // PdfReaderException.
            if (!(standard == Keys.Standard && version >= 1 && version <= 5))
            {
                throw new PdfReaderException(PSSR.UnknownEncryption);
            }

            // The first document ID element, used in the MD5 derivations for the RC4 and AES-128
            // levels.
            byte[] fileID = PdfEncoders.RawEncoding.GetBytes(Owner.Internals.FirstDocumentID);
            byte[] O = PdfEncoders.RawEncoding.GetBytes(Elements.GetString(Keys.O));
            byte[] U = PdfEncoders.RawEncoding.GetBytes(Elements.GetString(Keys.U));
            int P = Elements.GetInteger(Keys.P);

            int revision = Elements.GetInteger(Keys.R);

            // A null password is treated as empty, so opening without a password tests the empty
            // password.
            if (inputPassword == null)
            {
                inputPassword = string.Empty;
            }

            int keyLength = 0;

            // EncryptMetadata defaults to true when the entry is absent.
            bool encryptMetaData = Elements.ContainsKey(Keys.EncryptMetadata) ? Elements.GetBoolean(Keys.EncryptMetadata) : true;

            // Look for the crypt filter method (revisions above 3)
            PdfDictionary CFDict = null;
            PdfDictionary StdCFDict = null;
            string CFM = string.Empty;
            // The CF, StdCF and CFM lookup happens only for revision 4 and above. A missing CF or
            // StdCF dictionary gives a null CFM.
            if (revision > 3)
            {
                CFDict = Elements.GetDictionary(Keys.CF);
                StdCFDict = (CFDict == null) ? null : CFDict.Elements.GetDictionary(Keys.StandardCryptFilter);

                CFM = (StdCFDict == null) ? null : StdCFDict.Elements.GetString(Keys.CFM);
            }

            switch (revision)
            {
                // The revision selects the level: 2 gives RC4_40; 3 gives RC4_Custom with Length
                // 40-128 in steps of 8; 4 gives RC4_128 or AES_128 by CFM; 5 gives AES_256_Weak; 6
                // gives AES_256. Any other revision leaves Type unchanged and keyLength at 0.
                case 2: // Acrobat 3.0 and later, 40 bit key
                    EncryptionAlgorithm.Type = PdfDocumentSecurityLevel.RC4_40;
                    keyLength = 40;
                    break;
                case 3: // Acrobat 5.0 (PDF 1.4) and later, up to 128 bit key
                    keyLength = Elements.GetInteger(Keys.Length);
                    // For example, Length 56 passes, while 44 fails the multiple-of-8 test and 136
                    // fails the upper bound.
                    if (keyLength > 128 || keyLength < 40 || keyLength % 8 != 0)
                    {
                        throw new Exception("Wrong key length");
                    }
                    EncryptionAlgorithm.Type = PdfDocumentSecurityLevel.RC4_Custom;
                    break;
                // Acrobat 6 and later up to 128-bit RC4 or 128-bit AES
                case 4:
                    keyLength = 128;
                    // A CFM other than V2 or AESV2 leaves Type unchanged. With no crypt filter at
                    // all, the level is RC4_128.
                    if (CFM != null)
                    {
                        if (CFM.Equals(Keys.V2))
                        {
                            EncryptionAlgorithm.Type = PdfDocumentSecurityLevel.RC4_128;
                        }
                        if (CFM.Equals(Keys.AESV2))
                        {
                            EncryptionAlgorithm.Type = PdfDocumentSecurityLevel.AES_128;
                        }
                        EncryptionAlgorithm.EncryptMetaData = encryptMetaData;
                    }
                    else
                    {
                        EncryptionAlgorithm.Type = PdfDocumentSecurityLevel.RC4_128;
                    }
                    break;
                case 5: // AESV3 256 Bit
                    EncryptionAlgorithm.Type = PdfDocumentSecurityLevel.AES_256_Weak;
                    keyLength = 256;
                    EncryptionAlgorithm.EncryptMetaData = encryptMetaData;
                    break;
                case 6:
                    EncryptionAlgorithm.Type = PdfDocumentSecurityLevel.AES_256;
                    keyLength = 256;
                    EncryptionAlgorithm.EncryptMetaData = encryptMetaData;
                    break;
            }

            EncryptionAlgorithm.KeyLength = keyLength;

            // O and U hold 48 bytes for the AES 256 bit revisions and 32 bytes otherwise
            int requiredKeyEntryLength = (EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256 || EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256_Weak) ? 48 : 32;
            // Short O or U entries throw before any hashing, which keeps the later fixed offsets
            // such as O[32..47] and U[0..47] in range.
            if (O.Length < requiredKeyEntryLength || U.Length < requiredKeyEntryLength)
            {
                throw new PdfReaderException(PSSR.UnknownEncryption);
            }

            // For AES_256, this array is handed to CheckPassword and becomes MasterKey when a
            // check succeeds. The other paths replace it.
            byte[] key = new byte[32];
            if (EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256_Weak)
            {
                // UE, OE and Perms are read here for revision 5 only; the revision 6 path reads
                // its own copies.
                byte[] UE = PdfEncoders.RawEncoding.GetBytes(Elements.GetString(Keys.UE));
                byte[] OE = PdfEncoders.RawEncoding.GetBytes(Elements.GetString(Keys.OE));
                byte[] Perms = PdfEncoders.RawEncoding.GetBytes(Elements.GetString(Keys.Perms));

                SHA256 Sha256 = SHA256.Create();

                byte[] inputPasswordBytes = PdfEncoders.RawEncoding.GetBytes(inputPassword);
                // The password is capped at 127 bytes every time it is hashed. TransformBlock
                // copies its input to the output buffer, so passing the input array as the output
                // leaves it unchanged.
                Sha256.TransformBlock(inputPasswordBytes, 0, System.Math.Min(inputPasswordBytes.Length, 127), inputPasswordBytes, 0);
                // ValidationSalt
                byte[] outputBuffer = new byte[O.Length];
                // Owner check: SHA-256 of the password, the owner validation salt O[32..39] and
                // all 48 bytes of U must equal O[0..31].
                Sha256.TransformBlock(O, 32, 8, outputBuffer, 0);
                Sha256.TransformFinalBlock(U, 0, 48);
                byte[] hash = Sha256.Hash;

                bool isOwnerTestTrue = SecurityUtil.AreArraysEqual(O, hash, 32);

                byte[] intermediateKey = new byte[16];
                if (isOwnerTestTrue)
                {
                    // Owner key: SHA-256 of the password, the owner key salt O[40..47] and U. It
                    // decrypts OE into MasterKey; the 16-byte intermediateKey array serves only as
                    // the zero IV.
                    Sha256.Initialize();
                    Sha256.TransformBlock(inputPasswordBytes, 0, System.Math.Min(inputPasswordBytes.Length, 127), inputPasswordBytes, 0);
                    Sha256.TransformBlock(O, 40, 8, outputBuffer, 0);
                    Sha256.TransformFinalBlock(U, 0, 48);
                    hash = Sha256.Hash;

                    MasterKey = SecurityUtil.AES_Decrypt(OE, hash, intermediateKey);
                }
                else
                {
                    Sha256.Initialize();
                    int length = System.Math.Min(inputPasswordBytes.Length, 127);
                    outputBuffer = new byte[length];
                    Sha256.TransformBlock(inputPasswordBytes, 0, length, outputBuffer, 0);
                    // User check: SHA-256 of the password and the user validation salt U[32..39]
                    // must equal U[0..31]. If this fails too, neither password matched.
                    Sha256.TransformFinalBlock(U, 32, 8);
                    hash = Sha256.Hash;

                    if (!SecurityUtil.AreArraysEqual(U, hash, 32))
                    {
                        // User and Owner check failed, not worth trying anything else. Error here.
                        return PasswordValidity.Invalid;
                    }

                    Sha256.Initialize();
                    Sha256.TransformBlock(inputPasswordBytes, 0, length, outputBuffer, 0);
                    // The user key, from the password and the user key salt U[40..47], decrypts UE
                    // into MasterKey.
                    Sha256.TransformFinalBlock(U, 40, 8);
                    hash = Sha256.Hash;

                    MasterKey = SecurityUtil.AES_Decrypt(UE, hash, intermediateKey);
                }

                // Validate the Perms value
                byte[] decryptedPerms = SecurityUtil.AES_Decrypt(Perms, MasterKey, intermediateKey);

                // A recovered key is accepted only if Perms decrypts to at least 12 bytes with a,
                // d, b in bytes 9-11. Otherwise the result is Invalid, even though a hash check
                // passed.
                if (decryptedPerms == null ||
                    decryptedPerms.Length < 12 ||
                    decryptedPerms[9] != (byte)'a' ||
                    decryptedPerms[10] != (byte)'d' ||
                    decryptedPerms[11] != (byte)'b')
                {
                    return PasswordValidity.Invalid;
                }

                // P is rebuilt little-endian from Perms bytes 0-3 and overwrites the P entry. For
                // example, bytes C4 F0 FF FF give -3900.
                Elements.SetInteger(Keys.P, (decryptedPerms[0] & 0xff | (decryptedPerms[1] & 0xff) << 8 | (decryptedPerms[2] & 0xff) << 16 | (decryptedPerms[3] & 0xff) << 24));
                // Byte 8 equal to 'T' means metadata is encrypted; any other value clears the
                // flag.
                EncryptionAlgorithm.EncryptMetaData = decryptedPerms[8] == 'T';

                // Owner permissions follow the owner hash test alone.
                _document.SecuritySettings._hasOwnerPermissions = isOwnerTestTrue;
                if (!isOwnerTestTrue)
                {
                    return PasswordValidity.UserPassword;
                }
                else
                {
                    return PasswordValidity.OwnerPassword;
                }
            }
            else if (EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256)
            {
                // The owner check runs first, using OE. Only when it fails does the user check
                // run, using UE.
                bool checkOwner = true;
                byte[] encryptedFileKey = checkOwner ? PdfEncoders.RawEncoding.GetBytes(Elements.GetString(Keys.OE)) : PdfEncoders.RawEncoding.GetBytes(Elements.GetString(Keys.UE));
                byte[] Perms = PdfEncoders.RawEncoding.GetBytes(Elements.GetString(Keys.Perms));
                // P as an unsigned value goes to CheckPassword along with Perms and the metadata
                // flag.
                uint PAsUint = (uint)Elements.GetInteger(Keys.P);

                bool isOwner = SecurityUtil.CheckPassword(inputPassword, O, U, checkOwner, key, encryptedFileKey, Perms, PAsUint, EncryptionAlgorithm.EncryptMetaData);

                // Set before the user attempt, so opening with the user password records no owner
                // permissions.
                _document.SecuritySettings._hasOwnerPermissions = isOwner;
                if (isOwner)
                {
                    MasterKey = key;
                    return PasswordValidity.OwnerPassword;
                }
                else
                {
                    checkOwner = !checkOwner;
                    encryptedFileKey = checkOwner ? Elements.GetEncryptedValue(Keys.OE) : Elements.GetEncryptedValue(Keys.UE);

                    bool isUserTrue = SecurityUtil.CheckPassword(inputPassword, O, U, checkOwner, key, encryptedFileKey, Perms, PAsUint, EncryptionAlgorithm.EncryptMetaData);
                    // The same key array is passed to both checks. It becomes MasterKey only when
                    // a check succeeds.
                    if (isUserTrue)
                    {
                        MasterKey = key;
                    }

                    if (isUserTrue == false)
                    {
                        return PasswordValidity.Invalid;
                    }
                    else
                    {
                        return PasswordValidity.UserPassword;
                    }
                }
            }
            else
            {
                // We need the master key before we can attempt anything
                key = _CreateEncryptionKeyFromOwnerPassword(fileID, inputPassword, O, P, EncryptionAlgorithm);

                // Set master key to attempt to generate a correctly hashed user key
                MasterKey = key;

                // Validate owner password
                byte[] userKeyFromOwner = _CreateStandardUserKey(fileID, EncryptionAlgorithm);

                // Owner check: the candidate key rebuilds U, and its first keyLength / 8 bytes are
                // compared with the stored U, for example 16 bytes at 128 bits or 5 bytes at 40
                // bits. On success, MasterKey keeps the candidate.
                if (SecurityUtil.AreArraysEqual(U, userKeyFromOwner, keyLength / 8))
                {
                    _document.SecuritySettings._hasOwnerPermissions = true;
                    return PasswordValidity.OwnerPassword;
                }

                // From here the password is tried as the user password, with the stored O as input
                // to the MD5 key.
                _document.SecuritySettings._hasOwnerPermissions = false;

                // Validate user password
                key = _CreateStandardEncryptionKey(fileID, inputPassword, O, P, EncryptionAlgorithm);
                // The candidate key must be placed in MasterKey because _CreateStandardUserKey
                // reads MasterKey instead of taking a key argument.
                MasterKey = key;
                // Generate the user key using MasterKey
                byte[] userKeyToCompare = _CreateStandardUserKey(fileID, EncryptionAlgorithm);
                // This uses the same partial comparison as the owner test. On failure, MasterKey
                // still holds the rejected candidate.
                if (!SecurityUtil.AreArraysEqual(U, userKeyToCompare, keyLength / 8))
                {
                    return PasswordValidity.Invalid;
                }

                return PasswordValidity.UserPassword;
            }
        }

        /// <summary>
        /// Calculates the encryption key from the user password.
        /// </summary>
        /// <param name="fileID">The first element of the document ID array (the unencrypted document must be parsed first).</param>
        /// <param name="password">The userpassword.</param>
        /// <param name="ownerKey">The O key.</param>
        /// <param name="p">The permissions.</param>
        /// <param name="encAlgorithm">Encryption level.</param>
        /// <returns>The key.</returns>
        private byte[] _CreateStandardEncryptionKey(byte[] fileID, string password, byte[] ownerKey, int p, EncryptionAlgorithmInfo encAlgorithm)
        {
            // The password is padded before derivation, so this path and the owner path both hand
            // padded bytes to _CreateEncryptionKey.
            return _CreateEncryptionKey(fileID, SecurityUtil.PadPassword(password), ownerKey, p, encAlgorithm);
        }

        /// <summary>
        /// Calculates the encryption key from the owner password.
        /// </summary>
        private byte[] _CreateEncryptionKeyFromOwnerPassword(byte[] fileID, string password, byte[] ownerKey, int P, EncryptionAlgorithmInfo encAlgorithm)
        {
            // Apply the padded owner password to the owner key
            byte[] finalPassword = _CreateStandardOwnerKey(ownerKey, SecurityUtil.PadPassword(password), encAlgorithm);

            // Now create the encryption key based on the padded password
            return _CreateEncryptionKey(fileID, finalPassword, ownerKey, P, encAlgorithm);
        }

        // Covers Encrypt Algorithm V5 Rev 5
        void PrepareAES256WeakEncryption(out byte[] U, out byte[] O, out byte[] UE, out byte[] OE, out byte[] Perms, byte[] userPad, byte[] ownerPad, int P, bool encryptMetaData)
        {
            // A null user password becomes empty, so U and UE are still built.
            if (userPad == null)
            {
                userPad = new byte[0];
            }

            // Here the salts and the master key come from SecurityUtil.RandomBytes rather than
            // from the handler's own generator.
            byte[] userValidationSalt = SecurityUtil.RandomBytes(8);
            byte[] userKeySalt = SecurityUtil.RandomBytes(8);
            MasterKey = SecurityUtil.RandomBytes(32);

            // User validation hash followed by both user salts
            SHA256 sha256 = SHA256.Create();
            // The U hash is a single SHA-256 of at most 127 password bytes and the validation
            // salt, with none of the extra rounds used by revision 6.
            sha256.TransformBlock(userPad, 0, Math.Min(userPad.Length, 127), userPad, 0);
            sha256.TransformFinalBlock(userValidationSalt, 0, userValidationSalt.Length);
            U = new byte[48];
            // This layout matches the revision 5 reads in ValidatePassword: hash in bytes 0-31,
            // validation salt in 32-39, key salt in 40-47.
            Array.Copy(sha256.Hash, U, sha256.Hash.Length);
            Array.Copy(userValidationSalt, 0, U, 32, 8);
            Array.Copy(userKeySalt, 0, U, 40, 8);

            // Intermediate user key
            sha256.Initialize();
            // The intermediate user key is SHA-256 of the password and the key salt. UE wraps
            // MasterKey under it with a zero IV.
            sha256.TransformBlock(userPad, 0, Math.Min(userPad.Length, 127), userPad, 0);
            sha256.TransformFinalBlock(userKeySalt, 0, userKeySalt.Length);
            byte[] intermediateKey = sha256.Hash;
            byte[] iv = new byte[16];
            UE = SecurityUtil.AES_Encrypt(MasterKey, intermediateKey, iv);

            // The owner salts are drawn independently of the user salts. Both owner hashes also
            // include the finished U.
            byte[] ownerValidationSalt = SecurityUtil.RandomBytes(8);
            byte[] ownerKeySalt = SecurityUtil.RandomBytes(8);

            // Owner validation hash followed by both owner salts
            sha256.Initialize();
            // The owner validation hash mirrors the check in ValidatePassword: password, owner
            // validation salt, then all 48 bytes of U.
            sha256.TransformBlock(ownerPad, 0, Math.Min(ownerPad.Length, 127), ownerPad, 0);
            sha256.TransformBlock(ownerValidationSalt, 0, ownerValidationSalt.Length, ownerValidationSalt, 0);
            sha256.TransformFinalBlock(U, 0, U.Length);
            O = new byte[48];
            Array.Copy(sha256.Hash, O, sha256.Hash.Length);
            Array.Copy(ownerValidationSalt, 0, O, 32, 8);
            Array.Copy(ownerKeySalt, 0, O, 40, 8);

            // Intermediate owner key
            sha256.Initialize();
            // The owner key hash uses the owner key salt in place of the validation salt. OE then
            // wraps the same MasterKey.
            sha256.TransformBlock(ownerPad, 0, Math.Min(ownerPad.Length, 127), ownerPad, 0);
            sha256.TransformBlock(ownerKeySalt, 0, ownerKeySalt.Length, ownerKeySalt, 0);
            sha256.TransformFinalBlock(U, 0, U.Length);
            intermediateKey = sha256.Hash;
            OE = SecurityUtil.AES_Encrypt(MasterKey, intermediateKey, iv);

            // Bytes 12-15 keep their random values
            byte[] permsPayload = SecurityUtil.RandomBytes(16);
            // Bytes 0-11 are overwritten with the same layout as the revision 6 Perms.
            // ValidatePassword checks bytes 9-11 after decrypting.
            permsPayload[0] = (byte)P;
            permsPayload[1] = (byte)(P >> 8);
            permsPayload[2] = (byte)(P >> 16);
            permsPayload[3] = (byte)(P >> 24);
            permsPayload[4] = 255;
            permsPayload[5] = 255;
            permsPayload[6] = 255;
            permsPayload[7] = 255;
            permsPayload[8] = (encryptMetaData ? (byte)'T' : (byte)'F');
            permsPayload[9] = (byte)'a';
            permsPayload[10] = (byte)'d';
            permsPayload[11] = (byte)'b';
            // Perms is encrypted with MasterKey as its key and the same zero IV.
            Perms = SecurityUtil.AES_Encrypt(permsPayload, MasterKey, iv);
        }

        /// <summary>
        /// Calculates the encryption key.
        /// </summary>
        /// <param name="fileID">The first element of the document ID array (the unencrypted document must be parsed first).</param>
        /// <param name="paddedUserPass">The padded user password.</param>
        /// <param name="ownerKey">The O key.</param>
        /// <param name="p">The permissions.</param>
        /// <param name="encAlgorithmInfo">Encryption level.</param>
        /// <returns>The key.</returns>
        byte[] _CreateEncryptionKey(byte[] fileID, byte[] paddedUserPass, byte[] ownerKey, int p, EncryptionAlgorithmInfo encAlgorithmInfo)
        {
            // Appended when metadata is not encrypted (revision 4 only; RC4 40 and RC4 Custom are revisions 2 and 3)
            byte[] unencryptedMetadataBytes = { 255, 255, 255, 255 };

            // The AES 256 bit algorithms don't derive the key from the password this way
            if (encAlgorithmInfo.Type == PdfDocumentSecurityLevel.AES_256 || encAlgorithmInfo.Type == PdfDocumentSecurityLevel.AES_256_Weak)
            {
                return new byte[0];
            }

            // Same as computation in spec, however, owner pass is padded already
            byte[] resultedKey = new byte[encAlgorithmInfo.KeyLength / 8];
            // MD5 input order: padded password, O, P as 4 little-endian bytes, file ID, then four
            // 0xFF bytes only when metadata is not encrypted and the level is neither RC4_40 nor
            // RC4_Custom.
            MD5 md5 = MD5.Create();
            md5.Initialize();
            md5.TransformBlock(paddedUserPass, 0, paddedUserPass.Length, paddedUserPass, 0);
            md5.TransformBlock(ownerKey, 0, ownerKey.Length, ownerKey, 0);
            // The uint cast keeps the bit pattern, so a negative P such as -3900 gives the bytes
            // C4 F0 FF FF.
            uint pAsUint = (uint)p;

            // https://stackoverflow.com/questions/619753/casting-int-to-byte-in-c-sharp
            byte[] pBytes = new byte[4]
            {
                (byte)(pAsUint),
                (byte)(pAsUint >> 8),
                (byte)(pAsUint >> 16),
                (byte)(pAsUint >> 24),
            };
            md5.TransformBlock(pBytes, 0, 4, pBytes, 0);
            md5.TransformBlock(fileID, 0, fileID.Length, fileID, 0);
            // In the common case the final block is empty and only closes the hash.
            if (encAlgorithmInfo.EncryptMetaData || encAlgorithmInfo.Type == PdfDocumentSecurityLevel.RC4_40 || encAlgorithmInfo.Type == PdfDocumentSecurityLevel.RC4_Custom)
                md5.TransformFinalBlock(pBytes, 0, 0);
            else
                md5.TransformFinalBlock(unencryptedMetadataBytes, 0, unencryptedMetadataBytes.Length);

            // The key length is KeyLength / 8: 5 bytes at 40 bits, 16 bytes at 128 bits.
            byte[] hashedKey = new byte[resultedKey.Length];
            Array.Copy(md5.Hash, 0, hashedKey, 0, resultedKey.Length);

            // For every level except RC4_40, the first KeyLength / 8 bytes are rehashed 50 times,
            // each round hashing only that prefix of the previous digest.
            if (encAlgorithmInfo.Type != PdfDocumentSecurityLevel.RC4_40)
            {
                for (int i = 0; i < 50; i++)
                {
                    md5.Initialize();
                    hashedKey = md5.ComputeHash(hashedKey, 0, resultedKey.Length);
                }
            }

            Array.Copy(hashedKey, 0, resultedKey, 0, resultedKey.Length);
            return resultedKey;
        }

        /// <summary>
        /// Calculates the owner key by encrypting the given data with a key derived from the padded owner password.
        /// </summary>
        /// <param name="userPad">The padded user password or the O key.</param>
        /// <param name="ownerPad">The padded owner password.</param>
        /// <param name="encAlgorithmInfo">Encryption level.</param>
        /// <returns>The key.</returns>
        byte[] _CreateStandardOwnerKey(byte[] userPad, byte[] ownerPad, EncryptionAlgorithmInfo encAlgorithmInfo)
        {
            // The owner key is always 32 bytes. Its RC4 key comes from MD5 of the padded owner
            // password.
            byte[] resultedKey = new byte[32];
            MD5 md5 = MD5.Create();
            md5.Initialize();
            byte[] hash = md5.ComputeHash(ownerPad);

            // RC4_40 does one RC4 pass, using the first 5 bytes of the digest as the key.
            if (encAlgorithmInfo.Type == PdfDocumentSecurityLevel.RC4_40)
            {
                byte[] rc4Hash = _CreateHashKeyForRC4Encryption(hash, 0, 5);
                _PerformRC4EncryptionWithKey(userPad, resultedKey, 0, userPad.Length, rc4Hash);
            }
            else
            {
                // Other levels do 50 rehashes of the first KeyLength / 8 bytes, then 20 RC4 passes
                // over all 32 bytes. Pass i uses each key byte XOR i; for example, pass 3 turns
                // 0x10 into 0x13.
                byte[] roundKey = new byte[encAlgorithmInfo.KeyLength / 8];
                for (int i = 0; i < 50; i++)
                {
                    hash = md5.ComputeHash(hash, 0, roundKey.Length);
                }

                // The first 32 bytes of userPad are copied, so userPad must be at least 32 bytes:
                // a padded password or the stored O value.
                Array.Copy(userPad, 0, resultedKey, 0, 32);
                for (int i = 0; i < 20; i++)
                {
                    for (int j = 0; j < roundKey.Length; j++)
                    {
                        roundKey[j] = (byte)(hash[j] ^ i);
                    }
                    byte[] rc4Hash = _CreateHashKeyForRC4Encryption(roundKey, 0, roundKey.Length);
                    // Each pass reads and writes resultedKey in place, and each needs a new key
                    // schedule because the RC4 routine permutes it.
                    _PerformRC4EncryptionWithKey(resultedKey, resultedKey, 0, resultedKey.Length, rc4Hash);
                }
            }

            return resultedKey;
        }

        /// <summary>
        /// Calculates the user key.
        /// </summary>
        /// <param name="fileID">The first element of the document ID array.</param>
        /// <param name="encAlgorithmInfo">Encryption level.</param>
        /// <returns>The key.</returns>
        byte[] _CreateStandardUserKey(byte[] fileID, EncryptionAlgorithmInfo encAlgorithmInfo)
        {
            // The user key is 32 bytes and depends on MasterKey, so MasterKey must be set before
            // this call.
            byte[] resultedKey = new byte[32];
            MD5 md5 = MD5.Create();
            md5.Initialize();

            // For RC4_40, U is the 32-byte padding string RC4-encrypted with the master key.
            if (encAlgorithmInfo.Type == PdfDocumentSecurityLevel.RC4_40)
            {
                byte[] rc4Hash = _CreateHashKeyForRC4Encryption(MasterKey, 0, MasterKey.Length);
                _PerformRC4EncryptionWithKey(SecurityUtil.PasswordPadding, resultedKey, 0, resultedKey.Length, rc4Hash);
            }
            else
            {
                // For other levels, MD5 of the padding string and the file ID gives 16 bytes,
                // which are then RC4-encrypted 20 times.
                md5.TransformBlock(SecurityUtil.PasswordPadding, 0, SecurityUtil.PasswordPadding.Length, SecurityUtil.PasswordPadding, 0);
                md5.TransformFinalBlock(fileID, 0, fileID.Length);
                byte[] hash = md5.Hash;
                md5.Initialize();

                Array.Copy(hash, 0, resultedKey, 0, 16);
                // Bytes 16-31 stay zero. ValidatePassword compares only the first keyLength / 8
                // bytes.
                for (int i = 16; i < 32; i++)
                {
                    resultedKey[i] = 0x00;
                }

                for (int i = 0; i < 20; i++)
                {
                    for (int j = 0; j < MasterKey.Length; j++)
                    {
                        // Pass i uses MasterKey XOR i, built in the hash array. Only the first 16
                        // bytes of resultedKey are encrypted.
                        hash[j] = (byte)(MasterKey[j] ^ i);
                    }
                    byte[] rc4Hash = _CreateHashKeyForRC4Encryption(hash, 0, MasterKey.Length);
                    _PerformRC4EncryptionWithKey(resultedKey, resultedKey, 0, 16, rc4Hash);
                }
            }

            return resultedKey;
        }
        /// <summary>
        /// Creates the hash key for the current object based on the document key created and 
        /// updated in the ValidatePassword() method.
        /// </summary>
        /// <param name="objectID">The object ID.</param> Can be obtained via obj.ObjectID.ObjectNumber
        /// <param name="genID">The generation ID. </param> Can be obtained via obj.ObjectID.GenerationNumber
        internal void SetHashKeyForCurrentObject(int objectID, int genID)
        {
            // AES_256 keeps no per-object key, so the previous _hashKeyForCurrentObject is left in
            // place.
            if (EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256)
            {
                return;
            }

            // These four bytes are appended to the MD5 input only at the AES-128 level.
            byte[] aesSalt = new byte[]
            {
                (byte) 's', (byte) 'A', (byte) 'l', (byte) 'T',
            };

            byte[] objData = new byte[5];

            MD5 md5 = MD5.Create();
            md5.Initialize();
            // The low 3 bytes of the object number and the low 2 bytes of the generation,
            // little-endian. For example, object 0x012345 with generation 0 gives 45 23 01 00 00.
            objData[0] = (byte)objectID;
            objData[1] = (byte)(objectID >> 8);
            objData[2] = (byte)(objectID >> 16);
            objData[3] = (byte)genID;
            objData[4] = (byte)(genID >> 8);

            // MD5 input: MasterKey, the 5 object bytes, and, for AES-128 only, the 4-byte salt.
            md5.TransformBlock(MasterKey, 0, MasterKey.Length, MasterKey, 0);
            if (EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_128)
            {
                md5.TransformBlock(objData, 0, objData.Length, objData, 0);
                md5.TransformFinalBlock(aesSalt, 0, aesSalt.Length);
            }
            else
            {
                md5.TransformFinalBlock(objData, 0, objData.Length);
            }

            _hashKeyForCurrentObject = md5.Hash;
            md5.Initialize();
            // The usable key length is the master key length + 5, capped at 16. A 5-byte key gives
            // 10; a 16-byte key gives 21, capped to 16.
            _hashKeyForCurrentObjectLength = MasterKey.Length + 5;
            if (_hashKeyForCurrentObjectLength > 16)
            {
                _hashKeyForCurrentObjectLength = 16;
            }
        }

        /// <summary>
        /// Overrides the base method in order to prevent from writing the security handler
        /// to the cross reference table.
        /// </summary>
        internal override void WriteObject(PdfWriter writer)
        {
            // The writer's handler is cleared while the base class writes this dictionary, then
            // restored. If the base write throws, the writer keeps null.
            PdfStandardSecurityHandler handler = writer.SecurityHandler;
            writer.SecurityHandler = null;
            base.WriteObject(writer);
            writer.SecurityHandler = handler;
        }
        /// <summary>
        /// Walks a dictionary depth-first, encrypting each non-empty string and then the stream
        /// body through EncryptBytes; items of other types are left as they are. At the RC4 and
        /// AES-128 levels it uses the current per-object key, so SetHashKeyForCurrentObject must be
        /// called for the owning object first.
        /// </summary>
        void _ScanAndEncryptDictionary(PdfDictionary dictionary)
        {
            foreach (KeyValuePair<string, PdfItem> item in dictionary.Elements)
            {
                PdfItem obj = item.Value;
                if (obj is PdfString)
                {
                    _EncryptString((PdfString)obj);
                }
                else if (obj is PdfDictionary)
                {
                    _ScanAndEncryptDictionary((PdfDictionary)obj);
                }
                else if (obj is PdfArray)
                {
                    _ScanAndEncryptArray((PdfArray)obj);
                }
            }

            // The stream is handled after all nested items, and its bytes are replaced only when
            // non-empty.
            if (dictionary.Stream != null)
            {
                byte[] bytes;
                {
                    bytes = dictionary.Stream.Value;
                    if (bytes.Length != 0)
                        dictionary.Stream.Value = EncryptBytes(bytes);
                }
            }
        }

        /// <summary>
        /// The same walk for arrays. The count is read once, so the element count must not change
        /// during the walk.
        /// </summary>
        void _ScanAndEncryptArray(PdfArray array)
        {
            int count = array.Elements.Count;
            for (int idx = 0; idx < count; idx++)
            {
                PdfItem item = array.Elements[idx];
                if (item is PdfString)
                {
                    _EncryptString((PdfString)item);
                }

                else if (item is PdfDictionary)
                {
                    _ScanAndEncryptDictionary((PdfDictionary)item);
                }
                else if (item is PdfArray)
                {
                    _ScanAndEncryptArray((PdfArray)item);
                }
            }
        }

        /// <summary>
        /// Empty strings are skipped. Otherwise EncryptionValue is read, encrypted and written
        /// back.
        /// </summary>
        void _EncryptString(PdfString str)
        {
            {
                if (str.Length != 0)
                {
                    byte[] bytes = str.EncryptionValue;
                    str.EncryptionValue = EncryptBytes(bytes);
                }
            }
        }

        // Encrypts with the document's RC4 or AES algorithm
        internal byte[] EncryptBytes(byte[] bytes)
        {
            // Null or empty input is returned as it is.
            if (bytes != null && bytes.Length > 0)
            {
                // AESV2 or AESV3
                if (EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_128 || EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256 || EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256_Weak)
                {
                    // Both AES-256 levels go through AES256Weak_Encrypt with MasterKey, while
                    // AES-128 uses the per-object key.
                    if (EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256_Weak || EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_256)
                    {
                        bytes = SecurityUtil.AES256Weak_Encrypt(bytes, MasterKey);
                    }
                    if (EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.AES_128)
                    {
                        bytes = SecurityUtil.AES128_Encrypt(bytes, _hashKeyForCurrentObject);
                    }
                }
                else
                {
                    // RC4 encrypts in place, so the caller's array is changed and also returned.
                    byte[] hash = _CreateHashKeyForRC4Encryption(_hashKeyForCurrentObject, 0, _hashKeyForCurrentObjectLength);
                    _PerformRC4EncryptionWithKey(bytes, bytes, 0, bytes.Length, hash);
                }
            }
            return bytes;
        }

        /// <summary>
        /// Generates the RC4 keystream. key is the 256-byte state from
        /// _CreateHashKeyForRC4Encryption and is permuted as the loop runs, so it cannot be reused.
        /// Input and output may be the same array, and both counters start at zero whatever the
        /// offset.
        /// </summary>
        void _PerformRC4EncryptionWithKey(byte[] input, byte[] output, int offset, int length, byte[] key)
        {
            // In RC4, encryption and decryption are the same operation.
            length += offset;
            int i = 0;
            int j = 0;

            for (int current = offset; current < length; current++)
            {
                // Parses as (i + 1) & 255, since + binds tighter than &.
                i = i + 1 & 255;
                j = key[i] + j & 255;
                byte b = key[i];
                key[i] = key[j];
                key[j] = b;
                output[current] = (byte)(input[current] ^ key[key[i] + key[j] & 255]);
            }
        }

        /// <summary>
        /// Creates the hash key for RC4 encryption.
        /// </summary>
        /// <param name="input">The key bytes.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="length">The length.</param>
        /// <returns>The key.</returns>
        byte[] _CreateHashKeyForRC4Encryption(byte[] input, int offset, int length)
        {
            // RC4 key schedule: s starts as 0..255 and is swapped 256 times while cycling through
            // input[offset .. offset + length - 1]. length must be at least 1, because k % 0
            // throws DivideByZeroException.
            byte[] s = new byte[256];
            int i;
            int j;
            int k = 0;
            int a = 0;
            for (i = 0; i < 256; i++)
            {
                s[i] = (byte)i;
            }
            for (j = 0; j < 256; j++)
            {
                // Parses as (input byte + s[j] + a) & 255.
                a = input[k + offset] + s[j] + a & 255;
                byte tmp = s[j];
                s[j] = s[a];
                s[a] = tmp;
                k = (k + 1) % length;
            }
            return s;
        }

        /// <summary>
        /// Contains all the values needed to do encryption. To ensure that security settings haven't
        /// changed by the caller some of the values are needed to "prepare" the document for encryption
        /// </summary>
        internal class EncryptionDetails
        {
            /// <summary>
            /// Used to check if a user changed the value while the document was in memory. This enum is the only
            /// way to know if the document is really AESV3 or AES_256_Weak
            /// </summary>
            PdfDocumentSecurityLevel encryptionAlgorithmType;

            /// <summary>
            /// Used to check if a user changed the _keyLength value while the document was in memory
            /// </summary>
            int encryptionAlgorithmKeyLength;

            /// <summary>
            /// Used to determine if PrepareEncryption should regenerate this value.
            /// </summary>
            byte[] masterKey;

            /// <summary>
            /// Used to check if a user changed the password while the document was in memory
            /// </summary>
            string ownerPassword;

            /// <summary>
            /// Used to determine if PrepareEncryption should regenerate this value.
            /// </summary>
            byte[] ownerKey;

            /// <summary>
            /// Used to check if a user changed their input
            /// </summary>
            bool isOwnerPasswordChangedByUserInput;

            /// <summary>
            /// Used to check if a user changed the password while the document was in memory
            /// </summary>
            string userPassword;

            /// <summary>
            /// Used to determine if PrepareEncryption should regenerate this value.
            /// </summary>
            byte[] userKey;

            /// <summary>
            /// Used to check if a user changed their input
            /// </summary>
            bool isUserPasswordChangedByUserInput;

            /// <summary>
            /// Used to check if a user changed the access permissions
            /// </summary>
            PdfUserAccessPermission permissions;

            /// <summary>
            /// Every field keeps its default value here; GetCurrentEncryptionDetails sets all ten.
            /// </summary>
            public EncryptionDetails()
            {

            }

            internal PdfDocumentSecurityLevel EncryptionAlgorithmType
            {
                get { return encryptionAlgorithmType; }
                set { encryptionAlgorithmType = value; }
            }
            internal int EncryptionAlgorithmKeyLength
            {
                get { return encryptionAlgorithmKeyLength; }
                set { encryptionAlgorithmKeyLength = value; }
            }
            /// <summary>
            /// Holds the handler's MasterKey array as it was at snapshot time.
            /// </summary>
            internal byte[] MasterKey
            {
                get { return masterKey; }
                set { masterKey = value; }
            }
            internal string OwnerPassword
            {
                get { return ownerPassword; }
                set { ownerPassword = value; }
            }
            internal byte[] OwnerKey
            {
                get { return ownerKey; }
                set { ownerKey = value; }
            }
            internal bool IsOwnerPasswordChangedByUserInput
            {
                get { return isOwnerPasswordChangedByUserInput; }
                set { isOwnerPasswordChangedByUserInput = value; }
            }
            internal string UserPassword
            {
                get { return userPassword; }
                set { userPassword = value; }
            }
            internal byte[] UserKey
            {
                get { return userKey; }
                set { userKey = value; }
            }
            internal bool IsUserPasswordChangedByUserInput
            {
                get { return isUserPasswordChangedByUserInput; }
                set { isUserPasswordChangedByUserInput = value; }
            }
            internal PdfUserAccessPermission Permissions
            {
                get { return permissions; }
                set { permissions = value; }
            }
        }
    }
}
