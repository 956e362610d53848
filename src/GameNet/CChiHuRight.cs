using System;

namespace GameNet
{
	internal class CChiHuRight
	{
		private uint[] m_dwRight = new uint[1];

		private static bool m_bInit = false;

		private static uint[] m_dwRightMask = new uint[1];

		public CChiHuRight()
		{
			if (!CChiHuRight.m_bInit)
			{
				CChiHuRight.m_bInit = true;
				for (byte b = 0; b < CChiHuRight.m_dwRightMask.Length; b += 1)
				{
					if (b == 0)
					{
						CChiHuRight.m_dwRightMask[(int)b] = 0u;
					}
					else
					{
						CChiHuRight.m_dwRightMask[(int)b] = (uint)Math.Pow(2.0, (double)(b - 1)) << 28;
					}
				}
			}
		}

		public CChiHuRight(uint dwRight)
		{
			uint num = 0u;
			if (!this.IsValidRight(dwRight))
			{
				if (!this.IsValidRight(~dwRight))
				{
					return;
				}
				dwRight = ~dwRight;
				num = 268435455u;
			}
			for (byte b = 0; b < CChiHuRight.m_dwRightMask.Length; b += 1)
			{
				if ((dwRight & CChiHuRight.m_dwRightMask[(int)b]) != 0u || (b == 0 && dwRight < 268435456u))
				{
					this.m_dwRight[(int)b] = (dwRight & 268435455u);
				}
				else
				{
					this.m_dwRight[(int)b] = num;
				}
			}
		}

		public void CloneFrom(CChiHuRight other)
		{
			Array.Copy(other.m_dwRight, 0, this.m_dwRight, 0, other.m_dwRight.Length);
		}

		public static CChiHuRight operator &(CChiHuRight chr, uint dwRight)
		{
			CChiHuRight cChiHuRight = new CChiHuRight();
			cChiHuRight.CloneFrom(chr);
			bool flag = false;
			if (!cChiHuRight.IsValidRight(dwRight))
			{
				if (!cChiHuRight.IsValidRight(~dwRight))
				{
					return cChiHuRight;
				}
				uint num = ~dwRight & 4026531840u;
				uint num2 = dwRight & 268435455u;
				dwRight = (num | num2);
				flag = true;
			}
			for (byte b = 0; b < CChiHuRight.m_dwRightMask.Length; b += 1)
			{
				if ((dwRight & CChiHuRight.m_dwRightMask[(int)b]) != 0u || (b == 0 && dwRight < 268435456u))
				{
					cChiHuRight.m_dwRight[(int)b] &= (dwRight & 268435455u);
				}
				else if (!flag)
				{
					cChiHuRight.m_dwRight[(int)b] = 0u;
				}
			}
			return cChiHuRight;
		}

		public static CChiHuRight operator |(CChiHuRight chr, uint dwRight)
		{
			CChiHuRight cChiHuRight = new CChiHuRight();
			cChiHuRight.CloneFrom(chr);
			if (!cChiHuRight.IsValidRight(dwRight))
			{
				return cChiHuRight;
			}
			for (byte b = 0; b < CChiHuRight.m_dwRightMask.Length; b += 1)
			{
				if ((dwRight & CChiHuRight.m_dwRightMask[(int)b]) != 0u || (b == 0 && dwRight < 268435456u))
				{
					cChiHuRight.m_dwRight[(int)b] |= (dwRight & 268435455u);
				}
			}
			return cChiHuRight;
		}

		public bool IsEmpty()
		{
			for (byte b = 0; b < this.m_dwRight.Length; b += 1)
			{
				if (this.m_dwRight[(int)b] != 0u)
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
			Array.Clear(this.m_dwRight, 0, this.m_dwRight.Length);
			Array.Copy(dwRight, 0, this.m_dwRight, 0, (int)cbRightCount);
			return true;
		}

		private bool IsValidRight(uint dwRight)
		{
			uint num = dwRight & 4026531840u;
			for (byte b = 0; b < CChiHuRight.m_dwRightMask.Length; b += 1)
			{
				if (CChiHuRight.m_dwRightMask[(int)b] == num)
				{
					return true;
				}
			}
			return false;
		}
	}
}
