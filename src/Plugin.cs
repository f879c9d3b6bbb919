/*
 * Hooks three methods of the ammo station so that paging follows the game's own display updates.
 * After each refresh, the station's AmmoPages component is added the first time it is needed and
 * then shown, or hidden when every class fits in the token rows. Row clicks are remapped to the
 * current page before the game handles them, and clearing the display hides the footer.
 */
using System;
using System.Collections.Generic;
using BepInEx;
using FistVR;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace TnH_Ammo_Pages {
	[BepInPlugin(Id, "TnH Ammo Pages", "0.9.1")]
	[BepInProcess("h3vr.exe")]
	[HarmonyPatch(typeof(TNH_AmmoReloader2))]
	public class Plugin : BaseUnityPlugin {
		public const string Id = "examplemodder.tnh_ammo_pages";

		public static string Name {
			get { return "TnH Ammo Pages"; }
		}

		public static string Version {
			get { return "0.9.1"; }
		}

		private void Awake() {
			var harmony = new Harmony(Id);
			try {
				// This auto-patches hooks and handles all the special Harmony annotations.
				harmony.PatchAll(typeof(Plugin));
			} catch (Exception e) {
				// Removes whatever patches did apply, so a failed load leaves the game unpatched.
				harmony.UnpatchSelf();
				Logger.LogError(e);
			}
		}

		[HarmonyPostfix]
		[HarmonyPatch("RefreshDisplayWithType")]
		private static void RefreshPages(
			TNH_AmmoReloader2 __instance, FireArmRoundType t, bool confirmPurchase,
			List<FireArmRoundClass> ___m_displayedClasses,
			int ___m_selectedClass, int ___m_confirmingClass
		) {
			var controller = __instance.GetComponent<AmmoPages>();
			// With 8 token fields, 8 classes fit without paging; a ninth class brings in the
			// footer.
			if (___m_displayedClasses.Count <= __instance.AmmoTokenFields.Count) {
				if (controller != null) controller.Hide();
				return;
			}
			if (controller == null) controller = __instance.gameObject.AddComponent<AmmoPages>();
			controller.Show(t, ___m_displayedClasses, ___m_selectedClass, confirmPurchase ? ___m_confirmingClass : -1);
		}

		// Maps the clicked row to the class index on the current page; returns false to skip rows outside the list
		[HarmonyPrefix]
		[HarmonyPatch("Button_ClassIndex")]
		private static bool SelectRow(TNH_AmmoReloader2 __instance, ref int i) {
			var controller = __instance.GetComponent<AmmoPages>();
			// Without a controller, the game handles the click with the index unchanged.
			return controller == null || controller.GetClassIndex(ref i);
		}

		[HarmonyPostfix]
		[HarmonyPatch("ClearTypeDisplay")]
		private static void ClearPages(TNH_AmmoReloader2 __instance) {
			var controller = __instance.GetComponent<AmmoPages>();
			if (controller != null) controller.Hide();
		}
	}
}
