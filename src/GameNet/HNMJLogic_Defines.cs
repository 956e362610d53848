/*
 * Shared constants for card encoding, player action flags and win-right flags, used by CGameLogic
 * and CChiHuRight.
 */
namespace GameNet
{
	public class HNMJLogic_Defines
	{
		/// <summary>
		/// A card byte keeps its suit in the high nibble and its face value in the low nibble, and
		/// SwitchToCardIndex uses both masks.
		/// </summary>
		public const int MASK_COLOR = 240;
		public const int MASK_VALUE = 15;
		/// <summary>
		/// Each action flag is a single bit, so several can be ORed into one mask.
		/// </summary>
		public const int WIK_NULL = 0;
		public const int WIK_LEFT = 1;
		public const int WIK_CENTER = 2;
		public const int WIK_RIGHT = 4;
		public const int WIK_PENG = 8;
		public const int WIK_GANG = 16;
		public const int WIK_XIAO_HU = 32;
		public const int WIK_CHI_HU = 64;
		public const int WIK_ZI_MO = 128;
		/// <summary>
		/// Shares the value 32 with WIK_XIAO_HU, so a mask cannot tell the two apart by bit alone.
		/// </summary>
		public const int WIK_GANG_YAOSHAIZI = 32;
		public const int CHK_NULL = 0;
		public const int CHK_CHI_HU = 1;
		/// <summary>
		/// All win-right flags fit within the low 28 bits that CChiHuRight stores, clear of its
		/// top-four-bit slot tag.
		/// </summary>
		public const int CHR_BA_DUI = 1;
		public const int CHR_BAO_TOU = 2;
		public const int CHR_PIAO_CAI_YI = 4;
		public const int CHR_PIAO_CAI_ER = 8;
		public const int CHR_PIAO_CAI_SAN = 16;
		public const int CHR_GANG_KAI = 32;
		public const int CHR_GANG_BAO = 64;
		public const int CHR_PIAO_GANG = 128;
		public const int CHR_GANG_PIAO = 256;
		public const int CHR_SHI_SAN_BU_DA = 512;
		public const int CHR_QING_YI_SE = 1024;
		public const int CHR_QING_FENG_ZI = 2048;
		public const int CHR_QIANG_GANG_HU = 4096;
		public const int CHR_SHI_SAN_BU_DA_QIANG_GANG = 8192;
		public const int CHR_QIANG_PIAO_GANG = 16384;
		public const int CHR_BA_DUI_ZI_PIAO_CAI = 32768;
		public const int CHR_QING_YI_SE_PIAO_CAI = 65536;
		public const int CHR_QING_BA_DUI_PIAO_CAI = 131072;
		public const int CHR_QING_YI_SE_QIANGGANG = 262144;
		public const int CHR_ZI_MO = 16777216;
		public const int CHR_SHU_FAN = 33554432;

		public const int HEAP_FULL_COUNT = 26;

		/// <summary>
		/// Sets the length of CChiHuRight's rights and mask arrays; at 1 there is a single slot,
		/// whose mask is zero.
		/// </summary>
		public const int MAX_RIGHT_COUNT = 1;
	}
}
