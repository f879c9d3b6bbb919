/*
 * Pages the station's token rows and draws a footer of page buttons in place of the last row. Show
 * runs after every display refresh. On the first call, CreateButtons builds the footer from the
 * panel's geometry. Show then recomputes the page count, redraws rows for pages past the first,
 * and has DrawButtons lay out arrows and numbers. A click calls ChangePage, which refreshes the
 * station again, so every redraw passes back through Show. GetClassIndex uses the same page and
 * row count to turn a clicked row into a class index.
 */
using System;
using System.Collections.Generic;
using BepInEx;
using FistVR;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UI = UnityEngine.UI;
// Important to do Image as UI.Image and Button as UI.Button to avoid ambiguity with H3VR's own UI

namespace TnH_Ammo_Pages {
	internal class AmmoPages : MonoBehaviour {
		private TNH_AmmoReloader2 reloader;
		private RectTransform footer;
		private FireArmRoundType type;
		/// <summary>
		/// Slot 0 is the previous arrow and slot NextSlot is the next arrow. Slots between them
		/// hold page numbers or ellipses, and targets holds the page each slot's click goes to.
		/// </summary>
		private readonly FVRPointableButton[] buttons = new FVRPointableButton[9];
		private readonly int[] targets = new int[9];
		private BoxCollider lastRow;
		private bool lastRowEnabled;
		private int page;
		private int pageCount;
		/// <summary>
		/// Token rows per page, one less than the station's token fields, because the last row's
		/// space goes to the footer.
		/// </summary>
		private int rows;
		private int total;
		private float spacing;

		private const int MaxNumbers = 7; // Counting the pair of arrow buttons
		private const int NextSlot = MaxNumbers + 1;

		public void Show(
			FireArmRoundType roundType, List<FireArmRoundClass> classes, int selected, int confirming
		) {
			if (footer == null && !CreateButtons()) return;
			// The page follows the selection only when the footer was hidden or the round type
			// changed, so a refresh from ChangePage keeps the chosen page. With rows 7 and
			// selected 9 the page is 1, and a selected of -1 gives 0.
			if (!footer.gameObject.activeSelf || type != roundType) page = selected / rows;
			if (!footer.gameObject.activeSelf) {
				lastRowEnabled = lastRow.enabled;
				lastRow.enabled = false; // Prevent a button block overlap at the last token button
				footer.gameObject.SetActive(true);
			}
			type = roundType;
			total = classes.Count;
			// Rounds up: 15 classes in rows of 7 give 3 pages.
			pageCount = (total + rows - 1) / rows;
			page = Mathf.Clamp(page, 0, pageCount - 1);
			// The last token row is blanked and its image hidden, since the footer takes its
			// place.
			reloader.AmmoTokenFields[rows].text = "";
			reloader.AmmoTokenButtons[rows].enabled = false;
			// On the first page, rows are left as they were before this postfix ran; other pages
			// overwrite them with their own slice of classes.
			if (page > 0) DrawRows(classes, selected, confirming);
			DrawButtons();
		}

		public void Hide() {
			// Does nothing before CreateButtons succeeds or while already hidden, so lastRow is
			// restored once per Show.
			if (footer == null || !footer.gameObject.activeSelf) return;
			footer.gameObject.SetActive(false);
			lastRow.enabled = lastRowEnabled;
		}

		public bool GetClassIndex(ref int row) {
			if (footer == null || !footer.gameObject.activeSelf) return true;
			// Returning false makes the prefix skip the game's handler. With rows 7 and page 2,
			// row 3 becomes 17; if there are only 15 classes, the click is ignored.
			if (row < 0 || row >= rows) return false;
			row += page * rows;
			return row < total;
		}

		private void ChangePage(int target) {
			if (target < 0 || target >= pageCount || target == page) return;
			page = target;
			var t = Traverse.Create(reloader); // Protected methods
			// Clearing the pending confirmation and token count keeps a purchase started on one
			// page from carrying over to another.
			t.Field("m_confirmingClass").SetValue(-1);
			t.Field("m_numTokensSelected").SetValue(0);
			// This refresh runs the postfix again, so Show redraws rows and buttons for the new
			// page.
			t.Method("RefreshDisplayWithType", new object[] { type, false }).GetValue();
			SM.PlayCoreSound(FVRPooledAudioType.UIChirp, reloader.AudEvent_Back, reloader.transform.position);
		}

