/*
 * Holds a moving object's starting and current position, velocity and acceleration on the XZ
 * plane, and advances them with constant-acceleration steps. The full constructor also stores
 * shape names, radius, path width and their growth rates, which getAoE turns into the set of
 * on-map, in-sight cells around a point at a given time. getAoE and getPath need that constructor,
 * since they read the stored shapes and map. getPath replays the motion from the starting state
 * and yields each step's cells.
 */
using MapToolBag;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Verse;

namespace Phenomena
{
    public class ObjectMotionParameters
    {
        /// <summary>
        /// Area settings; only the full constructor sets them.
        /// </summary>
        private List<string> Shapes;
        private int Radius;
        private int PathWidth;
        private float DeltaRadius;
        private float DeltaWidth = 0;
        private Map map;


        /// <summary>
        /// Pos0 and Vel0 are the starting state, used by getPath and as the shapes' reference
        /// point; Pos and Vel are the live state that updateMotion changes.
        /// </summary>
        public Vector3 Pos0 = new Vector3();
        public Vector3 Vel0 = new Vector3();

        public Vector3 Pos = new Vector3();
        public Vector3 Vel = new Vector3();

        public Vector3 Accl = new Vector3();

        public IntVec3 PosInt
        {
            get
            {
                return Pos.ToIntVec3();
            }
        }

        public IntVec3 VelInt
        {
            get
            {
                return Vel.ToIntVec3();
            }
        }

        public ObjectMotionParameters()
        {

        }

        public ObjectMotionParameters(Vector3 InitialPosition, Vector3 InitialVelocity)
        {
            this.Pos0 = InitialPosition;
            this.Vel0 = InitialVelocity;

            this.Pos = this.Pos0;
            this.Vel = this.Vel0;
        }

        public ObjectMotionParameters(Vector3 InitialPosition, Vector3 InitialVelocity, Map map, List<string> Shapes, int Radius, int PathWidth, float DeltaRadius, float DeltaWidth)
        {
            this.Pos0 = InitialPosition;
            this.Vel0 = InitialVelocity;

            this.Pos = this.Pos0;
            this.Vel = this.Vel0;

            this.Shapes = Shapes;
            this.Radius = Radius;
            this.PathWidth = PathWidth;
            this.DeltaRadius = DeltaRadius;
            this.DeltaWidth = DeltaWidth;
            this.map = map;

        }

        /// <summary>
        /// With Vel (0.1,0,0), zero acceleration and deltaTime 1 in ticks, Pos moves 6 in x and Vel
        /// stays the same.
        /// </summary>
        public void updateMotion(int deltaTime, Vector3 Acceleration, bool inTicks = true)
        {
            Accl = Acceleration;
            // Position must step with the old velocity before Vel is updated, or the acceleration
            // would be counted twice.
            Pos = updatePosition(deltaTime, Pos, Vel, Accl, inTicks);
            Vel = updateVelocity(deltaTime, Vel, Accl, inTicks);
        }

        public static Vector3 updatePosition(int deltaTime, Vector3 Position, Vector3 Velocity, Vector3 Acceleration, bool inTicks = true)
        {
            // Constant acceleration formula p + v*t + a*t^2/2; with inTicks the displacement is
            // multiplied by 60, as the phenomenon moves.
            return Position + (Velocity*deltaTime + .5f * Acceleration * deltaTime * deltaTime) * (inTicks ? 60f : 1);
        }
        public static Vector3 updateVelocity(int deltaTime, Vector3 Velocity, Vector3 Acceleration, bool inTicks = true)
        {
            // v + a*t, in the velocity's own units whether or not t is in ticks.
            return Velocity + Acceleration * deltaTime;
        }

        /// <summary>
        /// Starts again from Pos0 and Vel0 with zero acceleration and unit steps without the tick
        /// factor, so step t sits at Pos0 + Vel0*t. The bound is inclusive, giving Duration + 1
        /// steps, and their cells may repeat.
        /// </summary>
        public IEnumerable<Vector3> getPath(Map map, int Duration = 2400)
        {

            Vector3 TmpPos = Pos0;
            Vector3 TmpAccl = new Vector3(0, 0, 0);
            Vector3 TmpVel = Vel0;
            for (int dt = 0; dt <= Duration; dt++)
            {
                foreach(IntVec3 point in getAoE(TmpPos.ToIntVec3(), dt))
                {
                    yield return point.ToVector3();
                }
                TmpPos = updatePosition(1, TmpPos, TmpVel, TmpAccl, false);
                TmpVel = updateVelocity(1, TmpVel, TmpAccl, false);
            }
        }
        public static Vector3 CalculateVelocityVectorToPoint(IntVec3 origin, IntVec3 Target, float Speed)
        {

            float dx = Target.x - origin.x;
            dx = dx != 0 ? dx : .001f;
            // Atan covers only half of the turn, so pi is added when dx is negative.
            float dir =
                (float)(Math.Atan((Target.z - origin.z) / dx)) +
                (dx < 0f ? (float)Math.PI : 0f);

            // Origin (0,0,0), target (3,0,4) and Speed 5 give dir = atan(4/3) and a velocity of
            // (3,0,4).
            return new Vector3(Speed * (float)Math.Cos(dir), 0, Speed * (float)Math.Sin(dir));
        }
        public HashSet<IntVec3> getAoE(IntVec3 Position, int time)
        {
            HashSet<IntVec3> list = new HashSet<IntVec3>();

            // Radius 2 and DeltaRadius 1.1 at time 3 give (int)5.3 = 5.
            int tmpRadius = (int)(Radius + DeltaRadius * time);
            int tmpWidth = (int)(PathWidth + DeltaWidth * time);

            foreach (string Shape in Shapes)
            {
                foreach (IntVec3 cell in new IntVecShape(Shape, Position, Pos0.ToIntVec3(), new IntVec3(tmpWidth, 0, tmpRadius), new IntVec3(tmpWidth, 0, tmpRadius), false).InsideArea())
                {
                    // Cells of all shapes go into one set, which keeps only those on the map and
                    // in sight of Position.
                    if (cell.InBounds(map) && GenSight.LineOfSight(Position, cell, map))
                    {
                        list.Add(cell);
                    }
                }
            }

            return list;
        }
    }
}
