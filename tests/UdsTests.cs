/*
 * Tests the UDS message helpers. The request builders are checked for their service IDs and
 * parameter bytes, including the subfunction levels they reject with null. InterpretMessage is
 * checked for how it splits a raw answer into positive response, negative response or unrelated
 * message against the request's service. The description lookups are checked for known names and
 * their fallbacks.
 */
using System.Collections.Generic;
using Xunit;
using static UDS.UDS;

namespace ACGTool.Tests
{
    public class UdsTests
    {
        [Fact]
        public void RequestBuildersWriteServiceParameters()
        {
            UdsMessage session = DiagnosticSessionControl(SessionType.ExtendedDiagnosticSession);
            Assert.Equal(SID.DiagnosticSessionControl, session.Sid);
            // Extended diagnostic session is subfunction 0x03 and the customer session 0x40.
            Assert.Equal(new byte[] { 0x03 }, session.Parameters);
            Assert.Equal(new byte[] { 0x40 }, DiagnosticSessionControl(SessionType.CustomerSession).Parameters);

            Assert.Equal(new byte[] { 0x01 }, SecurityAccess_RequestSeed(1).Parameters);
            Assert.Null(SecurityAccess_RequestSeed(0));
            // Levels 0 and 34 are refused with null instead of producing a message.
            Assert.Null(SecurityAccess_RequestSeed(34));

            UdsMessage key = SecurityAccess_SendKey(1, new byte[] { 0xAA, 0xBB });
            Assert.Equal(SID.SecurityAccess, key.Sid);
            // The key for level 1 is sent with subfunction 0x02 (seed level + 1), followed by the
            // key bytes.
            Assert.Equal(new byte[] { 0x02, 0xAA, 0xBB }, key.Parameters);
            Assert.Null(SecurityAccess_SendKey(34, new byte[] { 0xAA }));

            UdsMessage read = ReadDataByIdentifier(new List<ushort> { 0xF190, 0xF198 });
            Assert.Equal(SID.ReadDataByIdentifier, read.Sid);
            // Identifiers are written high byte first, back to back.
            Assert.Equal(new byte[] { 0xF1, 0x90, 0xF1, 0x98 }, read.Parameters);

            UdsMessage write = WriteDataByIdentifier(new ValueInfo { Identifier = 0xF190, Value = new byte[] { 0x41, 0x42 } });
            Assert.Equal(SID.WriteDataByIdentifier, write.Sid);
            Assert.Equal(new byte[] { 0xF1, 0x90, 0x41, 0x42 }, write.Parameters);

            UdsMessage memory = ReadMemoryByAddress(new List<byte[]> { new byte[] { 0x01, 0x02 }, new byte[] { 0x03 } });
            Assert.Equal(SID.ReadMemoryByAddress, memory.Sid);
            // The address blocks are concatenated without any length or format byte.
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03 }, memory.Parameters);
        }

        [Fact]
        public void ResponsesAreClassifiedAgainstTheRequest()
        {
            // 0x62 is the request service 0x22 plus 0x40, so this is a positive response and the
            // following bytes become its parameters.
            UdsMessage positive = InterpretMessage(SID.ReadDataByIdentifier, new byte[] { 0x62, 0xF1, 0x90, 0x41 });
            Assert.False(positive.IsNrc);
            Assert.Equal(SID.ReadDataByIdentifier_PR, positive.Sid);
            Assert.Equal(new byte[] { 0xF1, 0x90, 0x41 }, positive.Parameters);
            Assert.Equal(ResponseStatus.PositiveResponse, SID.ReadDataByIdentifier.InterpretResponse(positive));

            // 0x7F, then the echoed service and code 0x31, which maps to ROOR.
            UdsMessage negative = InterpretMessage(SID.ReadDataByIdentifier, new byte[] { 0x7F, 0x22, 0x31 });
            Assert.True(negative.IsNrc);
            Assert.Equal(NRC.ROOR, negative.Nrc);
            Assert.Equal(ResponseStatus.NegativeResponse, SID.ReadDataByIdentifier.InterpretResponse(negative));

            UdsMessage markerOnly = InterpretMessage(SID.ReadDataByIdentifier, new byte[] { 0x7F });
            Assert.True(markerOnly.IsNrc);
            // With no code byte present the NRC falls back to NOT_DECLARED.
            Assert.Equal(NRC.NOT_DECLARED, markerOnly.Nrc);
            Assert.Empty(markerOnly.Parameters);

            UdsMessage other = InterpretMessage(SID.ReadDataByIdentifier, new byte[] { 0x50, 0x03 });
            // 0x50 answers a different service, so against ReadDataByIdentifier it is neither
            // positive nor negative.
            Assert.Equal(ResponseStatus.UnknownResponse, SID.ReadDataByIdentifier.InterpretResponse(other));
        }

        [Fact]
        public void DescriptionsComeFromTheResources()
        {
            Assert.Equal("ReadDataByIdentifier", GetSidDescriptionString(SID.ReadDataByIdentifier));
            // The positive-response SID has no description of its own and gets the fallback text.
            Assert.Equal("unknown service", GetSidDescriptionString(SID.ReadDataByIdentifier_PR));
            Assert.Equal("requestOutOfRange", GetNrcDescriptionString(NRC.ROOR));
            Assert.Equal("unknown negative response code", GetNrcDescriptionString(NRC.NOT_DECLARED));
        }
    }
}
