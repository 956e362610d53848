/*
 * Runs a paged first-time guide. Start loads the pages by number from Resources and shows the
 * first one. The arrow buttons call changeGuidanceImage with 0 for left or 1 for right; it moves
 * the index and then calls UpdateIndex to show or hide the arrows. Stepping right from the last
 * page opens TipWindows instead of moving, and LoadGuidanceScene joins public matchmaking.
 */
using UnityEngine;
using UnityEngine.UI;
using GameNet;

public class Guidance : MonoBehaviour {
    //引导界面
    public Image GuidanceImage;
    public Sprite[] GuidanceImages;
    public GameObject TipWindows;
    public GameObject Right, Left;
    public int GuidanceImageCount;
    int GuidanceIndex;
    void Start() {
        GuidanceIndex = 0;
        // The array is rebuilt from GuidanceImageCount, which replaces anything assigned in the
        // inspector. The pictures must be named 0 to GuidanceImageCount - 1, and a missing one
        // leaves a null entry.
        GuidanceImages = new Sprite[GuidanceImageCount];
        for (int i = 0; i < GuidanceImageCount; i++) {
            Sprite spr = Resources.Load<Sprite>("UI/Loading/LoadingImage/" + i);
            GuidanceImages[i] = spr;
        }
        GuidanceImage.sprite = GuidanceImages[0];
        Left.SetActive(false);
    }
    public void changeGuidanceImage(int direction) {
        HNGameManager.GetInstance.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_BUTTON_CLICK);

        if (direction == 0)//左
        {
            GuidanceIndex--;
            // Wraps left past the first page to the last page.
            if (GuidanceIndex <= -1) GuidanceIndex = GuidanceImageCount - 1;
            GuidanceImage.sprite = GuidanceImages[GuidanceIndex];
        }
        else if (direction == 1)//右
        {
            GuidanceIndex++;
            if (GuidanceIndex >= GuidanceImageCount) {
                // Undoes the step so the index stays on the last page, and the tip window opens
                // instead. For example, with 4 pages, 3 becomes 4 and then returns to 3.
                GuidanceIndex--;

                TipWindows.SetActive(true);
            }
            else {
                GuidanceImage.sprite = GuidanceImages[GuidanceIndex];
            }

        }
        UpdateIndex(GuidanceIndex);
    }

    public void UpdateIndex(int i) {
        if (i == 0) {
            Left.SetActive(false);
            Right.SetActive(true);
        }
        else if (i == GuidanceImageCount) {
            Left.SetActive(true);
            Right.SetActive(false);
        }
        else {
            Left.SetActive(true);
            Right.SetActive(true);
        }
    }

    public void LoadGuidanceScene() {
        CreateOrJoinRoom.GetInstance.OnJoinPublic_MJ();
    }
}
