/*
 * The match scene's manager. At its start it makes the match's players as GameObjectsManager holds them: the
 * local player (a seeker, on the chair HNGameManager.m_iLocalChairID) and the AI hiders that its chair hosts,
 * each hider in the shape of one of the map's models; when the scene ends they go. s_gameSingleMultiType says
 * whether the match is a single game or one of the room server (set before the scene loads).
 */
using GameNet;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameSingleMultiType s_gameSingleMultiType = GameSingleMultiType.SingleGame;

    /// <summary>
    /// AI 躲藏者数量
    /// </summary>
    public int AINum = 4;

    void Start()
    {
        GameObjectsManager manager = GameObjectsManager.GetInstance();
        manager.Clear();
        Human human = NewPlayer<Human>("LocalHuman", PlayerTeam.PlayerTeamType.TaggerTeam, HNGameManager.listTagger[GlobalUserInfo.GetInstance().GetGlobalUserData().wSelectModelIndex].Path);
        human.tag = "LocalHuman";
        human.gameObject.AddComponent<BoxCollider>();
        human.gameObject.AddComponent<Rigidbody>().isKinematic = true; // moved by its controls; it enters triggers
        human.UserID = GlobalUserInfo.getUserID();
        human.NickName = GlobalUserInfo.getNickName();
        Item map = HNGameManager.listItem.Find(i => i.SceneFileName == SceneManager.GetActiveScene().name);
        for (int i = 0; i < AINum; i++)
        {
            AI ai = NewPlayer<AI>("AI" + i, PlayerTeam.PlayerTeamType.HideTeam, map.SchemeItem.ModelNameList[i % map.SchemeItem.ModelNameList.Count].Path);
            ai.AIId = (byte)i;
            ai.NickName = "电脑" + (i + 1);
            ai.transform.position = new Vector3(3 * (i + 1), 0, 5);
        }
        if (AudioManager.GetInstance != null)
        {
            AudioManager.GetInstance.PlayBGM();
        }
        Debug.Log("GameManager: " + s_gameSingleMultiType + " on " + map.MapName + ", chair " + HNGameManager.m_iLocalChairID + ", " + AINum + " AI");
    }

    void OnDestroy()
    {
        GameObjectsManager.GetInstance().Clear();
    }

    /// <summary>
    /// A player on the local chair with its model (the prefab at modelPath) as child "Model", which plays its
    /// actions and its steps
    /// </summary>
    private T NewPlayer<T>(string name, PlayerTeam.PlayerTeamType eTeam, string modelPath) where T : PlayerBase
    {
        T player = new GameObject(name).AddComponent<T>();
        player.TeamType = eTeam;
        player.ChairID = HNGameManager.m_iLocalChairID;
        GameObject model = Instantiate(Resources.Load<GameObject>(modelPath), player.transform);
        model.name = "Model";
        model.AddComponent<Animator>();
        model.AddComponent<MeshRenderer>();
        model.AddComponent<PlayWalkAudio>();
        GameObjectsManager.GetInstance().AddPlayer(player);
        return player;
    }
}
