/*
 * Properties that bind HediffComp_Fear as the comp class of a hediff.
 */
using RimWorld;
using Verse;

namespace Phenomena
{
	public class HediffCompProperties_Fear : HediffCompProperties
	{
		public HediffCompProperties_Fear()
		{
			compClass = typeof(HediffComp_Fear);
		}

		public override void PostLoad()
		{
			base.PostLoad();
		}

	}
}
