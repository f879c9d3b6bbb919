/*
 * Stand-in for the two HarmonyX members that the plug-in calls and Lib.Harmony lacks. Both hand on
 * to Lib.Harmony, which does the patching.
 */
using System;

namespace HarmonyLib {
	public static class HarmonyXExtensions {
		// Applies the [HarmonyPatch] methods of one class.
		public static void PatchAll(this Harmony harmony, Type type) {
			harmony.CreateClassProcessor(type).Patch();
		}

		// Removes every patch this instance's id applied.
		public static void UnpatchSelf(this Harmony harmony) {
			harmony.UnpatchAll(harmony.Id);
		}
	}
}
