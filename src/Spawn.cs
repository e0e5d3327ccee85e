/*
 * Holds a spawner flag; its sequence is the base pass-through.
 */
using RimWorld;
using Verse;
namespace Phenomena
{
    public class Spawn : Phenotype
    {
        public bool isSpawner = false;
    }
}
