// Stand-in for the sproto C# runtime (written from the generated SprotoType callers): a growable byte buffer.
using System;

namespace Sproto
{
    public class SprotoStream
    {
        private byte[] buffer = new byte[128];
        private int pos;

        public int Position
        {
            get { return pos; }
        }

        public void WriteByte(byte v)
        {
            Expand(pos + 1);
            buffer[pos++] = v;
        }

        public void Write(byte[] data, int offset, int count)
        {
            Expand(pos + count);
            Array.Copy(data, offset, buffer, pos, count);
            pos += count;
        }

        // The bytes written so far.
        public byte[] ToArray()
        {
            byte[] result = new byte[pos];
            Array.Copy(buffer, result, pos);
            return result;
        }

        private void Expand(int size)
        {
            if (size > buffer.Length)
            {
                Array.Resize(ref buffer, Math.Max(size, buffer.Length * 2));
            }
        }
    }
}
