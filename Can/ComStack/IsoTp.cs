/*
 * ISO 15765-2 transport (ISO-TP) on a CanDriver. Requests go out on CanId; answers are expected on
 * ResponseId: for a 29-bit id normal fixed addressing swaps the target and source bytes
 * (0x18DA17F8 is answered on 0x18DAF817), an 11-bit id is answered on CanId + 8. Payloads of up to
 * seven bytes travel as a single frame, longer ones as a first frame and consecutive frames paced
 * by the receiver's flow control. Every frame is eight bytes long, padded with zeros.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Can;

namespace ComStack
{
	public class IsoTp
	{
		static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public enum Status
		{
			SUCCESS,
			TIMEOUT,
			FAILED,
		}

		private const byte SINGLE_FRAME = 0x00;
		private const byte FIRST_FRAME = 0x10;
		private const byte CONSECUTIVE_FRAME = 0x20;
		private const byte FLOW_CONTROL = 0x30;

		private const byte FLOW_CONTINUE = 0x00;
		private const byte FLOW_WAIT = 0x01;
		private const byte FLOW_OVERFLOW = 0x02;

		private const int FRAME_LENGTH = 8;
		private const int MAX_PAYLOAD = 0xFFF;

		/// <summary>
		/// The driver the frames go through; set when the interface is connected.
		/// </summary>
		public CanDriver Driver { get; set; }

		/// <summary>
		/// The request id the gauge listens to.
		/// </summary>
		public uint CanId { get; set; }

		/// <summary>
		/// The id the gauge answers on.
		/// </summary>
		public uint ResponseId
		{
			get
			{
				if (CanId > 0x7FF)
				{
					return (CanId & 0xFFFF0000) | ((CanId & 0xFF) << 8) | ((CanId >> 8) & 0xFF);
				}
				return CanId + 8;
			}
		}

		/// <summary>
		/// 29-bit ids travel in extended frames, 11-bit ids in standard frames.
		/// </summary>
		public CanDriver.CanMode Mode
		{
			get { return CanId > 0x7FF ? CanDriver.CanMode.CAN_MODE_EXTENDED : CanDriver.CanMode.CAN_MODE_STANDARD; }
		}

		/// <summary>
		/// Sends a payload; timeout bounds every wait for the receiver's flow control.
		/// </summary>
		public Status Send(byte[] payload, int timeout)
		{
			if (payload.Length <= 7)
			{
				byte[] frame = new byte[FRAME_LENGTH];
				frame[0] = (byte)(SINGLE_FRAME | payload.Length);
				Array.Copy(payload, 0, frame, 1, payload.Length);
				return WriteFrame(frame);
			}
			if (payload.Length > MAX_PAYLOAD)
			{
				log.Error("ISO-TP payload too long: " + payload.Length);
				return Status.FAILED;
			}

			byte[] first = new byte[FRAME_LENGTH];
			first[0] = (byte)(FIRST_FRAME | (payload.Length >> 8));
			first[1] = (byte)payload.Length;
			Array.Copy(payload, 0, first, 2, 6);
			Status status = WriteFrame(first);

			int sent = 6;
			byte sequenceNumber = 1;
			while (status == Status.SUCCESS && sent < payload.Length)
			{
				byte blockSize;
				int separationTime;
				status = WaitForFlowControl(timeout, out blockSize, out separationTime);

				for (int inBlock = 0; status == Status.SUCCESS && sent < payload.Length && (blockSize == 0 || inBlock < blockSize); inBlock++)
				{
					if (inBlock > 0 && separationTime > 0)
					{
						Thread.Sleep(separationTime);
					}
					byte[] consecutive = new byte[FRAME_LENGTH];
					int count = Math.Min(7, payload.Length - sent);
					consecutive[0] = (byte)(CONSECUTIVE_FRAME | sequenceNumber);
					Array.Copy(payload, sent, consecutive, 1, count);
					status = WriteFrame(consecutive);
					sent += count;
					sequenceNumber = (byte)((sequenceNumber + 1) & 0x0F);
				}
			}
			return status;
		}

		/// <summary>
		/// Receives one payload; timeout bounds the wait for its first frame and for each
		/// consecutive frame.
		/// </summary>
		public Status Receive(out byte[] payload, int timeout)
		{
			payload = null;
			byte[] frame;
			Status status;

			// Frames that cannot start a message, such as a stray consecutive frame, are skipped.
			do
			{
				status = ReadFrame(timeout, out frame);
				if (status != Status.SUCCESS)
				{
					return status;
				}
				int length = frame[0] & 0x0F;
				if ((frame[0] & 0xF0) == SINGLE_FRAME && length > 0 && length <= 7)
				{
					payload = new byte[length];
					Array.Copy(frame, 1, payload, 0, length);
					return Status.SUCCESS;
				}
			}
			while ((frame[0] & 0xF0) != FIRST_FRAME);

			byte[] received = new byte[((frame[0] & 0x0F) << 8) | frame[1]];
			int done = Math.Min(6, received.Length);
			Array.Copy(frame, 2, received, 0, done);

			// One flow control lets the sender send everything without pause.
			status = WriteFrame(new byte[FRAME_LENGTH] { FLOW_CONTROL | FLOW_CONTINUE, 0, 0, 0, 0, 0, 0, 0 });

			byte expected = 1;
			while (status == Status.SUCCESS && done < received.Length)
			{
				status = ReadFrame(timeout, out frame);
				if (status != Status.SUCCESS)
				{
					break;
				}
				if ((frame[0] & 0xF0) != CONSECUTIVE_FRAME)
				{
					continue;
				}
				if ((frame[0] & 0x0F) != expected)
				{
					log.Error("ISO-TP wrong sequence number " + (frame[0] & 0x0F) + ", expected " + expected);
					return Status.FAILED;
				}
				int count = Math.Min(7, received.Length - done);
				Array.Copy(frame, 1, received, done, count);
				done += count;
				expected = (byte)((expected + 1) & 0x0F);
			}

			if (status == Status.SUCCESS)
			{
				payload = received;
			}
			return status;
		}

		/// <summary>
		/// Waits for a flow control frame; a wait frame restarts the wait, an overflow ends the
		/// transfer.
		/// </summary>
		private Status WaitForFlowControl(int timeout, out byte blockSize, out int separationTime)
		{
			blockSize = 0;
			separationTime = 0;
			while (true)
			{
				byte[] frame;
				Status status = ReadFrame(timeout, out frame);
				if (status != Status.SUCCESS)
				{
					return status;
				}
				if ((frame[0] & 0xF0) != FLOW_CONTROL)
				{
					continue;
				}
				switch (frame[0] & 0x0F)
				{
					case FLOW_CONTINUE:
						blockSize = frame[1];
						// 0x00-0x7F are milliseconds; 0xF1-0xF9 are 100-900 microseconds, waited
						// as one millisecond.
						separationTime = frame[2] <= 0x7F ? frame[2] : 1;
						return Status.SUCCESS;
					case FLOW_WAIT:
						continue;
					case FLOW_OVERFLOW:
					default:
						log.Error("ISO-TP flow control refused the transfer: " + frame[0].ToString("X2"));
						return Status.FAILED;
				}
			}
		}

		private Status WriteFrame(byte[] data)
		{
			CanDriver.CanMessage message = new CanDriver.CanMessage();
			message.ID = CanId;
			message.LEN = FRAME_LENGTH;
			message.DATA = data;
			return Driver.Write(ref message, Mode) == CanDriver.CanStatus.CAN_STATUS_SUCCESS ? Status.SUCCESS : Status.FAILED;
		}

		/// <summary>
		/// Polls the driver until a frame with the response id arrives or the timeout passes.
		/// </summary>
		private Status ReadFrame(int timeout, out byte[] data)
		{
			Stopwatch watch = Stopwatch.StartNew();
			data = null;
			while (watch.ElapsedMilliseconds < timeout)
			{
				CanDriver.CanMessage message;
				switch (Driver.Read(out message))
				{
					case CanDriver.ReceiveStatus.SUCCESS:
						if (message.ID == ResponseId)
						{
							data = message.DATA;
							return Status.SUCCESS;
						}
						break;
					case CanDriver.ReceiveStatus.ERROR:
						return Status.FAILED;
					default:
						Thread.Sleep(1);
						break;
				}
			}
			return Status.TIMEOUT;
		}
	}
}
