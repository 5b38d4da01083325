// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Audio: no sound device is behind it, so cues
// play silently; the engine and banks only need their files to exist beside the executable.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { Immediate }

    public class AudioEngine : IDisposable
    {
        public AudioEngine(string settingsFile) { AudioFile.check(settingsFile); }
        public void Update() { }
        public void SetGlobalVariable(string name, float value) { }
        public void Dispose() { }
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { AudioFile.check(nonStreamingWaveBankFilename); }
        public void Dispose() { }
    }

    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename) { AudioFile.check(filename); }
        public Cue GetCue(string name) { return new Cue(); }
        public void PlayCue(string name) { GetCue(name).Play(); }
        public void Dispose() { }
    }

    /// <summary>
    /// Keeps whether it is playing or paused; nothing is heard.
    /// </summary>
    public class Cue : IDisposable
    {
        bool playing;

        public bool IsPaused { get; private set; }

        public void Play() { playing = true; }
        public void Pause() { IsPaused = playing; }
        public void Resume() { IsPaused = false; }
        public void Stop(AudioStopOptions options) { playing = IsPaused = false; }
        public void SetVariable(string name, float value) { }
        public void Dispose() { }
    }

    static class AudioFile
    {
        public static void check(string path)
        {
            if (!File.Exists(Path.Combine(AppContext.BaseDirectory, path)))
                throw new FileNotFoundException("Audio file not found", path);
        }
    }
}
