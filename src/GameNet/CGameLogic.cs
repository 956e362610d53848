/*
 * Card-hand helpers shared through a lazily created singleton. Card bytes map to an index from 0
 * to 33 as the suit nibble times 9 plus the face value minus 1. The remove helpers all funnel into
 * RemoveValueCard, which works on a 17-slot copy so that a failed removal leaves the hand
 * untouched. SortCardList orders a hand ascending while keeping cards of value 55 at the front.
 */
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
			byte cbDeleteCount = 0;
			// Hands are capped at 17 cards, and the caller's array must hold at least 17 entries
			// because its tail is zero-filled.
			byte[] cbTempCardData = new byte[17];
			if (cbCardCount > cbTempCardData.Length)
			{
				return false;
			}
			Buffer.BlockCopy(cbCardData, 0, cbTempCardData, 0, cbCardCount);
			for (byte i = 0; i < cbRemoveCount; i++)
			{
				for (byte j = 0; j < cbCardCount; j++)
				{
					// Each removal entry consumes one matching card, so duplicates in cbRemoveCard
					// need as many duplicates in the hand.
					if (cbRemoveCard[i] == cbTempCardData[j])
					{
						cbDeleteCount++;
						cbTempCardData[j] = 0;
						break;
					}
				}
			}
			// If any card is missing, the hand is left as it was, because only the copy was
			// zeroed.
			if (cbDeleteCount != cbRemoveCount)
			{
				return false;
			}
			byte cbCardPos = 0;
			for (byte i = 0; i < cbCardCount; i++)
			{
				if (cbTempCardData[i] != 0)
				{
					cbCardData[cbCardPos++] = cbTempCardData[i];
				}
			}
			while (cbCardPos < 17)
			{
				cbCardData[cbCardPos++] = 0;
			}
			return true;
		}

		public byte RemoveValueCardAll(ref byte[] cbCardData, byte cbCardCount, byte cbRemoveCard)
		{
			byte[] cbCardIndex = new byte[34];
			this.SwitchToCardIndex(cbCardData, cbCardCount, ref cbCardIndex);
			byte[] cbRemoveCardData = new byte[34];
			// Counts how many copies of the card the hand holds, so three of 0x11 gives 3 and all
			// three are removed. The removal's result is not checked.
			byte typeCount = cbCardIndex[this.SwitchToCardIndex(cbRemoveCard)];
			for (int i = 0; i < typeCount; i++)
			{
				cbRemoveCardData[i] = cbRemoveCard;
			}
			this.RemoveValueCard(ref cbCardData, cbCardCount, cbRemoveCardData, typeCount);
			return (byte)(cbCardCount - typeCount);
		}

		public bool RemoveValueCardOne(ref byte[] cbCardData, byte cbCardCount, byte cbRemoveCard)
		{
			byte[] cbRemoveCardData = new byte[]
			{
				cbRemoveCard
			};
			return this.RemoveValueCard(ref cbCardData, cbCardCount, cbRemoveCardData, 1);
		}

		public byte SwitchToCardIndex(byte cbCardData)
		{
			// For example, 0x29 gives 2*9+9-1 = 26 and 0x01 gives 0.
			return (byte)(((cbCardData & HNMJLogic_Defines.MASK_COLOR) >> 4) * 9 + (cbCardData & HNMJLogic_Defines.MASK_VALUE) - 1);
		}

		public byte SwitchToCardIndex(byte[] cbCardData, byte cbCardCount, ref byte[] cbCardIndex)
		{
			// Adds to the counts already in cbCardIndex, so the caller passes a zeroed array.
			for (byte i = 0; i < cbCardCount; i++)
			{
				int index = this.SwitchToCardIndex(cbCardData[i]);
				cbCardIndex[index] += 1;
			}
			return cbCardCount;
		}

		public bool SortCardList(ref byte[] cbCardData, byte cbCardCount)
		{
			if (cbCardCount == 0 || cbCardCount > 17)
			{
				return false;
			}
			int magicCount = 0;
			for (int i = 0; i < cbCardCount; i++)
			{
				// Cards of value 55 are set to 0 so that the sort moves them to the front, and
				// they are written back there afterward.
				if (cbCardData[i] == 55)
				{
					magicCount++;
					cbCardData[i] = 0;
				}
			}
			bool bSorted = true;
			byte cbSwapCard = 0;
			byte cbLast = (byte)(cbCardCount - 1);
			do
			{
				bSorted = true;
				for (byte i = 0; i < cbLast; i++)
				{
					if (cbCardData[i] != 55)
					{
						if (cbCardData[i] > cbCardData[i + 1])
						{
							bSorted = false;
							cbSwapCard = cbCardData[i];
							cbCardData[i] = cbCardData[i + 1];
							cbCardData[i + 1] = cbSwapCard;
						}
					}
				}
				// Each pass settles the largest remaining card at the end, so the range to scan
				// shrinks by one.
				cbLast -= 1;
			}
			while (!bSorted);
			for (int j = 0; j < magicCount; j++)
			{
				cbCardData[j] = 55;
			}
			Debug.Log("Card Sorted now " + cbCardCount);
			return true;
		}
	}
}
