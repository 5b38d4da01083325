using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dorsalix
{
    /// <summary>
    /// Covers the whole screen with FadeColor at the current fade; goFade moves the fade toward a
    /// target over a time. The game starts fully covered.
    /// </summary>
    public class ScreenFader : DrawableGameComponent
    {
        public static Color FadeColor;

        static float mAlpha;
        static float mTargetAlpha;
        static float mSpeed;

        SpriteBatch mBatch;

        public ScreenFader(Game game)
            : base(game)
        {
            mAlpha = mTargetAlpha = 1.0f;
        }

        public static bool Fading
        {
            get { return mAlpha != mTargetAlpha; }
        }

        public static void goFade(float targetAlpha, float seconds)
        {
            mTargetAlpha = targetAlpha;
            mSpeed = Math.Abs(targetAlpha - mAlpha) / seconds;
        }

        protected override void LoadContent()
        {
            mBatch = new SpriteBatch(GraphicsDevice);
        }

        public override void Update(GameTime gameTime)
        {
            // Capped at 1/60 s like the screens' step, so a fade lasts the same frames every run.
            float step = mSpeed * Math.Min((float)gameTime.ElapsedRealTime.TotalSeconds, 1.0f / 60.0f);
            if (mAlpha < mTargetAlpha)
                mAlpha = Math.Min(mAlpha + step, mTargetAlpha);
            else
                mAlpha = Math.Max(mAlpha - step, mTargetAlpha);
        }

        public override void Draw(GameTime gameTime)
        {
            if (mAlpha <= 0.0f)
                return;
            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            mBatch.Begin();
            SimpleQuad.draw(mBatch, new Rectangle(0, 0, pp.BackBufferWidth, pp.BackBufferHeight),
                new Color(FadeColor.R, FadeColor.G, FadeColor.B, (byte)(mAlpha * 255)));
            mBatch.End();
        }
    }
}
