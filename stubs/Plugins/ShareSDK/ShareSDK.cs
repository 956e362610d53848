// Stand-in for the ShareSDK plug-in (written from its callers in src): src only imports its
// namespaces (cn.sharesdk, cn.sharesdk.unity3d) and calls none of its members.
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
    }
}
