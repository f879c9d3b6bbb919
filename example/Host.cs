/*
 * Example host: does the mod loader's part and the game's, and no more. It loads the plug-in as the
 * loader does, builds one ammo station, fills the ammo data, then reads typed commands and prints
 * the station as a user would see it after each. Paging comes from the plug-in's patches alone.
 */
using System;
using System.Collections.Generic;
using FistVR;
using HarmonyLib;
using TnH_Ammo_Pages;
using UnityEngine;
using UnityEngine.UI;

namespace Example {
	public static class Host {
		public static void Main(string[] args) {
			new GameObject("Plug-ins").AddComponent<Plugin>();
			Console.WriteLine(Plugin.Name + " " + Plugin.Version);
			FillAmmo(args.Length > 0 ? int.Parse(args[0]) : 20);
			var station = BuildStation();
			string line;
			while ((line = Console.ReadLine()) != null) {
				var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				var n = 0;
				var numbered = words.Length == 2 && int.TryParse(words[1], out n);
				if (numbered && words[0] == "type" && AM.STypeDic.ContainsKey((FireArmRoundType)n)) {
					Show(station, n);
				} else if (numbered && words[0] == "row") {
					if (!ClickRow(station, n)) Console.WriteLine("row " + n + " can't be clicked");
				} else if (numbered && words[0] == "page") {
					if (!ClickPage(station, n)) Console.WriteLine("page slot " + n + " can't be clicked");
				} else if (line.Trim() == "clear") {
					station.ClearTypeDisplay();
				} else {
					Console.WriteLine("commands: type 0|1, row 0-7, page 0-8 (0 previous, 8 next), clear");
					continue;
				}
				Print(station);
			}
		}

		// Type 0 has more classes than rows: even ones are free, odd ones cost 1 to 3 tokens.
		public static void FillAmmo(int count) {
			AM.STypeDic.Clear();
			for (var type = 0; type < 2; type++) {
				var classes = AM.STypeDic[(FireArmRoundType)type] = new Dictionary<FireArmRoundClass, AmmoClassData>();
				for (var c = 0; c < (type == 0 ? count : 4); c++) {
					classes[(FireArmRoundClass)c] = new AmmoClassData { Name = "Class " + c, Cost = c % 2 * (c % 3 + 1) };
				}
			}
		}

		// A 600 by 800 panel with the type field on top and 8 token rows 80 apart below it.
		public static TNH_AmmoReloader2 BuildStation() {
			var station = new GameObject("Ammo station").AddComponent<TNH_AmmoReloader2>();
			var panel = new GameObject("Panel", typeof(RectTransform), typeof(Canvas)).transform as RectTransform;
			panel.sizeDelta = new Vector2(600, 800);
			panel.SetParent(station.transform, false);
			station.AmmoTypeField = Add<Text>(panel, 360);
			station.Sprite_Arrow = new Sprite();
			station.Sprite_Select = new Sprite();
			station.Sprite_Check = new Sprite();
			station.Sprite_Token = new Sprite();
			station.AudEvent_Back = new AudioEvent();
			station.M = new StationManager();
			station.M.UnlockedClassesByType[(FireArmRoundType)0] = new List<FireArmRoundClass> { (FireArmRoundClass)5 };
			for (var r = 0; r < 8; r++) {
				var image = Add<Image>(panel, 220 - r * 80);
				var button = image.gameObject.AddComponent<FVRPointableButton>();
				button.Image = image;
				button.Button = image.gameObject.AddComponent<Button>();
				var row = r;
				button.Button.onClick.AddListener(() => station.Button_ClassIndex(row));
				image.gameObject.AddComponent<BoxCollider>().size = new Vector3(500, 60, 10);
				station.AmmoTokenButtons.Add(image);
				station.AmmoTokenFields.Add(Add<Text>(image.transform, 0));
			}
			return station;
		}

		private static T Add<T>(Transform parent, float y) where T : Component {
			var item = new GameObject(typeof(T).Name, typeof(RectTransform), typeof(T));
			item.transform.SetParent(parent, false);
			item.transform.localPosition = new Vector3(0, y, 0);
			((RectTransform)item.transform).sizeDelta = new Vector2(500, 60);
			return item.GetComponent<T>();
		}

		// The game shows a type with this call when one is chosen; it is private there.
		public static void Show(TNH_AmmoReloader2 station, int type) {
			Traverse.Create(station).Method("RefreshDisplayWithType", new object[] { (FireArmRoundType)type, false }).GetValue();
		}

		public static bool ClickRow(TNH_AmmoReloader2 station, int row) {
			if (row < 0 || row >= station.AmmoTokenButtons.Count) return false;
			var image = station.AmmoTokenButtons[row];
			if (!image.GetComponent<BoxCollider>().enabled) return false;
			image.GetComponent<Button>().onClick.Invoke();
			return true;
		}

		public static bool ClickPage(TNH_AmmoReloader2 station, int slot) {
			var footer = Footer(station);
			if (footer == null || !footer.gameObject.activeSelf || slot < 0 || slot > 8) return false;
			var button = footer.GetChild(slot);
			if (!button.gameObject.activeSelf || !button.GetComponent<BoxCollider>().enabled) return false;
			button.GetComponent<Button>().onClick.Invoke();
			return true;
		}

		// The plug-in adds its footer to the panel under this name.
		public static RectTransform Footer(TNH_AmmoReloader2 station) {
			return Array.Find(station.GetComponentsInChildren<RectTransform>(true), t => t.gameObject.name == "Ammo page controls");
		}

		// An arrow's image is turned half round on the previous button.
		public static string Label(Component slot) {
			var caption = slot.GetComponentInChildren<Text>();
			if (caption != null) return caption.text;
			return slot.transform.GetChild(0).localRotation.eulerAngles.z == 180 ? "<" : ">";
		}

		private static void Print(TNH_AmmoReloader2 station) {
			Console.WriteLine("type: " + station.AmmoTypeField.text);
			for (var r = 0; r < station.AmmoTokenFields.Count; r++) {
				var image = station.AmmoTokenButtons[r];
				Console.WriteLine($"  row {r}: {station.AmmoTokenFields[r].text}" +
					$" (image {(image.enabled ? "shown" : "hidden")}, collider {(image.GetComponent<BoxCollider>().enabled ? "on" : "off")})");
			}
			var footer = Footer(station);
			if (footer == null || !footer.gameObject.activeSelf) {
				Console.WriteLine("  footer hidden");
				return;
			}
			var line = "  footer:";
			foreach (var slot in footer.GetComponentsInChildren<FVRPointableButton>(false)) {
				line += $" [{Label(slot)} x={slot.transform.localPosition.x:0}" +
					$"{(slot.GetComponent<BoxCollider>().enabled ? " clickable" : "")}{(slot.GetComponent<Outline>().enabled ? " current" : "")}]";
			}
			Console.WriteLine(line);
		}
	}
}
