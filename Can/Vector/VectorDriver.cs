/*
 * Drives a Vector CAN channel through the XL driver library using one static XLDriver object and
 * static port, mask and channel fields, so every instance works on the same port. Initialize must
 * run first: it opens the driver, picks the first real hardware channel, then opens and activates
 * a port. It stores the handle and masks that SetFilter, Read, Write, ClearBuffer and Uninitialize
 * then pass to the library. Write remembers the last transmitted ID so that Read reports frames
 * carrying that ID as IGNORE instead of SUCCESS. Each call logs its outcome and returns a status
 * value.
 */
using System;
using System.Windows.Forms;
using vxlapi_NET;
using Resources = ComStack.Resources;

namespace Can.Vector
{
	public class VectorDriver : CanDriver
	{
		/// <summary>
		/// Holds the ID of the most recent frame passed to Write. Read compares every received ID
		/// against it and returns IGNORE on a match, so frames carrying the last sent ID are not
		/// reported as received.
		/// </summary>
		uint myId;

		[System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
		static extern int WaitForSingleObject(int handle,int timeOut);

		static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
		/// <summary>
		/// These fields are static, so the driver object, port handle and masks are shared by all
		/// VectorDriver instances. A second instance's Initialize overwrites the values the first
		/// one stored.
		/// </summary>
		static XLDriver xlDriver = new XLDriver();
		static string appName = "myVectorAppli";
		static XLClass.xl_driver_config driverConfig = new vxlapi_NET.XLClass.xl_driver_config();
		static vxlapi_NET.XLDefine.XL_HardwareType hwType = vxlapi_NET.XLDefine.XL_HardwareType.XL_HWTYPE_NONE;
		static XLDefine.XL_BusTypes busType = vxlapi_NET.XLDefine.XL_BusTypes.XL_BUS_TYPE_CAN;
		static UInt32 appChannel = 0;//0
		/// <summary>
		/// hwIndex and hwChannel keep these starting values only if Initialize finds no non-virtual
		/// channel; otherwise the chosen channel overwrites them.
		/// </summary>
		static UInt32 hwIndex = 0;
		static UInt32 hwChannel = 1;//1

		// Driver configuration
		static int portHandle = -1;							// Global variable containing the port handle we'll use
		static ulong accessMask = 0;						// Global variable containing the global channel mask we want to open. Will be given by the driver for a transceiver.
		static ulong permissionMask = 0;					// Global variable containing the permission we want to ask. Can be reduced at the openport.
		// Information
		static int channelIndex = 0;						// Global variable containing the index of the CAN "chip" inside the hardware we've chosen

		public VectorDriver()
		{
			// uint.MaxValue has the top bit set, while Read clears that bit from every received
			// ID, so no frame is ignored until the first Write stores a real ID.
			this.myId = uint.MaxValue;
		}

        /**  @brief 드라이버 초기화
         *   
         *   @param baudrate (I) 통신속도, 0~14 까지
         *   
         *   @retval 결과
         *   
        ***/
		public override CanStatus Initialize(CanBaudrate baudrate)
		{
			CanStatus status = CanStatus.CAN_STATUS_SUCCESS;
			XLDefine.XL_Status openDriverStatus = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;
			XLDefine.XL_Status applConfigStatus = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;
			XLDefine.XL_Status openPortStatus = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;
			XLDefine.XL_Status activateStatus = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;
			XLDefine.XL_Status bitrateStatus = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;
			XLDefine.XL_Status outputStatus = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;

			// Every step below runs even if an earlier one failed. Only the six captured statuses
			// decide the result at the end.
			openDriverStatus = xlDriver.XL_OpenDriver();
			XLClass.xl_driver_config driverConfig = new vxlapi_NET.XLClass.xl_driver_config();
			xlDriver.XL_GetDriverConfig(ref driverConfig);

			// Select the first connected CAN interface
			for (int i = 0; i < driverConfig.channelCount; i++)
			{
				// Takes the first channel whose hardware type is neither virtual nor zero, and
				// keeps its position in channelIndex for GetHardwareType. If no channel qualifies,
				// hwType, hwIndex and hwChannel keep whatever values they already held.
				if (driverConfig.channel[i].hwType != XLDefine.XL_HardwareType.XL_HWTYPE_VIRTUAL && driverConfig.channel[i].hwType != 0)
				{// Exclusion of virtual devices (aka GUI test simulator)
					hwType = driverConfig.channel[i].hwType;
					hwIndex = driverConfig.channel[i].hwIndex;
					hwChannel = driverConfig.channel[i].hwChannel;
					channelIndex = i;
					break;
				}
			}

			// Registers the chosen hardware channel under appName and appChannel so the library
			// can resolve it for this application.
			applConfigStatus = xlDriver.XL_SetApplConfig(appName, appChannel, hwType, hwIndex, hwChannel, busType);

			// The mask selects the chosen channel and identifies it in every later port call.
			accessMask = xlDriver.XL_GetChannelMask(hwType, (int)hwIndex, (int)hwChannel);
			permissionMask = accessMask;

			// permissionMask is passed by ref, so the bitrate and output calls below use the mask
			// as OpenPort leaves it. 1024 sizes the port's receive queue. portHandle is written
			// here and used by every other method until Uninitialize closes it.
			openPortStatus = xlDriver.XL_OpenPort(ref portHandle, appName, accessMask, ref permissionMask, 1024, vxlapi_NET.XLDefine.XL_InterfaceVersion.XL_INTERFACE_VERSION_V3, vxlapi_NET.XLDefine.XL_BusTypes.XL_BUS_TYPE_CAN);

			// Setup channels
			bitrateStatus = xlDriver.XL_CanSetChannelBitrate(portHandle, permissionMask, GetBaudrateValue(baudrate));
			// Normal output mode, as opposed to silent mode, lets the channel send and acknowledge
			// frames on the bus.
			outputStatus = xlDriver.XL_CanSetChannelOutput(portHandle, permissionMask, XLDefine.XL_OutputMode.XL_OUTPUT_MODE_NORMAL);

			// Activate channel
			activateStatus = xlDriver.XL_ActivateChannel(portHandle, accessMask, XLDefine.XL_BusTypes.XL_BUS_TYPE_CAN, XLDefine.XL_AC_Flags.XL_ACTIVATE_NONE);

			if (openDriverStatus != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS ||
			   applConfigStatus != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS ||
			   openPortStatus != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS ||
			   activateStatus != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS ||
			   bitrateStatus != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS ||
			   outputStatus != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS)
			{
				log.Error(Resources.Strings.Msg_VECTORInitializeFailed_Text + ", baudrate: " + baudrate.ToString());
				status = CanStatus.CAN_STATUS_FAILED;
			}
			else
			{
				log.Debug(Resources.Strings.Msg_VECTORInitializeSuccess_Text + ", baudrate: " + baudrate.ToString());
				status = CanStatus.CAN_STATUS_SUCCESS;
			}
			return status;
		}

        /**  @brief 드라이버 종료
         *   
         *   @retval 결과
         *   
        ***/
		public override CanStatus Uninitialize()
		{
			CanStatus status = CanStatus.CAN_STATUS_SUCCESS;
			XLDefine.XL_Status closePortStatus = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;
			XLDefine.XL_Status closeDriverStatus = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;
			XLDefine.XL_Status deactivateStatus = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;

			// Tears down in the reverse order of Initialize: deactivate the channel, close the
			// port, then close the driver. All three calls run, and a failure in any of them makes
			// the result FAILED.
			deactivateStatus = xlDriver.XL_DeactivateChannel(portHandle, accessMask);
			closePortStatus = xlDriver.XL_ClosePort(portHandle);
			closeDriverStatus = xlDriver.XL_CloseDriver();

			if (closePortStatus != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS ||
			   closeDriverStatus != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS ||
			   deactivateStatus != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS)
			{
				log.Error(Resources.Strings.Msg_VECTORUninitializeFailed_Text);
				status = CanStatus.CAN_STATUS_FAILED;
			}
			else
			{
				log.Debug(Resources.Strings.Msg_VECTORUninitializeSuccess_Text);
				status = CanStatus.CAN_STATUS_SUCCESS;
			}
			return status;
		}

        /**  @brief CAN 필터 설정
         *   
         *   @param filterIdStart, filterIdEnd (I) CAN 으로 부터 수신하기 원하는 ID 범위
         *   @param mode (I) 표준인지 확장 모드인지 선택
         *   
         *   @retval 결과
         *   
        ***/
		public override CanStatus SetFilter(UInt32 filterIdStart, UInt32 filterIdEnd, CanMode mode)
		{
			CanStatus status = CanStatus.CAN_STATUS_SUCCESS;
			XLDefine.XL_Status addRangeStatus = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;

			// standard = 0x7FF (0 ~ 2047) ... no need for changing
			//extended = 0x1FFFFFFF (0 ~ 536870911) or 29 bits count +1
			XLDefine.XL_Status removeRangeStatus = xlDriver.XL_CanRemoveAcceptanceRange(portHandle, accessMask, 0x00000000, 0x3FFFFFFF);
			addRangeStatus = xlDriver.XL_CanAddAcceptanceRange(portHandle, accessMask, filterIdStart, filterIdEnd);

			if (removeRangeStatus != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS || addRangeStatus != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS)
			{
				log.Error(Resources.Strings.Msg_VECTORSetFilterFailed_Text);
				status = CanStatus.CAN_STATUS_FAILED;
			}
			else
			{
				// Flushing after a successful change discards frames already queued under the
				// previous filter, so the next Read returns only IDs from the new range.
				ClearBuffer();
				log.Debug(Resources.Strings.Msg_VECTORSetFilterSuccess_Text);
				status = CanStatus.CAN_STATUS_SUCCESS;
			}
			return status;
		}

        /**  @brief CAN에서 데이터 수신
         *   
         *   @param message (O) 수신된 메시지
         *   
         *   @retval CanDriver.ReceiveStatus : 수신 결과
         *   
        ***/
		public override ReceiveStatus Read(out CanMessage message)
		{
			ReceiveStatus status = ReceiveStatus.ERROR;
			XLDefine.XL_Status XLstatus = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;
			System.String XLMessageString = "";
			UInt32 Count = 0;
			message = new CanMessage();
			XLClass.xl_event xlEvent = new vxlapi_NET.XLClass.xl_event();

			// Takes one event from the port's queue; an empty queue returns XL_ERR_QUEUE_IS_EMPTY,
			// which is handled further down.
			XLstatus = xlDriver.XL_Receive(portHandle, ref xlEvent);
			if (XLstatus == vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS)
			{
				// Events with any other tag, error frames and remote frames leave status at ERROR
				// and message at its default values, without a log entry.
				if (xlEvent.tag == XLDefine.XL_EventTags.XL_RECEIVE_MSG)
				{
					// An overrun is only printed to the console; the frame itself is still
					// processed below.
					if ((xlEvent.tagData.can_Msg.flags & XLDefine.XL_MessageFlags.XL_CAN_MSG_FLAG_OVERRUN) != 0)
					{
						System.Console.WriteLine("-- XL_CAN_MSG_FLAG_OVERRUN --");
					}
					if ((xlEvent.tagData.can_Msg.flags & XLDefine.XL_MessageFlags.XL_CAN_MSG_FLAG_ERROR_FRAME) == XLDefine.XL_MessageFlags.XL_CAN_MSG_FLAG_ERROR_FRAME)
					{
						System.Console.WriteLine("ERROR FRAME");
					}
					else if ((xlEvent.tagData.can_Msg.flags & XLDefine.XL_MessageFlags.XL_CAN_MSG_FLAG_REMOTE_FRAME) == XLDefine.XL_MessageFlags.XL_CAN_MSG_FLAG_REMOTE_FRAME)
					{
						System.Console.WriteLine("REMOTE FRAME");
					}
					else
					{
						message.ID = xlEvent.tagData.can_Msg.id;
						// The top bit of the library's ID marks an extended identifier and is
						// stripped so callers see the plain ID. For example, 0x98DAF110 becomes
						// 0x18DAF110.
						if (0x80000000 == (message.ID & 0x80000000))
						{
							message.ID = message.ID - 0x80000000;
						}
						message.LEN = (byte)xlEvent.tagData.can_Msg.dlc;
						// DATA refers to the library's data array. The string below joins every
						// byte of that array, not just the first LEN, and bytes are not
						// zero-padded, so {0x01, 0xAB} logs as 1-AB.
						message.DATA = xlEvent.tagData.can_Msg.data;
						foreach (byte value in message.DATA)
						{
							XLMessageString += string.Format("{0:X}", value);
							Count++;
							if (Count != message.DATA.Length)
							{
								XLMessageString += "-";
							}
						}
						// A frame with the last ID sent by Write returns IGNORE without a log
						// entry, although message is still filled in.
						if (message.ID == this.myId)
						{
							status = ReceiveStatus.IGNORE;
						}
						else
						{
							log.Debug(Resources.Strings.Msg_VECTORReadSuccess_Text + ": " + XLMessageString);
							status = ReceiveStatus.SUCCESS;
						}

					}
				}
			}
			else if (XLstatus == vxlapi_NET.XLDefine.XL_Status.XL_ERR_QUEUE_IS_EMPTY)
			{
				log.Debug(Resources.Strings.Msg_VECTORReadEmpty_Text);
				status = ReceiveStatus.EMPTY;
			}
			else
			{
				// On any other library error, the message is zeroed and its data nulled so callers
				// never see partial contents.
				message.ID = 0;
				message.LEN = 0;
				message.DATA = null;

				log.Error(Resources.Strings.Msg_VECTORReadFailed_Text);
				status = ReceiveStatus.ERROR;
			}

			return status;
		}

        /**  @brief CAN에 데이터 송신
         *   
         *   @param message (I) 송신할 메시지 (I), mode (I) 표준 모드인지 확장 모드인지 선택
         *   
         *   @retval CanDriver.CanStatus : 송신 결과
         *   
        ***/
		public override CanStatus Write(ref CanMessage message, CanMode mode)
		{
			CanStatus status = CanStatus.CAN_STATUS_SUCCESS;
			XLDefine.XL_Status XLstatus = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;
			XLClass.xl_event xlEvent = new vxlapi_NET.XLClass.xl_event();

			// In extended mode, adding 0x80000000 sets the extended-ID flag, so ID 0x18DAF110 goes
			// out as 0x98DAF110. Read strips the same bit from incoming IDs.
			xlEvent.tagData.can_Msg.id = mode == CanMode.CAN_MODE_EXTENDED ? message.ID + 0x80000000 : message.ID;
			xlEvent.tagData.can_Msg.dlc = message.LEN;
			xlEvent.tagData.can_Msg.data = message.DATA;
			xlEvent.tag = XLDefine.XL_EventTags.XL_TRANSMIT_MSG;

			//standard = 0x7FF	(0 ~ 2047)
			//extended = 0x1FFFFFFF)  (0 ~ 536870911) or 29 bits count +1
			this.myId = message.ID;

			// myId already holds this ID by the time the frame is transmitted, so it is kept even
			// if the transmit fails.
			XLstatus = xlDriver.XL_CanTransmit(portHandle, accessMask, xlEvent);

			if (XLstatus != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS)
			{
				log.Error(Resources.Strings.Msg_VECTORWriteFailed_Text + " XL_Status = " + XLstatus.ToString());
				status = CanStatus.CAN_STATUS_FAILED;
			}
			else
			{
				log.Debug(Resources.Strings.Msg_VECTORWriteSuccess_Text);
				status = CanStatus.CAN_STATUS_SUCCESS;
			}

			return status;
		}

        /**  @brief CAN 드라이버 버퍼 초기화
         *   
         *   @param 없음
         *   
         *   @retval 결과
         *   
        ***/
		public override CanStatus ClearBuffer()
		{
			CanStatus status = CanStatus.CAN_STATUS_SUCCESS;

			// Discards every event waiting in the port's receive queue. SetFilter calls this after
			// changing the acceptance range.
			if (xlDriver.XL_FlushReceiveQueue(portHandle) != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS)
			{
				log.Error(Resources.Strings.Msg_VECTORClearFailed_Text);
				status = CanStatus.CAN_STATUS_FAILED;
			}
			else
			{
				log.Debug(Resources.Strings.Msg_VECTORClearSuccess_Text);
				status = CanStatus.CAN_STATUS_SUCCESS;
			}

			return status;
		}

        /**  @brief 초기화된 CAN 드라이버 하드웨어 정보 읽기
         *   
         *   @param HardwareType (O) 드라이버 타입
         *   
         *   @retval 결과
         *   
        ***/
		public override CanStatus GetHardwareType(ref string HardwareType)
		{
			CanStatus status = CanStatus.CAN_STATUS_SUCCESS;
			XLClass.xl_driver_config driverConfig = new XLClass.xl_driver_config();
			// Reads a fresh driver configuration and checks the channel at channelIndex, which
			// Initialize set and which is 0 before any Initialize. The channel must also have a
			// nonzero connectedBusType. HardwareType is written only on success.
			XLDefine.XL_Status result = xlDriver.XL_GetDriverConfig(ref driverConfig);

			if (result != vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS)
			{
				status = CanStatus.CAN_STATUS_FAILED;
			}
			else
			{
				if (driverConfig.channel[channelIndex].hwType != XLDefine.XL_HardwareType.XL_HWTYPE_VIRTUAL
					&& driverConfig.channel[channelIndex].hwType != 0
					&& driverConfig.channel[channelIndex].connectedBusType != 0)
				{// Exclusion of virtual devices (aka GUI test simulator)  
					status = CanStatus.CAN_STATUS_SUCCESS;
					HardwareType = driverConfig.channel[channelIndex].hwType.ToString();
				}
				else
				{
					status = CanStatus.CAN_STATUS_FAILED;
				}
			}
			return status;
		}

        /**  @brief 드라이버 설치 여부 확인
         *   
         *   @param 없음
         *   
         *   @retval 결과
         *   
        ***/
		public override CanStatus CheckDriver()
		{
			CanStatus status = CanStatus.CAN_STATUS_FAILED;
			XLDefine.XL_Status result = vxlapi_NET.XLDefine.XL_Status.XL_ERROR;

			// A successful XL_OpenDriver is taken to mean the Vector driver is installed; any
			// other status reports failure. The driver opened for the check is closed again.
			result = xlDriver.XL_OpenDriver();

			if (result == vxlapi_NET.XLDefine.XL_Status.XL_SUCCESS)
			{
				status = CanStatus.CAN_STATUS_SUCCESS;
				xlDriver.XL_CloseDriver();
			}
			return status;
		}

        /**  @brief 초기화에 사용할 통신속도 설정
         *   
         *   @param baudrate (I) 드라이버에 지정할 통신속도
         *   
         *   @retval 통신속도 (bps)
         *   
        ***/
		uint GetBaudrateValue(CanBaudrate baudrate)
		{
			uint ret = 0;
			// Maps the shared enum to bits per second for XL_CanSetChannelBitrate; for example,
			// CAN_BAUD_500K gives 500000. An unmatched value shows a modal error box and falls
			// back to 250000, so Initialize still proceeds at 250 kbit/s.
			switch (baudrate)
			{
				case CanDriver.CanBaudrate.CAN_BAUD_1M: ret = 1000000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_800K: ret = 800000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_500K: ret = 500000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_250K: ret = 250000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_125K: ret = 125000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_100K: ret = 100000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_95K: ret = 95000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_83K: ret = 83000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_50K: ret = 50000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_47K: ret = 47000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_33K: ret = 33000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_20K: ret = 20000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_10K: ret = 10000; break;
				case CanDriver.CanBaudrate.CAN_BAUD_5K: ret = 5000; break;
				default:
					ret = 250000;
					MessageBox.Show(Resources.Strings.MsgBaudNotSupText, Resources.Strings.MsgBaudNotSupCapt,
									MessageBoxButtons.OK, MessageBoxIcon.Error);
					break;
			}
			return ret;
		}
	}
}
