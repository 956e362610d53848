/*
 * Holds all of the game's static tables in one Items container: one public list per table, plus a
 * StaticActivity that groups four activity tables. Every type is marked Serializable, and the data
 * lives in public fields, so a serializer can fill or write the whole tree. Most classes are plain
 * records with parameterless constructors, and a few add constructors that set some fields.
 * Destroy resets the container to empty tables. PersonalityColor keeps its nickname colour as hex
 * text, and an explicit cast to Personality_Color parses that text into a Color;
 * ToPersonality_ColorLst applies the cast to a whole list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Items
{
	/// <summary>
	/// Every table starts as an empty list, so a newly built Items never exposes a null table and
	/// callers can iterate before any data is loaded.
	/// </summary>
	public List<Tagger> TaggerList = new List<Tagger>();
	public List<Item> ItemList = new List<Item>();
	public List<CloneItem> CloneHideList = new List<CloneItem>();
	public List<Tips> TipList = new List<Tips>();
	public List<PersonalityColor> PersonalityColorList = new List<PersonalityColor>();
	public List<Task> TaskList = new List<Task>();
	public StaticActivity Activities = new StaticActivity();
	public List<Effect> EffectList = new List<Effect>();
	public List<KillMessage> KillMessageList = new List<KillMessage>();
	public List<HiderThrow> HiderThrowList = new List<HiderThrow>();
	public List<Ghost> GhostList = new List<Ghost>();
	public List<TaggerAction> TaggerActionList = new List<TaggerAction>();
	public List<ConvenientDialog> TaggerConvenientDialogList = new List<ConvenientDialog>();
	public List<ConvenientDialog> HiderConvenientDialogList = new List<ConvenientDialog>();
	public List<ConvenientDialog> HallConvenientDialogList = new List<ConvenientDialog>();
	public List<ConvenientDialog> FriendConvenientDialogList = new List<ConvenientDialog>();
	public List<Activity> ActivityList = new List<Activity>();
	public List<Channel> ChannelInfo = new List<Channel>();
	public List<SignIn> SignInList = new List<SignIn>();
	public List<HSParameter> HSParameterList = new List<HSParameter>();
	public List<ShopItem> ShopItemList = new List<ShopItem>();
	public List<SystemParameter> SystemParameterList = new List<SystemParameter>();
	public List<DiamondCardDetail> DiamondCardDetailInfo = new List<DiamondCardDetail>();

	public Items()
	{

	}

	/// <summary>
	/// Resets the container by assigning new lists rather than calling Clear. Any caller still
	/// holding one of the old lists keeps its contents; only this object's fields become empty.
	/// </summary>
	public void Destroy()
	{
		TaggerList = new List<Tagger>();
		ItemList = new List<Item>();
		CloneHideList = new List<CloneItem>();
		TipList = new List<Tips>();
		PersonalityColorList = new List<PersonalityColor>();
		TaskList = new List<Task>();
		// Replacing Activities as a whole empties its four nested activity lists in one step.
		Activities = new StaticActivity();
		EffectList = new List<Effect>();
		KillMessageList = new List<KillMessage>();
		HiderThrowList = new List<HiderThrow>();
		GhostList = new List<Ghost>();
		TaggerActionList = new List<TaggerAction>();
		TaggerConvenientDialogList = new List<ConvenientDialog>();
		HiderConvenientDialogList = new List<ConvenientDialog>();
		HallConvenientDialogList = new List<ConvenientDialog>();
		FriendConvenientDialogList = new List<ConvenientDialog>();
		ActivityList = new List<Activity>();
		ChannelInfo = new List<Channel>();
		SignInList = new List<SignIn>();
		HSParameterList = new List<HSParameter>();
		ShopItemList = new List<ShopItem>();
		SystemParameterList = new List<SystemParameter>();
		DiamondCardDetailInfo = new List<DiamondCardDetail>();
	}
}

[Serializable]
public class Item
{
	public string Map;
    public string MapName;
    public string SceneFileName;
	public float DifficultAmount = 0;
	public float Scale;
	public float OffSetX = 0;
    public float OffSetY;
	/// <summary>
	/// SchemeItem stays null unless the two-argument constructor or a loader sets it, so readers
	/// must check it before reaching ModelNameList.
	/// </summary>
	public Scheme SchemeItem = null;

	public Item()
	{
	}

	/// <summary>
	/// Sets only the map and the scheme. MapName, SceneFileName, Scale and the offsets keep their
	/// defaults of null or zero.
	/// </summary>
	public Item(string map, Scheme schemeitem)
	{
		Map = map;
        SchemeItem = schemeitem;
	}
}

/// <summary>
/// Pairs a map with a scheme in the same way as Item, but has no scene or placement fields; these
/// entries are stored separately in CloneHideList.
/// </summary>
[Serializable]
public class CloneItem
{
	public string Map;
	public Scheme SchemeItem;

	public CloneItem()
	{
	}

	public CloneItem(string map, Scheme schemeitem)
	{
		Map = map;
		SchemeItem = schemeitem;
	}
}

[Serializable]
public class Scheme
{
	public List<Model> ModelNameList = new List<Model>();

	public Scheme()
	{
	}

	/// <summary>
	/// Copies the entries one by one into this scheme's own list, so later adds or removes on the
	/// caller's list don't change it. The Model objects themselves are shared, not copied. A null
	/// list throws when Count is read.
	/// </summary>
	public Scheme(List<Model> modelnamelist)
	{
		for (int i = 0; i < modelnamelist.Count; i++)
		{
			ModelNameList.Add(modelnamelist[i]);
		}
	}
}

[Serializable]
public class Model
{
	public string FileName;
	public string Name;
	public string Path;
	/// <summary>
	/// Rarity stays zero when an entry is built without the four-argument constructor.
	/// </summary>
	public int Rarity = 0;

	public Model()
	{
	}

	public Model(string filename, string name, string path, int rarity)
	{
		FileName = filename;
		Name = name;
		Path = path;
		Rarity = rarity;
	}
}

[Serializable]
public class Tagger
{
	public int Index = 0;
	public string FileName;
	public string Name;
	public string Path;
	/// <summary>
	/// Price, PriceType, Discount and CanBuy form the pricing block that appears again unchanged in
	/// PersonalityColor, Effect, HiderThrow and Ghost.
	/// </summary>
	public int Price;      // 价格
    public int PriceType;  // 状态 (1.直接购买 2.转盘获得 3.积分购买)
	public int Discount;  // 折扣
	public bool CanBuy;    // 是否购买(0不可购买 1可购买)

	public Tagger()
	{
	}
}

[Serializable]
public class Tips
{
	public int Index = 0;
	public string Text;

	public Tips()
	{
	}

	public Tips(int index, string text)
	{
		Index = index;
		Text = text;
	}
}

[Serializable]
public class PersonalityColor
{
	public int Index = 0;
    public string ColorName;
	/// <summary>
	/// The colour is kept here as hex text and becomes a Color only when the entry is cast to
	/// Personality_Color.
	/// </summary>
	public string NickNameColor;
	public int Price;      // 价格
	public int PriceType;  // 状态 (1.直接购买 2.转盘获得 3.积分购买)
	public int Discount;  // 折扣
    public bool CanBuy;    // 是否购买(0不可购买 1可购买)

    public PersonalityColor()
	{
	}

    public PersonalityColor(int index, string colorname, string nicknamecolor, int price, int pricetype, int discount, bool canbuy)
	{
		Index = index;
        ColorName = colorname;
        NickNameColor = nicknamecolor;
		Price = price;
		PriceType = pricetype;
        Discount = discount;
        CanBuy = canbuy;
	}

    /// <summary>
    /// The cast passes every field through unchanged except the colour. If the colour text is null
    /// or malformed, the cast itself throws from the Personality_Color constructor.
    /// </summary>
    public static explicit operator Personality_Color(PersonalityColor pc)
    {
        return new Personality_Color(pc.Index, pc.ColorName, pc.NickNameColor, pc.Price, pc.PriceType, pc.Discount, pc.CanBuy);
    }

    /// <summary>
    /// Builds a new list in the same order as the input, with one cast per entry. An empty list
    /// gives an empty result, a null list throws, and one bad colour string stops the whole
    /// conversion.
    /// </summary>
    public static List<Personality_Color> ToPersonality_ColorLst(List<PersonalityColor> lst)
    {
        List<Personality_Color> result = new List<Personality_Color>();
        foreach(PersonalityColor p in lst)
        {
            result.Add((Personality_Color)p);
        }
        return result;
    }
}

// 包含颜色的类
[Serializable]
public class Personality_Color
{
    public int Index;
    public string ColorName;
    public Color NickNameColor;
    public int Price;      // 价格
    public int PriceType;  // 状态 (1.直接购买 2.转盘获得 3.积分购买)
    public int Discount;  // 折扣
    public bool CanBuy;    // 是否购买(0不可购买 1可购买)

    public Personality_Color()
    {
    }

    public Personality_Color(int index, string colorname, string nicknamecolor, int price, int pricetype, int discount, bool canbuy)
    {
        Index = index;
        ColorName = colorname;
        // Removes every "#" and reads the rest as hexadecimal. With HexNumber, eight digits above
        // 7FFFFFFF parse as a negative bit pattern rather than overflowing. Text that is not hex
        // throws FormatException, and a null string throws before parsing.
        int rgba = int.Parse(nicknamecolor.Replace("#", string.Empty), System.Globalization.NumberStyles.HexNumber);
        // The digits are read as RRGGBBAA, so "#FF8000FF" gives bytes FF, 80, 00 and FF, an opaque
        // orange. Six digits such as "FF8000" land one byte lower: red 0, green FF, blue 80 and
        // alpha 0, which is fully transparent. Masking with 255 after each shift keeps every
        // channel to one byte even when the parsed value is negative.
        Color32 result = new Color32((byte)((rgba >> 24) & 255), (byte)((rgba >> 16) & 255), (byte)((rgba >> 8) & 255), (byte)(rgba & 255));
        // Assigning a Color32 to a Color converts it implicitly, scaling each channel from 0–255
        // to 0–1.
        NickNameColor = result;
        Price = price;
        PriceType = pricetype;
        Discount = discount;
        CanBuy = canbuy;
    }
}

[Serializable]
public class Task
{
	public int Index = 0;
	public string Title;
	public string Detail;
	public int Para = 0;
	public int AwardGold = 0;
	public int AwardDiamond = 0;
	public int AwardExp = 0;
	public int AwardDegree = 0;
	public int AwardCardPack = 0;
    public int AwardPuzzle = 0;

    public Task()
	{
	}
}

[Serializable]
public class StaticActivity
{
	/// <summary>
	/// Grouping these four tables lets Items hold them as one field and lets Destroy reset them
	/// together.
	/// </summary>
	public List<LevelUp> LevelUpList = new List<LevelUp>();
	public List<LimitToLevelUp> LimitToLevelUpList = new List<LimitToLevelUp>();
	public List<FirstRecharge> FirstRechargeList = new List<FirstRecharge>();
	public List<CollectPuzzle> CollectPuzzleList = new List<CollectPuzzle>();

    public StaticActivity()
	{
	}
}

[Serializable]
public class LevelUp
{
	public int Index = 0;
	public int Level = 0;
	public string Detail;
	public int AwardGold = 0;
	public int AwardCard = 0;

	public LevelUp()
	{
	}
}

[Serializable]
public class LimitToLevelUp
{
	public int Index = 0;
	public int Level = 0;
	public int AwardGold = 0;
	public int AwardCard = 0;
	public int AwardDiamond = 0;
	public string AwardOther;

	public LimitToLevelUp()
	{
	}
}

[Serializable]
public class FirstRecharge
{
	public int Index = 0;
	public int RechargeValue = 0;
	public int AwardGold = 0;
	public int AwardCard = 0;
	public int AwardDiamond = 0;
	public int AwardOtherType = 0;
	public int AwardOtherIndex = 0;

	public FirstRecharge()
	{
	}
}

[Serializable]
public class CollectPuzzle
{
	public int Index = 0;
	public int ExchangeValue = 0;
	public int AwardType = 0;
	public int AwardNum = 0;

	public CollectPuzzle()
	{
	}
}

[Serializable]
public class Effect
{
	public int Index = 0;
    public string Name;
    public string Path;
    public string Pos;
    public string Status;
    public int Price;      // 价格
    public int PriceType;  // 状态 (1.直接购买 2.转盘获得 3.积分购买)
    public int Discount;  // 折扣
    public bool CanBuy;    // 是否购买(0不可购买 1可购买)

    public Effect()
    {
    }
}

[Serializable]
public class KillMessage
{
    public int Index = 0;
    public string Text;
    public KillMessage()
    {
    }
}

[Serializable]
public class HiderThrow
{
	public int Index = 0;
    public string Name;
    public string Path;
    public int Type = 0;
    public int Tag;
    public int Price;      // 价格
    public int PriceType;  // 状态 (1.直接购买 2.转盘获得 3.积分购买)
    public int Discount;  // 折扣
    public bool CanBuy;    // 是否购买(0不可购买 1可购买)

    public HiderThrow()
    {
    }
}


[Serializable]
public class Ghost
{
	public int Index = 0;
    public string Name;
    public string Path;
    public int Tag;
    public int Price;      // 价格
    public int PriceType;  // 状态 (1.直接购买 2.转盘获得 3.积分购买)
    public int Discount;  // 折扣
    public bool CanBuy;    // 是否购买(0不可购买 1可购买)

    public Ghost()
    {
    }
}

[Serializable]
public class TaggerAction
{
	public int Index = 0;
	public string Name;
	public string IconPath;
	public int Level = 0;

	public TaggerAction()
	{
	}
}

[Serializable]
public class ConvenientDialog
{
	public int Index = 0;
	public string Text;

	public ConvenientDialog()
	{
	}
}

[Serializable]
public class Activity
{
	public int Index = 0;
	public string Name;
	public string Title;
	/// <summary>
	/// Activities nest two levels deep. Each Parameter pairs an Amount with its own list of
	/// AwardParameter type/value pairs, so one activity can carry several award sets.
	/// </summary>
	public List<Parameter> ParameterList = new List<Parameter>();

	public Activity()
	{
	}
}

[Serializable]
public class Parameter
{
	public int Amount = 0;
	public List<AwardParameter> AwardParameterList = new List<AwardParameter>();

	public Parameter()
	{
	}
}

[Serializable]
public class AwardParameter
{
	public int Type = 0;
	public int Value = 0;

	public AwardParameter()
	{
	}
}

[Serializable]
public class Channel
{
	/// <summary>
	/// Code is an integer, while ChildCode is text. The advert settings sit alongside the name and
	/// update address in the same entry.
	/// </summary>
	public int Code = 0;
	public string ChildCode;
	public string Name;
	public string UpdateUrl;
    public bool IsWaWaJiOpen;
    public int ShowType;
    public int MaxADWatchNumPerDay;
    public int ADPlatform = 0;

    public Channel()
	{
	}
}

[Serializable]
public class SignIn
{
	/// <summary>
	/// Each sign-in row holds a gold amount together with a separate reward type, a day count and
	/// descriptive text.
	/// </summary>
	public int DayID = 0;
	public int RewardGold = 0;
	public int RewardType = 0;
	public int RewardDay = 0;
	public string RewardDes;

	public SignIn()
	{
	}
}

[Serializable]
public class HSParameter
{
    /// <summary>
    /// Uses the same name, integer value and description shape as SystemParameter, but is kept in
    /// its own list.
    /// </summary>
    public int Index = 0;
    public string Name;
    public int Value = 0;
    public string Description;
    
    public HSParameter()
    {
    }
}

[Serializable]
public class ShopItem
{
    public int Index = 0;
    /// <summary>
    /// Type and Num sit alongside the same pricing fields used by the cosmetic entries. Here every
    /// integer starts at zero and CanBuy starts false.
    /// </summary>
    public int Type = 0;
    public int Num = 0;
    public int Price = 0;
    public int PriceType = 0;
    public int Discount = 0;
    public string Desc;
    public bool CanBuy;
    public ShopItem()
    {

    }
}

[Serializable]
public class SystemParameter
{
    /// <summary>
    /// Unlike HSParameter, these fields have no explicit initializers, but as C# fields they still
    /// default to zero or null.
    /// </summary>
    public int Index;
    public string Name;
    public int Value;
    public string Desc;

    public SystemParameter()
    {

    }
}

[Serializable]
public class DiamondCardDetail
{
    /// <summary>
    /// The price and the three diamond amounts are independent integers. Nothing in the code
    /// relates TotalDiamondNum to the immediate and daily amounts, so any consistency between them
    /// comes only from the data.
    /// </summary>
    public int Index;
    public int Price;
    public int TotalDiamondNum;
    public int DiamondImmediatelyNum;
    public int DailyDiamondNum;
    public string Desc;

    public DiamondCardDetail()
    {

    }
}
