/*
 * Checks three separate pieces of game code with xUnit: the ButtonMsg and ControlMsg sproto types
 * against fixed byte buffers and round trips, NickNameListManager's JSON load into its singleton's
 * lists, and TextVerticalGradientTwoColor's recolouring of a single quad. The message tests share
 * only the Hex helper, which builds the expected arrays for Assert.Equal's element-by-element
 * comparison. The nickname test works on the shared singleton, so it seeds a stale entry first to
 * show the load replaces rather than appends. The gradient test runs on EngineTest's host because
 * it needs GameObjects and components.
 */
using System.Collections.Generic;
using SprotoType;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SprotoMessageTests
    {
        /// <summary>
        /// Splits on single spaces and parses each token as one base-16 byte, so the expected
        /// strings must hold exactly one space between pairs and none at the ends.
        /// </summary>
        static byte[] Hex(string s)
        {
            string[] p = s.Split(' ');
            byte[] b = new byte[p.Length];
            for (int i = 0; i < p.Length; i++)
                b[i] = System.Convert.ToByte(p[i], 16);
            return b;
        }

        [Fact]
        public void ButtonMsgEncodesToSprotoBytesAndBack()
        {
            // btnValueX is never assigned, so the decoded message must report it absent, while
            // btnValueY is present even though its value is negative.
            ButtonMsg msg = new ButtonMsg { playerIndex = 2, btnType = 1, btnAction = 70000, btnValueY = -5 };
            byte[] bytes = msg.encode();
            // The whole encoded buffer is compared, so any change to ButtonMsg's field order, tags
            // or value widths fails here.
            Assert.Equal(Hex("05 00 06 00 04 00 00 00 01 00 00 00 04 00 00 00 70 11 01 00 04 00 00 00 FB FF FF FF"), bytes);

            // Decoding goes through the byte-array constructor; the Has flags report which
            // optional fields the buffer carried.
            ButtonMsg back = new ButtonMsg(bytes);
            Assert.Equal(2, back.playerIndex);
            Assert.Equal(1, back.btnType);
            Assert.Equal(70000, back.btnAction);
            Assert.Equal(-5, back.btnValueY);
            Assert.False(back.HasBtnValueX);
            Assert.True(back.HasBtnValueY);
        }

        [Fact]
        public void ButtonMsgCarriesLargeAndNegativeValues()
        {
            // Edge values: playerIndex and btnType near the 16-bit signed limit, btnAction at
            // long.MinValue and btnValueX above the 32-bit range, so the round trip must carry
            // full 64-bit values; btnValueY is set to 0 explicitly.
            ButtonMsg msg = new ButtonMsg { playerIndex = 0x7ffe, btnType = 0x7fff, btnAction = long.MinValue, btnValueX = 5000000000, btnValueY = 0 };
            byte[] bytes = msg.encode();
            Assert.Equal(Hex("05 00 FE FF 00 00 00 00 00 00 02 00 04 00 00 00 FF 7F 00 00 08 00 00 00 00 00 00 00 00 00 00 80 08 00 00 00 00 F2 05 2A 01 00 00 00"), bytes);
            ButtonMsg back = new ButtonMsg(bytes);
            Assert.Equal(long.MinValue, back.btnAction);
            Assert.Equal(5000000000, back.btnValueX);
            Assert.Equal(0x7fff, back.btnType);
        }

        [Fact]
        public void ControlMsgEncodesAndSkipsUnknownTags()
        {
            ControlMsg msg = new ControlMsg { playerIndex = 1, x = 3, y = 4 };
            Assert.Equal(Hex("03 00 04 00 08 00 0A 00"), msg.encode());
            ControlMsg back = new ControlMsg(msg.encode());
            Assert.Equal(3, back.x);
            Assert.Equal(4, back.y);

            // A ButtonMsg buffer decoded as ControlMsg: fields match by tag, so playerIndex,
            // btnType and btnAction land in playerIndex, x and y, and the fourth field (btnValueY)
            // is skipped rather than failing the decode.
            ControlMsg fromButton = new ControlMsg(Hex("05 00 06 00 04 00 00 00 01 00 00 00 04 00 00 00 70 11 01 00 04 00 00 00 FB FF FF FF"));
            Assert.Equal(2, fromButton.playerIndex);
            Assert.Equal(1, fromButton.x);
            Assert.Equal(70000, fromButton.y);
        }
    }

    public class NickNameListTests
    {
        [Fact]
        public void LoadReplacesTheListsFromJson()
        {
            // The manager is a shared singleton, so a leftover entry in FNameList shows that
            // LoadAndDeserialize replaces the list instead of appending to it.
            NickNameListManager.GetInstance.nicknames.FNameList.Add("old");
            NickNameListManager.GetInstance.LoadAndDeserialize("{\"FNameList\":[\"Li\",\"Wang\"],\"LNameListOfAI\":[\"Bot\"]}");
            NickNames n = NickNameListManager.GetInstance.nicknames;
            Assert.Equal(new[] { "Li", "Wang" }, n.FNameList);
            Assert.Equal(new[] { "Bot" }, n.LNameListOfAI);
            // MNameList is absent from the JSON yet comes back as an empty list, not null and not
            // holding earlier data.
            Assert.Empty(n.MNameList);
        }
    }

    public class TextGradientTests : EngineTest
    {
        [Fact]
        public void ColoursEachGlyphQuadTopAndBottom()
        {
            // Adding the gradient must also bring a Text component along, which the next assert
            // checks.
            TextVerticalGradientTwoColor gradient = new GameObject("Title").AddComponent<TextVerticalGradientTwoColor>();
            Assert.NotNull(gradient.GetComponent<Text>());
            // One quad shaped like a glyph: vertices 0 and 1 on the top edge (y=1), 2 and 3 on the
            // bottom (y=0), split into triangles 0,1,2 and 2,3,0.
            VertexHelper vh = new VertexHelper();
            vh.AddVert(new Vector3(0, 1), Color.white, Vector2.zero);
            vh.AddVert(new Vector3(1, 1), Color.white, Vector2.zero);
            vh.AddVert(new Vector3(1, 0), Color.white, Vector2.zero);
            vh.AddVert(new Vector3(0, 0), Color.white, Vector2.zero);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
            gradient.ModifyMesh(vh);

            List<UIVertex> stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            // Converting to Color32 makes the comparison exact. The stream follows the triangle
            // indices 0,1,2,2,3,0, so with top vertices red and bottom ones green it reads top,
            // top, bottom, bottom, bottom, top.
            Color32 top = Color.red, bottom = Color.green;
            Assert.Equal(new[] { top, top, bottom, bottom, bottom, top }, stream.ConvertAll(v => v.color).ToArray());
        }
    }
}
