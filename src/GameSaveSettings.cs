using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Dorsalix;
using JelloCar.Utility;

namespace JelloCar
{
    /// <summary>
    /// The player's settings and best times, kept in savegame.xml beside the executable.
    /// </summary>
    public static class GameSaveSettings
    {
        public class SaveGameData
        {
            public string FullScreenEffect;
            public string SelectedLevel;
            public int selectedLevelID;
            public int totalLevelCount;
            public List<string> levelFilenames = new List<string>();
            public List<RecordTime> RecordTimes = new List<RecordTime>();
        }

        /// <summary>
        /// The best time of one level file, in seconds.
        /// </summary>
        public class RecordTime
        {
            public string Level;
            public double Seconds;
        }

        public static SaveGameData Settings;

        static XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));

        public static string SaveFilePath
        {
            get { return FileFinder.getFullPathTo("savegame.xml"); }
        }

        public static void init()
        {
            Settings = new SaveGameData();
        }

        /// <summary>
        /// Reads the save file, if there is one, and applies its visual style; true once done.
        /// </summary>
        public static bool load()
        {
            Logger.writeString("GameSaveSettings::load - " + SaveFilePath);
            if (File.Exists(SaveFilePath))
            {
                using (FileStream file = File.OpenRead(SaveFilePath))
                    Settings = (SaveGameData)serializer.Deserialize(file);
                string effect = Settings.FullScreenEffect;
                if (effect != null)
                    FullScreenSketch.setSkin(ref effect);
            }
            return true;
        }

        /// <summary>
        /// Writes the save file; false when it could not be written.
        /// </summary>
        public static bool save()
        {
            try
            {
                using (FileStream file = File.Create(SaveFilePath))
                    serializer.Serialize(file, Settings);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// The best time of a level file; TimeSpan.Zero when it has none.
        /// </summary>
        public static TimeSpan getRecordTime(string level)
        {
            RecordTime record = Settings.RecordTimes.Find(r => r.Level == level);
            return record == null ? TimeSpan.Zero : TimeSpan.FromSeconds(record.Seconds);
        }

        public static void setRecordTime(string level, TimeSpan time)
        {
            Settings.RecordTimes.RemoveAll(r => r.Level == level);
            Settings.RecordTimes.Add(new RecordTime { Level = level, Seconds = time.TotalSeconds });
        }
    }
}
