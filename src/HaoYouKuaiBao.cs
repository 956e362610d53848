/*
 * Hides this object on start unless the channel's ChildCode parses as the integer 1000; a code
 * that is not a number hides it too.
 */
using UnityEngine;

public class HaoYouKuaiBao : MonoBehaviour {
	// Use this for initialization
	void Start () {
        int childCode = 0;
        bool result= int.TryParse(VersionCheck.ThisChannel.ChildCode,out childCode);
        if (result)
        {
            if (childCode != 1000)
            {
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
