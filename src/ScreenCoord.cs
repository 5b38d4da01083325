/*
 * Turns layout positions into screen pixels: each ScreenCoord holds a fraction of the screen size
 * and an offset in design pixels, and toScreen and toRectangle convert it through the shared
 * ScreenResolution and DesignResolution, which must both be set before any conversion. Coordinates
 * can be added or subtracted part by part before converting.
 */
using Microsoft.Xna.Framework;

namespace JelloCar
{
    /// <summary>
    /// A place on screen: a fraction of the screen's size plus an offset in design pixels, which
    /// scale with the screen.
    /// </summary>
    struct ScreenCoord
    {
        public static Vector2 ScreenResolution;
        public static Vector2 DesignResolution;

        public Vector2 Relative;
        public Vector2 Offset;

        public ScreenCoord(Vector2 relative)
            : this(relative, Vector2.Zero)
        {
        }

        public ScreenCoord(Vector2 relative, Vector2 offset)
        {
            Relative = relative;
            Offset = offset;
        }

        public ScreenCoord(float x, float y)
            : this(new Vector2(x, y))
        {
        }

        public ScreenCoord(float x, float y, float offsetX, float offsetY)
            : this(new Vector2(x, y), new Vector2(offsetX, offsetY))
        {
        }

        /// <summary>
        /// Screen pixels per design pixel on each axis.
        /// </summary>
        public static Vector2 ResConvertFactor
        {
            // Divides component by component, so a zero in DesignResolution gives infinite or NaN
            // factors.
            get { return ScreenResolution / DesignResolution; }
        }

        public static Vector2 toScreen(ScreenCoord coord)
        {
            // Example: with a 1280x720 screen, a 640x360 design, Relative (0.5, 0.5) and Offset
            // (10, 0), this gives (640, 360) + (20, 0) = (660, 360).
            return coord.Relative * ScreenResolution + coord.Offset * ResConvertFactor;
        }

        public static Rectangle toRectangle(ScreenCoord topLeft, ScreenCoord bottomRight)
        {
            Vector2 a = toScreen(topLeft), b = toScreen(bottomRight);
            // Corners are cut to whole pixels, and a bottomRight above or left of topLeft gives a
            // negative size.
            return new Rectangle((int)a.X, (int)a.Y, (int)(b.X - a.X), (int)(b.Y - a.Y));
        }

        public static ScreenCoord operator +(ScreenCoord a, ScreenCoord b)
        {
            return new ScreenCoord(a.Relative + b.Relative, a.Offset + b.Offset);
        }

        public static ScreenCoord operator -(ScreenCoord a, ScreenCoord b)
        {
            return new ScreenCoord(a.Relative - b.Relative, a.Offset - b.Offset);
        }
    }
}
