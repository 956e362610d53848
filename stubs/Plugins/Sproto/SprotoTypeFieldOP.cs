// Stand-in for the sproto C# runtime (written from the generated SprotoType callers): which fields are set.
namespace Sproto
{
    public class SprotoTypeFieldOP
    {
        private readonly bool[] bits;

        public SprotoTypeFieldOP(int max_field_count)
        {
            bits = new bool[max_field_count];
        }

        public bool has_field(int idx)
        {
            return bits[idx];
        }

        public void set_field(int idx, bool has)
        {
            bits[idx] = has;
        }
    }
}
