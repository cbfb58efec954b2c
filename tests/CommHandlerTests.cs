using System.Collections.Generic;
using ACG_Tool.Model;
using Can.PeakDriver;
using Xunit;
using static Can.CanDriver;
using static UDS.UDS;

namespace ACGTool.Tests
{
    public class CommHandlerTests
    {
        [Fact]
        public void ConnectRequestPendingThenAnswerAndDisconnect()
        {
            TestSetup.Libraries();
            CommHandler comm = new CommHandler(null);
            comm.MyIsoTp.CanId = 0x18DA17F8;
            Assert.Equal(CommHandler.Status.SUCCESS, comm.Connect());
            Assert.Equal(CommHandler.Status.SUCCESS, comm.CheckConnection());

            // The gauge first asks for more time, then answers.
            PeakDriver gauge = new PeakDriver();
            // The first frame, 0x7F 0x22 0x78, is a negative response to ReadDataByIdentifier with
            // code 0x78, response pending. The second, 0x62, is the positive response carrying
            // identifier 0xF198 and two data bytes. The leading byte of each frame is its
            // single-frame length.
            foreach (byte[] data in new[] { new byte[] { 0x03, 0x7F, 0x22, 0x78, 0, 0, 0, 0 }, new byte[] { 0x05, 0x62, 0xF1, 0x98, 0x12, 0x34, 0, 0 } })
            {
                CanMessage frame = new CanMessage { ID = comm.MyIsoTp.ResponseId, LEN = 8, DATA = data };
                gauge.Write(ref frame, CanMode.CAN_MODE_EXTENDED);
            }

            UdsMessage reply = null;
            Assert.Equal(CommHandler.AnswerStatus.POSITIVE, comm.SendUdsRequest(ReadDataByIdentifier(new List<ushort> { 0xF198 }), ref reply));
            Assert.Equal(new byte[] { 0xF1, 0x98, 0x12, 0x34 }, reply.Parameters);

            Assert.Equal(CommHandler.Status.SUCCESS, comm.Disconnect());
            Assert.Equal(CommHandler.Status.FAILED, comm.CheckConnection());
            Assert.Equal(CommHandler.AnswerStatus.ERROR, comm.SendUdsRequest(ReadDataByIdentifier(new List<ushort> { 0xF198 }), ref reply));
        }
    }
}
