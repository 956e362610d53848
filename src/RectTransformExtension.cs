using UnityEngine;

public static class RectTransformExtension
{
    /// <summary>
    /// The UI transform of a UI object (transform.rectTransform())
    /// </summary>
    public static RectTransform rectTransform(this Transform transform)
    {
        return transform.GetComponent<RectTransform>();
    }
}
