/*
 * Cycles a fan between spinning and stopped. Every five seconds, after an initial two-second
 * delay, the target speed flips between 10 and 0, and the actual speed eases toward it. The
 * windzone is active only while the speed is at least 5.
 */
using UnityEngine;

public class Wind : MonoBehaviour {

    public Transform prop;
    public GameObject windzone;

    private float propTargetSpeed = 10;
    private float propSpeed;

    private void Awake() {
        propSpeed = propTargetSpeed;
        InvokeRepeating(nameof(Switch), 2, 5);
    }

    private void Switch () {
        if (propTargetSpeed == 10) {
            propTargetSpeed = 0;
        } else {
            propTargetSpeed = 10;
        }
    }


    private void Update () {

        // Lerps prop speed
        propSpeed = Mathf.Lerp(propSpeed, propTargetSpeed, Time.deltaTime * 2);

        // rotate it
        prop.Rotate(propSpeed, 0, 0, Space.Self);

        // toggle
        if (propSpeed < 5) {
            windzone.SetActive(false);
        } else {
            windzone.SetActive(true);
        }

    }

}
