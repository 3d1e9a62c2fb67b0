/*
 * Builds encrypted license keys and reads them back into per-feature flags. CreateKey appends a
 * feature suffix to the user name, optionally wraps it in trial and upgrade date segments, puts
 * the product identifier on both ends and encrypts the result. FillLicenseInfo decrypts a key and
 * removes those layers in reverse order (identifier, upgrade dates, trial date, then company name
 * and features) to fill a LicenseInfo. If the key lacks the identifier wrapping, it instead
 * compares the key with an MD5 hash. GetLicenseType reduces that info to one LicenseType, and
 * SetTwainLicenseKey stores the result in the static LicenseTypeVal that the IsValid...License
 * checks read together with the static Functionality.
 */
using System;

namespace CreateLibraryLicenseKey
{
    internal static class LicenseUtil
    {
        /// <summary>
        /// NonValid is the result of every failed or expired check in GetLicenseType.
        /// </summary>
        internal enum LicenseType
        {
            NonValid,
            ValidPrint,
            ValidViewer,
            ValidEdit,
            ValidFull,
            ValidCustom,
        }

        internal enum ProductName
        {
            PdfPrint,
            TwainScanning,
        }

        /// <summary>
        /// The constructor sets only CompanyName and Key, so every flag stays false and every date
        /// stays DateTime.MinValue until FillLicenseInfo runs.
        /// </summary>
        internal class LicenseInfo
        {

            public LicenseInfo(string companyName, string key)
            {
                CompanyName = companyName;
                Key = key;
            }

            public bool IsValidLicense { get; set; }
            public bool IsValidPrintLicense { get; set; }
            public bool IsValidViewerLicense { get; set; }
            public bool IsValidEditLicense { get; set; }
            public bool IsValidFullLicense { get; set; }
            public bool IsValidCustomLicense { get; set; }
            public string Functionality { get; set; }

            public string Key { get; set; }
            public string CompanyName { get; set; }

            public bool IsTrial { get; set; }
            public DateTime TrialDate { get; set; }

            public DateTime LicenseCreationDate { get; set; }
            public DateTime LicenseUpgradeValidDate { get; set; }

            public bool IsTrialExpired { get; set; }

            public string ErrorMessage { get; set; }


            public string ProductName { get; set; }

            public string DeploymentType { get; set; }
        }

        /// <summary>
        /// Read by the IsValid...License checks only when LicenseTypeVal is ValidCustom.
        /// </summary>
        internal static string Functionality = string.Empty;

        /// <summary>
        /// Starts as NonValid, so every IsValid...License check returns false until
        /// SetTwainLicenseKey stores a result.
        /// </summary>
        internal static LicenseType LicenseTypeVal = LicenseType.NonValid;

        /// <summary>
        /// ValidPrint and ValidFull grant print directly, while a ValidCustom type grants it only
        /// if Functionality contains the same af.ew(1838334694) value that FillLicenseInfo looks
        /// for in custom keys.
        /// </summary>
        internal static bool IsValidPrintLicense()
        {
            if (LicenseTypeVal == LicenseType.ValidPrint || LicenseTypeVal == LicenseType.ValidFull)
                return true;
            return LicenseTypeVal == LicenseType.ValidCustom && Functionality.Contains(af.ew(1838334694));
        }
        internal static bool IsValidViewerLicense()
        {
            if (LicenseTypeVal == LicenseType.ValidViewer || LicenseTypeVal == LicenseType.ValidFull)
                return true;
            return LicenseTypeVal == LicenseType.ValidCustom && Functionality.Contains(af.ew(1838334714));
        }
        internal static bool IsValidEditLicense()
        {
            if (LicenseTypeVal == LicenseType.ValidEdit || LicenseTypeVal == LicenseType.ValidFull)
                return true;
            return LicenseTypeVal == LicenseType.ValidCustom && Functionality.Contains(af.ew(1838334671));
        }
        /// <summary>
        /// The af.ew(1838334658) value is the suffix CreateKey appends for a full non-Twain key.
        /// </summary>
        internal static bool IsValidFullLicense() => LicenseTypeVal == LicenseType.ValidFull || LicenseTypeVal == LicenseType.ValidCustom && Functionality.Contains(af.ew(1838334658));

