// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Content: there is no content pipeline, so an
// asset is loaded from its source file beside the executable (name + .png or .fx).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class ContentManager
    {
        Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider) { }

        /// <summary>
        /// Loads an asset once; later loads of the same name give the same object.
        /// </summary>
        public T Load<T>(string assetName)
        {
            object asset;
            if (!loaded.TryGetValue(assetName, out asset))
            {
                string path = Path.Combine(AppContext.BaseDirectory, assetName);
                try
                {
                    if (typeof(T) == typeof(Effect))
                        asset = new Effect(File.ReadAllText(path + ".fx"));
                    else
                        asset = Texture2D.fromPng(path + ".png");
                }
                catch (IOException e)
                {
                    throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.", e);
                }
                loaded[assetName] = asset;
            }
            return (T)asset;
        }
    }
}
