// stand-in for unity's ui: rect transforms, canvas groups, text, images and layout
using System.Linq;

namespace UnityEngine {

	public class RectTransform : Transform {
		public Vector2 anchoredPosition, sizeDelta;
	}

	public class CanvasGroup : Behaviour {
		public float alpha = 1;
	}

}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text;
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}

	public class VerticalLayoutGroup : Behaviour {
		// the active children's heights stacked
		public float preferredHeight => transform.children.Where(c => c.gameObject.activeSelf).Sum(c => ((RectTransform)c).sizeDelta.y);
	}

}
