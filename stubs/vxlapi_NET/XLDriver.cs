/*
 * Stand-in for the Vector XL driver library (vxlapi_NET, a device driver that cannot be had here).
 * It holds only the calls VectorDriver makes, over an in-memory bus: one CAN channel, which
 * XL_ActivateChannel connects; XL_CanTransmit puts a frame on the bus, XL_Receive takes the next
 * frame in the acceptance ranges (frames outside them are dropped) and answers
 * XL_ERR_QUEUE_IS_EMPTY when none is left. Extended ids carry 0x80000000, as the library's do.
 */
using System;
using System.Collections.Generic;

namespace vxlapi_NET
{
	public class XLDefine
	{
		public enum XL_Status
		{
			XL_SUCCESS,
			XL_ERROR,
			XL_ERR_QUEUE_IS_EMPTY,
			XL_ERR_INVALID_PORT,
			XL_ERR_INVALID_ACCESS,
		}

		public enum XL_HardwareType
		{
			XL_HWTYPE_NONE,
			XL_HWTYPE_VIRTUAL,
			XL_HWTYPE_IN_MEMORY_BUS,
		}

		public enum XL_BusTypes
		{
			XL_BUS_TYPE_NONE,
			XL_BUS_TYPE_CAN,
		}

		public enum XL_InterfaceVersion
		{
			XL_INTERFACE_VERSION_V3,
		}

		public enum XL_OutputMode
		{
			XL_OUTPUT_MODE_NORMAL,
		}

		public enum XL_AC_Flags
		{
			XL_ACTIVATE_NONE,
		}

		public enum XL_EventTags
		{
			XL_RECEIVE_MSG,
			XL_TRANSMIT_MSG,
		}

		[Flags]
		public enum XL_MessageFlags
		{
			XL_CAN_MSG_FLAG_NONE = 0,
			XL_CAN_MSG_FLAG_ERROR_FRAME = 1,
			XL_CAN_MSG_FLAG_OVERRUN = 2,
			XL_CAN_MSG_FLAG_REMOTE_FRAME = 4,
		}
	}

	public class XLClass
	{
		public class xl_channel_config
		{
			public XLDefine.XL_HardwareType hwType;
			public uint hwIndex;
			public uint hwChannel;
			public XLDefine.XL_BusTypes connectedBusType;
		}

		public class xl_driver_config
		{
			public uint channelCount;
			public xl_channel_config[] channel = new xl_channel_config[0];
		}

		public class xl_can_msg
		{
			public uint id;
			public XLDefine.XL_MessageFlags flags;
			public ushort dlc;
			public byte[] data = new byte[8];
		}

		public class xl_tag_data
		{
			public xl_can_msg can_Msg = new xl_can_msg();
		}

		public class xl_event
		{
			public XLDefine.XL_EventTags tag;
			public xl_tag_data tagData = new xl_tag_data();
		}
	}

	public class XLDriver
	{
		private const int PortHandle = 1;

		private static readonly object busLock = new object();
		private static readonly List<XLClass.xl_can_msg> bus = new List<XLClass.xl_can_msg>();
		private static readonly List<uint[]> acceptanceRanges = new List<uint[]>();
		private static bool driverOpen;
		private static bool portOpen;
		private static bool channelActive;

		public XLDefine.XL_Status XL_OpenDriver()
		{
			driverOpen = true;
			return XLDefine.XL_Status.XL_SUCCESS;
		}

		public XLDefine.XL_Status XL_CloseDriver()
		{
			driverOpen = false;
			return XLDefine.XL_Status.XL_SUCCESS;
		}

		/// <summary>
		/// Describes the one channel of the in-memory bus; it counts as connected to CAN while
		/// activated.
		/// </summary>
		public XLDefine.XL_Status XL_GetDriverConfig(ref XLClass.xl_driver_config driverConfig)
		{
			if (!driverOpen)
			{
				return XLDefine.XL_Status.XL_ERROR;
			}
			driverConfig.channelCount = 1;
			driverConfig.channel = new XLClass.xl_channel_config[]
			{
				new XLClass.xl_channel_config
				{
					hwType = XLDefine.XL_HardwareType.XL_HWTYPE_IN_MEMORY_BUS,
					hwIndex = 0,
					hwChannel = 0,
					connectedBusType = channelActive ? XLDefine.XL_BusTypes.XL_BUS_TYPE_CAN : XLDefine.XL_BusTypes.XL_BUS_TYPE_NONE,
				},
			};
			return XLDefine.XL_Status.XL_SUCCESS;
		}

		/// <summary>
		/// Stores nothing in this stub. It only checks that the driver is open and the hardware
		/// type is the in-memory bus, while the library records the application's channel
		/// assignment.
		/// </summary>
		public XLDefine.XL_Status XL_SetApplConfig(string appName, uint appChannel, XLDefine.XL_HardwareType hwType, uint hwIndex, uint hwChannel, XLDefine.XL_BusTypes busType)
		{
			return driverOpen && hwType == XLDefine.XL_HardwareType.XL_HWTYPE_IN_MEMORY_BUS ? XLDefine.XL_Status.XL_SUCCESS : XLDefine.XL_Status.XL_ERROR;
		}

