// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Graphics: no renderer is behind it, so drawing
// shows nothing; objects keep only what the game reads back (sizes, the current technique,
// parameters, texture data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum ShaderProfile { PS_2_0, VS_1_1 }
    public enum SurfaceFormat { Color }
    public enum MultiSampleType { None }
    public enum TextureUsage { None }
    public enum SpriteBlendMode { None }
    public enum SpriteSortMode { Deferred }
    public enum SaveStateMode { None }
    public enum SpriteEffects { None, FlipHorizontally }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; } = 800;
        public int BackBufferHeight { get; set; } = 600;
        public SurfaceFormat BackBufferFormat { get { return SurfaceFormat.Color; } }
        public MultiSampleType MultiSampleType { get { return MultiSampleType.None; } }
        public int MultiSampleQuality { get { return 0; } }
    }

    public class TextureCollection
    {
        Texture[] textures = new Texture[16];
        public Texture this[int index] { get { return textures[index]; } set { textures[index] = value; } }
    }

    public class GraphicsDevice
    {
        public PresentationParameters PresentationParameters { get; } = new PresentationParameters();
        public TextureCollection Textures { get; } = new TextureCollection();
        public void Clear(Color color) { }
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget) { }
    }

    public abstract class Texture { }

    public class Texture2D : Texture
    {
        Array data;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Reads the width and height from a PNG file's header.
        /// </summary>
        internal static Texture2D fromPng(string path)
        {
            byte[] header = new byte[24];
            using (FileStream file = File.OpenRead(path))
                if (file.Read(header, 0, 24) < 24 || header[1] != 'P' || header[2] != 'N' || header[3] != 'G')
                    throw new InvalidDataException(path + " is not a PNG file");
            return new Texture2D(null, bigEndian(header, 16), bigEndian(header, 20), 1, TextureUsage.None, SurfaceFormat.Color);
        }

        static int bigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// Fills nothing when the texture was never given SetData, as with one read from a PNG, so
        /// the array keeps its values; XNA fills it with the texture's pixels.
        /// </summary>
        public void GetData<T>(T[] data) where T : struct
        {
            if (this.data != null)
                Array.Copy(this.data, data, Math.Min(data.Length, this.data.Length));
        }

        public void SetData<T>(T[] data) where T : struct { this.data = (T[])data.Clone(); }
    }

    public class RenderTarget2D
    {
        Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
        {
            texture = new Texture2D(graphicsDevice, width, height, numberLevels, TextureUsage.None, format);
        }

        public int Width { get { return texture.Width; } }
        public int Height { get { return texture.Height; } }
        public Texture2D GetTexture() { return texture; }
    }

    public class EffectParameter
    {
        public void SetValue(float value) { }
        public void SetValue(Vector2 value) { }
        public void SetValue(Texture value) { }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        /// <summary>
        /// Every technique has exactly one pass in this stub, whatever its .fx file declares, while
        /// XNA gives the passes the technique declares.
        /// </summary>
        public List<EffectPass> Passes { get; } = new List<EffectPass> { new EffectPass() };
    }

    /// <summary>
    /// Holds the parameters and techniques that its .fx file declares; a name it lacks gives
    /// null, as in XNA.
    /// </summary>
    public class Effect
    {
        internal Effect(string source)
        {
            foreach (Match m in Regex.Matches(source, @"^\s*(?:uniform\s+)?(?:float\d?|texture)\s+(\w+)", RegexOptions.Multiline))
                Parameters.items[m.Groups[1].Value] = new EffectParameter();
            foreach (Match m in Regex.Matches(source, @"^\s*technique\s+(\w+)", RegexOptions.Multiline))
                Techniques.items[m.Groups[1].Value] = new EffectTechnique();
        }

        public EffectParameterCollection Parameters { get; } = new EffectParameterCollection();
        public EffectTechniqueCollection Techniques { get; } = new EffectTechniqueCollection();
        /// <summary>
        /// Starts null in this stub; XNA sets it to the effect's first technique when the effect is
        /// loaded.
        /// </summary>
        public EffectTechnique CurrentTechnique { get; set; }
        public void Begin() { }
        public void End() { }
    }

    public class EffectParameterCollection
    {
        internal Dictionary<string, EffectParameter> items = new Dictionary<string, EffectParameter>();
        public EffectParameter this[string name] { get { EffectParameter p; items.TryGetValue(name, out p); return p; } }
    }

    public class EffectTechniqueCollection
    {
        internal Dictionary<string, EffectTechnique> items = new Dictionary<string, EffectTechnique>();
        public EffectTechnique this[string name] { get { EffectTechnique t; items.TryGetValue(name, out t); return t; } }
    }

    public class SpriteBatch : IDisposable
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) { }
        public void Begin() { }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix) { }
        public void Draw(Texture2D texture, Vector2 position, Color color) { }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth) { }
        public void End() { }
        public void Dispose() { }
    }
}
