namespace KwlInbetriebnahme.Generic
{
    using System;
    using System.IO;
    using System.Linq;
    using PdfSharp.Fonts;

    /// <summary>
    /// PDFsharp 6 finds no fonts by itself: every font of the protocol is drawn with Arial from
    /// the Windows fonts folder, or where that is missing with DejaVu Sans (Debian's
    /// fonts-dejavu-core); bold is simulated.
    /// </summary>
    class ProtocollFontResolver : IFontResolver
    {
        private static readonly string[] FontFiles =
        {
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "arial.ttf"),
            "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf"
        };

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo("Protokoll", isBold, isItalic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(FontFiles.First(File.Exists));
        }
    }
}
