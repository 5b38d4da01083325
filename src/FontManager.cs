/*
 * Returns the path of the font description file to load: "fullfont.xml" when player one's gamepad
 * is connected, otherwise "fullfontWin.xml".
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Dorsalix;

namespace JelloCar {
    internal static class FontManager {
        public static string SystemFont {
            get {
                if (GamePad.GetState(PlayerIndex.One).IsConnected == true)
                    return "Assets/Fonts/fullfont.xml";

                return "Assets/Fonts/fullfontWin.xml";
            }
        }
    }
}
