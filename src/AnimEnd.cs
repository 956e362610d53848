/*
 * Relays a DaoHangAnimEnd call to AnimDone on the assigned HallScript.
 */
using UnityEngine;

public class AnimEnd : MonoBehaviour {
    public HallUIHandler HallScript;
    public void DaoHangAnimEnd()
    {
        HallScript.AnimDone();
    }
}
