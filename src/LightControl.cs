/*
 * Once at Start, switches every object in ObjectToController off when GameType is 13 and on when
 * it is 0.
 */
using UnityEngine;

public class LightControl : MonoBehaviour
{
    public GameObject[] ObjectToController;
    void Start()
    {
        // Any other GameType leaves the objects as the scene set them.
        if (HNGameManager.GameType == 13)
        {
            for (int i = 0; i < ObjectToController.Length; i++)
            {
                ObjectToController[i].SetActive(false);
            }
        }
        else if (HNGameManager.GameType == 0)
        {
            for (int i = 0; i < ObjectToController.Length; i++)
            {
                ObjectToController[i].SetActive(true);
            }
        }
    }
}
