/*
 * The maps: the name the game shows for a map's index (HNGameManager.listItem, the config table's ItemList).
 */
public class MapChoose
{
    public static string GetMapNameFromType(byte cbMapType)
    {
        return HNGameManager.listItem[cbMapType].MapName;
    }
}
