/*
 * Message with three optional integer fields, playerIndex, x and y under tags 0 to 2, converted to
 * and from the Sproto wire form through SprotoTypeBase. Setters record presence in has_field, and
 * encode writes only present fields. The buffer constructor decodes at once through the same
 * setters, so decoded fields count as present.
 */
using Sproto;

namespace SprotoType
{
    public class ControlMsg : SprotoTypeBase
    {
        /// <summary>
        /// Slot count passed to the base, matching tags 0 to 2.
        /// </summary>
        private static int max_field_count = 3;
        public ControlMsg() : base(max_field_count) { }

        public ControlMsg(byte[] buffer) : base(max_field_count, buffer)
        {
            decode();
        }

        private long _playerIndex;
        public long playerIndex
        {
            get
            {
                return _playerIndex;
            }
            set
            {
                // Setting the value marks tag 0 present so encode includes it, even when it is 0.
                base.has_field.set_field(0, true);
                _playerIndex = value;
            }
        }

        public bool HasPlayerIndex
        {
            get
            {
                return base.has_field.has_field(0);
            }
        }

        private long _x;
        public long x
        {
            get
            {
                return _x;
            }
            set
            {
                base.has_field.set_field(1, true);
                _x = value;
            }
        }

        public bool HasX
        {
            get
            {
                return base.has_field.has_field(1);
            }
        }

        private long _y;
        public long y
        {
            get
            {
                return _y;
            }
            set
            {
                base.has_field.set_field(2, true);
                _y = value;
            }
        }

        public bool HasY
        {
            get
            {
                return base.has_field.has_field(2);
            }
        }

        protected override void decode()
        {
            int tag = -1;
            // Loops until read_tag returns -1; any other tag goes to read_unknow_data.
            while (-1 != (tag = deserialize.read_tag()))
            {
                switch (tag)
                {
                    case 0:
                        playerIndex = this.deserialize.read_integer();
                        break;
                    case 1:
                        x = this.deserialize.read_integer();
                        break;
                    case 2:
                        y = this.deserialize.read_integer();
                        break;
                    default:
                        this.deserialize.read_unknow_data();
                        break;
                }
            }

        }


        /// <summary>
        /// Writes present fields in tag order and returns serialize.close's result.
        /// </summary>
        public override int encode(SprotoStream stream)
        {
            this.serialize.open(stream);
            if (base.has_field.has_field(0))
            {
                this.serialize.write_integer(this.playerIndex, 0);
            }
            if (base.has_field.has_field(1))
            {
                this.serialize.write_integer(this.x, 1);
            }
            if (base.has_field.has_field(2))
            {
                this.serialize.write_integer(this.y, 2);
            }
            return serialize.close();
        }

    }

}
