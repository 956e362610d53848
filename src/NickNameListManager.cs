/*
 * Holds one shared set of name lists, created empty on first use of GetInstance and replaced
 * wholesale when LoadAndDeserialize parses JSON text into NickNames.
 */
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

[System.Serializable]
public class NickNames
{
    /// <summary>
    /// Lists for players and, with the OfAI suffix, for AI; each starts empty until loaded.
    /// </summary>
    public List <string> FNameList = new List <string>();
    public List <string> MNameList = new List <string>();
    public List <string> LNameList = new List <string>();
    public List <string> FNameListOfAI = new List <string>();
    public List <string> MNameListOfAI = new List <string>();
    public List <string> LNameListOfAI = new List <string>();
}

public class NickNameListManager
{
    public static NickNameListManager _instance = null;

    public NickNames nicknames;

    public NickNameListManager()
    {
        nicknames = new NickNames();
    }

    public static NickNameListManager GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NickNameListManager();
            }

            return _instance;
        }
    }


    public void LoadAndDeserialize(string strNickNameListText)
    {
        // Replaces the previous lists instead of merging into them.
        nicknames = JsonReader.Deserialize <NickNames>(strNickNameListText);
    }

}