        /// <summary>
        /// The upgrade segment holds two eight-character dates back to back, and this reads the
        /// first.
        /// </summary>
        private static DateTime UpgradeStartDate(string encryptedDate)  // His User's annual product upgrade license start date.
        {
            return DecryptDate(encryptedDate.Substring(0, 8));
        }

        // When a new license is created its end date specifies the expiry date of his upgrades for his previous user's who have ordered their licenses before the specified date.
        private static DateTime UpgradeEndDate(string encryptedDate)
        {
            return DecryptDate(encryptedDate.Substring(8, 8));
        }

        /// <summary>
        /// Reads characters 0–3 as the year, 4–5 as the month and 6–7 as the day, and returns
        /// DateTime.MinValue if any part is not numeric. An out-of-range month or day makes the
        /// DateTime constructor throw, and input shorter than eight characters makes Substring
        /// throw. FillLicenseInfo's catch turns either exception into ErrorMessage.
        /// </summary>
        private static DateTime DecryptDate(string dateString)
        {
            string yearString = dateString.Substring(0, 4);
            int year = 0;
            if (!int.TryParse(yearString, out year))
                return DateTime.MinValue;

            string monthString = dateString.Substring(4, 2);
            int month = 0;
            if (!int.TryParse(monthString, out month))
                return DateTime.MinValue;

            string dayString = dateString.Substring(6, 2);
            int day = 0;
            if (!int.TryParse(dayString, out day))
                return DateTime.MinValue;

            // The time is set to 23:59:59 so that a trial or upgrade date still counts as valid
            // for its whole final day.
            return new DateTime(year, month, day, 23, 59, 59);
        }

