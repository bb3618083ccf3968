using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fight screen's search: counts down, then opens the main panel.
/// </summary>
public class SearchCountDown : MonoBehaviour {

    public Text CountLabel;
    public int Seconds = 3;

    public void StartCounting() {
        StartCoroutine(Count());
    }

    IEnumerator Count() {
        for (int i = Seconds; i > 0; i--) {
            CountLabel.text = i.ToString();
            yield return new WaitForSeconds(1f);
        }
        GetComponentInParent<FightUIView>().OpenMainPanel();
    }
}
