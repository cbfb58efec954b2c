/*
 * Owns the CAN interface and the ISO-TP transport on it. Connect takes the PEAK adapter when its
 * driver is installed and the Vector adapter otherwise; SendUdsRequest sends one UDS request and
 * waits for its answer, following the timing rules of the UDS class: a gauge that answers
 * "response pending" (RCRRP) gets longer to answer, one that answers "busy, repeat request" (BRR)
 * is asked again.
 */
namespace ACG_Tool.Model
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using Can;
    using Can.PeakDriver;
    using Can.Vector;
    using ComStack;
    using log4net;
    using static UDS.UDS;

    /// <summary>
    /// Class for the communication with the gauge.
    /// </summary>
    public class CommHandler
    {
        /// <summary>
        /// Instance of the logger
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Only one request is on the bus at a time, whichever thread sends it.
        /// </summary>
        private readonly object requestLock = new object();

        /// <summary>
        /// The driver of the connected interface; null while not connected.
        /// </summary>
        private CanDriver myDriver;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommHandler" /> class.
        /// </summary>
        /// <param name="projectHandler">Reference of the project handler</param>
        public CommHandler(ProjectHandler projectHandler)
        {
            this.MyCanBaudrate = CanDriver.CanBaudrate.CAN_BAUD_500K;
            this.MyIsoTp = new IsoTp();
        }

        /// <summary>
        /// Answer to a UDS request.
        /// </summary>
        public enum AnswerStatus
        {
            /// <summary>
            /// Positive response.
            /// </summary>
            POSITIVE,

            /// <summary>
            /// Negative response.
            /// </summary>
            NEGATIVE,

            /// <summary>
            /// No response in time.
            /// </summary>
            NULL,

            /// <summary>
            /// The interface failed.
            /// </summary>
            ERROR,
        }

        /// <summary>
        /// Result of the interface functions.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Success.
            /// </summary>
            SUCCESS,

            /// <summary>
            /// Fail.
            /// </summary>
            FAILED,
        }

        /// <summary>
        /// Gets the baudrate the interface runs at.
        /// </summary>
        public CanDriver.CanBaudrate MyCanBaudrate { get; private set; }

        /// <summary>
        /// Gets the ISO-TP transport to the gauge.
        /// </summary>
        public IsoTp MyIsoTp { get; private set; }

        /// <summary>
        /// Connects to the interface: PEAK when its driver is installed, else Vector.
        /// </summary>
        /// <returns>SUCCESS when the interface answers</returns>
        public Status Connect()
        {
            CanDriver driver = new PeakDriver();
            CanDriver.CanStatus peakStatus;
            try
            {
                peakStatus = driver.CheckDriver();
            }
            catch (DllNotFoundException)
            {
                // Without the PEAK library there is no PEAK driver either.
                peakStatus = CanDriver.CanStatus.CAN_STATUS_FAILED;
            }

            if (peakStatus != CanDriver.CanStatus.CAN_STATUS_SUCCESS)
            {
                driver = new VectorDriver();
            }

            this.myDriver = driver;
            this.MyIsoTp.Driver = driver;
            Status status = this.StartDriver();
            string hardwareType = string.Empty;
            if (status == Status.SUCCESS && driver.GetHardwareType(ref hardwareType) == CanDriver.CanStatus.CAN_STATUS_SUCCESS)
            {
                log.Info("Connected to " + hardwareType + " at " + this.MyCanBaudrate);
                return Status.SUCCESS;
            }

            return Status.FAILED;
        }

        /// <summary>
        /// Checks that the interface still answers.
        /// </summary>
        /// <returns>SUCCESS when it answers</returns>
        public Status CheckConnection()
        {
            string hardwareType = string.Empty;
            lock (this.requestLock)
            {
                if (this.myDriver != null && this.myDriver.GetHardwareType(ref hardwareType) == CanDriver.CanStatus.CAN_STATUS_SUCCESS)
                {
                    return Status.SUCCESS;
                }
            }

            return Status.FAILED;
        }

        /// <summary>
        /// Releases the interface.
        /// </summary>
        /// <returns>SUCCESS when it was released</returns>
        public Status Disconnect()
        {
            lock (this.requestLock)
            {
                CanDriver driver = this.myDriver;
                this.myDriver = null;
                if (driver != null && driver.Uninitialize() == CanDriver.CanStatus.CAN_STATUS_SUCCESS)
                {
                    return Status.SUCCESS;
                }
            }

            return Status.FAILED;
        }

        /// <summary>
        /// Sets the baudrate; a connected interface is restarted at it.
        /// </summary>
        /// <param name="baudrate">The new baudrate</param>
        /// <returns>SUCCESS when the interface runs at the new baudrate</returns>
        public Status SetBaudrate(CanDriver.CanBaudrate baudrate)
        {
            this.MyCanBaudrate = baudrate;
            lock (this.requestLock)
            {
                if (this.myDriver == null)
                {
                    return Status.SUCCESS;
                }

                this.myDriver.Uninitialize();
                return this.StartDriver();
            }
        }

        /// <summary>
        /// Sends a request to the gauge and waits for its answer.
        /// </summary>
        /// <param name="request">The request</param>
        /// <param name="reply">The decoded answer, when one came</param>
        /// <returns>POSITIVE, NEGATIVE, NULL when no answer came in time, ERROR when the interface failed</returns>
        public AnswerStatus SendUdsRequest(UdsMessage request, ref UdsMessage reply)
        {
            byte[] payload = new byte[] { (byte)request.Sid }.Concat(request.Parameters).ToArray();
            lock (this.requestLock)
            {
                if (this.myDriver == null)
                {
                    return AnswerStatus.ERROR;
                }

                Stopwatch sinceRequest = Stopwatch.StartNew();
                IsoTp.Status status = this.MyIsoTp.Send(payload, StandardResponseTimeout);
                int timeout = StandardResponseTimeout;
                while (status == IsoTp.Status.SUCCESS)
                {
                    byte[] answer;
                    status = this.MyIsoTp.Receive(out answer, timeout);
                    if (status != IsoTp.Status.SUCCESS)
                    {
                        break;
                    }

                    reply = InterpretMessage(request.Sid, answer);
                    if (reply.IsNrc && reply.Nrc == NRC.RCRRP && sinceRequest.ElapsedMilliseconds < RcrrpResponseMultTimeout)
                    {
                        // The gauge works on it: wait longer for the real answer.
                        timeout = RcrrpResponseTimeout;
                    }
                    else if (reply.IsNrc && reply.Nrc == NRC.BRR && sinceRequest.ElapsedMilliseconds + BrrResponseWaitingTime < BrrResponseTimeout)
                    {
                        // The gauge is busy: ask again after a short wait.
                        Thread.Sleep(BrrResponseWaitingTime);
                        timeout = StandardResponseTimeout;
                        status = this.MyIsoTp.Send(payload, StandardResponseTimeout);
                    }
                    else
                    {
                        log.Debug(GetSidDescriptionString(request.Sid) + ": " + BitConverter.ToString(answer));
                        return request.Sid.InterpretResponse(reply) == ResponseStatus.PositiveResponse ? AnswerStatus.POSITIVE : AnswerStatus.NEGATIVE;
                    }
                }

                log.Warn(GetSidDescriptionString(request.Sid) + ": " + status);
                return status == IsoTp.Status.TIMEOUT ? AnswerStatus.NULL : AnswerStatus.ERROR;
            }
        }

        /// <summary>
        /// Opens the driver at the baudrate; the transport keeps only the gauge's answers.
        /// </summary>
        private Status StartDriver()
        {
            if (this.myDriver.Initialize(this.MyCanBaudrate) == CanDriver.CanStatus.CAN_STATUS_SUCCESS)
            {
                return Status.SUCCESS;
            }

            return Status.FAILED;
        }
    }
}
