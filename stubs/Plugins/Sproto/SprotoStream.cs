// Stand-in for the sproto C# runtime (written from the generated SprotoType callers): a growable byte buffer.
using System;
using System.IO;

namespace Sproto
{
    public class SprotoStream
    {
        private byte[] buffer;
        private int pos;
        private int length;

        public SprotoStream() : this(128) { }

        public SprotoStream(int capacity)
        {
            buffer = new byte[Math.Max(capacity, 16)];
        }

        // The bytes written so far (Length of them are valid).
        public byte[] Buffer
        {
            get { return buffer; }
        }

        public int Length
        {
            get { return length; }
        }

        public int Position
        {
            get { return pos; }
        }

        public int Seek(int offset, SeekOrigin loc)
        {
            switch (loc)
            {
                case SeekOrigin.Begin:
                    pos = offset;
                    break;
                case SeekOrigin.Current:
                    pos += offset;
                    break;
                case SeekOrigin.End:
                    pos = length + offset;
                    break;
            }
            Expand(pos);
            return pos;
        }

        public void WriteByte(byte v)
        {
            Expand(pos + 1);
            buffer[pos++] = v;
            if (pos > length)
            {
                length = pos;
            }
        }

        public void Write(byte[] data, int offset, int count)
        {
            Expand(pos + count);
            Array.Copy(data, offset, buffer, pos, count);
            pos += count;
            if (pos > length)
            {
                length = pos;
            }
        }

        // Copies the valid bytes out.
        public byte[] ToArray()
        {
            byte[] result = new byte[length];
            Array.Copy(buffer, result, length);
            return result;
        }

        public byte this[int i]
        {
            get { return buffer[i]; }
            set { buffer[i] = value; }
        }

        private void Expand(int size)
        {
            if (size <= buffer.Length)
            {
                return;
            }
            int n = buffer.Length;
            while (n < size)
            {
                n *= 2;
            }
            Array.Resize(ref buffer, n);
        }
    }
}
