/*
 * Drives JudgeFinger with scripted touches and mouse states and checks what each call returns,
 * then checks three helpers: the Levenshtein ratio, MathHelper's sector test and the parsing of a
 * top-players result from a byte buffer. Each input step sets the touch or mouse state, sometimes
 * lets a frame pass with Frame(), and calls one JudgeFinger method. The expected results therefore
 * depend on the order of these calls and on what JudgeFinger keeps between them, such as the press
 * position and isClick.
 */
using GameNet;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class JudgeFingerTests : EngineTest
    {
        /// <summary>
        /// Replaces the current touches with a single touch in the given phase at (x, y), so each
        /// JudueFinger call sees exactly one finger.
        /// </summary>
        static void Touch(TouchPhase phase, float x, float y)
        {
            Input.SetTouches(new Touch { phase = phase, position = new Vector2(x, y) });
        }

        [Fact]
        public void TouchSwipeReportsItsDirectionOnlyWhenTheFingerLifts()
        {
            Touch(TouchPhase.Began, 100, 100);
            // The press and the move both give 0. Only the lift reports, and 60 right with 10 up
            // gives -1.
            Assert.Equal(0, JudgeFinger.JudueFingerBetweenDownAndUp());
            Touch(TouchPhase.Moved, 160, 110);
            Assert.Equal(0, JudgeFinger.JudueFingerBetweenDownAndUp());
            Touch(TouchPhase.Ended, 160, 110);
            Assert.Equal(-1, JudgeFinger.JudueFingerBetweenDownAndUp());
            // With no touches left the next call gives 0 again, so a swipe is reported only on the
            // call that sees the lift.
            Input.SetTouches();
            Assert.Equal(0, JudgeFinger.JudueFingerBetweenDownAndUp());

            // Upward beats a shorter sideways move; a short sideways-only move gives nothing.
            Touch(TouchPhase.Began, 100, 100);
            // The call on the press records the starting point. Its result is not checked.
            JudgeFinger.JudueFingerBetweenDownAndUp();
            Touch(TouchPhase.Ended, 90, 140);
            // From (100,100) to (90,140) is 40 up against 10 left, and the test expects 1.
            Assert.Equal(1, JudgeFinger.JudueFingerBetweenDownAndUp());

            // A tap is no swipe.
            Touch(TouchPhase.Began, 100, 100);
            JudgeFinger.JudueFingerBetweenDownAndUp();
            Touch(TouchPhase.Ended, 100, 100);
            Assert.Equal(0, JudgeFinger.JudueFingerBetweenDownAndUp());
        }

        [Fact]
        public void MouseSwipeComparesReleaseWithPress()
        {
            // Pressing at (300,200) gives 0. The held button also gives 0 after a frame, even once
            // the pointer has moved to (200,210).
            Input.SetMouseButton(0, true, new Vector3(300, 200, 0));
            Assert.Equal(0, JudgeFinger.JudueFingerPCBetweenDownAndUp());
            // Each press and release are separated by Frame(), and each group ends with one before
            // the next press.
            Frame();
            Input.mousePosition = new Vector3(200, 210, 0);
            Assert.Equal(0, JudgeFinger.JudueFingerPCBetweenDownAndUp());
            Input.SetMouseButton(0, false, new Vector3(200, 210, 0));
            // The release is compared with the press, not with the last position: 100 left and 10
            // up gives 1.
            Assert.Equal(1, JudgeFinger.JudueFingerPCBetweenDownAndUp());
            Frame();

            Input.SetMouseButton(0, true, new Vector3(300, 200, 0));
            JudgeFinger.JudueFingerPCBetweenDownAndUp();
            Frame();
            Input.SetMouseButton(0, false, new Vector3(310, 150, 0));
            // 10 right and 50 down from the press gives -1. A move mostly along y counts here,
            // unlike the 10-pixel sideways click below.
            Assert.Equal(-1, JudgeFinger.JudueFingerPCBetweenDownAndUp());
            Frame();

            // A click that moved less than 25 pixels sideways is no swipe.
            Input.SetMouseButton(0, true, new Vector3(300, 200, 0));
            JudgeFinger.JudueFingerPCBetweenDownAndUp();
            Frame();
            Input.SetMouseButton(0, false, new Vector3(310, 200, 0));
            Assert.Equal(0, JudgeFinger.JudueFingerPCBetweenDownAndUp());
        }

        [Fact]
        public void MouseDragReportsEachFrameAndAShortPressIsAClick()
        {
            Input.SetMouseButton(0, true, new Vector3(200, 300, 0));
            // JudueFingerPC reports while the button is held: the press gives 0, then a 30-pixel
            // move left in the next frame gives 1 and leaves isClick false.
            Assert.Equal(0, JudgeFinger.JudueFingerPC());
            Frame();
            Input.mousePosition = new Vector3(170, 305, 0);
            Assert.Equal(1, JudgeFinger.JudueFingerPC());
            Assert.False(JudgeFinger.isClick);
            Frame();
            Input.SetMouseButton(0, false, new Vector3(170, 305, 0));
            // The release after a drag gives 0, and isClick stays false.
            Assert.Equal(0, JudgeFinger.JudueFingerPC());
            Assert.False(JudgeFinger.isClick);
            Frame();

            Input.SetMouseButton(0, true, new Vector3(50, 50, 0));
            JudgeFinger.JudueFingerPC();
            Frame();
            // A press and release 5 right and 2 up apart sets isClick, so the short move is taken
            // as a click.
            Input.SetMouseButton(0, false, new Vector3(55, 52, 0));
            JudgeFinger.JudueFingerPC();
            Assert.True(JudgeFinger.isClick);
        }

        [Fact]
        public void TouchDragReportsEachFrame()
        {
            Touch(TouchPhase.Began, 400, 400);
            JudgeFinger.JudueFinger();
            Touch(TouchPhase.Moved, 440, 405);
            // Each Moved step is compared with the previous one: 40 right gives -1, then 105 down
            // gives -1.
            Assert.Equal(-1, JudgeFinger.JudueFinger());
            Touch(TouchPhase.Moved, 440, 300);
            Assert.Equal(-1, JudgeFinger.JudueFinger());
            Touch(TouchPhase.Moved, 400, 302);
            // 40 left of the previous position gives 1, though the finger is still 98 below the
            // start, so the reference point moves every frame.
            Assert.Equal(1, JudgeFinger.JudueFinger());
            Touch(TouchPhase.Ended, 400, 302);
            JudgeFinger.JudueFinger();
            // After the lift, with no touches, the call gives 0.
            Input.SetTouches();
            Assert.Equal(0, JudgeFinger.JudueFinger());
        }
    }

    public class HelperTests : EngineTest
    {
        [Fact]
        public void LevenshteinRatio()
        {
            // kitten to sitting takes 3 edits over the longer length 7, so the expected ratio is 1
            // - 3/7, compared to 4 decimal places.
            Assert.Equal(1f - 3f / 7f, Levenshtein.levenshtein("kitten", "sitting"), 4);
            Assert.Equal(1f, Levenshtein.levenshtein("", ""));
            Assert.Equal(0f, Levenshtein.levenshtein("abc", ""));
        }

        [Fact]
        public void SectorCheckIgnoresHeightAndHonoursRadiusAndAngle()
        {
            GameObject target = new GameObject("target");
            // The target is 50 up but only about 3.16 from the origin in the horizontal plane
            // (sqrt(1 + 9)), so a radius of 5 holds it and a radius of 2 does not.
            target.transform.position = new Vector3(1, 50, 3);
            Assert.True(MathHelper.CheckIsTargetInSector(Vector3.zero, Vector3.forward, target, 5f, 90f));
            Assert.False(MathHelper.CheckIsTargetInSector(Vector3.zero, Vector3.forward, target, 2f, 90f));
            // A radius of -1 is expected to pass at any distance, leaving only the angle. The
            // target is about 18° off forward, inside the 90° sector, but about 72° off right,
            // outside it. This fits 90 being the full width, 45° to each side.
            Assert.True(MathHelper.CheckIsTargetInSector(Vector3.zero, Vector3.forward, target, -1f, 90f));
            Assert.False(MathHelper.CheckIsTargetInSector(Vector3.zero, Vector3.right, target, -1f, 90f));
        }

        [Fact]
        public void TopPlayersStreamValueParsesWholeRecordsOnly()
        {
            systemtime when = new systemtime { wYear = 2026, wMonth = 12, wDay = 18, wHour = 9 };
            TopPlayersInfoItem item = new TopPlayersInfoItem { dwUserID = 7, strNickName = new byte[22], cbCurLevel = 5, iValue = 120, wHeadIndex = 3 };
            item.strNickName[0] = (byte)'a';
            byte[] record = StructConverterByteArray.StructToBytes(item);
            byte[] head = StructConverterByteArray.StructToBytes(when);
            // Buffer layout: four zero bytes, the board type at offset 4, a ushort at 5, the time
            // struct from offset 7, two copies of the record, then 5 spare bytes that make no
            // whole record.
            byte[] data = new byte[7 + head.Length + record.Length * 2 + 5];
            System.BitConverter.GetBytes(0u).CopyTo(data, 0);
            data[4] = 1;
            System.BitConverter.GetBytes((ushort)9).CopyTo(data, 5);
            head.CopyTo(data, 7);
            record.CopyTo(data, 7 + head.Length);
            record.CopyTo(data, 7 + head.Length + record.Length);

            CMD_GP_TopPlayersInfoResult result = new CMD_GP_TopPlayersInfoResult();
            result.StreamValue(data, data.Length);

            Assert.Equal(1, result.cbRankBoardType);
            // The ushort at offset 5 is 9, yet two items are expected. The count follows the whole
            // records present, and the trailing 5 bytes are dropped.
            Assert.Equal(2, result.wItemCount);
            Assert.Equal(2026, result.UpdateTime.wYear);
            Assert.Equal(18, result.UpdateTime.wDay);
            // Both items are copies of one record, so item 1's fields and item 0's name show that
            // each record's offset is found.
            Assert.Equal(7u, result.TopPlayersInfoItems[1].dwUserID);
            Assert.Equal(120, result.TopPlayersInfoItems[1].iValue);
            Assert.Equal((byte)'a', result.TopPlayersInfoItems[0].strNickName[0]);
        }
    }
}
