using System;
using System.Runtime.InteropServices;

namespace Peak.Can.Basic
{
	#region enumerations
	/// <summary>
	/// PCAN devices
	/// </summary>
	public enum TPCANDevice : byte
	{
		///<remarks>Undefined, unknown or not selected PCAN device value</remarks>
		PCAN_NONE = 0x00,
		///<remarks>PCAN Non-Plug And Play devices. NOT USED WITHIN PCAN-Basic API</remarks>
		PCAN_PEAKCAN = 0x01,
		///<remarks>PCAN-ISA, PCAN-PC/104, and PCAN-PC/104-Plus</remarks>
		PCAN_ISA = 0x02,
		///<remarks>PCAN-Dongle</remarks>
		PCAN_DNG = 0x03,
		///<remarks>PCAN-PCI, PCAN-cPCI, PCAN-miniPCI, and PCAN-PCI Express</remarks>
		PCAN_PCI = 0x04,
		///<remarks>PCAN-USB and PCAN-USB Pro</remarks>
		PCAN_USB = 0x05,
		///<remarks>PCAN-PC Card</remarks>
		PCAN_PCC = 0x06,
		///<remarks>PCAN-Virtual, not-existing hardware devices</remarks>
		PCAN_VIRTUAL = 0x07,
		///<remarks>PCAN-LAN hardware devices</remarks>
		PCAN_LAN = 0x08,
	}

	/// <summary>
	/// Represents the type of PCAN message
	/// </summary>
	[Flags]
	public enum TPCANMessageType : byte
	{
		/// <summary>
		/// The PCAN message is a CAN Standard Frame (11-bit identifier)
		/// </summary>
		PCAN_MESSAGE_STANDARD = 0x00,
		/// <summary>
		/// The PCAN message is a CAN Remote-Transfer-Request Frame (11-bit identifier)
		/// </summary>
		PCAN_MESSAGE_RTR = 0x01,
		/// <summary>
		/// The PCAN message is a CAN Extended Frame (29-bit identifier)
		/// </summary>
		PCAN_MESSAGE_EXTENDED = 0x02,
		/// <summary>
		/// The PCAN message represents a FD frame in terms of CiA Specs
		/// </summary>
		PCAN_MESSAGE_FD = 0x04,
		/// <summary>
		/// The PCAN message represents a FD bit rate switch (CAN data at a higher bit rate)
		/// </summary>
		PCAN_MESSAGE_BRS = 0x08,
		/// <summary>
		/// The PCAN message represents a FD error state indicator(CAN FD transmitter was error active)
		/// </summary>
		PCAN_MESSAGE_ESI = 0x10,
		/// <summary>
		/// The PCAN message represents a PCAN status message
		/// </summary>
		PCAN_MESSAGE_STATUS = 0x80,
	}

	/// <summary>
	/// PCAN Message Filter Mode
	/// </summary>
	public enum TPCANMode : byte
	{
		/// <summary>
		/// AnyCAN standard frame messages will be received
		/// </summary>
		PCAN_MODE_STANDARD         = 0x00,  
		/// <summary>
		/// Aany CAN extended frame messages will be received
		/// </summary>
		PCAN_MODE_EXTENDED         = 0x02,  
	}

	#endregion

	#region structs

	/// <summary>
	/// Represents a PCAN message
	/// </summary>
	public struct TPCANMsg
	{
		/// <summary>
		/// 11/29-bit message identifier
		/// </summary>
		public UInt32 ID;
		/// <summary>
		/// Type of the message
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public TPCANMessageType MSGTYPE;
		/// <summary>
		/// Data Length Code of the message (0..8)
		/// </summary>
		public byte LEN;
		/// <summary>
		/// Data of the message (DATA[0]...DATA[7])
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] DATA;
	}

	/// <summary>
	/// Represents a FD message
	/// <remarks>
	/// Type TPCANMsgFD differs from type TPCANMsg for its MSGTYPE and DATA members:
	/// <code>
	/// TPCANMsgFD:  
	///		TPCANMessageType MSGTYPE;
	///		byte             DATA[64];
	/// TPCANMsg:  
	///		TPCANMessageType MSGTYPE;
	///		byte             DATA[8];
	/// </code>
	/// </remarks>
	/// </summary>
	public struct TPCANMsgFD
	{
		/// <summary>
		/// 11/29-bit message identifier
		/// </summary>
		public UInt32 ID;
		/// <summary>
		/// Type of the message
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public TPCANMessageType MSGTYPE;
		/// <summary>
		/// Data Length Code of the message (0..15)
		/// <remarks>Is the code, not the Length!. Use the GetDLCSize function to resolve the length</remarks>
		/// </summary>
		public byte DLC;
		/// <summary>
		/// Data of the message (DATA[0]...DATA[63])
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public byte[] DATA;
	}
	#endregion
}
