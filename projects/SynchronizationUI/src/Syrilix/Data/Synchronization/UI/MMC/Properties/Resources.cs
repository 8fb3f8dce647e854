/*
 * Draws each snap-in icon on first request and caches it by name: a white, upper-cased first
 * letter of the name centred on a filled circle in the icon's colour. Every property passes its
 * own name through nameof, so that name is both the cache key and the source of the letter. A lock
 * over the shared dictionary makes lookup, drawing and storing one step. Every later read of a
 * property returns the same cached Bitmap instance rather than a new one.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Syrilix.Data.Synchronization.UI.MMC.Properties
{
    /// <summary>
    /// The snap-in's icons. The first commit holds no image files, so each icon is drawn once: a rounded
    /// square in the icon's colour with the first letter of its name.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Keyed by name only, so the colour and size of the first call for a name win. Bitmaps put
        /// here stay cached from then on, as this class never removes or disposes them.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> _images = new Dictionary<string, Bitmap>();

        /// <summary>
        /// Size is the bitmap's width and height in pixels. It is 16 unless a property asks for
        /// another size, as the 48-pixel plus icon does.
        /// </summary>
        private static Bitmap Icon(string name, Color color, int size = 16)
        {
            lock (_images)
            {
                Bitmap image;
                if (_images.TryGetValue(name, out image))
                    return image;

                // Not in a using block: the bitmap outlives this method as the cached, returned
                // icon, and only the drawing tools below are disposed.
                image = new Bitmap(size, size);
                // The font is sized to 55% of the bitmap in pixels, e.g. 8.8 px for a 16-pixel
                // icon and 26.4 px for the 48-pixel one.
                using (var graphics = Graphics.FromImage(image))
                using (var brush = new SolidBrush(color))
                using (var font = new Font(FontFamily.GenericSansSerif, size * 0.55f, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    // Inset by one pixel on each side: at size 16 the circle spans 14 by 14 pixels
                    // from (1, 1), leaving a clear one-pixel border.
                    graphics.FillEllipse(brush, 1, 1, size - 2, size - 2);
                    // Upper-cased with the invariant culture, so "db" shows D. Icons whose names
                    // share a first letter, such as servicepaused and servicerunning (both S),
                    // differ only in colour.
                    var letter = name.Substring(0, 1).ToUpperInvariant();
                    var measured = graphics.MeasureString(letter, font);
                    // Offsets of half the spare width and height centre the measured string in the
                    // bitmap.
                    graphics.DrawString(letter, font, Brushes.White, (size - measured.Width) / 2, (size - measured.Height) / 2);
                }
                _images[name] = image;
                return image;
            }
        }

        internal static Bitmap ArrowDown => Icon(nameof(ArrowDown), Color.SteelBlue);
        internal static Bitmap ArrowUp => Icon(nameof(ArrowUp), Color.SteelBlue);
        internal static Bitmap BiDirectional => Icon(nameof(BiDirectional), Color.SteelBlue);
        internal static Bitmap CopyHS => Icon(nameof(CopyHS), Color.SteelBlue);
        internal static Bitmap Fatal => Icon(nameof(Fatal), Color.DarkRed);
        internal static Bitmap History => Icon(nameof(History), Color.SteelBlue);
        internal static Bitmap Log => Icon(nameof(Log), Color.SteelBlue);
        internal static Bitmap Mapping => Icon(nameof(Mapping), Color.SteelBlue);
        internal static Bitmap NewDocumentHS => Icon(nameof(NewDocumentHS), Color.SteelBlue);
        internal static Bitmap Plus_Green_48x48_72 => Icon(nameof(Plus_Green_48x48_72), Color.Green, 48);
        internal static Bitmap PrintPreviewHS => Icon(nameof(PrintPreviewHS), Color.SteelBlue);
        internal static Bitmap RefreshDocViewHS => Icon(nameof(RefreshDocViewHS), Color.SteelBlue);
        internal static Bitmap Refresh_icon => Icon(nameof(Refresh_icon), Color.SteelBlue);
        internal static Bitmap Revert => Icon(nameof(Revert), Color.SteelBlue);
        internal static Bitmap Run => Icon(nameof(Run), Color.SteelBlue);
        internal static Bitmap Service => Icon(nameof(Service), Color.SteelBlue);
        internal static Bitmap Statistics => Icon(nameof(Statistics), Color.SteelBlue);
        internal static Bitmap StopHS => Icon(nameof(StopHS), Color.SteelBlue);
        internal static Bitmap SychronizeListHS => Icon(nameof(SychronizeListHS), Color.SteelBlue);
        internal static Bitmap Sync => Icon(nameof(Sync), Color.SteelBlue);
        internal static Bitmap Web => Icon(nameof(Web), Color.SteelBlue);
        internal static Bitmap XmlEditorUI => Icon(nameof(XmlEditorUI), Color.SteelBlue);
        internal static Bitmap cloudconnector => Icon(nameof(cloudconnector), Color.SteelBlue);
        internal static Bitmap db => Icon(nameof(db), Color.SteelBlue);
        internal static Bitmap dbs => Icon(nameof(dbs), Color.SteelBlue);
        internal static Bitmap debug => Icon(nameof(debug), Color.Gray);
        internal static Bitmap delete => Icon(nameof(delete), Color.Red);
        internal static Bitmap error => Icon(nameof(error), Color.Red);
        internal static Bitmap eventlog => Icon(nameof(eventlog), Color.SteelBlue);
        internal static Bitmap green_plug => Icon(nameof(green_plug), Color.Green);
        internal static Bitmap green_plugScheduled => Icon(nameof(green_plugScheduled), Color.DarkGreen);
        internal static Bitmap info => Icon(nameof(info), Color.SteelBlue);
        internal static Bitmap license_key => Icon(nameof(license_key), Color.SteelBlue);
        internal static Bitmap openfolderHS => Icon(nameof(openfolderHS), Color.SteelBlue);
        internal static Bitmap progress5 => Icon(nameof(progress5), Color.SteelBlue);
        internal static Bitmap red_plug => Icon(nameof(red_plug), Color.Red);
        internal static Bitmap reload1 => Icon(nameof(reload1), Color.SteelBlue);
        internal static Bitmap saveHS => Icon(nameof(saveHS), Color.SteelBlue);
        internal static Bitmap servicepaused => Icon(nameof(servicepaused), Color.Orange);
        internal static Bitmap servicerunning => Icon(nameof(servicerunning), Color.Green);
        internal static Bitmap servicestopped => Icon(nameof(servicestopped), Color.Red);
        internal static Bitmap serviceunknown => Icon(nameof(serviceunknown), Color.Gray);
        internal static Bitmap synchronize => Icon(nameof(synchronize), Color.SteelBlue);
        internal static Bitmap trace => Icon(nameof(trace), Color.Silver);
        internal static Bitmap warn => Icon(nameof(warn), Color.Orange);
    }
}
