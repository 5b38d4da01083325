/*
 * Wraps an XACT audio engine, wave bank and sound bank as shared static state. Initialize must run
 * before any other member, Update is meant to be called regularly, and Shutdown releases
 * everything.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace JelloCar
{
    public static class SoundManager
    {
        static AudioEngine engine = null;
        static WaveBank wavebank = null;
        static SoundBank soundbank = null;

        /// <summary>
        /// This returns the cue without playing it, so the caller can play it and later pass it to
        /// Stop.
        /// </summary>
        public static Cue getSound( string name )
        {
            return soundbank.GetCue(name);
        }

        public static void Play( string name )
        {
            soundbank.PlayCue(name);
        }

        public static void Play( string name, float vol )
        {
            Cue c = soundbank.GetCue(name);
            // The cue's sound definition must provide a variable named "Volume".
            c.SetVariable("Volume", vol);
            c.Play();
        }

        public static void Stop( Cue cue )
        {
            cue.Stop(AudioStopOptions.Immediate);
        }

        public static void Initialize( string setupfile, string waveb, string soundb )
        {
            engine = new AudioEngine(setupfile);
            wavebank = new WaveBank(engine,waveb);
            soundbank = new SoundBank(engine, soundb);
        }

        public static void Update()
        {
            engine.Update();
        }

        public static void Shutdown()
        {
            // The banks are disposed before the engine they were created from.
            soundbank.Dispose();
            wavebank.Dispose();
            engine.Dispose();
        }

        /** Global Variables */
        public static void setGlobalVariable( string name, float val )
        {
            // This sets a variable on the engine as a whole rather than on a single cue.
            engine.SetGlobalVariable(name,val);
        }
    }
}
