/*
 * Stand-in for the PCAN-Basic device library of PEAK-System (a device driver that cannot be had
 * here). It holds only the calls PeakDriver makes, over an in-memory bus: Write puts a frame on
 * the bus, Read takes the next frame in the acceptance range set by FilterMessages (frames
 * outside it are dropped), Reset empties the bus. It is compiled into the CAN stack beside the
 * message types of Peak/Can/Basic/PCANBasic.cs.
 */
using System.Collections.Generic;
using System.Text;

namespace Peak.Can.Basic
{
	public enum TPCANStatus : uint
	{
		PCAN_ERROR_OK,
		PCAN_ERROR_QRCVEMPTY,
		PCAN_ERROR_NODRIVER,
		PCAN_ERROR_INITIALIZE,
		PCAN_ERROR_ILLHANDLE,
		PCAN_ERROR_ILLPARAMTYPE,
		PCAN_ERROR_ILLPARAMVALUE,
	}

	public enum TPCANBaudrate : ushort
	{
		PCAN_BAUD_INVALID,
		PCAN_BAUD_1M,
		PCAN_BAUD_800K,
		PCAN_BAUD_500K,
		PCAN_BAUD_250K,
		PCAN_BAUD_125K,
		PCAN_BAUD_100K,
		PCAN_BAUD_95K,
		PCAN_BAUD_83K,
		PCAN_BAUD_50K,
		PCAN_BAUD_47K,
		PCAN_BAUD_33K,
		PCAN_BAUD_20K,
		PCAN_BAUD_10K,
		PCAN_BAUD_5K,
	}

	public enum TPCANParameter : byte
	{
		PCAN_MESSAGE_FILTER,
		PCAN_HARDWARE_NAME,
	}

	public static class PCANBasic
	{
		/// <summary>Stands for every channel at once.</summary>
		public const ushort PCAN_NONEBUS = 0;

		/// <summary>The one channel of the in-memory bus.</summary>
		public const ushort PCAN_USBBUS1 = 1;

		private static readonly object busLock = new object();
		private static readonly List<TPCANMsg> bus = new List<TPCANMsg>();
		private static bool initialized;
		private static uint filterFrom;
		private static uint filterTo;
		private static TPCANMode filterMode;
		private static bool filterSet;

		public static TPCANStatus Initialize(ushort channel, TPCANBaudrate baudrate)
		{
			if (channel != PCAN_USBBUS1)
			{
				return TPCANStatus.PCAN_ERROR_ILLHANDLE;
			}
			if (baudrate == TPCANBaudrate.PCAN_BAUD_INVALID)
			{
				return TPCANStatus.PCAN_ERROR_ILLPARAMVALUE;
			}
			lock (busLock)
			{
				initialized = true;
				filterSet = false;
			}
			return TPCANStatus.PCAN_ERROR_OK;
		}

		public static TPCANStatus Uninitialize(ushort channel)
		{
			if (channel != PCAN_USBBUS1 && channel != PCAN_NONEBUS)
			{
				return TPCANStatus.PCAN_ERROR_ILLHANDLE;
			}
			lock (busLock)
			{
				initialized = false;
			}
			return TPCANStatus.PCAN_ERROR_OK;
		}

		/// <summary>
		/// PCAN_MESSAGE_FILTER 0 (PCAN_FILTER_CLOSE) lets no frame pass until FilterMessages opens a
		/// range; any other value (PCAN_FILTER_OPEN) lets every frame pass.
		/// </summary>
		public static TPCANStatus SetValue(ushort channel, TPCANParameter parameter, ref uint value, uint size)
		{
			TPCANStatus status = CheckChannel(channel);
			if (status == TPCANStatus.PCAN_ERROR_OK)
			{
				if (parameter != TPCANParameter.PCAN_MESSAGE_FILTER)
				{
					return TPCANStatus.PCAN_ERROR_ILLPARAMTYPE;
				}
				lock (busLock)
				{
					filterSet = value == 0;
					filterFrom = 1;
					filterTo = 0;
				}
			}
			return status;
		}

		public static TPCANStatus GetValue(ushort channel, TPCANParameter parameter, StringBuilder buffer, uint size)
		{
			TPCANStatus status = CheckChannel(channel);
			if (status == TPCANStatus.PCAN_ERROR_OK)
			{
				if (parameter != TPCANParameter.PCAN_HARDWARE_NAME)
				{
					return TPCANStatus.PCAN_ERROR_ILLPARAMTYPE;
				}
				buffer.Clear().Append("PCAN-Basic stand-in (in-memory bus)");
			}
			return status;
		}

		public static TPCANStatus FilterMessages(ushort channel, uint fromId, uint toId, TPCANMode mode)
		{
			TPCANStatus status = CheckChannel(channel);
			if (status == TPCANStatus.PCAN_ERROR_OK)
			{
				lock (busLock)
				{
					filterFrom = fromId;
					filterTo = toId;
					filterMode = mode;
					filterSet = true;
				}
			}
			return status;
		}

		public static TPCANStatus Write(ushort channel, ref TPCANMsg message)
		{
			TPCANStatus status = CheckChannel(channel);
			if (status == TPCANStatus.PCAN_ERROR_OK)
			{
				TPCANMsg frame = message;
				frame.DATA = (byte[])message.DATA.Clone();
				lock (busLock)
				{
					bus.Add(frame);
				}
			}
			return status;
		}

		public static TPCANStatus Read(ushort channel, out TPCANMsg message)
		{
			message = new TPCANMsg();
			TPCANStatus status = CheckChannel(channel);
			if (status != TPCANStatus.PCAN_ERROR_OK)
			{
				return status;
			}
			lock (busLock)
			{
				while (bus.Count > 0)
				{
					TPCANMsg frame = bus[0];
					bus.RemoveAt(0);
					if (IsAccepted(frame))
					{
						message = frame;
						return TPCANStatus.PCAN_ERROR_OK;
					}
				}
			}
			return TPCANStatus.PCAN_ERROR_QRCVEMPTY;
		}

		public static TPCANStatus Reset(ushort channel)
		{
			TPCANStatus status = CheckChannel(channel);
			if (status == TPCANStatus.PCAN_ERROR_OK)
			{
				lock (busLock)
				{
					bus.Clear();
				}
			}
			return status;
		}

		public static TPCANStatus GetErrorText(TPCANStatus error, ushort language, StringBuilder buffer)
		{
			buffer.Clear().Append(error.ToString());
			return TPCANStatus.PCAN_ERROR_OK;
		}

		private static TPCANStatus CheckChannel(ushort channel)
		{
			if (channel != PCAN_USBBUS1)
			{
				return TPCANStatus.PCAN_ERROR_ILLHANDLE;
			}
			return initialized ? TPCANStatus.PCAN_ERROR_OK : TPCANStatus.PCAN_ERROR_INITIALIZE;
		}

		/// <summary>
		/// Without a filter every frame passes; with one, the frame's id must lie in the range and
		/// its kind (11 or 29 bit) must match the filter's mode.
		/// </summary>
		private static bool IsAccepted(TPCANMsg frame)
		{
			if (!filterSet)
			{
				return true;
			}
			bool extended = (frame.MSGTYPE & TPCANMessageType.PCAN_MESSAGE_EXTENDED) != 0;
			return frame.ID >= filterFrom && frame.ID <= filterTo
				&& extended == (filterMode == TPCANMode.PCAN_MODE_EXTENDED);
		}
	}
}
