// Stand-in for the sproto C# runtime (written from the generated SprotoType callers): writes one struct
// in the sproto wire format. Header: field count (16-bit LE), then one 16-bit slot per field; an even
// non-zero slot holds a small integer as (v+1)*2, an odd slot skips (slot+1)/2 tags, 0 means the value
// is in the data part, which follows the header as blocks of a 32-bit LE length and the bytes.
using System;
using System.Collections.Generic;
using System.IO;

namespace Sproto
{
    public class SprotoTypeSerialize
    {
        private readonly List<ushort> slots = new List<ushort>();
        private readonly MemoryStream data = new MemoryStream();
        private SprotoStream stream;
        private int lastTag = -1;

        public SprotoTypeSerialize(int max_field_count)
        {
        }

        public void open(SprotoStream stream)
        {
            this.stream = stream;
            slots.Clear();
            data.SetLength(0);
            lastTag = -1;
        }

        public void write_integer(long value, int tag)
        {
            SkipTo(tag);
            if (value >= 0 && value < 0x7fff)
            {
                slots.Add((ushort)((value + 1) * 2));
            }
            else
            {
                slots.Add(0);
                if (value >= int.MinValue && value <= int.MaxValue)
                {
                    WriteUInt32(4);
                    WriteUInt32((uint)(int)value);
                }
                else
                {
                    WriteUInt32(8);
                    WriteUInt32((uint)value);
                    WriteUInt32((uint)(value >> 32));
                }
            }
        }

        // Writes header and data to the stream; returns the bytes written.
        public int close()
        {
            int start = stream.Position;
            stream.WriteByte((byte)(slots.Count & 0xff));
            stream.WriteByte((byte)(slots.Count >> 8));
            foreach (ushort s in slots)
            {
                stream.WriteByte((byte)(s & 0xff));
                stream.WriteByte((byte)(s >> 8));
            }
            stream.Write(data.GetBuffer(), 0, (int)data.Length);
            return stream.Position - start;
        }

        private void SkipTo(int tag)
        {
            if (tag <= lastTag)
            {
                throw new ArgumentException("sproto: fields must be written in tag order");
            }
            int gap = tag - lastTag - 1;
            if (gap > 0)
            {
                slots.Add((ushort)(gap * 2 - 1));
            }
            lastTag = tag;
        }

        private void WriteUInt32(uint v)
        {
            data.WriteByte((byte)v);
            data.WriteByte((byte)(v >> 8));
            data.WriteByte((byte)(v >> 16));
            data.WriteByte((byte)(v >> 24));
        }
    }
}
