/*
 * The match's controls on the play HUD (HNGameManager.gamePlayUI_HT): the view (first or third person) and the
 * throw button, which throws the user's chosen throw object (HNGameManager.listHiderThrow) from the local player.
 */
using UnityEngine;

public class ControlManager : MonoBehaviour
{
    /// <summary>
    /// 是否第一人称视角
    /// </summary>
    public static bool isPerson_1st = false;

    /// <summary>
    /// 投掷 (HiderThrowObjectButton): the object flies ahead of the local player until it lands
    /// </summary>
    public void ThrowObject()
    {
        Human human = GameObjectsManager.GetInstance().GetLocalHuman();
        if (human == null)
        {
            return;
        }
        HiderThrow throwItem = HNGameManager.listHiderThrow[GameNet.GlobalUserInfo.GetInstance().GetGlobalUserData().wSelectHiderThrowIndex];
        GameObject obj = Instantiate(Resources.Load<GameObject>(throwItem.Path), human.transform.position + Vector3.up * 0.4f, human.transform.rotation);
        HiderThrowObject throwObject = obj.AddComponent<HiderThrowObject>();
        throwObject.type = (HiderThrowObject.HiderThrowObjectType)throwItem.Type;
        throwObject.RandomSeed = Random.Range(0, 6);
        obj.GetComponent<Rigidbody>().velocity = human.transform.forward * 5f + Vector3.up * 2f;
    }
}
