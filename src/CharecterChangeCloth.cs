using UnityEngine;

/// <summary>
/// Dresses the role model: of the children named "Cloth...", only "Cloth" + model is shown.
/// </summary>
public class CharecterChangeCloth : MonoBehaviour {

    public void SetCloth(int model) {
        for (int i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
            if (child.name.StartsWith("Cloth")) {
                child.gameObject.SetActive(child.name == "Cloth" + model);
            }
        }
    }
}
