/*
 * On enable, switches music, scales the panel up from 0.9 to full size, shows the game time and
 * shows the bonus icon only when a bonus was earned.
 */
using UnityEngine;
using UnityEngine.UI;
using Pixelplacement;

public class Results : MonoBehaviour {

	public Text timer;
	public GameObject bonusIcon;

	private void OnEnable() {
		Music.SwitchMusic();
		Tween.LocalScale(transform, Vector3.one - new Vector3(.1f, .1f, .1f), Vector3.one, .25f, 0, Tween.EaseOutStrong, Tween.LoopType.None, null, null, false);
		timer.text = GameController.instance.GetTime();
		bonusIcon.GetComponentInChildren<Image>().enabled = GameController.bonus;
	}


}
