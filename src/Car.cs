using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using JelloPhysics;

namespace JelloCar.JelloPhysicsUtils
{
    /// <summary>
    /// The player's car: a jelly chassis and two jelly wheels, each held by a spring to one of the
    /// chassis's bottom corners; drive turns the wheels.
    /// </summary>
    class Car
    {
        static readonly Vector2[] ChassisShape = new Vector2[] {
            new Vector2(-2.0f, -0.5f), new Vector2(2.0f, -0.5f), new Vector2(1.8f, 0.3f),
            new Vector2(0.8f, 0.9f), new Vector2(-1.0f, 0.9f), new Vector2(-2.0f, 0.3f) };

        Body mChassis;
        Wheel[] mWheels;

        public Car(World world, Vector2 position)
        {
            mChassis = new Body(world, ChassisShape, 1.0f, position, 0.0f, false);
            mWheels = new Wheel[] {
                new Wheel(world, mChassis, 0, position + ChassisShape[0]),
                new Wheel(world, mChassis, 1, position + ChassisShape[1]) };
        }

        public Body Chassis
        {
            get { return mChassis; }
        }

        /// <summary>
        /// The chassis, then the back and front wheels.
        /// </summary>
        public IEnumerable<Body> Bodies
        {
            get { return new Body[] { mChassis, mWheels[0], mWheels[1] }; }
        }

        /// <summary>
        /// throttle: 1 drives forward (to the right), -1 back, 0 lets the wheels roll.
        /// </summary>
        public void drive(float throttle)
        {
            foreach (Wheel wheel in mWheels)
                wheel.Throttle = throttle;
        }

        class Wheel : Body
        {
            const float AxleSpringK = 600.0f;
            const float AxleSpringDamp = 20.0f;
            const float DriveForce = 6.0f;
            const float MaxRimSpeed = 14.0f;
            const int RimPoints = 12;
            const float Radius = 0.8f;

            Body mChassis;
            int mAxlePoint;
            public float Throttle;

            public Wheel(World world, Body chassis, int axlePoint, Vector2 position)
                : base(world, rim(), 0.5f, position, 0.0f, false)
            {
                mChassis = chassis;
                mAxlePoint = axlePoint;
            }

            static Vector2[] rim()
            {
                Vector2[] points = new Vector2[RimPoints];
                for (int i = 0; i < RimPoints; i++)
                {
                    float angle = i * MathHelper.Pi * 2.0f / RimPoints;
                    points[i] = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * Radius;
                }
                return points;
            }

            /// <summary>
            /// The axle spring pulls the wheel's centre and its chassis corner together; the
            /// throttle pushes the rim round, clockwise for forward, up to its top speed.
            /// </summary>
            public override void accumulateExternalForces()
            {
                PointMass axle = mChassis.getPointMass(mAxlePoint);
                Vector2 pull = (axle.Position - DerivedPosition) * AxleSpringK - (DerivedVelocity - axle.Velocity) * AxleSpringDamp;
                axle.Force -= pull;
                for (int i = 0; i < PointMassCount; i++)
                {
                    PointMass pm = getPointMass(i);
                    Vector2 spoke = pm.Position - DerivedPosition;
                    Vector2 forward = new Vector2(spoke.Y, -spoke.X) / spoke.Length();
                    pm.Force += pull / PointMassCount;
                    if (Throttle * Vector2.Dot(pm.Velocity - DerivedVelocity, forward) < MaxRimSpeed)
                        pm.Force += forward * (Throttle * DriveForce);
                }
            }
        }
    }
}
