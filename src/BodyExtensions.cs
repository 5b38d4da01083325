using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JelloPhysics;

namespace Dorsalix.JelloExtension
{
    /// <summary>
    /// Drawing of physics bodies.
    /// </summary>
    public static class BodyExtensions
    {
        /// <summary>
        /// Draws the body's outline: the world point viewCenter lands on screenCenter, scale
        /// pixels to a metre, y turned to point down.
        /// </summary>
        public static void drawOutline(this Body body, SpriteBatch batch, Vector2 viewCenter, Vector2 screenCenter, float scale, Color color)
        {
            Vector2 flip = new Vector2(scale, -scale);
            for (int i = 0, j = body.PointMassCount - 1; i < body.PointMassCount; j = i++)
                SimpleQuad.drawLine(batch, screenCenter + (body.getPointMass(j).Position - viewCenter) * flip,
                    screenCenter + (body.getPointMass(i).Position - viewCenter) * flip, color);
        }
    }
}
