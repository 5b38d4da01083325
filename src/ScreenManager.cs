using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Dorsalix;

namespace JelloCar
{
    /// <summary>
    /// The stack of screens: the top one takes input, each lower one is updated while the one
    /// above asks for it, and all are drawn from the bottom up.
    /// </summary>
    static class ScreenManager
    {
        static List<GameScreen> mScreens = new List<GameScreen>();

        public static int ScreenCount
        {
            get { return mScreens.Count; }
        }

        public static void pushScreen(GameScreen screen, GraphicsDevice d, ContentManager c)
        {
            Logger.writeString("ScreenManager::pushScreen - " + screen.GetType().Name);
            if (mScreens.Count > 0)
                mScreens[mScreens.Count - 1].beingStacked();
            add(screen, d, c);
        }

        public static void popScreen()
        {
            Logger.writeString("ScreenManager::popScreen - " + mScreens[mScreens.Count - 1].GetType().Name);
            remove();
            if (mScreens.Count > 0)
                mScreens[mScreens.Count - 1].regainedTop();
        }

        /// <summary>
        /// Replaces the top screen; the screen below stays covered throughout.
        /// </summary>
        public static void swapScreen(GameScreen screen, GraphicsDevice d, ContentManager c)
        {
            Logger.writeString("ScreenManager::swapScreen - " + mScreens[mScreens.Count - 1].GetType().Name + " for " + screen.GetType().Name);
            remove();
            add(screen, d, c);
        }

        static void add(GameScreen screen, GraphicsDevice d, ContentManager c)
        {
            mScreens.Add(screen);
            screen.loadResources(d, c);
            screen.enter(d, c);
        }

        static void remove()
        {
            GameScreen top = mScreens[mScreens.Count - 1];
            mScreens.RemoveAt(mScreens.Count - 1);
            top.exit();
        }

        public static void update(float elapsed)
        {
            FullScreenSketch.update(elapsed);
            SoundManager.Update();

            // The screens as they stood when this update began, top first; one that left the
            // stack meanwhile is passed over.
            GameScreen[] screens = mScreens.ToArray();
            for (int i = screens.Length - 1; i >= 0; i--)
            {
                if (!mScreens.Contains(screens[i]))
                    continue;
                if (!screens[i].update(elapsed, i == screens.Length - 1))
                    break;
            }
        }

        public static void draw(GraphicsDevice device)
        {
            FullScreenSketch.begin();
            foreach (GameScreen screen in mScreens)
                screen.draw(device);
            FullScreenSketch.finish();
            foreach (GameScreen screen in mScreens)
                screen.drawOnTop(device);
        }
    }
}
