using Can;
using Can.PeakDriver;
using Can.Vector;
using vxlapi_NET;
using Xunit;
using static Can.CanDriver;

namespace ACGTool.Tests
{
    public class CanDriverTests
    {
        /// <summary>
        /// Pads the given bytes with zeros to a full eight-byte frame and always sets LEN to 8, so
        /// the DATA checks below expect trailing zeros.
        /// </summary>
        private static CanMessage Frame(uint id, params byte[] data)
        {
            byte[] frame = new byte[8];
            data.CopyTo(frame, 0);
            return new CanMessage { ID = id, LEN = 8, DATA = frame };
        }

        /// <summary>
        /// Fails the test at once if the write does not succeed, so a later EMPTY result means the
        /// frame was dropped on reading, not on writing.
        /// </summary>
        private static void Put(CanDriver gauge, uint id, CanMode mode, params byte[] data)
        {
            CanMessage message = Frame(id, data);
            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, gauge.Write(ref message, mode));
        }

        [Fact]
        public void PeakDriverReadsFramesInItsFilterRange()
        {
            PeakDriver driver = new PeakDriver();
            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.CheckDriver());
            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.Initialize(CanBaudrate.CAN_BAUD_500K));
            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.SetFilter(0x7E8, 0x7E8, CanMode.CAN_MODE_STANDARD));
            string hardware = null;
            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.GetHardwareType(ref hardware));
            Assert.False(string.IsNullOrEmpty(hardware));

            CanMessage message;
            Assert.Equal(ReceiveStatus.EMPTY, driver.Read(out message));

            Put(driver, 0x7E8, CanMode.CAN_MODE_STANDARD, 0x02, 0x50, 0x03);
            Assert.Equal(ReceiveStatus.SUCCESS, driver.Read(out message));
            Assert.Equal(0x7E8u, message.ID);
            Assert.Equal(new byte[] { 0x02, 0x50, 0x03, 0, 0, 0, 0, 0 }, message.DATA);

            Put(driver, 0x7E0, CanMode.CAN_MODE_STANDARD, 0x01);
            Put(driver, 0x7E8, CanMode.CAN_MODE_EXTENDED, 0x01);
            Assert.Equal(ReceiveStatus.EMPTY, driver.Read(out message));

            Put(driver, 0x7E8, CanMode.CAN_MODE_STANDARD, 0x01);
            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.ClearBuffer());
            Assert.Equal(ReceiveStatus.EMPTY, driver.Read(out message));

            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.Uninitialize());
            Assert.Equal(CanStatus.CAN_STATUS_FAILED, driver.GetHardwareType(ref hardware));
        }

        [Fact]
        public void VectorDriverIgnoresItsOwnFramesAndReadsTheRange()
        {
            VectorDriver driver = new VectorDriver();
            VectorDriver gauge = new VectorDriver();
            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.CheckDriver());
            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.Initialize(CanBaudrate.CAN_BAUD_250K));
            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.SetFilter(0x18DAF817, 0x18DAF817, CanMode.CAN_MODE_EXTENDED));
            string hardware = null;
            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.GetHardwareType(ref hardware));
            Assert.False(string.IsNullOrEmpty(hardware));

            CanMessage message;
            Assert.Equal(ReceiveStatus.EMPTY, driver.Read(out message));

            Put(gauge, 0x18DAF817, CanMode.CAN_MODE_EXTENDED, 0x02, 0x50, 0x03);
            Assert.Equal(ReceiveStatus.SUCCESS, driver.Read(out message));
            Assert.Equal(0x18DAF817u, message.ID);
            Assert.Equal(0x50, message.DATA[1]);

            Put(driver, 0x18DAF817, CanMode.CAN_MODE_EXTENDED, 0x01);
            // A frame written through the reading driver itself comes back as IGNORE, not SUCCESS.
            Assert.Equal(ReceiveStatus.IGNORE, driver.Read(out message));

            Put(gauge, 0x18DA17F8, CanMode.CAN_MODE_EXTENDED, 0x01);
            Assert.Equal(ReceiveStatus.EMPTY, driver.Read(out message));

            Put(gauge, 0x18DAF817, CanMode.CAN_MODE_EXTENDED, 0x01);
            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.ClearBuffer());
            Assert.Equal(ReceiveStatus.EMPTY, driver.Read(out message));

            // A standard frame goes out without the extended-id flag (read off the stand-in's one port).
            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.SetFilter(0x7E8, 0x7E8, CanMode.CAN_MODE_STANDARD));
            Put(gauge, 0x7E8, CanMode.CAN_MODE_STANDARD, 0x01);
            XLClass.xl_event raw = new XLClass.xl_event();
            Assert.Equal(XLDefine.XL_Status.XL_SUCCESS, new XLDriver().XL_Receive(1, ref raw));
            Assert.Equal(0x7E8u, raw.tagData.can_Msg.id);

            Assert.Equal(CanStatus.CAN_STATUS_SUCCESS, driver.Uninitialize());
            Assert.Equal(CanStatus.CAN_STATUS_FAILED, driver.GetHardwareType(ref hardware));
        }
    }
}
