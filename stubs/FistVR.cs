/*
 * Stand-in for the game's types that the plug-in uses: round types and classes, the ammo data and
 * costs, the sound manager, the pointable button and the ammo station with its manager. The
 * station keeps the game's part plainly: it lists a type's classes one per token row, and a row
 * click selects a class or buys it after a confirming second click.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace FistVR {
	// Values are cast from ints; the names carry no meaning here.
	public enum FireArmRoundType { }

	public enum FireArmRoundClass { }

	public enum FVRPooledAudioType { UIChirp }

	public class AudioEvent {
	}

	public static class SM {
		// No audio here, so the sound is named on standard output.
		public static void PlayCoreSound(FVRPooledAudioType type, AudioEvent audioEvent, Vector3 position) {
			Console.WriteLine("(sound: " + type + ")");
		}
	}

	public class AmmoClassData {
		public string Name;
		public int Cost;
	}

	public static class AM {
		public static readonly Dictionary<FireArmRoundType, Dictionary<FireArmRoundClass, AmmoClassData>> STypeDic =
			new Dictionary<FireArmRoundType, Dictionary<FireArmRoundClass, AmmoClassData>>();

		public static int GetCostByClass(FireArmRoundType type, FireArmRoundClass roundClass) {
			return STypeDic[type][roundClass].Cost;
		}
	}

	public class FVRPointableButton : MonoBehaviour {
		public Image Image;
		public Button Button;
		public Color ColorSelected;
		public Color ColorUnselected;
		public float MaxPointingRange;

		// Nothing points at the button here, so it shows its unselected colour.
		public void ForceUpdate() {
			if (Image != null) Image.color = ColorUnselected;
		}
	}

	public class StationManager {
		public readonly Dictionary<FireArmRoundType, List<FireArmRoundClass>> UnlockedClassesByType =
			new Dictionary<FireArmRoundType, List<FireArmRoundClass>>();
	}

	public class TNH_AmmoReloader2 : MonoBehaviour {
		public List<Text> AmmoTokenFields = new List<Text>();
		public List<Image> AmmoTokenButtons = new List<Image>();
		public Text AmmoTypeField;
		public Sprite Sprite_Arrow, Sprite_Select, Sprite_Check, Sprite_Token;
		public AudioEvent AudEvent_Back;
		public StationManager M;
		private List<FireArmRoundClass> m_displayedClasses = new List<FireArmRoundClass>();
		private FireArmRoundType m_curAmmoType;
		private int m_selectedClass = -1;
		private int m_confirmingClass = -1;
		private int m_numTokensSelected;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshDisplayWithType(FireArmRoundType t, bool confirmPurchase) {
			m_curAmmoType = t;
			m_displayedClasses.Clear();
			m_displayedClasses.AddRange(AM.STypeDic[t].Keys);
			if (!M.UnlockedClassesByType.ContainsKey(t)) M.UnlockedClassesByType[t] = new List<FireArmRoundClass>();
			AmmoTypeField.text = t.ToString();
			for (var r = 0; r < AmmoTokenFields.Count; r++) {
				var image = AmmoTokenButtons[r];
				image.enabled = r < m_displayedClasses.Count;
				if (!image.enabled) {
					AmmoTokenFields[r].text = "";
					continue;
				}
				var roundClass = m_displayedClasses[r];
				var name = AM.STypeDic[t][roundClass].Name;
				var cost = AM.GetCostByClass(t, roundClass);
				if (cost < 1 || M.UnlockedClassesByType[t].Contains(roundClass)) {
					image.sprite = r == m_selectedClass ? Sprite_Arrow : Sprite_Select;
					AmmoTokenFields[r].text = r == m_selectedClass ? "[Selected] " + name : name;
				} else if (confirmPurchase && r == m_confirmingClass) {
					image.sprite = Sprite_Check;
					AmmoTokenFields[r].text = "[Confirm Purchase?] " + name;
				} else {
					image.sprite = Sprite_Token;
					AmmoTokenFields[r].text = $"[Buy ({cost})] {name}";
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Button_ClassIndex(int i) {
			if (i < 0 || i >= m_displayedClasses.Count) return;
			var roundClass = m_displayedClasses[i];
			var unlocked = M.UnlockedClassesByType[m_curAmmoType];
			var cost = AM.GetCostByClass(m_curAmmoType, roundClass);
			if (cost < 1 || unlocked.Contains(roundClass)) {
				m_selectedClass = i;
				m_confirmingClass = -1;
			} else if (i == m_confirmingClass) {
				// The second click on a pending class buys it.
				unlocked.Add(roundClass);
				m_selectedClass = i;
				m_confirmingClass = -1;
				m_numTokensSelected = 0;
			} else {
				m_confirmingClass = i;
				m_numTokensSelected = cost;
			}
			RefreshDisplayWithType(m_curAmmoType, m_confirmingClass >= 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearTypeDisplay() {
			AmmoTypeField.text = "";
			foreach (var text in AmmoTokenFields) text.text = "";
			foreach (var image in AmmoTokenButtons) image.enabled = false;
			m_displayedClasses.Clear();
		}
	}
}