		private void DrawRows(List<FireArmRoundClass> classes, int selected, int confirming) {
			var unlocked = reloader.M.UnlockedClassesByType[type];
			for (var r = 0; r < rows; r++) {
				// Row r of page p shows class p * rows + r; with rows 7, row 2 of page 1 is class
				// 9.
				var index = page * rows + r;
				var text = reloader.AmmoTokenFields[r];
				var image = reloader.AmmoTokenButtons[r];
				image.enabled = index < classes.Count;
				if (!image.enabled) {
					text.text = "";
					continue;
				}
				var roundClass = classes[index];
				var name = AM.STypeDic[type][roundClass].Name;
				var cost = AM.GetCostByClass(type, roundClass);
				// Free or unlocked classes are selectable. Others show a confirm prompt if they
				// await confirmation, and otherwise a buy prompt with their cost.
				if (cost < 1 || unlocked.Contains(roundClass)) {
					image.sprite = index == selected ? reloader.Sprite_Arrow : reloader.Sprite_Select;
					text.text = index == selected ? "[Selected] " + name : name;
				} else if (index == confirming) {
					image.sprite = reloader.Sprite_Check;
					text.text = "[Confirm Purchase?] " + name;
				} else {
					image.sprite = reloader.Sprite_Token;
					text.text = $"[Buy ({cost})] {name}";
				}
			}
		}

		private bool CreateButtons() {
			reloader = GetComponent<TNH_AmmoReloader2>();
			rows = reloader.AmmoTokenFields.Count - 1;
			// Needs two token fields and an image for the footer's row; on false, footer stays
			// null and the next Show retries.
			if (rows < 1 || reloader.AmmoTokenButtons.Count <= rows) return false;
			// The fields with the right font, colors, etc that we should match
			var canvas = reloader.AmmoTypeField.GetComponentInParent<Canvas>();
			// The last row's button is found by its image; its layer, pointing range and collider
			// are reused so the new buttons match it.
			var lastButton = Array.Find(reloader.GetComponentsInChildren<FVRPointableButton>(true), button =>
				button.Image == reloader.AmmoTokenButtons[rows]
			);
			if (canvas == null || lastButton == null) return false;
			lastRow = lastButton.GetComponent<BoxCollider>();
			if (lastRow == null) return false;
			var panel = (RectTransform)canvas.transform;
			var tokenBox = reloader.AmmoTokenFields[rows - 1].rectTransform;
			var tokenBox3D = RectTransformUtility.CalculateRelativeRectTransformBounds(panel, tokenBox);
			var tokenY = tokenBox3D.min.y; // Below the tokens panel is after the last token
			var size = panel.rect.height * (1 / 20f);
			spacing = panel.rect.width * 0.09f;
			// Scales the last row collider's depth by its Z scale over the panel's, giving the
			// same depth in panel units.
			var colliderThickness = lastRow.size.z * Mathf.Abs(lastRow.transform.lossyScale.z / panel.lossyScale.z);

			// Controls holder
			footer = new GameObject("Ammo page controls", typeof(RectTransform)).transform as RectTransform;
			footer.gameObject.SetActive(false);
			footer.SetParent(panel, false);
			// A small gap below the last token row; the buttons are always centered.
			footer.localPosition = new Vector3(panel.rect.center.x, tokenY - size * 0.85f, 0);

			// The buttons
			for (var i = 0; i < buttons.Length; i++) {
				var buttonObject = new GameObject(
					i == 0 ? "Previous page" : i == NextSlot ? "Next page" : "Page number",
					typeof(RectTransform), typeof(UI.Image)
				);
				buttonObject.layer = lastButton.gameObject.layer;
				buttonObject.transform.SetParent(footer, false);
				var image = buttonObject.GetComponent<UI.Image>();
				image.rectTransform.sizeDelta = new Vector2(size, size);
				var outline = buttonObject.AddComponent<UI.Outline>();
				outline.effectColor = Color.white;
				outline.effectDistance = new Vector2(3, -3);
				// Arrow or caption text
				if (i == 0 || i == NextSlot) {
					var arrow = new GameObject("Arrow", typeof(RectTransform), typeof(UI.Image)).GetComponent<UI.Image>();
					arrow.transform.SetParent(buttonObject.transform, false);
					arrow.sprite = reloader.Sprite_Arrow;
					arrow.rectTransform.sizeDelta = new Vector2(size * 0.9f, size * 0.56f);
					if (i == 0) arrow.transform.localRotation = Quaternion.Euler(0, 0, 180);
					arrow.raycastTarget = false;
				} else {
					var caption = new GameObject("Caption", typeof(RectTransform), typeof(UI.Text)).GetComponent<UI.Text>();
					caption.transform.SetParent(buttonObject.transform, false);
					caption.rectTransform.sizeDelta = image.rectTransform.sizeDelta;
					caption.font = reloader.AmmoTypeField.font;
					caption.fontStyle = FontStyle.Bold; // Provides contrast with the token buttons' thin sans-serif
					caption.alignment = TextAnchor.MiddleCenter;
					caption.resizeTextForBestFit = true;
					caption.resizeTextMaxSize = Mathf.RoundToInt(size * 0.72f);
					caption.raycastTarget = false;
				}
				// Collider so the pointer can hit the button
				var collider = buttonObject.AddComponent<BoxCollider>();
				// A Z Size that fits the token button exactly (yes X Y are local but UI stuff is all different)
				collider.size = new Vector3(size, size, colliderThickness);
				collider.isTrigger = true;
				// And the button itself
				var button = buttonObject.AddComponent<FVRPointableButton>();
				button.Image = image;
				button.ColorSelected = new Color32(74, 135, 185, 255);
				button.MaxPointingRange = lastButton.MaxPointingRange;
				button.Button = buttonObject.AddComponent<UI.Button>();
				button.Button.transition = Selectable.Transition.None;
				var slot = i; // Necessary to add a slot-specific event to each
				// The listener reads targets at click time, so SetButton can retarget a slot
				// without replacing its listener.
				button.Button.onClick.AddListener(() => ChangePage(targets[slot]));
				buttons[i] = button;
			}
			return true;
		}

