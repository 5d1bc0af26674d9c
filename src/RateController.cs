/*
 * Counts gameplay time in one-second steps on a single persistent instance. After timeGameplay
 * seconds (600 by default) it spawns the rate dialog and destroys itself. RateDialog sets the
 * PlayerPrefs key ratePanelState to 1 when the player rates, and that value switches this
 * controller off at Start; it then also removes any open RateDialog.
 */
using System.Collections;
using UnityEngine;

public class RateController : MonoBehaviour {
    public static RateController instance;

    public GameObject rateDialogPrefab;

    [Header ("Output vars:")]
    public float timeCounter;

    public bool isOn;
    public float timeGameplay = 600;
    public bool startTryShowRatePanelWhenCountDown = true;

    IEnumerator routine;

    /// <summary>
    /// instance is only assigned in Start, so this removes a copy created after an earlier one has
    /// already claimed it.
    /// </summary>
    void Awake () {
        if (instance != null) {
            Disable ();
        }
    }
    // Use this for initialization
    void Start () {
        // A missing key reads as 0, meaning the player has not rated yet.
        isOn = PlayerPrefs.GetInt ("ratePanelState", 0) == 0;

        if (isOn) {
            if (instance == null) {
                instance = this;

                DontDestroyOnLoad (gameObject);
                StartTimer ();
            }
        }
        else {
            Disable ();
        }
    }

    void Disable () {
        RateDialog rateDialog = FindObjectOfType<RateDialog> ();
        if (rateDialog != null) {
            Destroy (rateDialog.gameObject);
        }

        Destroy (gameObject);
    }

    void StartTimer () {
        routine = MyTimer (1f);
        StartCoroutine (routine);
    }

    void StopTimer () {
        StopCoroutine (routine);
    }

    IEnumerator MyTimer (float delay) {
        while (true) {
            yield return new WaitForSeconds (delay);
            // With a delay of 1, the 600th tick brings the counter to 600, which meets the default
            // threshold.
            AddTime (delay);

            if (isOn && isAvailable) {
                StopTimer ();

                if (startTryShowRatePanelWhenCountDown) {
                    TryShowRatePanel ();
                }
                break;
            }
        }
    }

    // Time controll
    void AddTime (float value) {
        timeCounter += value;
    }

    bool isAvailable {
        get {
            return timeCounter >= timeGameplay;
        }
    }

    public void TryShowRatePanel () {
        if (isOn && isAvailable) {
            timeCounter = 0;

            GameObject obj = Instantiate (rateDialogPrefab);
            RateDialog rateDialog = obj.GetComponent<RateDialog> ();
            if (rateDialog != null) {
                rateDialog.Show ();
            }

            // Destroy takes effect at the end of the frame, so deactivating stops the object now.
            // Clearing instance lets a controller in a later scene count again from zero.
            gameObject.SetActive (false);
            instance = null;
            Destroy (gameObject);
        }
    }
}
