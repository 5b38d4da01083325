// Replacement for the physics library's World: a small working one, written here from the game's
// calls. It steps every moving body under gravity and its springs, then pushes the points of
// moving bodies out of static bodies, with friction, so a body falls, lands, rests and rolls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace JelloPhysics
{
    public class World
    {
        List<Body> mBodies = new List<Body>();

        public Vector2 Gravity = new Vector2(0, -9.8f);

        /// <summary>
        /// How much of a point's sliding speed along a static surface one contact takes away.
        /// </summary>
        public float Friction = 0.3f;

        public void addBody(Body body)
        {
            mBodies.Add(body);
        }

        public void update(float elapsed)
        {
            foreach (Body body in mBodies)
                if (!body.IsStatic)
                    body.derivePositionAndAngle(elapsed);

            foreach (Body body in mBodies)
            {
                if (body.IsStatic)
                    continue;
                for (int i = 0; i < body.PointMassCount; i++)
                    body.getPointMass(i).Force += Gravity * body.getPointMass(i).Mass;
                body.accumulateInternalForces();
                body.accumulateExternalForces();
            }

            foreach (Body body in mBodies)
            {
                if (body.IsStatic)
                    continue;
                for (int i = 0; i < body.PointMassCount; i++)
                    body.getPointMass(i).integrateForce(elapsed);
                body.updateAABB(elapsed, false);
            }

            foreach (Body body in mBodies)
                if (!body.IsStatic)
                    foreach (Body ground in mBodies)
                        if (ground.IsStatic)
                            pushOut(body, ground);
        }

        /// <summary>
        /// Moves each point of body that is inside ground onto its nearest edge, stops its motion
        /// into the surface and takes away part of its sliding.
        /// </summary>
        void pushOut(Body body, Body ground)
        {
            for (int i = 0; i < body.PointMassCount; i++)
            {
                PointMass pm = body.getPointMass(i);
                if (!ground.contains(pm.Position))
                    continue;
                Vector2 surface = ground.closestPointOnEdge(pm.Position);
                Vector2 normal = surface - pm.Position;
                if (normal.LengthSquared() == 0)
                    continue;
                normal.Normalize();
                pm.Position = surface;
                float into = Vector2.Dot(pm.Velocity, normal);
                Vector2 along = pm.Velocity - normal * into;
                pm.Velocity = along * (1 - Friction) + (into > 0 ? normal * into : Vector2.Zero);
            }
        }
    }
}
