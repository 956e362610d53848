/*
 * Message with five optional integer fields, tags 0 to 4, that converts to and from the Sproto
 * wire form through SprotoTypeBase. Each property setter records its field as present in
 * has_field, and encode writes only present fields, in tag order. The buffer constructor runs
 * decode, which assigns through the same setters. Decoded fields therefore count as present and
 * re-encode unchanged.
 */
using Sproto;

namespace SprotoType
{
    public class ButtonMsg : SprotoTypeBase
    {
        /// <summary>
        /// Field slot count passed to the base, matching the five tags, 0 to 4, used below.
        /// </summary>
        private static int max_field_count = 5;
        public ButtonMsg() : base(max_field_count) { }

        /// <summary>
        /// Builds the message from received bytes and decodes them at once.
        /// </summary>
        public ButtonMsg(byte[] buffer) : base(max_field_count, buffer)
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
                // Marking tag 0 present is what makes encode send it, even when the value is 0.
                base.has_field.set_field(0, true);
                _playerIndex = value;
            }
        }

        /// <summary>
        /// False on a fresh message until playerIndex is assigned, either directly or by decode.
        /// </summary>
        public bool HasPlayerIndex
        {
            get
            {
                return base.has_field.has_field(0);
            }
        }

        private long _btnType;
        public long btnType
        {
            get
            {
                return _btnType;
            }
            set
            {
                base.has_field.set_field(1, true);
                _btnType = value;
            }
        }

        public bool HasBtnType
        {
            get
            {
                return base.has_field.has_field(1);
            }
        }

        private long _btnAction;
        public long btnAction
        {
            get
            {
                return _btnAction;
            }
            set
            {
                base.has_field.set_field(2, true);
                _btnAction = value;
            }
        }

        public bool HasBtnAction
        {
            get
            {
                return base.has_field.has_field(2);
            }
        }

        private long _btnValueX;
        public long btnValueX
        {
            get
            {
                return _btnValueX;
            }
            set
            {
                base.has_field.set_field(3, true);
                _btnValueX = value;
            }
        }

        public bool HasBtnValueX
        {
            get
            {
                return base.has_field.has_field(3);
            }
        }

        private long _btnValueY;
        public long btnValueY
        {
            get
            {
                return _btnValueY;
            }
            set
            {
                base.has_field.set_field(4, true);
                _btnValueY = value;
            }
        }

        public bool HasBtnValueY
        {
            get
            {
                return base.has_field.has_field(4);
            }
        }

        protected override void decode()
        {
            int tag = -1;
            // Reads tags until read_tag returns -1. Any tag outside 0 to 4 goes to
            // read_unknow_data and the loop continues.
            while (-1 != (tag = deserialize.read_tag()))
            {
                switch (tag)
                {
                    case 0:
                        playerIndex = this.deserialize.read_integer();
                        break;
                    case 1:
                        btnType = this.deserialize.read_integer();
                        break;
                    case 2:
                        btnAction = this.deserialize.read_integer();
                        break;
                    case 3:
                        btnValueX = this.deserialize.read_integer();
                        break;
                    case 4:
                        btnValueY = this.deserialize.read_integer();
                        break;
                    default:
                        this.deserialize.read_unknow_data();
                        break;
                }
            }

        }


        /// <summary>
        /// Writes each present field with its tag, in order 0 to 4, and returns what
        /// serialize.close returns; an empty message writes no fields.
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
                this.serialize.write_integer(this.btnType, 1);
            }
            if (base.has_field.has_field(2))
            {
                this.serialize.write_integer(this.btnAction, 2);
            }
            if (base.has_field.has_field(3))
            {
                this.serialize.write_integer(this.btnValueX, 3);
            }
            if (base.has_field.has_field(4))
            {
                this.serialize.write_integer(this.btnValueY, 4);
            }
            return serialize.close();
        }

    }

}
