/*
 * Declares an internal phenotype that adds nothing to its Phenotype base.
 */
using RimWorld;
using Verse;

namespace Phenomena
{
    internal class Discharge : Phenotype
    {
    }
}
