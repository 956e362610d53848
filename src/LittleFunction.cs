/*
 * Button helpers that flip this object's active state and open a fixed help page in the browser.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class LittleFunction : MonoBehaviour {
    public void ToggleActive()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }

    public void openHelp()
    {
        Application.OpenURL("http://help.example/faq/guide.html");
    }
}
