using System;
using System.Collections.Generic;
using System.IO;
using PdfEdit.Fonts;

namespace PdfEdit.Drawing
{
    /// <summary>
    /// The data of a font file: the bytes of one TrueType face and its parsed tables, shared by
    /// every XFont of that face.
    /// </summary>
    internal sealed class XFontSource
    {
        static readonly Dictionary<string, XFontSource> _sources = new Dictionary<string, XFontSource>();

        XFontSource(string key, byte[] bytes)
        {
            Key = key;
            Font = new TrueTypeFontData(bytes);
        }

        /// <summary>
        /// Identifies the face: the file path of a platform font, else the resolver and face name.
        /// </summary>
        internal string Key { get; }

        internal TrueTypeFontData Font { get; }

        /// <summary>
        /// The face of a resolution result: read from the installed file for a platform font,
        /// else from resolver.GetFont.
        /// </summary>
        internal static XFontSource Get(FontResolverInfo info, IFontResolver resolver)
        {
            string key = info.FilePath != null ? "file:" + info.FilePath : resolver.GetType().FullName + ":" + info.FaceName;
            lock (_sources)
            {
                if (!_sources.TryGetValue(key, out XFontSource source))
                {
                    byte[] bytes = info.FilePath != null ? File.ReadAllBytes(info.FilePath) : resolver.GetFont(info.FaceName);
                    if (bytes == null)
                        throw new InvalidOperationException(string.Format("The font resolver has no font for face '{0}'.", info.FaceName));
                    source = new XFontSource(key, bytes);
                    _sources[key] = source;
                }
                return source;
            }
        }
    }
}
