using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace PdfEdit.Fonts
{
    /// <summary>
    /// Finds fonts installed on this machine: asks fontconfig (fc-match) for a TrueType file of the
    /// family and style, or else scans the font folders. A family that is not installed gets an
    /// installed face instead (fontconfig's substitute, or the first regular face found).
    /// </summary>
    public static class PlatformFontResolver
    {
        /// <summary>
        /// The key is the lowercased family plus the style; lookups that fail throw and are not
        /// cached.
        /// </summary>
        static readonly Dictionary<string, FontResolverInfo> _cache = new Dictionary<string, FontResolverInfo>();
        static readonly string[] _fontFolders = { "/usr/share/fonts", "/usr/local/share/fonts",
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts"),
            Environment.GetFolderPath(Environment.SpecialFolder.Fonts) };
        /// <summary>
        /// Filled once, on the first scan, and only under the _cache lock.
        /// </summary>
        static List<Tuple<string, string, int>> _scanned; // file, family, macStyle bits

        public static FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            // e.g. "Carlito", bold, not italic gives "carlito|True|False".
            string key = familyName.ToLowerInvariant() + "|" + isBold + "|" + isItalic;
            lock (_cache)
            {
                if (!_cache.TryGetValue(key, out FontResolverInfo info))
                {
                    // fontconfig comes first; the folder scan runs only when fontconfig gives no
                    // usable file.
                    string file = FromFontconfig(familyName, isBold, isItalic) ?? FromScan(familyName, isBold, isItalic);
                    if (file == null)
                        throw new InvalidOperationException(string.Format("No TrueType font is installed for family '{0}'.", familyName));
                    // The face name is the file name without its extension.
                    info = new FontResolverInfo(Path.GetFileNameWithoutExtension(file)) { FilePath = file };
                    _cache[key] = info;
                }
                return info;
            }
        }

        static string FromFontconfig(string familyName, bool isBold, bool isItalic)
        {
            try
            {
                // Quotes and colons are removed so the family cannot end the argument or add
                // fontconfig properties; e.g. the pattern "Carlito:bold:fontformat=TrueType".
                var psi = new ProcessStartInfo("fc-match")
                {
                    Arguments = "-f \"%{file}\" \"" + familyName.Replace("\"", "").Replace(":", "") +
                        (isBold ? ":bold" : "") + (isItalic ? ":italic" : "") + ":fontformat=TrueType\"",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using (var p = Process.Start(psi))
                {
                    // Output is read to the end before WaitForExit, so a full pipe cannot block
                    // the child process.
                    string file = p.StandardOutput.ReadToEnd().Trim();
                    p.WaitForExit();
                    // Only an existing .ttf file is accepted; for an unknown family fc-match names
                    // a substitute, which is used.
                    if (p.ExitCode == 0 && file.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase) && File.Exists(file))
                        return file;
                }
            }
            catch (Exception)
            {
                // No fontconfig on this machine: the folder scan decides.
            }
            return null;
        }

        static string FromScan(string familyName, bool isBold, bool isItalic)
        {
            if (_scanned == null)
            {
                _scanned = new List<Tuple<string, string, int>>();
                foreach (string folder in _fontFolders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f)))
                    foreach (string file in Directory.GetFiles(folder, "*.ttf", SearchOption.AllDirectories).OrderBy(f => f))
                    {
                        try
                        {
                            var font = new TrueTypeFontData(File.ReadAllBytes(file));
                            // Only macStyle bits 1 (bold) and 2 (italic) are kept.
                            _scanned.Add(Tuple.Create(file, font.FamilyName ?? "", font.MacStyle & 3));
                        }
                        catch (Exception)
                        {
                            // Not a usable TrueType file.
                        }
                    }
            }
            int style = (isBold ? 1 : 0) | (isItalic ? 2 : 0);
            var family = _scanned.Where(f => string.Equals(f.Item2, familyName, StringComparison.OrdinalIgnoreCase)).ToList();
            // Fallback order: the requested family, then DejaVu Sans, then every scanned font.
            if (family.Count == 0)
                family = _scanned.Where(f => f.Item2 == "DejaVu Sans").ToList();
            if (family.Count == 0)
                family = _scanned;
            // Exact style first, then a regular face, then any face in the set.
            var match = family.FirstOrDefault(f => f.Item3 == style) ?? family.FirstOrDefault(f => f.Item3 == 0) ?? family.FirstOrDefault();
            return match?.Item1;
        }
    }
}