        internal static void FillLicenseInfo(LicenseInfo info)
        {
            try
            {
                // These resets matter because the same LicenseInfo could be filled more than once.
                // DeploymentType starts at a default value that later branches may overwrite.
                info.ErrorMessage = string.Empty;
                info.DeploymentType = af.ew(1838334681);

                string decryptedKey = Crypto.Decrypt(info.Key);
                // The Twain prefix selects the Twain identifier, and every other key is checked
                // against the default identifier.
                string identifier = decryptedKey.StartsWith(af.ew(1838334506)) ? af.ew(1838334506) : af.ew(1838334516);
                bool isTwain = decryptedKey.StartsWith(af.ew(1838334506));
                info.ProductName = isTwain ? af.ew(1838334575) : af.ew(1838334469);
                // The key counts as a wrapped key only if the same identifier appears at both
                // ends.
                if (decryptedKey.StartsWith(identifier) && decryptedKey.EndsWith(identifier))  // Valid key.
                {
                    // Removes the identifier from both ends. For example, with a 3-character
                    // identifier and a 20-character decrypted key, this takes Substring(3, 14).
                    decryptedKey = decryptedKey.Substring(identifier.Length, decryptedKey.Length - identifier.Length * 2);
                }
                else  // Maybe this is old MD5 key.
                {
                    // This is the same hash that CreateOldKey produces. A match grants print only,
                    // and the early return skips the steps below, so Functionality is not rebuilt.
                    string md5 = Crypto.CalculateMD5Hash(af.ew(1838334516) + info.CompanyName + af.ew(1838334516));
                    if (md5.Equals(info.Key))
                    {
                        info.IsValidPrintLicense = true;
                        info.IsValidLicense = true;
                    }
                    else
                    {
                        info.ErrorMessage = af.ew(1838334583);
                    }
                    return;
                }

                if (decryptedKey.StartsWith(af.ew(1838334530)))  // Upgrade data found.
                {
                    // The upgrade segment is the last 16 characters: the start date followed by
                    // the end date, as CreateKey appends them.
                    string data = decryptedKey.Substring(decryptedKey.Length - 16);
                    info.LicenseCreationDate = UpgradeStartDate(data);
                    info.LicenseUpgradeValidDate = UpgradeEndDate(data);
                    if (IsSameDate(info.LicenseCreationDate, DateTime.MinValue))
                    {
                        info.ErrorMessage = af.ew(1838334550);
                        return;
                    }
                    // Removes the first five characters and the trailing 16 date characters, so
                    // the trial check below sees the inner part. For example, a length of 40 gives
                    // Substring(5, 19).
                    decryptedKey = decryptedKey.Substring(5, decryptedKey.Length - 5 - 16);
                }

                if (decryptedKey.StartsWith(af.ew(1838334906)))  // Trial license found.
                {
                    // CreateKey puts the trial date last inside the upgrade segment, so after the
                    // upgrade segment is removed it is the last eight characters here.
                    string date = decryptedKey.Substring(decryptedKey.Length - 8);
                    info.TrialDate = DecryptDate(date);
                    if (IsSameDate(info.TrialDate, DateTime.MinValue))
                    {
                        info.ErrorMessage = af.ew(1838334862);
                        return;
                    }
                    info.IsTrial = true;
                    // A trial grants every feature, whatever suffix the key carries.
                    info.IsValidFullLicense = true;
                    info.IsValidPrintLicense = true;
                    info.IsValidViewerLicense = true;
                    info.IsValidEditLicense = true;
                    // The trial is expired only once now passes 23:59:59 on the trial date.
                    info.IsTrialExpired = info.TrialDate.CompareTo(DateTime.Now) < 0;
                }
                else if (isTwain)
                {
                    info.DeploymentType = af.ew(1838334868);
                    // A Twain key has no feature suffix, so the remaining text must equal the
                    // company name exactly.
                    info.IsValidFullLicense = decryptedKey.Equals(info.CompanyName);
                }
                else  // New license key found.
                {
                    // Custom keys carry af.ew(1838334948) directly after the company name, as
                    // CreateKey's ValidCustom case writes them.
                    info.IsValidCustomLicense = decryptedKey.StartsWith(info.CompanyName + af.ew(1838334948));
                    if (info.IsValidCustomLicense)
                    {
                        // Replace removes every occurrence of company name plus marker, not only
                        // the leading one, and leaves the custom feature text.
                        decryptedKey = decryptedKey.Replace(info.CompanyName + af.ew(1838334948), string.Empty);
                        info.Functionality = decryptedKey;
                        info.IsValidFullLicense = decryptedKey.Contains(af.ew(1838334658));
                        info.IsValidPrintLicense = info.IsValidFullLicense || decryptedKey.Contains(af.ew(1838334694));
                        info.IsValidViewerLicense = info.IsValidFullLicense || decryptedKey.Contains(af.ew(1838334714));
                        info.IsValidEditLicense = info.IsValidFullLicense || decryptedKey.Contains(af.ew(1838334671));
                        // The deployment type is taken from the feature text when it contains
                        // af.ew(1838334969), and is otherwise set to the Twain branch's value.
                        info.DeploymentType = decryptedKey.Contains(af.ew(1838334969)) ? af.ew(1838334969) : af.ew(1838334868);
                    }
                    else
                    {
                        // A plain key must match exactly. The bare company name grants print only,
                        // because CreateKey writes no suffix for ValidPrint, and the full suffix
                        // grants every feature.
                        info.IsValidFullLicense = decryptedKey.Equals(info.CompanyName + af.ew(1838334658));
                        info.IsValidPrintLicense = decryptedKey.Equals(info.CompanyName) || decryptedKey.Equals(info.CompanyName + af.ew(1838334658));
                        info.IsValidViewerLicense = decryptedKey.Equals(info.CompanyName + af.ew(1838334714)) || decryptedKey.Equals(info.CompanyName + af.ew(1838334658));
                        info.IsValidEditLicense = decryptedKey.Equals(info.CompanyName + af.ew(1838334671)) || decryptedKey.Equals(info.CompanyName + af.ew(1838334658));
                    }

                }
                // Custom counts here even when the custom text contains no known feature.
                info.IsValidLicense = info.IsValidPrintLicense || info.IsValidViewerLicense || info.IsValidEditLicense || info.IsValidFullLicense || info.IsValidCustomLicense;
                //fix full flag for twain
                if (isTwain && info.IsValidLicense)
                {
                    info.IsValidFullLicense = true;
                }

                //fill functionality
                info.Functionality = string.Empty;
                // Rebuilds Functionality from the flags. A full license gets only the full marker,
                // and other non-Twain licenses get the edit, print and viewer markers joined in
                // that order and trimmed. A Twain license that is not full is left empty.
                if (info.IsValidFullLicense)
                {
                    info.Functionality = af.ew(1838334658);
                }
                else if (!isTwain)
                {
                    if (info.IsValidEditLicense) info.Functionality = af.ew(1838334671);
                    if (info.IsValidPrintLicense) info.Functionality += af.ew(1838334927);
                    if (info.IsValidViewerLicense) info.Functionality += af.ew(1838334912);
                    info.Functionality = info.Functionality.Trim();
                }
            }
            catch (Exception ex)
            {
                // Any flag set before the exception keeps its value, so callers should check
                // ErrorMessage as well as the flags.
                info.ErrorMessage = ex.Message;
                return;
            }
        }

