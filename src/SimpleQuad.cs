using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Dorsalix
{
    /// <summary>
    /// Draws plain coloured rectangles and lines with one white texture; init must run first.
    /// </summary>
    public static class SimpleQuad
    {
        static Texture2D mTexture;

        public static void init(ContentManager c)
        {
            mTexture = c.Load<Texture2D>("Assets/Textures/white");
        }

        public static void draw(SpriteBatch batch, Rectangle rect, Color color)
        {
            batch.Draw(mTexture, rect, color);
        }

        /// <summary>
        /// A line two pixels wide.
        /// </summary>
        public static void drawLine(SpriteBatch batch, Vector2 from, Vector2 to, Color color)
        {
            Vector2 along = to - from;
            batch.Draw(mTexture, new Rectangle((int)from.X, (int)from.Y, (int)along.Length(), 2), null, color,
                (float)Math.Atan2(along.Y, along.X), Vector2.Zero, SpriteEffects.None, 0.0f);
        }
    }
}
