/*
 * Drives a PEAK PCAN-USB adapter through the static PCANBasic API, always on the first USB
 * channel, PCAN_USBBUS1, so the class keeps no per-instance state. Initialize opens that channel
 * at the chosen bit rate. SetFilter, Read, Write, ClearBuffer and GetHardwareType then address the
 * same channel, and Uninitialize releases it. Each TPCANStatus is mapped onto the shared CanStatus
 * or ReceiveStatus values and logged. Unsupported inputs and failed sends also raise a message
 * box.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Peak.Can.Basic;
using Resources = ComStack.Resources;

namespace Can.PeakDriver
{
	public class PeakDriver : CanDriver
	{
		static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public PeakDriver()
		{
		}

        /**  @brief PEAK 드라이버 초기화
         *   
         *   @param baudrate (I) 초기화에 사용할 통신속도
         *   
         *   @retval CanDriver.CanStatus : CAN 초기화 결과
         *   
        ***/
		public override CanStatus Initialize(CanBaudrate baudrate)
		{
			TPCANStatus error;
			CanStatus status = CanStatus.CAN_STATUS_SUCCESS;
			StringBuilder strMsg;
			TPCANBaudrate PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_INVALID;

			// Translates the shared enum to the matching PCAN-Basic baud code one to one. An
			// unmatched value shows an error box and leaves PCAN_BAUD_INVALID, which is still
			// passed to Initialize below.
			switch (baudrate)
			{
				case CanDriver.CanBaudrate.CAN_BAUD_1M: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_1M; break;
				case CanDriver.CanBaudrate.CAN_BAUD_800K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_800K; break;
				case CanDriver.CanBaudrate.CAN_BAUD_500K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_500K; break;
				case CanDriver.CanBaudrate.CAN_BAUD_250K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_250K; break;
				case CanDriver.CanBaudrate.CAN_BAUD_125K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_125K; break;
				case CanDriver.CanBaudrate.CAN_BAUD_100K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_100K; break;
				case CanDriver.CanBaudrate.CAN_BAUD_95K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_95K; break;
				case CanDriver.CanBaudrate.CAN_BAUD_83K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_83K; break;
				case CanDriver.CanBaudrate.CAN_BAUD_50K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_50K; break;
				case CanDriver.CanBaudrate.CAN_BAUD_47K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_47K; break;
				case CanDriver.CanBaudrate.CAN_BAUD_33K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_33K; break;
				case CanDriver.CanBaudrate.CAN_BAUD_20K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_20K; break;
				case CanDriver.CanBaudrate.CAN_BAUD_10K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_10K; break;
				case CanDriver.CanBaudrate.CAN_BAUD_5K: PCAN_baudrate = TPCANBaudrate.PCAN_BAUD_5K; break;
				default:
					MessageBox.Show(Resources.Strings.MsgBaudNotSupText, Resources.Strings.MsgBaudNotSupCapt,
										MessageBoxButtons.OK, MessageBoxIcon.Error);
					break;
			}

			try
			{
				// Opens PCAN_USBBUS1 at the mapped rate; the channel stays open until
				// Uninitialize.
				error = PCANBasic.Initialize(PCANBasic.PCAN_USBBUS1, PCAN_baudrate);
				if (error != TPCANStatus.PCAN_ERROR_OK)
				{
					strMsg = new System.Text.StringBuilder(256);
					PCANBasic.GetErrorText(error, 0, strMsg);

					status = CanStatus.CAN_STATUS_FAILED;
					log.Error(Resources.Strings.Msg_PCANInitFailed_Text + ", baudrate: " + baudrate.ToString());
				}
				else
				{
					status = CanStatus.CAN_STATUS_SUCCESS;
					log.Debug(Resources.Strings.Msg_PCANInitSuccess_Text + ", baudrate: " + baudrate.ToString());
				}
			}
			catch (Exception err)
			{
				// Exceptions from the library call, such as a PCAN-Basic DLL that cannot be
				// loaded, are shown in a message box rather than rethrown, and the channel counts
				// as not opened.
				MessageBox.Show(err.ToString());
				status = CanStatus.CAN_STATUS_FAILED;
			}

			return status;
		}

        /**  @brief PEAK 드라이버 종료
         *   
         *   @param 없음
         *   
         *   @retval CanDriver.CanStatus : CAN 종료 결과
         *   
        ***/
		public override CanStatus Uninitialize()
		{
			CanStatus status = CanStatus.CAN_STATUS_SUCCESS;

			// PCAN_NONEBUS asks PCAN-Basic to uninitialize every channel the application opened,
			// not only PCAN_USBBUS1.
			if (PCANBasic.Uninitialize(PCANBasic.PCAN_NONEBUS) != TPCANStatus.PCAN_ERROR_OK)
			{
				status = CanStatus.CAN_STATUS_FAILED;
				log.Error(Resources.Strings.Msg_PCANUninitFailed_Text);
			}
			else
			{
				status = CanStatus.CAN_STATUS_SUCCESS;
				log.Debug(Resources.Strings.Msg_PCANUninitSuccess_Text);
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
		public override CanStatus SetFilter(uint filterIdStart, uint filterIdEnd, CanMode mode)
		{
			TPCANStatus error;
			CanStatus status = CanStatus.CAN_STATUS_SUCCESS;
			StringBuilder strMsg = new StringBuilder(256);
			TPCANMode PCAN_mode = TPCANMode.PCAN_MODE_STANDARD;
			UInt32 condition;

			// An unknown mode shows an information box and keeps the standard mode set above.
			switch (mode)
			{
				case CanDriver.CanMode.CAN_MODE_STANDARD:
					PCAN_mode = TPCANMode.PCAN_MODE_STANDARD;
					break;
				case CanDriver.CanMode.CAN_MODE_EXTENDED:
					PCAN_mode = TPCANMode.PCAN_MODE_EXTENDED;
					break;
				default:
					MessageBox.Show(Resources.Strings.Msg_FilterModeNotSupported_Text, Resources.Strings.Msg_PCAN_Capt, MessageBoxButtons.OK, MessageBoxIcon.Information);
					break;
			}

			condition = 0;
			// Closes the channel's message filter first (PCAN_MESSAGE_FILTER = 0, PCAN_FILTER_CLOSE),
			// so only the range below passes. If that fails, the filter is never applied and FAILED
			// is returned.
			error = PCANBasic.SetValue(PCANBasic.PCAN_USBBUS1, TPCANParameter.PCAN_MESSAGE_FILTER, ref condition, sizeof(UInt32));
			if (error != TPCANStatus.PCAN_ERROR_OK)
			{
				PCANBasic.GetErrorText(error, 0, strMsg);
				log.Error(Resources.Strings.Msg_PCANSetFilterFailed_Text);
				status = CanStatus.CAN_STATUS_FAILED;
			}
			else
			{
				// The ID range is passed as given, for example 0x700 to 0x7FF. PCAN_mode tells
				// PCAN-Basic whether those IDs are 11-bit or 29-bit.
				error = PCANBasic.FilterMessages(PCANBasic.PCAN_USBBUS1, filterIdStart, filterIdEnd, PCAN_mode);
				if (error != TPCANStatus.PCAN_ERROR_OK)
				{
					PCANBasic.GetErrorText(error, 0, strMsg);
					log.Error(Resources.Strings.Msg_PCANSetFilterFailed_Text);
					status = CanStatus.CAN_STATUS_FAILED;
				}
				else
				{
					// Resetting after a successful filter change empties the channel queues, so
					// Read does not return frames that arrived under the old filter.
					ClearBuffer();
					log.Debug(Resources.Strings.Msg_PCANSetFilterSuccess_Text);
					status = CanStatus.CAN_STATUS_SUCCESS;
				}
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
			ReceiveStatus status = CanDriver.ReceiveStatus.ERROR;
			TPCANStatus error;
			StringBuilder strMsg = new StringBuilder(256);
			TPCANMsg pcan_message;

			// Takes one frame from the channel's receive queue. An empty queue gives
			// PCAN_ERROR_QRCVEMPTY, which maps to EMPTY rather than ERROR.
			error = PCANBasic.Read(PCANBasic.PCAN_USBBUS1, out pcan_message);

			if (error == TPCANStatus.PCAN_ERROR_OK)
			{
				// Every branch assigns all three fields because message is an out parameter. No ID
				// is ignored here, so frames with a just-sent ID come back as SUCCESS.
				message.ID = pcan_message.ID;
				message.LEN = pcan_message.LEN;
				message.DATA = pcan_message.DATA;
				log.Debug(Resources.Strings.Msg_PCANReadSuccess_Text);
				status = ReceiveStatus.SUCCESS;
			}
			else if (error == TPCANStatus.PCAN_ERROR_QRCVEMPTY)
			{
				message.ID = 0;
				message.LEN = 0;
				message.DATA = null;
				log.Debug(Resources.Strings.Msg_PCANReadEmpty_Text);
				status = ReceiveStatus.EMPTY;
			}
			else
			{
				message.ID = 0;
				message.LEN = 0;
				message.DATA = null;
				PCANBasic.GetErrorText(error, 0, strMsg);
				log.Error(Resources.Strings.Msg_PCANReadFailed_Text);
				status = ReceiveStatus.ERROR;
			}

			return status;
		}

        /**  @brief CAN에 데이터 송신
         *   
         *   @param message (I) 송신할 메시지
         *   @param mode (I) 표준 모드인지 확장 모드인지 선택
         *   
         *   @retval CanDriver.CanStatus : 송신 결과
         *   
        ***/
		public override CanStatus Write(ref CanMessage message, CanMode mode)
		{
			CanStatus status = CanStatus.CAN_STATUS_SUCCESS;
			TPCANStatus error;
			StringBuilder strMsg = new StringBuilder(256);
			TPCANMsg pcan_message;

			// MSGTYPE starts as extended, and the switch below overrides it. An unknown mode shows
			// a warning box and keeps extended.
			pcan_message.MSGTYPE = TPCANMessageType.PCAN_MESSAGE_EXTENDED;
			pcan_message.DATA = new byte[8];
			pcan_message.ID = message.ID;
			pcan_message.LEN = message.LEN;
			// Exactly eight bytes are copied whatever LEN says, so message.DATA must hold at least
			// eight elements or the indexing throws. LEN alone tells the adapter how many bytes to
			// send.
			pcan_message.DATA[0] = message.DATA[0];
			pcan_message.DATA[1] = message.DATA[1];
			pcan_message.DATA[2] = message.DATA[2];
			pcan_message.DATA[3] = message.DATA[3];
			pcan_message.DATA[4] = message.DATA[4];
			pcan_message.DATA[5] = message.DATA[5];
			pcan_message.DATA[6] = message.DATA[6];
			pcan_message.DATA[7] = message.DATA[7];

			switch (mode)
			{
				case CanDriver.CanMode.CAN_MODE_STANDARD:
					pcan_message.MSGTYPE = TPCANMessageType.PCAN_MESSAGE_STANDARD;
					break;
				case CanDriver.CanMode.CAN_MODE_EXTENDED:
					pcan_message.MSGTYPE = TPCANMessageType.PCAN_MESSAGE_EXTENDED;
					break;
				default:
					MessageBox.Show(Resources.Strings.Msg_WriteModeNotSupported, Resources.Strings.Msg_PCAN_Capt, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
			}

			// A failed write shows the PCAN error text in a message box as well as logging the
			// failure.
			error = PCANBasic.Write(PCANBasic.PCAN_USBBUS1, ref pcan_message);
			if (error != TPCANStatus.PCAN_ERROR_OK)
			{
				PCANBasic.GetErrorText(error, 0, strMsg);
				MessageBox.Show(strMsg.ToString());
				log.Error(Resources.Strings.Msg_PCANWriteFailed_Text);
				status = CanStatus.CAN_STATUS_FAILED;
			}
			else
			{
				log.Debug(Resources.Strings.Msg_PCANWriteSuccess_Text);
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
			TPCANStatus error;
			StringBuilder strMsg = new StringBuilder(256);

			// Reset clears the channel's receive and transmit queues. SetFilter calls this after a
			// successful filter change.
			error = PCANBasic.Reset(PCANBasic.PCAN_USBBUS1);
			if (error != TPCANStatus.PCAN_ERROR_OK)
			{
				PCANBasic.GetErrorText(error, 0, strMsg);
				log.Error(Resources.Strings.Msg_PCANClearFailed_Text);
				status = CanStatus.CAN_STATUS_FAILED;
			}
			else
			{
				log.Debug(Resources.Strings.Msg_PCANClearSuccess_Text);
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
			TPCANStatus error;
			StringBuilder strMsg = new StringBuilder(256);

			// Reads the adapter's hardware name into the 256-character buffer. HardwareType is
			// written only on success.
			error = PCANBasic.GetValue(PCANBasic.PCAN_USBBUS1, TPCANParameter.PCAN_HARDWARE_NAME, strMsg, 256);
			if (error != TPCANStatus.PCAN_ERROR_OK)
			{
				PCANBasic.GetErrorText(error, 0, strMsg);
				status = CanStatus.CAN_STATUS_FAILED;
			}
			else
			{
				status = CanStatus.CAN_STATUS_SUCCESS;
				HardwareType = strMsg.ToString();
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
			TPCANStatus error;
			CanStatus status = CanStatus.CAN_STATUS_FAILED;

			// Initializing PCAN_NONEBUS with PCAN_BAUD_INVALID only probes the library. Any result
			// except PCAN_ERROR_NODRIVER, including other errors, reports the driver as installed.
			error = PCANBasic.Initialize(PCANBasic.PCAN_NONEBUS, TPCANBaudrate.PCAN_BAUD_INVALID);

			if (error != TPCANStatus.PCAN_ERROR_NODRIVER)
			{
				status = CanStatus.CAN_STATUS_SUCCESS;
			}
			return status;
		}

	}
}
