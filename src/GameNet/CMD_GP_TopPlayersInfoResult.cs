/*
 * Decodes a top-players ranking reply from a raw byte buffer. StreamValue reads the header fields
 * in declared order, then the time struct and up to 50 ranking items, each turned into a struct by
 * StructConverterByteArray.BytesToStruct. The item count is clamped to what the buffer can hold,
 * so the array length always equals wItemCount afterward.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace GameNet {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CMD_GP_TopPlayersInfoResult {
        public uint lResultCode;
        public byte cbRankBoardType;
        public ushort wItemCount;
        public systemtime UpdateTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public TopPlayersInfoItem[] TopPlayersInfoItems;
        public void StreamValue(byte[] kData, int dataSize) {
            int kPos = 0;

            // BitConverter reads in the machine's byte order.
            lResultCode = BitConverter.ToUInt32(kData, kPos);
            kPos += sizeof(System.UInt32);

            cbRankBoardType = kData[kPos];
            kPos += sizeof(byte);

            wItemCount = BitConverter.ToUInt16(kData, kPos);
            kPos += sizeof(System.UInt16);

            Type kTimeType = typeof(systemtime);
            int timeSize = Marshal.SizeOf(UpdateTime);
            byte[] kTimeBytes = new byte[timeSize];
            Buffer.BlockCopy (kData, kPos, kTimeBytes, 0, timeSize);
            UpdateTime = (systemtime)StructConverterByteArray.BytesToStruct(kTimeBytes, kTimeType);
            kPos += timeSize;

            Type kItemType = typeof(TopPlayersInfoItem);
            int itemSize = Marshal.SizeOf(kItemType);
            int kEnd = Math.Min(dataSize, kData.Length);
            int kAvailable = (kEnd > kPos && itemSize > 0) ? (kEnd - kPos) / itemSize : 0;
            // Example: with 50 bytes left after the header and a 20-byte item, kAvailable is 2. A
            // declared count of 5 then becomes 2, and wItemCount is overwritten with that value.
            int kCount = Math.Min(Math.Min((int)wItemCount, 50), kAvailable);
            wItemCount = (ushort)kCount;
            TopPlayersInfoItems = new TopPlayersInfoItem[wItemCount];
            for (int tcount = 0; tcount < wItemCount; tcount++) {
                byte[] kItemBytes = new byte[itemSize];
                Buffer.BlockCopy (kData, kPos, kItemBytes, 0, itemSize);
                TopPlayersInfoItems[tcount] = (TopPlayersInfoItem)StructConverterByteArray.BytesToStruct(kItemBytes, kItemType);
                kPos += itemSize;
            }
        }
        

    }
  
}
