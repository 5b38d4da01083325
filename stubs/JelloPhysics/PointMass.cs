// Replacement for the physics library's PointMass: a small working one, written here from the
// game's calls. A point with mass, position, velocity and the force gathered for the next step.
using Microsoft.Xna.Framework;

namespace JelloPhysics
{
    public class PointMass
    {
        public float Mass;
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Force;

        public PointMass(float mass, Vector2 position)
        {
            Mass = mass;
            Position = position;
        }

        /// <summary>
        /// Moves the point by the gathered force over elapsed seconds, then clears the force.
        /// </summary>
        public void integrateForce(float elapsed)
        {
            Velocity += Force * (elapsed / Mass);
            Position += Velocity * elapsed;
            Force = Vector2.Zero;
        }
    }
}
