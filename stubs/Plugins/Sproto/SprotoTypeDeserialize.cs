// Stand-in for the sproto C# runtime (written from the generated SprotoType callers): reads one struct
// of the sproto wire format (see SprotoTypeSerialize for the layout).
using System;

namespace Sproto
{
    public class SprotoTypeDeserialize
    {
        private byte[] data;
        private int headerPos;    // next slot
        private int slotsLeft;
        private int dataPos;      // next block of the data part
        private int tag;
        private ushort slot;
        private int valuePos;     // start of the current field's block
        private int valueSize;

        public SprotoTypeDeserialize()
        {
        }

        public SprotoTypeDeserialize(byte[] data)
        {
            init(data);
        }

        public void init(byte[] data, int offset = 0)
        {
            this.data = data;
            if (data.Length - offset < 2)
            {
                throw new ArgumentException("sproto: buffer too short");
            }
            slotsLeft = ReadUInt16(offset);
            headerPos = offset + 2;
            dataPos = headerPos + slotsLeft * 2;
            if (dataPos > data.Length)
            {
                throw new ArgumentException("sproto: header out of range");
            }
            tag = -1;
        }

        // Tag of the next present field, -1 at the end.
        public int read_tag()
        {
            while (slotsLeft > 0)
            {
                slot = ReadUInt16(headerPos);
                headerPos += 2;
                slotsLeft--;
                if ((slot & 1) != 0)
                {
                    tag += (slot + 1) / 2;
                    continue;
                }
                tag++;
                if (slot == 0)
                {
                    if (dataPos + 4 > data.Length)
                    {
                        throw new ArgumentException("sproto: data out of range");
                    }
                    valueSize = (int)ReadUInt32(dataPos);
                    valuePos = dataPos + 4;
                    dataPos = valuePos + valueSize;
                    if (valueSize < 0 || dataPos > data.Length)
                    {
                        throw new ArgumentException("sproto: data out of range");
                    }
                }
                return tag;
            }
            return -1;
        }

        /// <summary>
        /// This stub can read only integer fields, while the sproto C# runtime also reads strings,
        /// booleans, lists and nested structs.
        /// </summary>
        public long read_integer()
        {
            if (slot != 0)
            {
                return slot / 2 - 1;
            }
            if (valueSize == 4)
            {
                return (int)ReadUInt32(valuePos);
            }
            if (valueSize == 8)
            {
                return (long)((ulong)ReadUInt32(valuePos) | ((ulong)ReadUInt32(valuePos + 4) << 32));
            }
            throw new ArgumentException("sproto: bad integer size " + valueSize);
        }

        // The field's block (if any) is already passed by read_tag.
        public void read_unknow_data()
        {
        }

        private ushort ReadUInt16(int p)
        {
            return (ushort)(data[p] | (data[p + 1] << 8));
        }

        private uint ReadUInt32(int p)
        {
            return (uint)(data[p] | (data[p + 1] << 8) | (data[p + 2] << 16) | (data[p + 3] << 24));
        }
    }
}
