using System;
using System.Collections.Generic;
using System.Linq;
using JelloPhysics;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace JelloCar
{
    /// <summary>
    /// An abstract class that allows recording and playback of generic objects
    /// Also includes serialization to Xml - used for storing game replay files
    /// </summary>
    abstract class ReplayableObject
    {
        /// <summary>
        /// Get the object ready for being displayed at a future point
        /// </summary>
        /// <param name="previoustime">The time of the previous data set</param>
        /// <param name="currenttime">The time of the data we want to use to drive the object</param>
        public abstract void setTime(float previoustime, float currenttime);

        /// <summary>
        /// Add a keyframe of data at the requested time
        /// </summary>
        /// <param name="currentTime"></param>
        public abstract void addKeyframe(float currentTime);

        /// <summary>
        /// Clear the keyframes
        /// </summary>
        public abstract void clearKeyframes();

        /// <summary>
        /// Convert the object to an XML efficiently in a reversible manner
        /// </summary>
        /// <param name="doc">The entire document contianing the element</param>
        /// <returns>Your root XmlElement</returns>
        public abstract XmlElement serializeToXml(XmlDocument doc);

        /// <summary>
        /// Build the object from a previously serialized element
        /// </summary>
        /// <param name="elem">The root xml element</param>
        /// <returns>The ending time of this object's record</returns>
        public abstract float buildFromXml(XmlElement elem);
    }

    /// <summary>
    /// Drives a softbody over time by interpolating keyframes
    /// </summary>
    class SoftBodyReplay : ReplayableObject
    {
        /// <summary>
        /// One snapshot of every point mass position at a given time.
        /// </summary>
        private class Keyframe
        {
            public float time;
            public List<Vector2> pointMassPositions = new List<Vector2>();
        }

        Body mBody;
        List<Keyframe> mKeyframes = new List<Keyframe>();
        int mLastKey;

        public SoftBodyReplay(Body body)
        {
            mBody = body;
        }

        public override void addKeyframe(float currentTime)
        {
            // A static body records only its first keyframe, so its list length stays 1 and
            // playback holds it in place.
            if (mKeyframes.Count == 0 || mBody.IsStatic == false) // for performance, static softbodies only store their first keyframe
            {
                Keyframe key = new Keyframe();
                key.time = currentTime;
                for (int i = 0; i < mBody.PointMassCount; i++)
                {
                    key.pointMassPositions.Add(mBody.getPointMass(i).Position);
                }
                mKeyframes.Add(key);
            }
        }

        /// <summary>
        /// Finds the keyframe pair around currenttime, starting from the last pair used, so
        /// sequential playback normally moves only one step per call.
        /// </summary>
        public override void setTime(float previoustime, float currenttime)
        {
            // for now doesn't matter previoustime
            int lower = mLastKey;
            // At the last keyframe, higher equals lower and the interpolation below holds that
            // frame.
            int higher = (lower < mKeyframes.Count - 1) ? lower + 1 : lower;
            float t1 = mKeyframes[lower].time;
            float t2 = mKeyframes[higher].time;

            // adjust lower & higher so that our time is between them
            int direction = (t1 > currenttime) ? -1 : 1;
            if (mKeyframes.Count > 1)
            {
                while (t1 > currenttime || t2 <= currenttime)
                {
                    lower += direction;

                    // Before the first keyframe, both bounds clamp to key 0 so the body shows the
                    // first frame.
                    if (lower < 0)
                    {
                        if (mKeyframes[0].time >= currenttime)
                        {
                            lower = higher = 0;
                            break;
                        }
                        else
                            lower = 0;
                    }
                    else if (lower >= mKeyframes.Count - 1)
                    {
                        // At or past the last pair, both bounds clamp to the last key; this also
                        // ends the walk when the time exceeds the recording.
                        if (mKeyframes[mKeyframes.Count - 1].time <= currenttime)
                        {
                            lower = higher = mKeyframes.Count - 1;
                            break;
                        }
                        else
                            lower = mKeyframes.Count - 1;
                    }

                    higher = (lower < mKeyframes.Count - 1) ? lower + 1 : lower;
                    t1 = mKeyframes[lower].time;
                    t2 = mKeyframes[higher].time;
                }
            }
            else
            {
                // With one keyframe (e.g. a static body) there is nothing to search, so both
                // bounds are 0.
                lower = higher = 0;
            }
            t1 = mKeyframes[lower].time;
            t2 = mKeyframes[higher].time;

            // at this point lower & higher are valid keyframe bounds
            float per = 0;
            // Equal times mean a clamped or single frame; per stays 0 to avoid dividing by zero.
            if (t1 != t2)
                per = (currenttime - t1) / (t2 - t1);

            // interpolate the data by percentage
            for (int i = 0; i < mBody.PointMassCount; i++)
            {
                // Static bodies are never moved during playback.
                if (mBody.IsStatic == false)
                {
                    mBody.derivePositionAndAngle(0);
                    mBody.updateAABB(0, true);
                    // Relies on every keyframe holding one position per current point mass; a body
                    // with more points than were recorded would index past the list.
                    mBody.getPointMass(i).Position = Vector2.Lerp(mKeyframes[lower].pointMassPositions[i],
                        mKeyframes[higher].pointMassPositions[i], per);
                }
            }
            // Cached so the next call starts its search from this pair.
            mLastKey = lower;
        }

        public override void clearKeyframes()
        {
            mKeyframes.Clear();
        }

        public override XmlElement serializeToXml(XmlDocument doc)
        {
            XmlElement root = doc.CreateElement(this.GetType().Name);

            for (int i = 0; i < mKeyframes.Count; i++)
            {
                XmlElement key = doc.CreateElement("Keyframe");
                // Invariant culture keeps the decimal separator a dot so files load on any locale.
                key.SetAttribute("time", mKeyframes[i].time.ToString(System.Globalization.CultureInfo.InvariantCulture));

                for (int j = 0; j < mKeyframes[i].pointMassPositions.Count; ++j)
                {
                    XmlElement pointmass = doc.CreateElement("PointMassPosition");
                    pointmass.SetAttribute("posX", mKeyframes[i].pointMassPositions[j].X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    pointmass.SetAttribute("posY", mKeyframes[i].pointMassPositions[j].Y.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    key.AppendChild(pointmass);
                }

                root.AppendChild(key);
            }
            return root;
        }

        public override float buildFromXml(XmlElement elem)
        {
            // A mismatched element name leaves the current keyframes untouched, and the return
            // value then reflects the old data.
            if (elem.Name == this.GetType().Name) // if we're at the right location in the doc
            {
                mKeyframes.Clear();

                // for each keyframe
                for(XmlElement keyframe = (XmlElement)elem.FirstChild; keyframe != null; keyframe = (XmlElement)keyframe.NextSibling)
                {
                    Keyframe key = new Keyframe();
                    key.time = float.Parse(keyframe.GetAttribute("time"), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

                    // add point masses
                    for (XmlElement point = (XmlElement)keyframe.FirstChild; point != null; point = (XmlElement)point.NextSibling)
                    {
                        key.pointMassPositions.Add(new Vector2(
                            float.Parse(point.GetAttribute("posX"), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat),
                            float.Parse(point.GetAttribute("posY"), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));

                    }
                    mKeyframes.Add(key);
                }
            }

            // The last keyframe time is taken as the end, which assumes keyframes are stored in
            // ascending time.
            if (mKeyframes.Count > 0)
                return mKeyframes[mKeyframes.Count - 1].time;
            return 0;
        }
    }

    /// <summary>
    /// Scripted on-screen messages shown at set times during playback; authored only in the replay
    /// file.
    /// </summary>
    class PromptReplay : ReplayableObject
    {
        private class Keyframe
        {
            public float time;
            public string message;
        }
        GraphicsDevice graphicsDevice;
        ContentManager content;
        List<Keyframe> mKeyframes = new List<Keyframe>();

        public PromptReplay( GraphicsDevice d, ContentManager c )
        {
            graphicsDevice = d;
            content = c;
        }

        public override void addKeyframe(float currentTime)
        {
            // do nothing - you edit the Xml file to create these!
        }
        public override void clearKeyframes()
        {
            // do nothing - you edit the Xml file to create these!
        }
        /// <summary>
        /// Unlike the body replay, no element name check is made here; the caller picks the
        /// element.
        /// </summary>
        public override float buildFromXml(XmlElement elem)
        {
            mKeyframes.Clear();
            XmlElement keyframe = (XmlElement)elem.FirstChild;
            float totalTimelength = 0;
            while(keyframe != null)
            {
                Keyframe key = new Keyframe();
                key.time = float.Parse(keyframe.GetAttribute("time"), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                key.message = keyframe.GetAttribute("message");
                mKeyframes.Add(key);
                // Prompts need not be in time order, so the largest time is used as the length.
                totalTimelength = Math.Max(totalTimelength, key.time);
                keyframe = (XmlElement)keyframe.NextSibling;
            }
            return totalTimelength;
        }
        public override XmlElement serializeToXml(XmlDocument doc)
        {
            XmlElement root = doc.CreateElement("Prompts");
            for (int i = 0; i < mKeyframes.Count; i++)
            {
                XmlElement key = doc.CreateElement("Keyframe");
                key.SetAttribute("time", mKeyframes[i].time.ToString(System.Globalization.CultureInfo.InvariantCulture));
                key.SetAttribute("message", mKeyframes[i].message);
                root.AppendChild(key);
            }
            return root;
        }
        public override void setTime(float previoustime, float currenttime)
        {
            for( int i = 0; i < mKeyframes.Count; ++i )
            {
                // Fires a prompt only when its time falls in (previoustime, currenttime], so each
                // prompt is shown once per forward pass and never while seeking backwards.
                if (previoustime < mKeyframes[i].time
                    &&
                    currenttime >= mKeyframes[i].time)
                {
                    Screen_Prompt prompt = new Screen_Prompt();
                    prompt.Message = mKeyframes[i].message;
                    ScreenManager.pushScreen(prompt, graphicsDevice, content);
                }
            }
        }
    }
}