        /// <summary>
        /// Ignores the time of day. The callers use it against DateTime.MinValue to test whether a
        /// date was ever set.
        /// </summary>
        internal static bool IsSameDate(DateTime dateTimeLeft, DateTime dateTimeRight)
        {
            return dateTimeLeft.Year == dateTimeRight.Year && dateTimeLeft.Month == dateTimeRight.Month && dateTimeLeft.Day == dateTimeRight.Day;
        }

        internal static string CreateOldKey(string companyName)
        {
            string key = Crypto.CalculateMD5Hash(af.ew(1838334516) + companyName + af.ew(1838334516));
            return key;
        }

        // Sets the specified company and license key.
        internal static bool SetTwainLicenseKey(string companyName, string key, DateTime dateTime)
        {
            // Because checkPreferedType is false, the result can only be ValidFull or NonValid, so
            // this returns true exactly when the stored type is ValidFull.
            LicenseTypeVal = GetLicenseType(companyName, key, false, dateTime, LicenseType.NonValid);
            return LicenseTypeVal == LicenseType.ValidFull;
        }

        // Creates license key for the specified user.
        internal static string CreateKey(string userName, ProductName product, bool isUpgrade, DateTime date, LicenseType licenseType, int upgradeValidYearsCount = 1, bool isTrial = false, int trialDays = 15, string customFunctions = "")
        {
            string key = userName;
            string end = string.Empty;
            // The identifier must match the one FillLicenseInfo chooses from the key's prefix, or
            // the key will be treated as an MD5 key.
            string identifier = product == ProductName.TwainScanning ? af.ew(1838334506) : af.ew(1838334516);
            switch (licenseType)
            {
                case LicenseType.ValidFull:
                    // Twain full keys get no suffix, which matches the exact company-name
                    // comparison in FillLicenseInfo. ValidPrint falls to default, so it also gets
                    // no suffix.
                    if (licenseType == LicenseType.ValidFull && product != ProductName.TwainScanning)
                        end = af.ew(1838334658);
                    break;
                case LicenseType.ValidViewer:
                    end = af.ew(1838334714);
                    break;
                case LicenseType.ValidEdit:
                    end = af.ew(1838334671);
                    break;
                case LicenseType.ValidCustom:
                    // customFunctions follows the marker, and FillLicenseInfo searches it for
                    // feature markers.
                    end = af.ew(1838334948) + customFunctions;
                    break;
                default:
                    end = string.Empty;
                    break;
            }
            key += end;
            if (isTrial)
            {
                // The trial date is counted from the moment the key is created, not from date.
                string trial = string.Format(af.ew(1838334930), DateTime.Now.AddDays(trialDays));
                // The trial layer is added before the upgrade layer so the upgrade layer ends up
                // outermost, because FillLicenseInfo removes the upgrade segment first.
                key = af.ew(1838334906) + key + trial;
            }
            if (isUpgrade)
            {
                string startDate = string.Format(af.ew(1838334930), date);
                // The end date is date plus upgradeValidYearsCount years, so the default of 1
                // gives upgrades for one year from date.
                string endDate = string.Format(af.ew(1838334930), date.AddYears(upgradeValidYearsCount));
                key = af.ew(1838334530) + key + startDate + endDate;
            }
            // The identifier goes on last so it is outermost, and it is the first thing
            // FillLicenseInfo checks.
            key = identifier + key + identifier;
            var encryptedKey = Crypto.Encrypt(key);

            return encryptedKey;
        }