		public ulong XL_GetChannelMask(XLDefine.XL_HardwareType hwType, int hwIndex, int hwChannel)
		{
			return hwType == XLDefine.XL_HardwareType.XL_HWTYPE_IN_MEMORY_BUS ? 1UL << hwChannel : 0;
		}

		/// <summary>
		/// rxQueueSize is ignored, and the permission mask always equals the whole access mask.
		/// </summary>
		public XLDefine.XL_Status XL_OpenPort(ref int portHandle, string appName, ulong accessMask, ref ulong permissionMask, uint rxQueueSize, XLDefine.XL_InterfaceVersion interfaceVersion, XLDefine.XL_BusTypes busType)
		{
			if (!driverOpen || accessMask == 0)
			{
				return XLDefine.XL_Status.XL_ERR_INVALID_ACCESS;
			}
			portOpen = true;
			portHandle = PortHandle;
			permissionMask = accessMask;
			return XLDefine.XL_Status.XL_SUCCESS;
		}

		public XLDefine.XL_Status XL_ClosePort(int portHandle)
		{
			XLDefine.XL_Status status = CheckPort(portHandle);
			portOpen = false;
			return status;
		}

		/// <summary>
		/// The bit rate and the access mask are ignored and only the port handle is checked, while
		/// the library sets the channel's bit rate.
		/// </summary>
		public XLDefine.XL_Status XL_CanSetChannelBitrate(int portHandle, ulong accessMask, uint bitrate)
		{
			return CheckPort(portHandle);
		}

		/// <summary>
		/// The output mode is ignored and only the port handle is checked, while the library
		/// switches the channel's output mode.
		/// </summary>
		public XLDefine.XL_Status XL_CanSetChannelOutput(int portHandle, ulong accessMask, XLDefine.XL_OutputMode mode)
		{
			return CheckPort(portHandle);
		}

		public XLDefine.XL_Status XL_ActivateChannel(int portHandle, ulong accessMask, XLDefine.XL_BusTypes busType, XLDefine.XL_AC_Flags flags)
		{
			XLDefine.XL_Status status = CheckPort(portHandle);
			channelActive = status == XLDefine.XL_Status.XL_SUCCESS;
			return status;
		}

		public XLDefine.XL_Status XL_DeactivateChannel(int portHandle, ulong accessMask)
		{
			channelActive = false;
			return CheckPort(portHandle);
		}

		public XLDefine.XL_Status XL_CanRemoveAcceptanceRange(int portHandle, ulong accessMask, uint firstId, uint lastId)
		{
			lock (busLock)
			{
				acceptanceRanges.RemoveAll(range => range[0] >= firstId && range[1] <= lastId);
			}
			return CheckPort(portHandle);
		}

		public XLDefine.XL_Status XL_CanAddAcceptanceRange(int portHandle, ulong accessMask, uint firstId, uint lastId)
		{
			lock (busLock)
			{
				acceptanceRanges.Add(new uint[] { firstId, lastId });
			}
			return CheckPort(portHandle);
		}

		public XLDefine.XL_Status XL_FlushReceiveQueue(int portHandle)
		{
			lock (busLock)
			{
				bus.Clear();
			}
			return CheckPort(portHandle);
		}

		public XLDefine.XL_Status XL_CanTransmit(int portHandle, ulong accessMask, XLClass.xl_event xlEvent)
		{
			XLDefine.XL_Status status = CheckPort(portHandle);
			if (status == XLDefine.XL_Status.XL_SUCCESS && !channelActive)
			{
				status = XLDefine.XL_Status.XL_ERROR;
			}
			if (status == XLDefine.XL_Status.XL_SUCCESS)
			{
				XLClass.xl_can_msg frame = xlEvent.tagData.can_Msg;
				lock (busLock)
				{
					bus.Add(new XLClass.xl_can_msg { id = frame.id, flags = frame.flags, dlc = frame.dlc, data = (byte[])frame.data.Clone() });
				}
			}
			return status;
		}

		/// <summary>
		/// Takes the next accepted frame off the bus as a receive event; without acceptance ranges
		/// every frame is accepted.
		/// </summary>
		public XLDefine.XL_Status XL_Receive(int portHandle, ref XLClass.xl_event xlEvent)
		{
			XLDefine.XL_Status status = CheckPort(portHandle);
			if (status != XLDefine.XL_Status.XL_SUCCESS)
			{
				return status;
			}
			lock (busLock)
			{
				while (bus.Count > 0)
				{
					XLClass.xl_can_msg frame = bus[0];
					bus.RemoveAt(0);
					uint id = frame.id & 0x7FFFFFFF;
					if (acceptanceRanges.Count == 0 || acceptanceRanges.Exists(range => id >= range[0] && id <= range[1]))
					{
						xlEvent.tag = XLDefine.XL_EventTags.XL_RECEIVE_MSG;
						xlEvent.tagData.can_Msg = frame;
						return XLDefine.XL_Status.XL_SUCCESS;
					}
				}
			}
			return XLDefine.XL_Status.XL_ERR_QUEUE_IS_EMPTY;
		}

		private static XLDefine.XL_Status CheckPort(int portHandle)
		{
			return portOpen && portHandle == PortHandle ? XLDefine.XL_Status.XL_SUCCESS : XLDefine.XL_Status.XL_ERR_INVALID_PORT;
		}
	}
}
