using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Microsoft.Xna.Framework;
using JelloPhysics;

namespace JelloCar.JelloPhysicsUtils
{
    /// <summary>
    /// A level file: its Ground polygons ("x,y x,y ..." in metres, y up) become static bodies of
    /// the world; Car is where the car starts and Finish the x of the finish line.
    /// </summary>
    class Level
    {
        public List<Body> Ground = new List<Body>();
        public Vector2 CarStart;
        public float FinishX;

        public Level(World world, string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlElement ground in doc.GetElementsByTagName("Ground"))
            {
                List<Vector2> points = new List<Vector2>();
                foreach (string point in ground.GetAttribute("points").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] xy = point.Split(',');
                    points.Add(new Vector2(parse(xy[0]), parse(xy[1])));
                }
                Ground.Add(new Body(world, points, 1.0f, Vector2.Zero, 0.0f, true));
            }
            XmlElement car = (XmlElement)doc.GetElementsByTagName("Car")[0];
            CarStart = new Vector2(parse(car.GetAttribute("x")), parse(car.GetAttribute("y")));
            FinishX = parse(((XmlElement)doc.GetElementsByTagName("Finish")[0]).GetAttribute("x"));
        }

        static float parse(string number)
        {
            return float.Parse(number, CultureInfo.InvariantCulture);
        }
    }
}
