/*
 * Records and replays a level: a list of replayable objects gets one keyframe each per recording
 * step, playback sets a shared time that every object follows, and the whole set can be written to
 * an XML file and read back. Objects must be registered while the time is still zero, before the
 * first addKeyframes call or after reset. Calling playbackSetTime switches to Playing, and from
 * then on addKeyframes records nothing until RecordState is set back to Recording. init must run
 * before loading a file, because loading may create prompt objects that need the stored device and
 * content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace JelloCar
{
    static class ReplayManager
    {
        public enum RecordMode
        {
            Recording,
            Playing
        }
        static GraphicsDevice graphicsDevice;
        static ContentManager content;
        static List<ReplayableObject> mReplayObjects = new List<ReplayableObject>();
        static float mCurrentTime = 0;
        static float mEndTime = 0;
        static RecordMode mRecordMode = RecordMode.Recording;

        public static void init(GraphicsDevice d, ContentManager c)
        {
            graphicsDevice = d;
            content = c;
        }
        public static bool addReplayObject(ReplayableObject obj)
        {
            // Once any time has been recorded, registration is refused and the caller gets false;
            // reset is the only thing here that brings the time back to zero.
            if (mCurrentTime == 0) // only add new objects during time 0 to avoid errors first time around
            {
                mReplayObjects.Add(obj);
                return true;
            }
            return false;
        }
        public static void addKeyframes(float elapsed)
        {
            if (mRecordMode == RecordMode.Recording)
            {
                // move the internal time forward
                mCurrentTime += elapsed;
                // The end time follows the newest recorded time, so three steps of 0.016 give an
                // end time of 0.048.
                mEndTime = mCurrentTime;
                for (int i = 0; i < mReplayObjects.Count; i++)
                {
                    mReplayObjects[i].addKeyframe(mCurrentTime);
                }
            }
        }
        public static void playbackSetTime(float time)
        {
            if (mRecordMode != RecordMode.Playing)
            {
                // This stops further recording, because addKeyframes only acts in Recording mode.
                mRecordMode = RecordMode.Playing;
            }

            // set playback time
            float previousTime = mCurrentTime;
            // The time is clamped to the recorded span, so a request of 5 with an end time of 3
            // stores 3.
            mCurrentTime = MathHelper.Clamp(time, 0, mEndTime);

            // loop through each item
            for (int i = 0; i < mReplayObjects.Count; i++)
            {
                // Each object gets both the old and new time, so it can tell which keyframes were
                // crossed; prompts use this to fire only when their time lies after the old time
                // and at or before the new one.
                mReplayObjects[i].setTime(previousTime, time);
            }
        }
        public static void reset()
        {
            // The mode is left as it is, so a manager that was in Playing stays there until
            // RecordState is changed.
            mCurrentTime = mEndTime = 0;
            mReplayObjects.Clear();
        }
        public static RecordMode RecordState
        {
            get { return mRecordMode; }
            set { mRecordMode = value; }
        }
        public static float TotalTime
        {
            get { return mEndTime; }
        }
        public static float CurrentTime
        {
            get { return mCurrentTime; }
        }
        public static void saveToFile(string filename)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement root = doc.CreateElement("ReplayFile");

            // loop through each item
            for (int i = 0; i < mReplayObjects.Count; i++)
            {
                // Children are written in registration order, and loading matches them back to
                // objects by that same position.
                root.AppendChild(mReplayObjects[i].serializeToXml(doc));
            }
            doc.AppendChild(root);
            doc.Save(filename);
        }
        public static void overwriteWithFileData(string filename)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, external references in the file are not fetched while loading.
            doc.XmlResolver = null;
            doc.Load(filename);
            // The end time is rebuilt as the largest end time reported by any loaded object.
            mEndTime = mCurrentTime = 0;
            System.Xml.XmlElement root = (System.Xml.XmlElement)doc.FirstChild;

            if (root.Name == "ReplayFile")
            {
                System.Xml.XmlElement child = (System.Xml.XmlElement)root.FirstChild;
                int objectCount = 0;
                while (child != null)
                {
                    // replay file wants more things recorded than you can record - ignore
                    if (objectCount < mReplayObjects.Count)
                    {
                        // The n-th element goes to the n-th registered object, so the same objects
                        // must already be registered in the same order before loading.
                        float totalTime = mReplayObjects[objectCount].buildFromXml(child);
                        objectCount++;
                        if (totalTime > mEndTime)
                            mEndTime = totalTime;
                    }
                    else
                    {
                        // Beyond the registered objects, only a Prompts element is kept; any other
                        // extra element is skipped but still moves the loop on.
                        if (child.Name == "Prompts") // if we're at the prompts
                        {
                            // This uses the device and content stored by init.
                            PromptReplay prompt = new PromptReplay(graphicsDevice, content);
                            float totalTime = prompt.buildFromXml(child);
                            mReplayObjects.Add(prompt);
                            objectCount++;
                            if (totalTime > mEndTime)
                                mEndTime = totalTime;
                        }
                    }

                    child = (System.Xml.XmlElement)child.NextSibling;
                }
            }
        }
    }
}
