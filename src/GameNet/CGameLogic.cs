using System;
using UnityEngine;

namespace GameNet
{
	internal class CGameLogic
	{
		private static CGameLogic ms_pkInstance;
		protected byte m_cbMagicIndex;
		protected static byte[] m_cbCardDataArray = new byte[136];

		private CGameLogic()
		{
			this.m_cbMagicIndex = 34;
		}

		public static CGameLogic Instance()
		{
			if (CGameLogic.ms_pkInstance == null)
			{
				CGameLogic.ms_pkInstance = new CGameLogic();
			}
			return CGameLogic.ms_pkInstance;
		}

		public bool RemoveValueCard(ref byte[] cbCardData, byte cbCardCount, byte[] cbRemoveCard, byte cbRemoveCount)
		{
			byte b = 0;
			byte[] array = new byte[17];
			if (cbCardCount > array.Length)
			{
				return false;
			}
			Buffer.BlockCopy(cbCardData, 0, array, 0, (int)cbCardCount);
			for (byte b2 = 0; b2 < cbRemoveCount; b2 += 1)
			{
				for (byte b3 = 0; b3 < cbCardCount; b3 += 1)
				{
					if (cbRemoveCard[(int)b2] == array[(int)b3])
					{
						b += 1;
						array[(int)b3] = 0;
						break;
					}
				}
			}
			if (b != cbRemoveCount)
			{
				return false;
			}
			byte b4 = 0;
			for (byte b5 = 0; b5 < cbCardCount; b5 += 1)
			{
				if (array[(int)b5] != 0)
				{
					byte[] array2 = cbCardData;
					byte b6 = b4;
					b4 = (byte)(b6 + 1);
					array2[(int)b6] = array[(int)b5];
				}
			}
			while (b4 < 17)
			{
				byte[] array2 = cbCardData;
				byte b6 = b4;
				b4 = (byte)(b6 + 1);
				array2[(int)b6] = 0;
			}
			return true;
		}

		public byte RemoveValueCardAll(ref byte[] cbCardData, byte cbCardCount, byte cbRemoveCard)
		{
			byte[] array = new byte[34];
			this.SwitchToCardIndex(cbCardData, cbCardCount, ref array);
			byte[] array2 = new byte[34];
			byte typeCount = array[(int)this.SwitchToCardIndex(cbRemoveCard)];
			for (int i = 0; i < (int)typeCount; i++)
			{
				array2[i] = cbRemoveCard;
			}
			this.RemoveValueCard(ref cbCardData, cbCardCount, array2, typeCount);
			return (byte)(cbCardCount - typeCount);
		}

		public bool RemoveValueCardOne(ref byte[] cbCardData, byte cbCardCount, byte cbRemoveCard)
		{
			byte[] array = new byte[]
			{
				cbRemoveCard
			};
			return this.RemoveValueCard(ref cbCardData, cbCardCount, array, 1);
		}

		public byte SwitchToCardIndex(byte cbCardData)
		{
			return (byte)(((cbCardData & 240) >> 4) * 9 + (cbCardData & 15) - 1);
		}

		public byte SwitchToCardIndex(byte[] cbCardData, byte cbCardCount, ref byte[] cbCardIndex)
		{
			for (byte b = 0; b < cbCardCount; b += 1)
			{
				int num = (int)this.SwitchToCardIndex(cbCardData[(int)b]);
				cbCardIndex[num] += 1;
			}
			return cbCardCount;
		}

		public bool SortCardList(ref byte[] cbCardData, byte cbCardCount)
		{
			if (cbCardCount == 0 || cbCardCount > 17)
			{
				return false;
			}
			int num = 0;
			for (int i = 0; i < (int)cbCardCount; i++)
			{
				if (cbCardData[i] == 55)
				{
					num++;
					cbCardData[i] = 0;
				}
			}
			bool flag = true;
			byte b = 0;
			byte b2 = (byte)(cbCardCount - 1);
			do
			{
				flag = true;
				for (byte b3 = 0; b3 < b2; b3 += 1)
				{
					if (cbCardData[(int)b3] != 55)
					{
						if (cbCardData[(int)b3] > cbCardData[(int)(b3 + 1)])
						{
							flag = false;
							b = cbCardData[(int)b3];
							cbCardData[(int)b3] = cbCardData[(int)(b3 + 1)];
							cbCardData[(int)(b3 + 1)] = b;
						}
					}
				}
				b2 -= 1;
			}
			while (!flag);
			for (int j = 0; j < num; j++)
			{
				cbCardData[j] = 55;
			}
			Debug.Log("Card Sorted now " + cbCardCount);
			return true;
		}
	}
}
