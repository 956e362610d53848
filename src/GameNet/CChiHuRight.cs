/*
 * Holds a set of win-right flags as an array of 28-bit words and combines them with plain uint
 * flags through & and |. The top four bits of an incoming value pick the word it targets, matched
 * against a shared static mask table that the parameterless constructor fills once. IsValidRight
 * accepts only values whose top bits match a table entry. A value whose complement is valid is
 * read as a negation, which lets & clear rights. With MAX_RIGHT_COUNT at 1 the table's only entry
 * is zero, so every flag lands in word 0.
 */
using System;

namespace GameNet
{
	internal class CChiHuRight
	{
		private uint[] m_dwRight = new uint[HNMJLogic_Defines.MAX_RIGHT_COUNT];

		private static bool m_bInit = false;

		/// <summary>
		/// Entry 0 is zero and each later entry i is 2^(i-1) shifted into the top four bits, so
		/// entry 1 would be 0x10000000.
		/// </summary>
		private static uint[] m_dwRightMask = new uint[HNMJLogic_Defines.MAX_RIGHT_COUNT];

		public CChiHuRight()
		{
			if (!CChiHuRight.m_bInit)
			{
				CChiHuRight.m_bInit = true;
				for (byte i = 0; i < CChiHuRight.m_dwRightMask.Length; i++)
				{
					if (i == 0)
					{
						CChiHuRight.m_dwRightMask[i] = 0u;
					}
					else
					{
						CChiHuRight.m_dwRightMask[i] = (uint)Math.Pow(2.0, i - 1) << 28;
					}
				}
			}
		}

		public CChiHuRight(uint dwRight)
		{
			uint dwFill = 0u;
			if (!this.IsValidRight(dwRight))
			{
				// A value with all top bits set, such as ~CHR_ZI_MO, is taken as its complement,
				// and every untargeted word is filled with all 28 low bits.
				if (!this.IsValidRight(~dwRight))
				{
					return;
				}
				dwRight = ~dwRight;
				dwFill = 268435455u;
			}
			for (byte i = 0; i < CChiHuRight.m_dwRightMask.Length; i++)
			{
				// Word 0 also takes any value below 0x10000000, that is, one with no slot bits
				// set.
				if ((dwRight & CChiHuRight.m_dwRightMask[i]) != 0u || (i == 0 && dwRight < 268435456u))
				{
					this.m_dwRight[i] = (dwRight & 268435455u);
				}
				else
				{
					this.m_dwRight[i] = dwFill;
				}
			}
		}

		public void CloneFrom(CChiHuRight other)
		{
			Array.Copy(other.m_dwRight, 0, this.m_dwRight, 0, other.m_dwRight.Length);
		}

		public static CChiHuRight operator &(CChiHuRight chr, uint dwRight)
		{
			CChiHuRight chrResult = new CChiHuRight();
			chrResult.CloneFrom(chr);
			bool bInverted = false;
			if (!chrResult.IsValidRight(dwRight))
			{
				if (!chrResult.IsValidRight(~dwRight))
				{
					return chrResult;
				}
				// Since ~dwRight passed the check, dwMask is zero here and dwRight keeps only its
				// low bits; for example ~CHR_ZI_MO becomes 0x0EFFFFFF, so the AND clears bit 24
				// alone.
				uint dwMask = ~dwRight & 4026531840u;
				uint dwBits = dwRight & 268435455u;
				dwRight = (dwMask | dwBits);
				bInverted = true;
			}
			for (byte i = 0; i < CChiHuRight.m_dwRightMask.Length; i++)
			{
				if ((dwRight & CChiHuRight.m_dwRightMask[i]) != 0u || (i == 0 && dwRight < 268435456u))
				{
					chrResult.m_dwRight[i] &= (dwRight & 268435455u);
				}
				else if (!bInverted)
				{
					// For a negation, untargeted words keep their rights, while a plain AND zeroes
					// them.
					chrResult.m_dwRight[i] = 0u;
				}
			}
			return chrResult;
		}

		public static CChiHuRight operator |(CChiHuRight chr, uint dwRight)
		{
			CChiHuRight chrResult = new CChiHuRight();
			chrResult.CloneFrom(chr);
			// Values with any top bit set are ignored, and an unchanged copy is returned.
			if (!chrResult.IsValidRight(dwRight))
			{
				return chrResult;
			}
			for (byte i = 0; i < CChiHuRight.m_dwRightMask.Length; i++)
			{
				if ((dwRight & CChiHuRight.m_dwRightMask[i]) != 0u || (i == 0 && dwRight < 268435456u))
				{
					chrResult.m_dwRight[i] |= (dwRight & 268435455u);
				}
			}
			return chrResult;
		}

		public bool IsEmpty()
		{
			for (byte i = 0; i < this.m_dwRight.Length; i++)
			{
				if (this.m_dwRight[i] != 0u)
				{
					return false;
				}
			}
			return true;
		}

		public void SetEmpty()
		{
			Array.Clear(this.m_dwRight, 0, this.m_dwRight.Length);
		}

		public byte GetRightData(ref uint[] dwRight, byte cbMaxCount)
		{
			// Returns 0 and copies nothing when the caller's buffer is too small.
			if (cbMaxCount < this.m_dwRight.Length)
			{
				return 0;
			}
			Array.Copy(this.m_dwRight, 0, dwRight, 0, this.m_dwRight.Length);
			return (byte)this.m_dwRight.Length;
		}

		public bool SetRightData(uint[] dwRight, byte cbRightCount)
		{
			if (cbRightCount > this.m_dwRight.Length)
			{
				return false;
			}
			// Words past cbRightCount end up zero.
			Array.Clear(this.m_dwRight, 0, this.m_dwRight.Length);
			Array.Copy(dwRight, 0, this.m_dwRight, 0, cbRightCount);
			return true;
		}

		private bool IsValidRight(uint dwRight)
		{
			uint dwMask = dwRight & 4026531840u;
			for (byte i = 0; i < CChiHuRight.m_dwRightMask.Length; i++)
			{
				if (CChiHuRight.m_dwRightMask[i] == dwMask)
				{
					return true;
				}
			}
			return false;
		}
	}
}