        /// <summary>
        /// Returns true when the info grants the requested type and is not an expired trial.
        /// ValidCustom never matches and falls through to false.
        /// </summary>
        internal static bool IsPreferedLicenseType(LicenseInfo info, LicenseType preferedType)
        {
            if (preferedType == LicenseType.NonValid) return false;
            if (info.IsValidFullLicense && preferedType == LicenseType.ValidFull)
                return !info.IsTrialExpired;
            if (info.IsValidPrintLicense && preferedType == LicenseType.ValidPrint)
                return !info.IsTrialExpired;
            if (info.IsValidEditLicense && preferedType == LicenseType.ValidEdit)
                return !info.IsTrialExpired;
            if (info.IsValidViewerLicense && preferedType == LicenseType.ValidViewer)
                return !info.IsTrialExpired;
            return false;
        }

        internal static LicenseType CheckMD5LicenseType(string company, string key, bool checkPreferedType)
        {
            // When preferred types are not being checked, an old MD5 key gives NonValid even if
            // the hash matches.
            if (!checkPreferedType) return LicenseType.NonValid;
            string md5 = Crypto.CalculateMD5Hash(af.ew(1838334516) + company + af.ew(1838334516));
            if (md5.Equals(key))
                return LicenseType.ValidPrint;
            return LicenseType.NonValid;
        }
        /// <summary>
        /// Empty input gives NonValid, and a key that fails to decode falls back to the MD5 check.
        /// An upgrade end date earlier than today also gives NonValid.
        /// </summary>
        internal static LicenseType GetLicenseType(string company, string key, bool checkPreferedType, DateTime today, LicenseType preferedType = LicenseType.NonValid)
        {
            if (string.IsNullOrEmpty(company))
                return LicenseType.NonValid;
            if (string.IsNullOrEmpty(key))
                return LicenseType.NonValid;
            var info = new LicenseInfo(company, key);
            FillLicenseInfo(info);
            if (!info.IsValidLicense) 
                return CheckMD5LicenseType(company, key, checkPreferedType);  //old key check
            if (!IsSameDate(info.LicenseUpgradeValidDate, DateTime.MinValue))
            {
                // DateTime.CompareTo returns -1 only when the upgrade end date is earlier than
                // today.
                if (info.LicenseUpgradeValidDate.CompareTo(today) == -1) 
                    return LicenseType.NonValid;
            }
            if (!checkPreferedType)
            {
                // Without a preferred type, any valid key that is not an expired trial counts as
                // ValidFull.
                return info.IsTrialExpired ? LicenseType.NonValid : LicenseType.ValidFull;
            }
            if (IsPreferedLicenseType(info, preferedType))
                return preferedType;

            // If the preferred type does not match, the order is full, print, viewer, edit, then
            // custom. For example, a key granting print and viewer with ValidEdit preferred
            // returns ValidPrint.
            if (info.IsValidFullLicense)
            {
                return info.IsTrialExpired ? LicenseType.NonValid : LicenseType.ValidFull;
            }
            if (info.IsValidPrintLicense)
            {
                return info.IsTrialExpired ? LicenseType.NonValid : LicenseType.ValidPrint;
            }

            if (info.IsValidViewerLicense)
            {
                return info.IsTrialExpired ? LicenseType.NonValid : LicenseType.ValidViewer;
            }

            if (info.IsValidEditLicense)
            {
                return info.IsTrialExpired ? LicenseType.NonValid : LicenseType.ValidEdit;
            }

            //future version support
            if (info.IsValidCustomLicense) 
                return info.IsTrialExpired ? LicenseType.NonValid : LicenseType.ValidCustom;

            return LicenseType.NonValid;
        }
    }
}
