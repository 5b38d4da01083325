using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using JelloCar.Utility;

namespace JelloCar
{
    /// <summary>
    /// A font drawn from one texture: its XML file names the texture, the size of a glyph's cell
    /// and the characters laid out in the cells row by row.
    /// </summary>
    class TextureFont
    {
        Texture2D mTexture;
        SpriteBatch mBatch;
        Dictionary<char, Rectangle> mGlyphs = new Dictionary<char, Rectangle>();
        int mCellWidth;
        int mCellHeight;

        public TextureFont(string fontFile, GraphicsDevice d, ContentManager c)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(FileFinder.getFullPathTo(fontFile));
            XmlElement font = doc.DocumentElement;

            mTexture = c.Load<Texture2D>(font.GetAttribute("texture"));
            mCellWidth = int.Parse(font.GetAttribute("cellWidth"));
            mCellHeight = int.Parse(font.GetAttribute("cellHeight"));
            int columns = mTexture.Width / mCellWidth;
            string chars = font.GetAttribute("chars");
            for (int i = 0; i < chars.Length; i++)
                mGlyphs[chars[i]] = new Rectangle((i % columns) * mCellWidth, (i / columns) * mCellHeight, mCellWidth, mCellHeight);

            mBatch = new SpriteBatch(d);
        }

        public void begin()
        {
            mBatch.Begin();
        }

        /// <summary>
        /// Draws text from its top left corner, a cell's size times scale per glyph; a new line
        /// starts under the first.
        /// </summary>
        public void drawString(ref string text, Vector2 position, Vector2 scale, Color color)
        {
            Vector2 pen = position;
            foreach (char ch in text)
            {
                if (ch == '\n')
                {
                    pen = new Vector2(position.X, pen.Y + mCellHeight * scale.Y);
                    continue;
                }
                Rectangle source;
                if (mGlyphs.TryGetValue(ch, out source))
                    mBatch.Draw(mTexture, new Rectangle((int)pen.X, (int)pen.Y, (int)(mCellWidth * scale.X), (int)(mCellHeight * scale.Y)),
                        source, color, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
                pen.X += mCellWidth * scale.X;
            }
        }

        public void end()
        {
            mBatch.End();
        }
    }
}
