using UnityEngine;

public static class UtilLayerTags {

    /// <summary>
    /// Puts the whole hierarchy on the named layer.
    /// </summary>
    public static void SetLayer(Transform trans, string layerName) {
        int layer = LayerMask.NameToLayer(layerName);
        foreach (Transform item in trans.GetComponentsInChildren<Transform>()) {
            item.gameObject.layer = layer;
        }
    }
}
