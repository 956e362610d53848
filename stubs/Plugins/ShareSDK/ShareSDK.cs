// Stand-in for the ShareSDK plug-in (written from its callers in src): no share platform is reached; a share
// logs what it would share and answers, on the next frame, that it was shared.
using System;
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        /// <summary>The answer of a share: the platform and whether it was shared.</summary>
        public Action<Platform, bool> shareHandler;

        public void ShareContent(Platform platform, string content)
        {
            Debug.Log("ShareSDK: share to " + platform + ": " + content);
            StartCoroutine(Answer(platform));
        }

        IEnumerator Answer(Platform platform)
        {
            yield return null;
            if (shareHandler != null)
                shareHandler(platform, true);
        }
    }
}
