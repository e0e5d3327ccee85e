/*
 * Spawns visual motes for a phenomenon on two layers: at the current cell of each target still on
 * the map, and on every cell of the area of effect. Each layer is described by an OpticsData
 * block. Its boolean switches pick which MoteMaker effects MoteAreaFilter throws at a given cell.
 * The effect changes no game state and returns the exclusion set through the base sequence
 * unchanged.
 */
using RimWorld;
using Verse;
using System.Collections.Generic;
using UnityEngine;


namespace Phenomena
{
    public class Optics_Properties : Phenotype
    {
        /// <summary>
        /// Applied once per target that still resolves to a thing on the map, at that thing's
        /// position at the time of the call.
        /// </summary>
        public OpticsData OpticsOnTargets;
        /// <summary>
        /// Applied to every cell in the area of effect, so the number of motes grows with the area
        /// size times the number of enabled switches.
        /// </summary>
        public OpticsData OpticsOnPath;
        
        public override HashSet<string> sequence(HashSet<IntVec3> AoE, HashSet<string> ToE, IntVec3 CurPoint, HashSet<string> ExcludeToE)
        {
            // Each layer is gated by its own UseOptics; a layer the def leaves out throws nothing.
            if (OpticsOnTargets?.UseOptics == true)
            {
                foreach (var thingID in ToE)
                {
                    var t = getThingOnMap(thingID);
                    if(t!=null)
                        MoteAreaFilter(OpticsOnTargets, t.Position);
                }
            }
            if (OpticsOnPath?.UseOptics == true)
            {
                foreach (var c in AoE)
                {
                    MoteAreaFilter(OpticsOnPath,c);
                }
            }
            return base.sequence(AoE, ToE, CurPoint, ExcludeToE);
        }
        /// <summary>
        /// Each flag is checked on its own, so one OpticsData can throw several motes on the same
        /// cell. Scale, MoteDef, MoteColor and MoteText are read only by the effects that take
        /// them.
        /// </summary>
        public void MoteAreaFilter(OpticsData data, IntVec3 point)
        {
            // Ignores Scale and MoteColor. The puff gets a random size from Rand.Value and a fixed
            // light red color, and it sits at the cell corner instead of the shifted cell centre
            // that most effects below use.
            if (data.UseTornadoPuff)
                MoteMaker.ThrowTornadoDustPuff(point.ToVector3(), this.map, Rand.Value, new Color(1f, 100 / 255f, 100 / 255f));
            if (data.UseBombardment)
                MoteMaker.MakeBombardmentMote_NewTmp(point, this.map, data.Scale);
            if (data.UsePowerBeam)
                MoteMaker.MakePowerBeamMote(point, this.map);
            // MoteDef goes straight into this call, and the same def also feeds the explosion,
            // explosion interior and meta icon effects. One OpticsData therefore cannot give those
            // effects different defs.
            if (data.UseStaticMote)
                MoteMaker.MakeStaticMote(point, this.map, data.MoteDef, data.Scale);
            if (data.UseWaterSplash)
                MoteMaker.MakeWaterSplash(point.ToVector3Shifted(), this.map, data.Scale, 0.1f);
            if (data.UseAirPuff)
                MoteMaker.ThrowAirPuffUp(point.ToVector3Shifted(), this.map);
            if (data.UseDustPuff)
                MoteMaker.ThrowDustPuff(point, this.map, data.Scale);
            if (data.UseDustPuffThick)
                MoteMaker.ThrowDustPuffThick(point.ToVector3Shifted(), this.map, data.Scale, data.MoteColor);
            if (data.UseExplosion)
                MoteMaker.ThrowExplosionCell(point, this.map, data.MoteDef, data.MoteColor);
            if (data.UseExplosionInterior)
                MoteMaker.ThrowExplosionInteriorMote(point.ToVector3Shifted(), this.map, data.MoteDef);
            if (data.UseFireGlow)
                MoteMaker.ThrowFireGlow(point, map, data.Scale);
            if (data.UseHeatGlow)
                MoteMaker.ThrowHeatGlow(point, this.map, data.Scale);
            if (data.UseLightningGlow)
                MoteMaker.ThrowLightningGlow(point.ToVector3Shifted(), this.map, data.Scale);
            if (data.UseMetaIcon)
                MoteMaker.ThrowMetaIcon(point, map, data.MoteDef);
            if (data.UseMetaPuff)
                MoteMaker.ThrowMetaPuff(point.ToVector3Shifted(), map);
            // Unlike the other calls, this one takes a TargetInfo built from the cell and map
            // rather than a position.
            if (data.UseMetaPuffs)
                MoteMaker.ThrowMetaPuffs(new TargetInfo(point, map, false));
            if (data.UseMicroSparks)
                MoteMaker.ThrowMicroSparks(point.ToVector3Shifted(), map);
            if (data.UseSmoke)
                MoteMaker.ThrowSmoke(point.ToVector3Shifted(), map, data.Scale);
            // Reads MoteText, MoteColor and MoteFadeoutTime. With the default MoteColor the text
            // shows light grey.
            if (data.UseText)
                MoteMaker.ThrowText(point.ToVector3Shifted(), this.map, data.MoteText,data.MoteColor,data.MoteFadeoutTime);
        }
        public void MotePawnFilter(Pawn pawn)
        {
        }
    }

    public class OpticsData
    {
        /// <summary>
        /// Master switch for the layer: when it is false, sequence skips the layer even if effect
        /// switches below are on.
        /// </summary>
        public bool UseOptics = false;
        public ThingDef MoteDef;
        /// <summary>
        /// Shared light grey default for every effect that takes a color: thick dust, explosion
        /// cells and text.
        /// </summary>
        public Color MoteColor = new Color(200 / 255f, 200 / 255f, 200 / 255f);
        public string MoteText;
        public float MoteFadeoutTime = -1;
        public bool UseTornadoPuff = false;
        public bool UseBombardment = false;
        public bool UsePowerBeam = false;
        public bool UseStaticMote = false;
        public bool UseWaterSplash = false;
        public bool UseAirPuff = false;
        public bool UseDustPuff = false;
        public bool UseDustPuffThick = false;
        public bool UseExplosion = false;
        public bool UseExplosionInterior = false;
        public bool UseFireGlow = false;
        public bool UseHeatGlow = false;
        public bool UseLightningGlow = false;
        public bool UseMetaIcon = false;
        public bool UseMetaPuff = false;
        public bool UseMetaPuffs = false;
        public bool UseMicroSparks = false;
        public bool UseSmoke = false;
        public bool UseText = false;
        //Inbuilt
        public float Scale = 1f;
    }
}
