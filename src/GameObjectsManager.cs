/*
 * The match's players, one instance (GetInstance). The match scene makes them, which comes with the match's
 * issue; outside a match there is no local human.
 */
public class GameObjectsManager
{
    private static GameObjectsManager _instance = new GameObjectsManager();

    private PlayerBase m_LocalHuman = null;

    public static GameObjectsManager GetInstance()
    {
        return _instance;
    }

    public PlayerBase GetLocalHuman()
    {
        return m_LocalHuman;
    }
}
