/*
 * A phenotype with only an empty constructor and the base pass-through.
 */
using System;
using Verse;
using Phenomena;

namespace VelsaVo
{
    public class Convert : Phenotype
    {
        public Convert() { }
    }
}
