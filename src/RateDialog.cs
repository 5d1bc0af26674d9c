/*
 * A rating popup. A slider chooses a star count, which lights that many star objects and shows the
 * rate button once at least one star is chosen. Pressing the button stores ratePanelState 1, which
 * keeps RateController off. With more than three stars it then opens this app's Play Store page;
 * otherwise the dialog simply closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateDialog : MonoBehaviour {
    public GameObject ratePanelsContainerGO;
    public GameObject[] listStartGO;
    public Slider starsSlider;
    public GameObject rateButtonGO;

    private const string AndroidRatingURI = "http://play.google.com/store/apps/details?id={0}";

    private const string iOSRatingURI = "itms://itunes.apple.com/us/app/apple-store/{0}?mt=8";

    [Space (3f), Tooltip ("iOS App ID (number), example: 1122334455")]
    public string iOSAppID = string.Empty;

    string url;

    void Awake () {
        InitUrl ();
    }

    public void Show () {
        ratePanelsContainerGO.SetActive (true);
    }

    public void OnClickRateButton () {
        // This is saved before the star check, so even a low rating stops future prompts.
        PlayerPrefs.SetInt ("ratePanelState", 1);

        int countStars = GetCountCurrentStars ();
        if (countStars > 3) {
            OpenRateURL ();
        }
        else {
            Destroy (gameObject);
        }
    }

    public void OnValueChangedStarsSlider () {
        int countStars = GetCountCurrentStars ();

        for (int i = 0, max = listStartGO.Length; i < max; i++) {
            if (i < countStars) {
                listStartGO[i].SetActive (true);
            }
            else {
                listStartGO[i].SetActive (false);
            }
        }

        rateButtonGO.SetActive (countStars > 0);
    }

    /// <summary>
    /// For a 0 to 1 slider with five stars, delta is 0.2 and correction about 0.133. A value of 0.5
    /// gives 0.633 / 0.2 = 3.17, so 3 stars. A value of 0.07 already counts as 1 star, and 1.0
    /// gives 5.
    /// </summary>
    int GetCountCurrentStars () {
        int maxStarts = listStartGO.Length;
        float delta = 1f / maxStarts;
        float correction = 2f * delta / 3f;
        int countCurrentStars = (int) ((starsSlider.value + correction) / delta);
        return countCurrentStars;
    }

    void InitUrl () {
        // Application.identifier is the bundle or package id, which fills the id query parameter.
        url = AndroidRatingURI.Replace ("{0}", Application.identifier);
    }

    void OpenRateURL () {
        print ("[OpenRateURL] try open: " + url);

        if (!string.IsNullOrEmpty (url)) {
            Application.OpenURL (url);
        }
        else {
            Debug.LogWarning ("Unable to open URL, invalid OS");
        }
        // The dialog closes whether or not a URL was opened.
        Destroy (gameObject);
    }
}
