using System;
using System.Collections.Generic;
using UnityEngine;
using Verse;

namespace MapToolBag
{
    /// <summary>
    /// Cell helpers for lines and rays on the map.
    /// </summary>
    public static class MapHandlerUtility
    {
        /// <summary>
        /// The cells of the straight line from a to b, both ends included, in order from a.
        /// </summary>
        public static IEnumerable<IntVec3> genLine(IntVec3 a, IntVec3 b)
        {
            int steps = Math.Max(Math.Abs(b.x - a.x), Math.Abs(b.z - a.z));
            for (int i = 0; i <= steps; i++)
            {
                double t = (double)i / Math.Max(steps, 1);
                yield return new IntVec3(a.x + (int)Math.Round((b.x - a.x) * t), a.y, a.z + (int)Math.Round((b.z - a.z) * t));
            }
        }

        /// <summary>
        /// The cell that lies distance cells beyond point, on the ray from center through point.
        /// </summary>
        public static IntVec3 getPointRadialOutward(Vector3 center, Vector3 point, float distance)
        {
            Vector3 outward = point - center;
            return (point + outward * (distance / outward.magnitude)).ToIntVec3();
        }
    }
}
