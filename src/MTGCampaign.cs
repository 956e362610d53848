/*
 * Serializable holders: MTGCampaign keeps one ad campaign's fields, all as strings, and
 * MTGCampaignArrayWrapper holds several of them in its objects array.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MTGCampaign
{
    public string adId;
    public string packageName;
    public string appName;
    public string appDesc;
    public string appSize;
    public string iconUrl;
    public string imageUrl;
    public string adCall;
    public string type;
    public string timestamp;
    public string dataTemplate;
    public string index;

}

[Serializable]

public class MTGCampaignArrayWrapper
{
    public MTGCampaign[] objects;
}
