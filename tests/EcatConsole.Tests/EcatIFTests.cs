/*
 * Drives EcatIF and the INtime wrappers against the single node NodeA. Each test gets a fresh
 * instance: the constructor creates the master from a temporary RTA file, and Dispose calls Delete
 * and removes that file. Request asserts ECAT_OK on every message it sends, so any failed request
 * stops the test there. The tests cover master creation, name lookups, shared-memory access, the
 * open catalog, state requests with the run report, and bit-level writes into the VIOS output
 * area.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using EcatIFLib;
using MelneRa;
using Xunit;

namespace EcatConsole.Tests
{
    /// <summary>
    /// Runs on the INtime stand-in of stubs/ntx.c, which keeps one state per process: the tests of
    /// this one class never run in parallel.
    /// </summary>
    public class EcatIFTests : IDisposable
    {
        private const string Node = "NodeA";
        /// <summary>
        /// GetTempFileName creates an empty file, which is enough for ntxCreateRtProcess; a missing
        /// path throws E_FILE_NOT_EXIST instead.
        /// </summary>
        private readonly string rta = Path.GetTempFileName();
        private readonly int master;
        private readonly EcatIF ecat = new EcatIF();

        public EcatIFTests()
        {
            master = INtime.ntxCreateRtProcess(Node, rta, "");
        }

        public void Dispose()
        {
            ecat.Delete();
            File.Delete(rta);
        }

        private EcatIF.MSG_IFAPI Request(ushort msgId, uint arg = 0)
        {
            var msg = new EcatIF.MSG_IFAPI();
            msg.Init();
            msg.woMsgID = msgId;
            msg.dwArg[0] = arg;
            var ans = new EcatIF.MSG_IFAPI();
            Assert.Equal(EcatIF.ECAT_OK, ecat.SendEhReqest(Node, msg, ref ans));
            return ans;
        }

        [Fact]
        public void StartsTheMasterOnlyFromAnExistingFile()
        {
            var ex = Assert.Throws<INtimeException>(() => INtime.ntxCreateRtProcess(Node, rta + ".missing", ""));
            Assert.Equal(NTX.E_FILE_NOT_EXIST, ex.status);
            Assert.Equal(INtime.NTX_TYPE_RT_PROCESS, NTX.ntxGetType(master));
            // Creating the master again for the same node returns the handle already made in the
            // constructor.
            Assert.Equal(master, INtime.ntxCreateRtProcess(Node, rta, ""));
        }

        [Fact]
        public void LooksUpObjectsAndRoundTripsSharedMemory()
        {
            // An unknown node name throws with a nonzero status, as does an unknown object name
            // under the master.
            Assert.NotEqual(0, Assert.Throws<INtimeException>(() => INtime.ntxGetLocationByName("NodeX")).status);
            int root = INtime.ntxGetRootRtProcess(INtime.ntxGetLocationByName(Node));
            // The master is found by name under the node's root process.
            Assert.Equal(master, INtime.ntxLookupNtxhandle(root, "PRCS_RTECHDR", 0));
            Assert.NotEqual(0, Assert.Throws<INtimeException>(() => INtime.ntxLookupNtxhandle(master, "NO_SUCH_OBJECT", 0)).status);

            int seg = INtime.ntxLookupNtxhandle(master, "MEM_VIOS_OUT", 0);
            Assert.Equal(INtime.NTX_TYPE_RT_SHARED_MEMORY, NTX.ntxGetType(seg));
            INtime.ntxWriteRt1Byte(0x12, seg, 200, true);
            INtime.ntxWriteRt2Byte(0x3456, seg, 201, true);
            INtime.ntxWriteRt4Byte(0x789ABCDE, seg, 203, false);
            Assert.Equal(0x12, INtime.ntxReadRt1Byte(seg, 200));
            Assert.Equal(0x3456, INtime.ntxReadRt2Byte(seg, 201));
            Assert.Equal(0x789ABCDE, INtime.ntxReadRt4Byte(seg, 203));
            byte[] block = new byte[7];
            INtime.ntxReadRtBytes(seg, 200, block, 7);
            // Values are stored little-endian: 0x3456 at offset 201 gives bytes 56 34, and
            // 0x789ABCDE at 203 gives DE BC 9A 78, which the 7-byte read from offset 200 confirms.
            Assert.Equal(new byte[] { 0x12, 0x56, 0x34, 0xDE, 0xBC, 0x9A, 0x78 }, block);
        }

        [Fact]
        public void CheckOpenCatalogFollowsOpenAndClose()
        {
            // NodeX is unknown; NodeB gives ERR_MASTER_NOTFOUND, and this class starts a master
            // only on NodeA.
            Assert.Equal(EcatIF.ERR_NODE_NOTFOUND, ecat.CheckOpenCatalog("NodeX"));
            Assert.Equal(EcatIF.ERR_MASTER_NOTFOUND, ecat.CheckOpenCatalog("NodeB"));
            Request(EcatIF.MSGID_EhClose);
            // After EhClose the catalog reports closed and sets shLastError; EhOpen restores
            // ECAT_OK.
            Assert.Equal(EcatIF.ERR_ECAT_CLOSED, ecat.CheckOpenCatalog(Node));
            Assert.NotEqual(0, ecat.shLastError);
            Request(EcatIF.MSGID_EhOpen);
            Assert.Equal(EcatIF.ECAT_OK, ecat.CheckOpenCatalog(Node));
        }

        [Fact]
        public void RequestsStateAndReadsTheRunReport()
        {
            Request(EcatIF.MSGID_EhRqState, 8);
            var ans = Request(EcatIF.MSGID_EhGetState);
            Assert.Equal(EcatIF.MSGID_EhGetState, ans.woMsgID);
            // The answer to EhGetState echoes the requested state 8 in its first argument.
            Assert.Equal(8u, ans.dwArg[0]);

            // Requests still succeed after Delete.
            Assert.Equal(EcatIF.ECAT_OK, ecat.Delete());
            Assert.Equal(EcatIF.MSGID_EhGetState, Request(EcatIF.MSGID_EhGetState).woMsgID);

            // ReadShMemory copies the run report into stRUN, where both the master state and the
            // requested state read 8; a node without a master gives ERR_REPORT_NOTFOUND.
            Assert.Equal(EcatIF.ECAT_OK, ecat.ReadShMemory(Node));
            Assert.Equal(8u, ecat.stRUN.uiMasterState);
            Assert.Equal(8u, ecat.stRUN.uiRequestState);
            Assert.Equal("EtherCAT master stand-in", new string(ecat.stRUN.chProductName0).TrimEnd('\0'));
            Assert.Equal(EcatIF.ERR_REPORT_NOTFOUND, ecat.ReadShMemory("NodeB"));
        }

        [Fact]
        public void WritesOutputsIntoVios()
        {
            // Writing before ReadViosInOutMemory has located the segments fails with
            // ERR_LOOKUP_MEMORY.
            Assert.Equal(EcatIF.ERR_LOOKUP_MEMORY, ecat.WriteViosOutMemory(false, 8, 0, new byte[] { 1 }));
            Assert.Equal(EcatIF.ECAT_OK, ecat.ReadViosInOutMemory(Node));
            Assert.NotEqual(IntPtr.Zero, ecat.m_ViAddr);
            Assert.True(ecat.m_ViSize > 0 && ecat.m_VoSize > 0);
            // The read sizes the in and out buffers to the segment sizes.
            Assert.Equal(ecat.m_ViSize, ecat.m_ViBuff.Length);
            Assert.Equal(ecat.m_VoSize, ecat.m_VoBuff.Length);

            // Three writes are rejected: a null value, 16 bits given in one byte, and a 24-bit
            // word write even when it has three bytes.
            Assert.Equal(EcatIF.ERR_PARAM_ERROR, ecat.WriteViosOutMemory(false, 8, 0, null));
            Assert.Equal(EcatIF.ERR_PARAM_ERROR, ecat.WriteViosOutMemory(false, 16, 0, new byte[] { 1 }));
            Assert.Equal(EcatIF.ERR_PARAM_ERROR, ecat.WriteViosOutMemory(false, 24, 0, new byte[3]));

            Assert.Equal(EcatIF.ECAT_OK, ecat.WriteViosOutMemory(false, 32, 8, new byte[] { 0xAA, 0xFF, 0xBB, 0x00 }));
            Assert.Equal(EcatIF.ECAT_OK, ecat.WriteViosOutMemory(true, 3, 21, new byte[] { 2 }));
            Assert.Equal(EcatIF.ECAT_OK, ecat.WriteViosOutMemory(false, 1, 33, new byte[] { 1 }));
            Assert.Equal(EcatIF.ECAT_OK, ecat.WriteViosOutMemory(false, 16, 40, new byte[] { 0x34, 0x12 }));
            Assert.Equal(EcatIF.ECAT_OK, ecat.WriteViosOutMemory(true, 3, 55, new byte[] { 7 }));
            Assert.Equal(EcatIF.ECAT_OK, ecat.ReadViosInOutMemory(Node));
            // Bytes 1 to 7 trace the writes. The 32-bit write at bit 8 gives AA FF BB 00. Writing
            // 3 bits of value 2 at bit 21 clears bits 5 and 7 of byte 2 and sets bit 6, so FF
            // becomes 5F. Bit 33 sets bit 1 of byte 4, giving 02. The bytes 34 12 go to bytes 5
            // and 6. Value 7 at bit 55 sets bit 7 of byte 6 (12 becomes 92) and bits 0 and 1 of
            // byte 7 (03), so a bit field may cross a byte.
            Assert.Equal(new byte[] { 0xAA, 0x5F, 0xBB, 0x02, 0x34, 0x92, 0x03 }, ecat.m_VoBuff.Skip(1).Take(7));

            Request(EcatIF.MSGID_EhRqState, 8);
            // After the OP request, the inputs are expected to mirror bytes 1 to 6 of the outputs;
            // the loop re-reads every 10 ms for up to about one second before the final assertion.
            for (int i = 0; i < 100 && !ecat.m_ViBuff.Skip(1).Take(6).SequenceEqual(ecat.m_VoBuff.Skip(1).Take(6)); i++)
            {
                Thread.Sleep(10);
                ecat.ReadViosInOutMemory(Node);
            }
            Assert.Equal(ecat.m_VoBuff.Skip(1).Take(6), ecat.m_ViBuff.Skip(1).Take(6));
        }
    }
}
