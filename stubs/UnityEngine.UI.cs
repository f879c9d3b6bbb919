/*
 * Stand-in for Unity's UI module: graphics, text, outlines and buttons as plain components that
 * hold their settings. Nothing is drawn; a button's click is its onClick event.
 */
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
		public bool raycastTarget = true;

		public RectTransform rectTransform {
			get { return transform as RectTransform; }
		}
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Text : Graphic {
		public string text = "";
		public Font font;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool resizeTextForBestFit;
		public int resizeTextMaxSize;
	}

	public class Outline : Behaviour {
		public Color effectColor;
		public Vector2 effectDistance;
	}

	public class Selectable : Behaviour {
		public enum Transition { None }

		public Transition transition;
		public bool interactable = true;
	}

	public class Button : Selectable {
		public UnityEvent onClick = new UnityEvent();
	}
}
