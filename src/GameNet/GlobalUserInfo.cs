using System;
using System.Collections.Generic;
using System.Text;

namespace GameNet
{
	/// <summary>
	/// 用户全局信息 (the logged-in user's data, one instance; filled by the login)
	/// </summary>
	public class GlobalUserInfo
	{
		private static GlobalUserInfo _instance = new GlobalUserInfo();
		private tagGlobalUserData m_kUserData = new tagGlobalUserData();

		/// <summary>
		/// 躲猫猫参数, by HSParameter index (the config table)
		/// </summary>
		public float[] m_fHSParameters = new float[64];

		/// <summary>
		/// 特惠礼包 (sent by the plaza before the logon success)
		/// </summary>
		public List<serverSpecialFavorableInfo> m_SpecialFavorableDetailInfoList = new List<serverSpecialFavorableInfo>();

		/// <summary>
		/// 商城的金币, 钻石和钻石卡 (the config table's ShopItemList by type, and DiamondCardDetailInfo)
		/// </summary>
		public List<ShopItem> m_GoldItemInfoList = new List<ShopItem>();
		public List<ShopItem> m_DiamondItemInfoList = new List<ShopItem>();
		public List<DiamondCardDetail> m_DiamondCardInfoDetailList = new List<DiamondCardDetail>();

		public static GlobalUserInfo GetInstance()
		{
			return _instance;
		}

		public tagGlobalUserData GetGlobalUserData()
		{
			return m_kUserData;
		}

		public static uint getUserID()
		{
			return _instance.m_kUserData.dwUserID;
		}

		public static string getNickName()
		{
			return GBToUtf8(_instance.m_kUserData.szNickName);
		}

		public static int getHeadIndex()
		{
			return _instance.m_kUserData.wHeadPicIdx;
		}

		public static long getUserScore()
		{
			return _instance.m_kUserData.lUserScore;
		}

		public static long getUserInsure()
		{
			return _instance.m_kUserData.lUserInsure;
		}

		public static void setUserScore(long lScore)
		{
			_instance.m_kUserData.lUserScore = lScore;
		}

		public static void setUserInsure(long lInsure)
		{
			_instance.m_kUserData.lUserInsure = lInsure;
		}

		public static void setUserCardPack(long lCardPack)
		{
			_instance.m_kUserData.lCardPack = lCardPack;
		}

		public static long getUserCardPack()
		{
			return _instance.m_kUserData.lCardPack;
		}

		public static uint getUserCarbon()
		{
			return _instance.m_kUserData.dwCarbon;
		}

		public static void setUserCarbon(uint dwCarbon)
		{
			_instance.m_kUserData.dwCarbon = dwCarbon;
		}

		public static byte getGender()
		{
			return _instance.m_kUserData.cbGender;
		}

		/// <summary>
		/// 今天是否已签到
		/// </summary>
		public static bool ISTodayCheckedOfSignIn()
		{
			return _instance.m_kUserData.bTodayCheckedOfSignIn;
		}

		/// <summary>
		/// UTF8 转 GBK, as a fixed-size field of a message (cut to the size, padded with NULs)
		/// </summary>
		public static byte[] Utf8ToGB(string strText, int size)
		{
			byte[] szText = new byte[size];
			byte[] kText = Encoding.GetEncoding(936).GetBytes(strText ?? "");
			Buffer.BlockCopy(kText, 0, szText, 0, Math.Min(kText.Length, size));
			return szText;
		}

		/// <summary>
		/// GBK 转 UTF8, up to the first NUL
		/// </summary>
		public static string GBToUtf8(byte[] szText)
		{
			int len = Array.IndexOf(szText, (byte)0);
			return Encoding.GetEncoding(936).GetString(szText, 0, len < 0 ? szText.Length : len);
		}
	}
}
