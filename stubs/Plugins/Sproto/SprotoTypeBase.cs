// Stand-in for the sproto C# runtime (written from the generated SprotoType callers): base of the
// generated message types.
namespace Sproto
{
    public abstract class SprotoTypeBase
    {
        protected SprotoTypeFieldOP has_field;
        protected SprotoTypeSerialize serialize;
        protected SprotoTypeDeserialize deserialize;

        public SprotoTypeBase(int max_field_count)
        {
            has_field = new SprotoTypeFieldOP(max_field_count);
            serialize = new SprotoTypeSerialize(max_field_count);
            deserialize = new SprotoTypeDeserialize();
        }

        // Decode side: the derived constructor calls decode() next.
        public SprotoTypeBase(int max_field_count, byte[] buffer) : this(max_field_count)
        {
            deserialize.init(buffer);
        }

        public abstract int encode(SprotoStream stream);

        protected abstract void decode();

        // Encodes into a fresh buffer and returns the bytes.
        public byte[] encode()
        {
            SprotoStream stream = new SprotoStream();
            encode(stream);
            return stream.ToArray();
        }
    }
}
