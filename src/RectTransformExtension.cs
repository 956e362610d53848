using UnityEngine;

public static class RectTransformExtension
{
    /// <summary>
    /// The UI transform of a UI object (transform.rectTransform(), scrollRect.rectTransform())
    /// </summary>
    public static RectTransform rectTransform(this Component component)
    {
        return component.GetComponent<RectTransform>();
    }
}
