/*
 * Shows the assigned window while the pointer is over this UI element and hides it when the
 * pointer leaves; needs an EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowWindow : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject win;

    public void OnPointerEnter(PointerEventData eventData)
    {
        win.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        win.SetActive(false);
    }
}
