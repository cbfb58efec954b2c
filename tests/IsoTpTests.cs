/*
 * Tests the ISO-TP transport over two CAN drivers. The gauge's frames are put on the bus ahead of
 * time under the response identifier, so Send and Receive find their flow control and answers
 * already waiting. Afterwards SentFrames turns the filter to the request identifier to read back
 * what the transport sent. The tests cover single frames, segmented sends under block size and
 * wait/overflow flow control, reassembly of a long answer, sequence errors and timeouts, and a
 * single exchange through the Vector driver.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Can.PeakDriver;
using Can.Vector;
using ComStack;
using Peak.Can.Basic;
using Xunit;
using static Can.CanDriver;

namespace ACGTool.Tests
{
    public class IsoTpTests
    {
        private const uint RequestId = 0x18DA17F8;
        /// <summary>
        /// The request identifier with its two low bytes swapped, the address pair the transport is
        /// expected to derive.
        /// </summary>
        private const uint ResponseId = 0x18DAF817;

        private readonly PeakDriver driver = new PeakDriver();
        private readonly IsoTp isoTp;

        public IsoTpTests()
        {
            driver.Initialize(CanBaudrate.CAN_BAUD_500K);
            isoTp = new IsoTp { Driver = driver, CanId = RequestId };
            // Only gauge frames are let through, so a Receive does not pick up the transport's own
            // requests.
            driver.SetFilter(isoTp.ResponseId, isoTp.ResponseId, isoTp.Mode);
        }

        /// <summary>
        /// Puts a frame of the gauge on the bus.
        /// </summary>
        private void Gauge(params byte[] data)
        {
            // Frames are padded with zeros to the full eight bytes.
            byte[] frame = new byte[8];
            data.CopyTo(frame, 0);
            CanMessage message = new CanMessage { ID = ResponseId, LEN = 8, DATA = frame };
            driver.Write(ref message, CanMode.CAN_MODE_EXTENDED);
        }

        /// <summary>
        /// The frames the transport left on the bus for the gauge.
        /// </summary>
        private List<byte[]> SentFrames()
        {
            // The filter is set through PCANBasic to the request identifier, replacing the
            // response filter set in the constructor, so the frames read back are the ones the
            // transport sent.
            PCANBasic.FilterMessages(PCANBasic.PCAN_USBBUS1, RequestId, RequestId, TPCANMode.PCAN_MODE_EXTENDED);
            List<byte[]> frames = new List<byte[]>();
            CanMessage message;
            while (driver.Read(out message) == ReceiveStatus.SUCCESS)
            {
                frames.Add(message.DATA);
            }
            return frames;
        }

        [Fact]
        public void AddressingFollowsTheRequestId()
        {
            Assert.Equal(ResponseId, isoTp.ResponseId);
            Assert.Equal(CanMode.CAN_MODE_EXTENDED, isoTp.Mode);
            IsoTp standard = new IsoTp { CanId = 0x7E0 };
            // With an 11-bit identifier the response is expected at the request plus 8, in
            // standard mode.
            Assert.Equal(0x7E8u, standard.ResponseId);
            Assert.Equal(CanMode.CAN_MODE_STANDARD, standard.Mode);
        }

        [Fact]
        public void SingleFrameRequestGetsSingleFrameAnswer()
        {
            // A single frame with length nibble 7 followed by seven payload bytes.
            Gauge(0x07, 0x62, 0xF1, 0x98, 0x01, 0x02, 0x03, 0x04);

            Assert.Equal(IsoTp.Status.SUCCESS, isoTp.Send(new byte[] { 0x22, 0xF1, 0x98 }, 100));
            byte[] answer;
            Assert.Equal(IsoTp.Status.SUCCESS, isoTp.Receive(out answer, 100));

            Assert.Equal(new byte[] { 0x62, 0xF1, 0x98, 0x01, 0x02, 0x03, 0x04 }, answer);
            // The three-byte request goes out as a single frame, PCI 0x03, padded to eight bytes.
            Assert.Equal(new[] { new byte[] { 0x03, 0x22, 0xF1, 0x98, 0, 0, 0, 0 } }, SentFrames());
        }

        [Fact]
        public void LongRequestHonoursTheBlockSize()
        {
            byte[] request = new byte[] { 0x36, 0x01 }.Concat(Enumerable.Range(0, 240).Select(i => (byte)i)).ToArray();

            // One flow control with block size 2: after two consecutive frames the next one is awaited.
            Gauge(0x30, 0x02, 0x00);
            // After the first frame and two consecutive frames the transport waits for another
            // flow control that never comes.
            Assert.Equal(IsoTp.Status.TIMEOUT, isoTp.Send(request, 100));

            driver.ClearBuffer();
            Gauge(0x30, 0x02, 0x00);
            // Block size 0 lets the rest go out without further flow control.
            Gauge(0x30, 0x00, 0x00);
            Assert.Equal(IsoTp.Status.SUCCESS, isoTp.Send(request, 100));

            List<byte[]> frames = SentFrames();
            // 242 bytes: the first frame carries 6, which leaves 236 for 34 consecutive frames of
            // 7 (33 * 7 + 5).
            Assert.Equal(1 + 34, frames.Count);
            Assert.Equal(0x10, frames[0][0]);
            // The first frame's length byte is 242 (0xF2), so the high nibble of its PCI stays 0.
            Assert.Equal(242, frames[0][1]);
            // Sequence numbers run 1 to 34 modulo 16, so 0x2F is followed by 0x20.
            Assert.Equal(Enumerable.Range(1, 34).Select(n => (byte)(0x20 | (n & 0x0F))), frames.Skip(1).Select(f => f[0]));
            byte[] sent = frames[0].Skip(2).Concat(frames.Skip(1).SelectMany(f => f.Skip(1))).Take(242).ToArray();
            Assert.Equal(request, sent);
        }

        [Fact]
        public void FlowControlWaitIsAwaitedAndOverflowEndsTheTransfer()
        {
            byte[] request = Enumerable.Range(0, 20).Select(i => (byte)i).ToArray();

            // A wait frame (0x31) and then continue (0x30). Twenty bytes need segmenting, so flow
            // control is read.
            Gauge(0x31, 0x00, 0x00);
            Gauge(0x30, 0x00, 0x00);
            Assert.Equal(IsoTp.Status.SUCCESS, isoTp.Send(request, 100));

            driver.ClearBuffer();
            Gauge(0x32, 0x00, 0x00);
            // Overflow (0x32) ends the send as FAILED rather than TIMEOUT.
            Assert.Equal(IsoTp.Status.FAILED, isoTp.Send(request, 100));
        }

        [Fact]
        public void MultiFrameAnswerIsReassembled()
        {
            // First frame length 0x14 = 20 bytes: 6 here plus 7 in each of the two consecutive
            // frames.
            Gauge(0x10, 0x14, 0x62, 0xF1, 0x94, 0x01, 0x02, 0x03);
            Gauge(0x21, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A);
            Gauge(0x22, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11);

            byte[] answer;
            Assert.Equal(IsoTp.Status.SUCCESS, isoTp.Receive(out answer, 100));

            Assert.Equal(new byte[] { 0x62, 0xF1, 0x94 }.Concat(Enumerable.Range(1, 17).Select(i => (byte)i)), answer);
            // The receiver answers the first frame with one flow control of block size 0 and
            // separation time 0.
            Assert.Equal(new[] { new byte[] { 0x30, 0, 0, 0, 0, 0, 0, 0 } }, SentFrames());
        }

        [Fact]
        public void WrongSequenceOrSilentGaugeFails()
        {
            Gauge(0x10, 0x14, 0x62, 0xF1, 0x94, 0x01, 0x02, 0x03);
            Gauge(0x21, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A);
            // Sequence 3 arrives where 2 is due.
            Gauge(0x23, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11);
            byte[] answer;
            Assert.Equal(IsoTp.Status.FAILED, isoTp.Receive(out answer, 100));
            Assert.Null(answer);

            driver.ClearBuffer();
            Stopwatch watch = Stopwatch.StartNew();
            Assert.Equal(IsoTp.Status.TIMEOUT, isoTp.Receive(out answer, 100));
            // The timeout must last at least the 100 ms asked for; 2000 ms bounds a hang.
            Assert.InRange(watch.ElapsedMilliseconds, 100, 2000);
        }

        [Fact]
        public void SingleFrameExchangeThroughVector()
        {
            VectorDriver vector = new VectorDriver();
            // The second driver is left uninitialized and only writes the gauge's answer onto the
            // bus that the first one reads.
            VectorDriver gauge = new VectorDriver();
            vector.Initialize(CanBaudrate.CAN_BAUD_500K);
            IsoTp vectorIsoTp = new IsoTp { Driver = vector, CanId = RequestId };
            vector.SetFilter(vectorIsoTp.ResponseId, vectorIsoTp.ResponseId, vectorIsoTp.Mode);
            CanMessage answerFrame = new CanMessage { ID = ResponseId, LEN = 8, DATA = new byte[] { 0x02, 0x50, 0x03, 0, 0, 0, 0, 0 } };
            gauge.Write(ref answerFrame, CanMode.CAN_MODE_EXTENDED);

            Assert.Equal(IsoTp.Status.SUCCESS, vectorIsoTp.Send(new byte[] { 0x10, 0x03 }, 100));
            byte[] answer;
            Assert.Equal(IsoTp.Status.SUCCESS, vectorIsoTp.Receive(out answer, 100));
            Assert.Equal(new byte[] { 0x50, 0x03 }, answer);
            // The driver is uninitialized here, so the next test does not find it still open.
            vector.Uninitialize();
        }
    }
}