		private void DrawButtons() {
			var slots = new List<int>(); // Page (indexes start at 0)
			var last = pageCount - 1;
			if (pageCount <= MaxNumbers) { // A row that fits the 7 possible number buttons
				for (var i = 0; i <= last; i++) slots.Add(i);
			} else { // Overflow with ellipsis placeholders where pages are skipped
				// Picks a three-page window near the current page, kept off the first and last
				// pages; -1 marks an ellipsis. With 10 pages, page 5 gives 0, -1, 4, 5, 6, -1, 9;
				// page 0 gives 0, 1, 2, 3, -1, 9; page 9 gives 0, -1, 6, 7, 8, 9.
				var first = Mathf.Clamp(page - 1, 1, last - 3);
				slots.Add(0);
				if (first > 1) slots.Add(-1);
				for (var i = first; i < first + 3; i++) slots.Add(i);
				if (first + 3 < last) slots.Add(-1);
				slots.Add(last);
			}
			// With 10 pages, half is 4, so the arrows sit four spacings from center whatever the
			// slot count; with 3 pages, it is 2.
			var half = (Math.Min(pageCount, MaxNumbers) + 1) / 2f; // Distance from center to edge arrow buttons
			SetButton(0, -half, page - 1); // The arrows
			SetButton(NextSlot, +half, page + 1);
			// Centers the numbers: 7 slots sit at -3 to 3, and 6 slots at -2.5 to 2.5.
			for (var i = 0; i < slots.Count; i++) SetButton(i + 1, i - (slots.Count - 1) / 2f, slots[i]);
			for (var i = slots.Count + 1; i < NextSlot; i++) buttons[i].gameObject.SetActive(false);
		}

		// Position relative to center of footer is a column number +-0.5
		private void SetButton(int slot, float position, int target) {
			var button = buttons[slot];
			var ellipsis = slot != 0 && slot != NextSlot && target == -1;
			var current = target == page;
			// Only a different, existing page is clickable. The current page keeps full color and
			// an outline but takes no clicks, while ellipses and end arrows are dimmed.
			var valid = !current && target >= 0 && target < pageCount;
			button.gameObject.SetActive(true);
			button.transform.localPosition = new Vector3(position * spacing, 0, 0);
			button.Image.enabled = !ellipsis;
			button.Image.raycastTarget = valid;
			button.GetComponent<UI.Outline>().enabled = current;
			button.ColorUnselected = new Color32(50, 96, 140, (byte)((current || valid) ? 255 : 120));
			button.Button.interactable = valid;
			button.GetComponent<BoxCollider>().enabled = valid;
			button.ForceUpdate();
			targets[slot] = target;
			var caption = button.GetComponentInChildren<UI.Text>();
			if (caption != null) {
				caption.text = ellipsis ? "..." : (target + 1).ToString(); // Show humans counting with no zeros
				caption.color = ellipsis ? new Color(1, 1, 1, 0.65f) : Color.white;
			} else { // Arrows
				var tint = valid ? Color.white : new Color(1, 1, 1, 0.35f);
				button.transform.GetChild(0).GetComponent<UI.Image>().color = tint;
			}
		}
	}
}
