using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Dorsalix
{
    /// <summary>
    /// Draws plain coloured rectangles with one white texture; init must run first.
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
    }
}
