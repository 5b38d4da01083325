// Replacement for the physics library's Body: a small working one, written here from the game's
// calls. A ring of point masses that keeps its rest shape like jelly: each point is pulled by a
// spring toward the rest shape placed at the body's derived position and angle. A static body
// never moves.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace JelloPhysics
{
    public class Body
    {
        List<PointMass> mPointMasses = new List<PointMass>();
        List<Vector2> mBaseShape = new List<Vector2>();

        const float ShapeSpringK = 300.0f;
        const float ShapeSpringDamp = 15.0f;

        /// <summary>
        /// shape: the outline's points, placed at position and turned by angle (radians).
        /// </summary>
        public Body(World world, IList<Vector2> shape, float massPerPoint, Vector2 position, float angle, bool isStatic)
        {
            IsStatic = isStatic;
            Vector2 center = Vector2.Zero;
            foreach (Vector2 p in shape)
                center += p / shape.Count;
            foreach (Vector2 p in shape)
            {
                mBaseShape.Add(p - center);
                mPointMasses.Add(new PointMass(massPerPoint, position + rotate(p, angle)));
            }
            DerivedAngle = angle;
            derivePositionAndAngle(0);
            updateAABB(0, true);
            world.addBody(this);
        }

        public bool IsStatic { get; private set; }
        public int PointMassCount { get { return mPointMasses.Count; } }
        public PointMass getPointMass(int index) { return mPointMasses[index]; }

        public Vector2 DerivedPosition { get; private set; }
        public Vector2 DerivedVelocity { get; private set; }
        public float DerivedAngle { get; private set; }
        /// <summary>
        /// How fast the body turns, in radians a second, counter-clockwise.
        /// </summary>
        public float DerivedOmega { get; private set; }
        public Vector2 AABBMin { get; private set; }
        public Vector2 AABBMax { get; private set; }

        /// <summary>
        /// The position and velocity are the points' averages; the angle turns on from the last
        /// one by the points' mean turn against the rest shape, so it is not wrapped.
        /// </summary>
        public void derivePositionAndAngle(float elapsed)
        {
            Vector2 center = Vector2.Zero, velocity = Vector2.Zero;
            foreach (PointMass pm in mPointMasses)
            {
                center += pm.Position / mPointMasses.Count;
                velocity += pm.Velocity / mPointMasses.Count;
            }
            float turn = 0, spin = 0, spread = 0;
            for (int i = 0; i < mPointMasses.Count; i++)
            {
                Vector2 rest = rotate(mBaseShape[i], DerivedAngle);
                Vector2 now = mPointMasses[i].Position - center;
                Vector2 moving = mPointMasses[i].Velocity - velocity;
                turn += (float)Math.Atan2(cross(rest, now), Vector2.Dot(rest, now)) / mPointMasses.Count;
                spin += cross(now, moving);
                spread += now.LengthSquared();
            }
            DerivedPosition = center;
            DerivedVelocity = velocity;
            DerivedAngle += turn;
            DerivedOmega = spin / spread;
        }

        public void updateAABB(float elapsed, bool forceUpdate)
        {
            if (IsStatic && !forceUpdate)
                return;
            Vector2 min = mPointMasses[0].Position, max = min;
            foreach (PointMass pm in mPointMasses)
            {
                min = new Vector2(Math.Min(min.X, pm.Position.X), Math.Min(min.Y, pm.Position.Y));
                max = new Vector2(Math.Max(max.X, pm.Position.X), Math.Max(max.Y, pm.Position.Y));
            }
            AABBMin = min;
            AABBMax = max;
        }

        /// <summary>
        /// The shape springs: each point toward its place in the rest shape, damped against the
        /// motion it would have if the body moved and turned as a solid.
        /// </summary>
        public void accumulateInternalForces()
        {
            for (int i = 0; i < mPointMasses.Count; i++)
            {
                PointMass pm = mPointMasses[i];
                Vector2 arm = rotate(mBaseShape[i], DerivedAngle);
                Vector2 solid = DerivedVelocity + new Vector2(-arm.Y, arm.X) * DerivedOmega;
                pm.Force += (DerivedPosition + arm - pm.Position) * ShapeSpringK - (pm.Velocity - solid) * ShapeSpringDamp;
            }
        }

        /// <summary>
        /// Forces from outside the body, gathered each step after gravity and the shape springs.
        /// </summary>
        public virtual void accumulateExternalForces()
        {
        }

        /// <summary>
        /// Whether a point lies inside the outline (even-odd rule).
        /// </summary>
        public bool contains(Vector2 point)
        {
            if (point.X < AABBMin.X || point.X > AABBMax.X || point.Y < AABBMin.Y || point.Y > AABBMax.Y)
                return false;
            bool inside = false;
            for (int i = 0, j = mPointMasses.Count - 1; i < mPointMasses.Count; j = i++)
            {
                Vector2 a = mPointMasses[i].Position, b = mPointMasses[j].Position;
                if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < a.X + (point.Y - a.Y) / (b.Y - a.Y) * (b.X - a.X))
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>
        /// The nearest point on the outline's edges.
        /// </summary>
        public Vector2 closestPointOnEdge(Vector2 point)
        {
            Vector2 best = mPointMasses[0].Position;
            float bestDist = float.MaxValue;
            for (int i = 0, j = mPointMasses.Count - 1; i < mPointMasses.Count; j = i++)
            {
                Vector2 a = mPointMasses[j].Position, edge = mPointMasses[i].Position - a;
                float t = MathHelper.Clamp(Vector2.Dot(point - a, edge) / edge.LengthSquared(), 0, 1);
                Vector2 onEdge = a + edge * t;
                float dist = (point - onEdge).LengthSquared();
                if (dist < bestDist)
                {
                    bestDist = dist;
                    best = onEdge;
                }
            }
            return best;
        }

        static float cross(Vector2 a, Vector2 b)
        {
            return a.X * b.Y - a.Y * b.X;
        }

        static Vector2 rotate(Vector2 v, float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return new Vector2(v.X * c - v.Y * s, v.X * s + v.Y * c);
        }
    }
}
