/*
 * Scales each humanlike pawn's biological aging rate by a factor built from its age-modifier
 * hediffs. Harmony patches are applied once at startup. A postfix on the per-tick biological aging
 * getter multiplies the game's result by a cached per-pawn factor. A postfix on the hediff-change
 * notification drops that pawn's cache entry, so the next getter call recomputes it.
 */
using RimWorld;
using Verse;
using HarmonyLib;
using System.Collections.Generic;
using AcceleratorFastAging;

namespace AcceleratorFastAging
{
    // 自定义 HediffDef 扩展
    public class HediffDef_AgeModifier : HediffDef
    {
        /// <summary>
        /// Maps biological age in years to a rate multiplier; a def of this type without a curve
        /// leaves the rate unchanged.
        /// </summary>
        public SimpleCurve AccbiologicalAgeTickFactorFromAgeCurve;
    }
}

namespace AcceleratorAgeTracker
{
    [StaticConstructorOnStartup]
    public static class HarmonyInit
    {
        static HarmonyInit()
        {
            new Harmony("com.AcceleratorFastAging").PatchAll();
        }
    }

    // 每次 Hediff 变化时刷新缓存的 Dictionary
    public static class AgeModifierCache
    {
        static Dictionary<int, (float age, float mult)> cache = new Dictionary<int, (float age, float mult)>();

        public static float GetMultiplier(Pawn pawn)
        {
            // Null or non-humanlike pawns get the unmodified rate and are not cached.
            if (pawn == null || !pawn.RaceProps.Humanlike)
                return 1f;

            int id = pawn.thingIDNumber;
            float age = pawn.ageTracker.AgeBiologicalYearsFloat;
            // Keyed by thingIDNumber; recomputed when the pawn's age or hediffs change.
            if (!cache.TryGetValue(id, out var entry) || entry.age != age)
            {
                entry = (age, RecalculateMultiplier(pawn));
                cache[id] = entry;
            }
            return entry.mult;
        }

        // 重新计算——在 hediff 变化或年龄增长后调用
        public static float RecalculateMultiplier(Pawn pawn)
        {
            float mult = 1f;
            if (pawn.health?.hediffSet?.hediffs != null)
            {
                var hediffs = pawn.health.hediffSet.hediffs;  // 避免 GetHediffs() 的临时 List 分配
                for (int i = 0; i < hediffs.Count; i++)
                {
                    if (hediffs[i].def is HediffDef_AgeModifier hediffDef
                        && hediffDef.AccbiologicalAgeTickFactorFromAgeCurve != null)
                    {
                        // Factors multiply: curves giving 2 and 1.5 yield 3, and no matching
                        // hediffs yield 1.
                        mult *= hediffDef.AccbiologicalAgeTickFactorFromAgeCurve
                                         .Evaluate(pawn.ageTracker.AgeBiologicalYearsFloat);
                    }
                }
            }
            return mult;
        }

        public static void Invalidate(Pawn pawn) => cache.Remove(pawn.thingIDNumber);
    }

    // 只需打在 get_BiologicalTicksPerTick 一个 Patch
    [HarmonyPatch(typeof(Pawn_AgeTracker), "get_BiologicalTicksPerTick")]
    public static class Patch_BiologicalTicksPerTick
    {
        [HarmonyPostfix]
        public static void Postfix(Pawn_AgeTracker __instance, Pawn ___pawn, ref float __result)
        {
            __result *= AgeModifierCache.GetMultiplier(___pawn);
        }
    }

    // hediff 变化时清缓存，
    [HarmonyPatch(typeof(Pawn_HealthTracker), "Notify_HediffChanged")]
    public static class Patch_InvalidateCache
    {
        [HarmonyPostfix]
        public static void Postfix(Pawn ___pawn)
        {
            AgeModifierCache.Invalidate(___pawn);
        }
    }
}
