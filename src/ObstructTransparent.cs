/*
 * On the main camera: in the third-person view it fades what stands between the camera and the local player.
 * ActionMenu turns it on when an action leaves the first-person view. (No renderer here: nothing to fade.)
 */
using UnityEngine;

public class ObstructTransparent : MonoBehaviour
{
}
