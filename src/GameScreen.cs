#region File Description
//-----------------------------------------------------------------------------
// GameScreen.cs
//
// Abstract base class for many gamestate screens in the game.
// Lets you load content with a nice control flow
// and handles the various screen states quite handily.
//-----------------------------------------------------------------------------
#endregion

#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace JelloCar
{
    /// <summary>
    /// Screens sit on a stack: loadResources may run on a loading thread before enter, and exit
    /// must release what enter and loadResources took.
    /// </summary>
    public abstract class GameScreen
    {
        /// <summary>
        /// Load the content using on a loading thread.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="c">the conent manager for this thread</param>
        public abstract void loadResources(GraphicsDevice d, ContentManager c);

        /// <summary>
        /// start running this screen with content and device datas
        /// </summary>
        /// <param name="d"></param>
        /// <param name="c"></param>
        public abstract void enter(GraphicsDevice d, ContentManager c);

        /// <summary>
        /// stop displaying this screen and unload all used resources
        /// </summary>
        public abstract void exit();

        /// <summary>
        /// called when another state is on top of this one and it is being stacked on top of it
        /// </summary>
        public virtual void beingStacked()
        {
        }

        /// <summary>
        /// called when the state returns to the top of the stack
        /// </summary>
        public virtual void regainedTop()
        {
        }

        /// <summary>
        /// run every frame to do internal updates and respond to
        /// user input.
        /// </summary>
        /// <param name="elapsedSec">number of seconds since last frame</param>
        /// <param name="allowInput">can the user affect the current state?</param>
        /// <returns>indicating if the state wishes to update the lower state (things like the application timer)</returns>
        public abstract bool update(float elapsedSec, bool allowInput);

        /// <summary>
        /// draw the current game screen to the device.
        /// </summary>
        /// <param name="device"></param>
        public abstract void draw(GraphicsDevice device);

        /// <summary>
        /// draw on top of stuff.
        /// Needed for screen transition.
        /// </summary>
        /// <param name="device"></param>
        public virtual void drawOnTop(GraphicsDevice device)
        {
        }
    }
}
