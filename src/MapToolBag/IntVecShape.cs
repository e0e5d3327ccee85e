using System;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace MapToolBag
{
    /// <summary>
    /// A named shape of cells. "target" is the disc of radius size.z around position; "path" is the
    /// band size.x cells wide along the line from origin to position, one cell wide for a width of
    /// 0 or 1. Any other name covers no cells.
    /// </summary>
    public class IntVecShape
    {
        public string shape;
        public IntVec3 position, origin, size, sizeEnd;
        public bool hollow;

        public IntVecShape(string shape, IntVec3 position, IntVec3 origin, IntVec3 size, IntVec3 sizeEnd, bool hollow)
        {
            this.shape = shape;
            this.position = position;
            this.origin = origin;
            this.size = size;
            this.sizeEnd = sizeEnd;
            this.hollow = hollow;
        }

        public IEnumerable<IntVec3> InsideArea()
        {
            if (shape == "target")
            {
                return GenRadial.RadialCellsAround(position, size.z, true);
            }
            if (shape == "path")
            {
                return MapHandlerUtility.genLine(origin, position).SelectMany(c => GenRadial.RadialCellsAround(c, Math.Max(size.x - 1, 0) / 2f, true)).Distinct();
            }
            return Enumerable.Empty<IntVec3>();
        }
    }
}
