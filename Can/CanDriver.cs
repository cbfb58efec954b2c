namespace Can
{
	//CAN is a Controller Area Network that is in use for in-vehicle communication interfaces
	//Lower level drivers pass can messages to here

	public abstract class CanDriver
	{
		public abstract CanStatus Initialize(CanBaudrate baudrate);

		public abstract CanStatus Uninitialize();

		public abstract CanStatus SetFilter(uint filterIdStart, uint filterIdEnd, CanMode mode);

		public abstract ReceiveStatus Read(out CanMessage message);
		public abstract CanStatus Write(ref CanMessage message, CanMode mode);

		public abstract CanStatus ClearBuffer();
		public abstract CanStatus GetHardwareType(ref string hardwareType);

		public abstract CanStatus CheckDriver();

		// Data types

		public enum CanBaudrate : ushort			//ushort = 16 bit unsigned = 0 to 65,535
		{
			CAN_BAUD_1M = 0x0001,   // 1    MBit/sec
			CAN_BAUD_800K = 0x0002,   // 800  kBit/sec
			CAN_BAUD_500K = 0x0003,   // 500  kBit/sec
			CAN_BAUD_250K = 0x0004,   // 250  kBit/sec
			CAN_BAUD_125K = 0x0005,   // 125  kBit/sec
			CAN_BAUD_100K = 0x0006,   // 100  kBit/sec
			CAN_BAUD_95K = 0x0007,   // 95.238 kBit/sec
			CAN_BAUD_83K = 0x0008,   // 83.333 kBit/sec
			CAN_BAUD_50K = 0x0009,    // 50   kBit/sec
			CAN_BAUD_47K = 0x000A,   // 47.619 kBit/sec
			CAN_BAUD_33K = 0x000B,    // 33.333 kBit/sec
			CAN_BAUD_20K = 0x000C,   // 20   kBit/sec
			CAN_BAUD_10K = 0x000D,   // 10   kBit/sec
			CAN_BAUD_5K = 0x000E,    // 5    kBit/sec		
		}

		public struct CanMessage
		{
			public uint ID; //id is 32 bit unsigned int in this representation, types are different in the drivers
			public byte LEN;
			public byte[] DATA;
		}

		public enum CanMode : ushort
		{
			CAN_MODE_STANDARD = 0x0001,	//to be used with 11 bit can IDs
			CAN_MODE_EXTENDED = 0x0002,	//to be used with 29 bit can IDs
		}


		public enum CanStatus : byte
		{
			CAN_STATUS_SUCCESS = 0x55,
			CAN_STATUS_FAILED = 0xAA,
		}

		public enum ReceiveStatus
		{
			SUCCESS,
			EMPTY,
			IGNORE,
			ERROR,
		}
	}
}
