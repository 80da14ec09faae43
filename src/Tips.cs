/*
 * Shows one tip at a time in a panel placed just below the goals list, fading it through its
 * CanvasGroup. Awake hides the panel. Show marks the tip as shown, fills in its text and sprite,
 * fades it in and schedules Hide after ten seconds. Hide fades the panel out, and HideComplete
 * then deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Pixelplacement;

public class Tips : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake; later instances leave it unchanged.
	/// </summary>
	public static Tips instance { get; private set; }
	private CanvasGroup canvasGroup;
	private bool close;

	public Transform goals;
	public RectTransform tip;
	public Text text;
	public Image sprite;

	[Header("Tips")]
	public Tip[] tips;

	private void Awake() {
		// instance
		if (instance == null) {
			instance = this;
		}

		canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0;

		gameObject.SetActive(false);
	}

	private void Update() {

	}

	public void Show(Tip _tip) {

		// shown already
		_tip.shown = true;

		// update content
		text.text = _tip.text;
		sprite.sprite = _tip.sprite;

		// tip placement
		float pos = goals.GetComponent<VerticalLayoutGroup>().preferredHeight;
		// Places the tip 52 units below the goals list's preferred height, so a list 200 high puts
		// the tip at y = -252.
		pos += 52;
		tip.anchoredPosition = new Vector2(50, -pos);

		// tween
		gameObject.SetActive(true);
		Tween.CanvasGroupAlpha(canvasGroup, 1, .5f, 0, Tween.EaseOutStrong, Tween.LoopType.None, null, EnableClose, false);

		// sound
		Audio.Play("Audio/win", 1, .25f);
		// Closes itself after 10 seconds; an earlier tip's timer is cancelled.
		CancelInvoke(nameof(TimeClose));
		Invoke(nameof(TimeClose), 10);

	}

	private void TimeClose() {
		Hide();
	}

	private void EnableClose() {
		close = true;
	}

	public void Hide() {
		Tween.CanvasGroupAlpha(canvasGroup, 0, .5f, 0, Tween.EaseOutStrong, Tween.LoopType.None, null, HideComplete, false);
	}

	public void HideComplete() {
		gameObject.SetActive(false);
	}

}

/// <summary>
/// Tip structure
/// </summary>
[System.Serializable]
public class Tip {

	public int level;
	[TextArea(3, 10)]
	public string text;
	public Sprite sprite;
	public bool shown;

	public Tip() {
	}

}
