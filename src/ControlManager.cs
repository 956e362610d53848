/*
 * The match's controls on the play HUD (HNGameManager.gamePlayUI_HT): the view (first or third person) and the
 * throw button, which throws the user's chosen throw object (HNGameManager.listHiderThrow) from the local player; in the
 * tutorial (NewGuideMgr) the button that a step highlights, and the seeker's tap on an object, lead to the next step.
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

    /// <summary>
    /// 新手引导: the in-room button that the hider tutorial's step highlights was pressed (变身, 锁定, 投掷, 隐身, 复活): the step
    /// after it
    /// </summary>
    public void OnGuideButton(string strBtnName)
    {
        string[] kButtons = { "ObjectSwitch", "LockButton", "HiderThrowObjectButton", "StealthButton", "ResurrectionButton" };
        NewGuideMgr.GuideStep[] kSteps = { NewGuideMgr.GuideStep.HideObjSwitch, NewGuideMgr.GuideStep.HideLock, NewGuideMgr.GuideStep.HideThrowObj, NewGuideMgr.GuideStep.HideObjHide, NewGuideMgr.GuideStep.HideDead };
        int i = System.Array.IndexOf(kButtons, strBtnName);
        if (i >= 0 && NewGuideMgr.m_eGuideStep == kSteps[i] && NewGuideMgr.GetInstance().IsInGuidingOfHide())
        {
            NewGuideMgr.GetInstance().SetGuideStep(kSteps[i] + 1);
        }
    }

    /// <summary>
    /// 点击物体 (the seeker's tap on an object of the scene): in the seeker tutorial a tap on what is no hider is the wrong
    /// pick, and one on the hider that moved the right one
    /// </summary>
    public void PickObject(GameObject obj)
    {
        PlayerBase player = obj.GetComponentInParent<PlayerBase>();
        bool bHider = player != null && player.TeamType == PlayerTeam.PlayerTeamType.HideTeam;
        NewGuideMgr guide = NewGuideMgr.GetInstance();
        if (guide == null || !guide.IsInGuidingOfTagger())
        {
            return;
        }
        if (!bHider && NewGuideMgr.m_eGuideStep == NewGuideMgr.GuideStep.TaggerPickWrong)
        {
            guide.SetGuideStep(NewGuideMgr.GuideStep.TaggerAfterPickWrong);
        }
        else if (bHider && NewGuideMgr.m_eGuideStep == NewGuideMgr.GuideStep.TaggerAfterSawAIMoving)
        {
            guide.SetGuideStep(NewGuideMgr.GuideStep.TaggerAfterPickRight);
        }
    }
}
