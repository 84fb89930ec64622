/*
 * Talks to a real-time process through the MelneRa.INtime and MelneRa.NTX calls. Each method finds
 * it by node name, then the node's root process, then handles looked up by catalog name, mostly
 * under the PRCS_RTECHDR handle. ReadShMemory decodes the EH_REPORT block into stRUN through a
 * pinned buffer. ReadViosInOutMemory maps MEM_VIOS_IN and MEM_VIOS_OUT and caches segment,
 * address, size and a copy in the m_Vi and m_Vo fields; WriteViosOutMemory needs that mapping
 * before it writes. SendEhReqest posts a MSG_IFAPI to MBD_EHAPI and waits on the reply mailbox
 * made by Create.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace EcatIFLib
{
    public class EcatIF
    {
        #region ===== [EcatIDLIB 戻り値] =====
        /// <summary>
        /// Return codes of the public int methods. Each lookup step maps to its own code, and
        /// ERR_UNKNOWN covers exceptions caught outside those steps.
        /// </summary>
        public const ushort ECAT_OK                             = 0;
        public const ushort ERR_NODE_LOCATION                   = 1;

        public const ushort ERR_NODE_NOTFOUND                   = 2;
        public const ushort ERR_MASTER_NOTFOUND                 = 3;
        public const ushort ERR_REPORT_NOTFOUND                 = 4;

        public const ushort ERR_MBD_EHAPI_NOTFOUND              = 5;
        public const ushort ERR_MBD_EHAPI_CREATE                = 6;
        public const ushort ERR_MBD_EHAPI_DELETE                = 7;

        public const ushort ERR_LOOKUP_MEMORY                   = 8;
        public const ushort ERR_READ_MEMORY                     = 9;

        public const ushort ERR_ECAT_CLOSED                     = 10;
        public const ushort ERR_PARAM_ERROR                     = 11;
        public const ushort ERR_PTR_TO_STRUCTURE                = 12;

        public const ushort ERR_UNKNOWN                         = 255;
        #endregion

        #region ===== [EcatIDLIB MSGID] =====
        /// <summary>
        /// Values for MSG_IFAPI.woMsgID. SendEhReqest keeps receiving until a reply carries the
        /// same id as the request.
        /// </summary>
        public const ushort MSGID_EhRqState                     = 1;
        public const ushort MSGID_EhGetState                    = 2;
        public const ushort MSGID_EhOpen                        = 19;
        public const ushort MSGID_EhClose                       = 20;
        public const ushort MSGID_EhGetOnlineSlaveCount         = 28;
        public const ushort MSGID_EhGetSystemInfo               = 35;

        public const ushort MSGID_EhGetALStatus                 = 39;
        public const ushort MSGID_EhGetDLStatus                 = 40;
        public const ushort MSGID_EhGetALStatusCode             = 42;
        public const ushort MSGID_EhReadRegister                = 43;
        #endregion

        #region ===== [EcatIDLIB 構造体] =====

        #region ----- [EHAPI ParamTRACE用構造体] -----
        /// <summary>
        /// PtrToStructure lays this sequential Pack=1 layout over the raw bytes read from
        /// EH_REPORT, so uiMasterState sits at offset 0 and uiRequestState at offset 4. Reordering
        /// or resizing any field shifts every later offset and changes how many bytes ReadShMemory
        /// reads.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TAG_RUNDATA
        {
            public UInt32 uiMasterState;
            public UInt32 uiRequestState;
            public UInt32 uiCycleCount;
            public UInt32 uiOverflowCount;
            public float  flMaximumCyclicTime;
            public float  flMinimumCyclicTime;
            public float  flAverageCyclicTime;
            public UInt32 uiKernelClockRate;
            public UInt32 uiCyclicTime;
            public UInt32 uiPerCyclicThreshold;
            public float  flUscCyclicThreshold;


            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] chProductName0;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] chProductName1;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] chVersion0;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] chVersion1;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] chLicense0;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] chLicense1;

            /// <summary>
            /// Gives each array its SizeConst length, so a freshly made struct carries no null
            /// arrays.
            /// </summary>
            public void Init()
            {
                uiMasterState           = 0;
                uiRequestState          = 0;
                uiCycleCount            = 0;
                uiOverflowCount         = 0;
                flMaximumCyclicTime     = 0;
                flMinimumCyclicTime     = 0;
                flAverageCyclicTime     = 0;
                uiKernelClockRate       = 0;
                uiCyclicTime            = 0;
                uiPerCyclicThreshold    = 0;
                flUscCyclicThreshold    = 0;
                chProductName0          = new char[64];
                chProductName1          = new char[64];
                chVersion0              = new char[32];
                chVersion1              = new char[32];
                chLicense0              = new char[32];
                chLicense1              = new char[32];
            }
        }
        #endregion 

        #region ----- [EHAPI DLL IF Message] -----
        /// <summary>
        /// Request and reply message passed through mailboxes by SendEhReqest. It fills mbdResp
        /// with the reply mailbox handle and compares woMsgID to match the reply.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public struct MSG_IFAPI
        {
            public UInt16   woStatus;
            public UInt16   woMsgID;
            public UInt16   mbdResp;
            public UInt16   woProc;
            public UInt16   woCtgID;
            public UInt16   woCH;
            public UInt16   woArgLen;
            public UInt16   woStatusEx;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public UInt32[] dwArg;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[]   chApiNodeName;

            /// <summary>
            /// Marshal.StructureToPtr rejects embedded arrays whose length differs from SizeConst.
            /// A request therefore needs Init, or arrays of exactly 24 and 16 elements, before it
            /// reaches SendEhReqest.
            /// </summary>
            public void Init()
            {
                woStatus     = 0;
                woMsgID      = 0;
                mbdResp      = 0;
                woProc       = 0;
                woCtgID      = 0;
                woCH         = 0;
                woArgLen     = 0;
                woStatusEx   = 0;
                dwArg        = new UInt32[24];
                chApiNodeName= new char[16];
            }
        }
        #endregion

        #endregion

        #region ===== [EcatIDLIB 変数] =====

        /// <summary>
        /// Last report decoded by ReadShMemory; between reads it keeps its previous contents.
        /// </summary>
        public TAG_RUNDATA stRUN;
        
        /// <summary>
        /// Raw byte read from offset 303 of EH_REPORT by ReadShMemory; it stays 0 until the first
        /// successful read.
        /// </summary>
        public Byte     byClear;

        /// <summary>
        /// Incremented on most failure paths of the lookup, read and send methods; Create and
        /// Delete never touch it.
        /// </summary>
        private UInt32  uiRetry;

        /// <summary>
        /// byBuffer stays pinned through pPtr from construction on. The address PtrToStructure
        /// reads from therefore stays fixed while ntxReadRtBytes refills the same array.
        /// </summary>
        private GCHandle pPtr;
        private byte[] byBuffer;

        /// <summary>
        /// Cached state of the input and output segments: the lookup handle, the mapped base
        /// address (IntPtr.Zero when unmapped), the size in bytes and a snapshot copy.
        /// ReadEcatMemory updates them in place through ref parameters.
        /// </summary>
        public int      m_ViSeg;
        public int      m_VoSeg;
        public int      m_ViSize;
        public int      m_VoSize;
        public IntPtr   m_ViAddr = IntPtr.Zero;
        public IntPtr   m_VoAddr = IntPtr.Zero;
        public byte[]	m_ViBuff = null;
        public byte[]	m_VoBuff = null;
        /// <summary>
        /// Status from the last caught INtimeException; successful calls do not clear it.
        /// </summary>
        public Int16    shLastError;

        /// <summary>
        /// Reply mailbox for SendEhReqest; NTX_BAD_NTXHANDLE means none has been created yet.
        /// </summary>
        private Int32   hRespMBD;

        #endregion

        #region ===== [EcatIDLIB 初期化処理] =====
        
        #region ----- [コンストラクタ] -----
        public EcatIF()
        {
            stRUN = new TAG_RUNDATA();
            stRUN.Init();
            // The buffer length equals the marshaled size of TAG_RUNDATA, which is also the byte
            // count ReadShMemory copies into it.
            byBuffer = new byte[Marshal.SizeOf<TAG_RUNDATA>(stRUN)];
            pPtr = GCHandle.Alloc(byBuffer, GCHandleType.Pinned);
            byClear = 0;
            hRespMBD = MelneRa.INtime.NTX_BAD_NTXHANDLE;
        }

        #endregion

        #region ----- [MBD作成] -----
        ///***************************************************************
        /// <summary>
        /// MBD作成
        /// </summary>
        /// <para name="strNode"></para>
        /// <returns name=""></returns>
        /// <remarks></remarks>
        ///***************************************************************
        public int Create(string strNode)
        {
            int hNode;
            try
            {
                // A node name that cannot be resolved ends the method before any mailbox is
                // created.
                hNode = MelneRa.INtime.ntxGetLocationByName(strNode);
            }
            catch (MelneRa.INtimeException ex)
            {
                shLastError = ex.status;
                return ERR_NODE_LOCATION;
            }
            try
            {
                // Creates a data mailbox on the resolved node. hRespMBD changes only on success;
                // on failure the earlier handle stays.
                hRespMBD = MelneRa.NTX.ntxCreateRtMailbox(hNode, MelneRa.INtime.NTX_DATA_MAILBOX);
            }
            catch (MelneRa.INtimeException ex)
            {
                shLastError = ex.status;
                return ERR_MBD_EHAPI_CREATE;
            }
            return ECAT_OK;
        }
        #endregion

        #region ----- [MBD削除] -----
        ///***************************************************************
        /// <summary>
        /// MBD削除
        /// </summary>
        /// <returns name=""></returns>
        /// <remarks></remarks>
        ///***************************************************************
        public int Delete()
        {
            // When no mailbox was ever created, the method makes no call and returns ECAT_OK.
            if (hRespMBD != MelneRa.INtime.NTX_BAD_NTXHANDLE)
            {
                try
                {
                    MelneRa.NTX.ntxDeleteRtMailbox(hRespMBD);
                }
                catch (MelneRa.INtimeException ex)
                {
                    shLastError = ex.status;
                    return ERR_MBD_EHAPI_DELETE;
                }
            }
            return ECAT_OK;
        }
        #endregion

        #region ----- [Catalog存在、Open確認] -----
        ///***************************************************************
        /// <summary>
        /// Catalog存在、Open確認
        /// </summary>
        /// <returns name=""></returns>
        /// <remarks></remarks>
        ///***************************************************************
        public int CheckOpenCatalog(String NodeName)
        {
            // The outer catch turns any exception other than the INtimeException cases below into
            // ERR_UNKNOWN and counts it in uiRetry.
            try
            {
                // ロケーション取得
                int hNode;
                try
                {
                    // Location and root process are resolved in one expression, so a failure in
                    // either step reports ERR_NODE_NOTFOUND.
                    hNode = MelneRa.INtime.ntxGetRootRtProcess(MelneRa.INtime.ntxGetLocationByName(NodeName));
                }
                catch (MelneRa.INtimeException ex)
                {
                    uiRetry ++;
                    shLastError = ex.status;
                    return ERR_NODE_NOTFOUND;
                }
				// プロセス・リターン・ハンドル取得
                int hHandle;
                try
                {
                    // The handle found here is the parent under which SEM_ECATOPEN is looked up.
                    hHandle = MelneRa.INtime.ntxLookupNtxhandle(hNode, "PRCS_RTECHDR", 0);
                }
                catch (MelneRa.INtimeException ex)
                {
                    uiRetry ++;
                    shLastError = ex.status;
                    return ERR_MASTER_NOTFOUND;
                }

                // Close時に作成されるセマフォの存在確認（Close時：セマフォが存在する、Open時：セマフォが存在しない）
                try
                {
                    // Only the outcome of this lookup matters: a found name gives ECAT_OK, a
                    // thrown lookup gives ERR_ECAT_CLOSED, and the returned handle is discarded.
                    MelneRa.INtime.ntxLookupNtxhandle(hHandle, "SEM_ECATOPEN", 0);
                }
                catch (MelneRa.INtimeException ex)
                {
                    uiRetry ++;
                    shLastError = ex.status;
                    return ERR_ECAT_CLOSED;
                }

                return ECAT_OK;
            }
            catch
            {
                uiRetry ++;
                return ERR_UNKNOWN;
            }
        }
        #endregion

        #region ----- [共有メモリ確認] -----
        ///***************************************************************
        /// <summary>
        /// 共有メモリ確認
        /// </summary>
        /// <returns name=""></returns>
        /// <remarks></remarks>
        ///***************************************************************
        public int ReadShMemory(string strNode)
        {
            // Each step returns at once on failure. stRUN changes only after the block copy and
            // decode succeed; if a later single-byte read fails, stRUN keeps the decoded block
            // values.
            int hNode;

            try
            {
                hNode = MelneRa.INtime.ntxGetRootRtProcess(MelneRa.INtime.ntxGetLocationByName(strNode));
            }
            catch (MelneRa.INtimeException ex)
            {
                uiRetry ++;
                shLastError = ex.status;
                return ERR_NODE_NOTFOUND;
            }

            int hHandle;
            try
            {
                // EH_REPORT is looked up directly under the root process, not under PRCS_RTECHDR
                // like the other catalogs.
                hHandle = MelneRa.INtime.ntxLookupNtxhandle(hNode, "EH_REPORT", 0);
            }
            catch (MelneRa.INtimeException ex)
            {
                uiRetry ++;
                shLastError = ex.status;
                return ERR_REPORT_NOTFOUND;
            }

            // 共有メモリ読み込み
            try
            {
                // Copies exactly Marshal.SizeOf(TAG_RUNDATA) bytes from offset 0 into the pinned
                // byBuffer.
                MelneRa.INtime.ntxReadRtBytes(hHandle, 0, byBuffer, Marshal.SizeOf<TAG_RUNDATA>(stRUN));
            }
            catch (MelneRa.INtimeException ex)
            {
                uiRetry ++;
                shLastError = ex.status;
                return ERR_READ_MEMORY;
            }

            // 構造体に変換
            try
            {
                // PtrToStructure reads from the pinned buffer's address, so it decodes the bytes
                // just copied into byBuffer.
                this.stRUN = (TAG_RUNDATA)Marshal.PtrToStructure(pPtr.AddrOfPinnedObject(), typeof(TAG_RUNDATA));
            }
            catch (MelneRa.INtimeException ex)
            {
                uiRetry ++;
                shLastError = ex.status;
                return ERR_PTR_TO_STRUCTURE;
            }

            // 値の取得
            try
            {
                // These single-byte reads replace the 32-bit values from the block copy.
                // Afterwards uiMasterState holds only the byte at offset 0 and uiRequestState only
                // the byte at offset 4, where TAG_RUNDATA puts it.
                this.stRUN.uiMasterState = MelneRa.INtime.ntxReadRt1Byte(hHandle, 0);
                this.stRUN.uiRequestState = MelneRa.INtime.ntxReadRt1Byte(hHandle, 4);
                // byClear is read straight from the report memory rather than taken from stRUN.
                byClear = MelneRa.INtime.ntxReadRt1Byte(hHandle, 303);
            }
            catch (MelneRa.INtimeException ex)
            {
                uiRetry ++;
                shLastError = ex.status;
                return ERR_READ_MEMORY;
            }

            return ECAT_OK;
        }
        #endregion

        #region ----- [VIOS IN/OUTメモリからデータを全て読み込む] -----
        ///***************************************************************
        /// <summary>
        /// VIOS IN/OUTメモリからデータを全て読み込む
        /// </summary>
        /// <param name="NodeName"></param>
        /// <returns name=""></returns>
        /// <remarks></remarks>
        ///***************************************************************
        public int ReadViosInOutMemory(string NodeName)
        {
            // The input segment is read first. If that fails, the output segment is not touched
            // and keeps its previous mapping and buffer.
            int sts = 0;

            try
            {
                // The fields are passed by ref so ReadEcatMemory can keep and reuse each mapping
                // across calls.
                sts = ReadEcatMemory(NodeName, "MEM_VIOS_IN", ref m_ViSeg, ref m_ViAddr, ref m_ViSize, ref m_ViBuff);
                if (ECAT_OK != sts)
                {
                    return sts;
                }
                sts = ReadEcatMemory(NodeName, "MEM_VIOS_OUT", ref m_VoSeg, ref m_VoAddr, ref m_VoSize, ref m_VoBuff);
                if (ECAT_OK != sts)
                {
                    return sts;
                }
            }
            catch
            {
                return ERR_UNKNOWN;
            }

            return ECAT_OK;
        }
        #endregion

        #region ----- [VIOS OUTメモリデータ書込み] -----
        ///***************************************************************
        /// <summary>
        /// VIOS OUTメモリデータ書込み
        /// </summary>
        /// <param name="isBitData"></param>
        /// <param name="bitSize"></param>
        /// <param name="bitOffset"></param>
        /// <param name="byValue"></param>
        /// <returns name=""></returns>
        /// <remarks></remarks>
        ///***************************************************************
        public int WriteViosOutMemory(bool isBitData, int bitSize, int bitOffset, byte[] byValue)
        {
            // Writes go straight into the mapped output memory at m_VoAddr, so m_VoBuff does not
            // show the change until ReadViosInOutMemory runs again.
            int offset = 0;

            // Needs a prior successful ReadViosInOutMemory, which is what maps m_VoAddr.
            if (IntPtr.Zero == m_VoAddr)
            {
                return ERR_LOOKUP_MEMORY;
            }

            if (null == byValue)
            {
                return ERR_PARAM_ERROR;
            }

            // 長さチェック
            if (byValue.Count() < (bitSize + 7) / 8)
            {
                return ERR_PARAM_ERROR;
            }

            // byValue must supply ceil(bitSize/8) bytes, for example 2 for a 12-bit field. offset
            // is the byte holding the first bit, so bitOffset 13 gives byte 1, bit 5.
            offset = bitOffset / 8;

            // ビットデータ以外は、常に8bit単位で切り上げて書き込み
            // ビットデータの場合

            if (isBitData)
            {
                // Read-modify-write over the bytes that cover the field from its bit within the
                // first byte, so neighbouring bits are kept. For example, bitSize 12 at bit 0 gives
                // len 2, and bitSize 3 at bit 7 gives len 2 too. Bytes of tmp past len stay zero.
                byte[] tmp = new byte[8];
                UInt64 ui64value = 0;
                UInt64 ui64mask = 0;
                int len = (bitSize + (bitOffset % 8) + 7) / 8;
                Marshal.Copy(m_VoAddr + offset, tmp, 0, len);
                // The field's existing bytes are combined into one 64-bit value, with the bytes of
                // tmp that were not read left as zero.
                ui64value = BitConverter.ToUInt64(tmp,0);
                UInt64 ui64WriteValue = 0;
                // Packs byValue little-endian: byValue {0x34, 0x12} with bitSize 12 gives 0x1234,
                // which the mask below cuts to 0x234.
                for (int i = 0; i < (bitSize + 7) / 8; i++)
                {
                    ui64WriteValue |= (UInt64)byValue[i] << (i * 8);
                }
                // A width of 32 takes its own branch, with the whole 32-bit mask written out.
                if (32 == bitSize) // 1Byteシフトでエラー回避
                {
                    ui64mask = (UInt64)0xFFFFFFFF << (bitOffset % 8);
                }
                else
                {
                    // Example: bitSize 3 at bitOffset 7 gives mask 0b111 shifted by 7, that is
                    // 0x380, covering bit 7 of the first byte and bits 0 and 1 of the second.
                    ui64mask = ((UInt64)1 << bitSize) - 1;
                    ui64mask = ui64mask << (bitOffset % 8);
                    // Value bits beyond the field width are dropped here so they cannot spill into
                    // neighbouring bits.
                    ui64WriteValue = ui64WriteValue & (((UInt64)1 << bitSize) - 1);
                }

                // Clears the field's bits in the old value, then ORs in the new value shifted to
                // the same bit position.
                ui64value = ((ui64value & (~ui64mask)) | (ui64WriteValue << (bitOffset % 8)));
                // Only len bytes are written back, so bytes past the field's last byte are never
                // touched.
                Marshal.Copy(BitConverter.GetBytes(ui64value), 0, m_VoAddr + offset,  len);
            }
            else
            {
                // Outside bit mode, bitSize sets how many bytes are copied from the start of
                // byValue; bitOffset % 8 matters only in the single-bit case.
                switch(bitSize)
                { 
                    // Reads the byte, then sets or clears one bit; any non-zero byValue[0] sets
                    // it. For example, bitOffset 10 targets byte 1 with mask 0x04.
                    case 1: // ビットデータは単独で書込み
                        byte[] tmp = new byte[1];
                        Marshal.Copy(m_VoAddr + offset, tmp, 0, 1);
                        int value = tmp[0];
                        int mask = 0x01 << (bitOffset % 8);
                        if (0 == byValue[0])
                        {
                            value &= ~mask;
                        }
                        else
                        {
                            value |= mask;
                        }
                        Marshal.Copy(new byte[] { (byte)value }, 0, m_VoAddr + offset, 1);
                        break;
                    // Whole bytes are copied as given, without reordering, starting at the byte
                    // offset.
                    case 8:
                        Marshal.Copy(byValue, 0, m_VoAddr + offset, 1);
                        break;
                    case 16:
                        Marshal.Copy(byValue, 0, m_VoAddr + offset, 2);
                        break;
                    case 32:
                        Marshal.Copy(byValue, 0, m_VoAddr + offset, 4);
                        break;
                    case 64:
                        Marshal.Copy(byValue, 0, m_VoAddr + offset, 8);
                        break;
                    // Any other width writes nothing and returns ERR_PARAM_ERROR.
                    default:
                        return ERR_PARAM_ERROR;
                }
            }

            return ECAT_OK;
        }
        #endregion

        #region ----- [拡張共有メモリ確認] -----
        ///***************************************************************
        /// <summary>
        /// 拡張共有メモリ確認
        /// </summary>
        /// <param name="strNode"></param>
        /// <param name="CatalogName"></param>
        /// <param name="Segment"></param>
        /// <param name="BaseAddress"></param>
        /// <param name="MemorySize"></param>
        /// <param name="Buffer"></param>
        /// <returns name=""></returns>
        /// <remarks></remarks>
        ///***************************************************************
        public int ReadEcatMemory(string strNode, string CatalogName, ref int Segment, ref IntPtr BaseAddress, 
            ref int MemorySize, ref byte[] Buffer)
        {
            int hNode;
            int hHandle;
            // Seg keeps the incoming segment handle so that a changed lookup result can be
            // detected and the stale mapping dropped.
            int Seg = Segment;

            try
            {
                try
                {
                    hNode = MelneRa.INtime.ntxGetLocationByName(strNode);
                }
                catch (MelneRa.INtimeException ex)
                {
                    uiRetry ++;
                    shLastError = ex.status;
                    return ERR_NODE_LOCATION;
                }

                try
                {
                    hHandle = MelneRa.INtime.ntxGetRootRtProcess(hNode);
                }
                catch (MelneRa.INtimeException ex)
                {
                    uiRetry ++;
                    shLastError = ex.status;
                    return ERR_NODE_NOTFOUND;
                }

                int hRtprcshdr;
                try
                {
                    hRtprcshdr = MelneRa.INtime.ntxLookupNtxhandle(hHandle, "PRCS_RTECHDR", 0);
                }
                catch (MelneRa.INtimeException ex)
                {
                    uiRetry ++;
                    shLastError = ex.status;
                    return ERR_MASTER_NOTFOUND;
                }
                try
                {
                    // Segment is overwritten here with the handle found under CatalogName, before
                    // it is compared with Seg below.
                    Segment = MelneRa.INtime.ntxLookupNtxhandle(hRtprcshdr, CatalogName, 0);
                }
                catch (MelneRa.INtimeException ex)
                {
                    uiRetry ++;
                    shLastError = ex.status;
                    return ERR_LOOKUP_MEMORY;
                }

                // Lookup時に、マップされているか確認
                if (Segment != Seg)
                {
                    // A different handle means the cached address belongs to the old segment. It
                    // is unmapped and BaseAddress cleared to force a new mapping.
                    MelneRa.NTX.ntxUnmapRtSharedMemory(Seg);
                    BaseAddress = IntPtr.Zero;
                }

                // 未マップならマップを行う。
                if (IntPtr.Zero == BaseAddress)
                {
                    // Mapping and the size query happen only for an unmapped segment; when the
                    // mapping is reused, MemorySize keeps its cached value.
                    BaseAddress = MelneRa.NTX.ntxMapRtSharedMemoryEx(Segment, MelneRa.INtime.NTX_MAP_UNALIGNED);
                    // メモリのサイズを確認する
                    MemorySize = MelneRa.NTX.ntxGetRtSize(Segment);
                }

                // バッファのクリア＆サイズ変更
                if ((null == Buffer) || (MemorySize != Buffer.Count()))
                {
                    // Array.Resize creates the array when Buffer is null and otherwise reallocates
                    // it to the new size; the copy below then overwrites its contents.
                    Array.Resize(ref Buffer, MemorySize);
                }

                // VIOS_IN, VIOS_OUTをバッファに読込む
                if(IntPtr.Zero != BaseAddress)
                {
                    // Copies the whole segment, MemorySize bytes, into Buffer as a snapshot.
                    Marshal.Copy(BaseAddress, Buffer, 0, MemorySize);
                }
                return ECAT_OK;
            }
            catch
            {
                // Any exception, including one from the map, size or copy calls, unmaps whatever
                // was mapped and zeroes Segment and MemorySize, so the next call starts from
                // scratch.
                if (BaseAddress != IntPtr.Zero)
                {
                    MelneRa.NTX.ntxUnmapRtSharedMemory(Segment);
                    BaseAddress = IntPtr.Zero;
                }
                Segment = 0;
                MemorySize = 0;
                uiRetry ++;
            }
            return ERR_UNKNOWN;
        }
        #endregion

        #region ----- [EHAPI Request送信] -----
        ///***************************************************************
        /// <summary>
        /// EHAPI Request送信
        /// </summary>
        /// <returns name=""></returns>
        /// <remarks></remarks>
        ///***************************************************************
        public int SendEhReqest(string strNode, MSG_IFAPI stMSG, ref MSG_IFAPI stAns)
        {
            int hNode;
            int hProcess;
            int hMBD;
            int lMSGLen;

            IntPtr lpAllocMSG = IntPtr.Zero;
            IntPtr lpAllocRetData =IntPtr.Zero;

            try
            {
                hNode = MelneRa.INtime.ntxGetLocationByName(strNode);
            }
            catch (MelneRa.INtimeException ex)
            {
                uiRetry ++;
                shLastError = ex.status;
                return ERR_NODE_LOCATION;
            }

            try
            {
                hProcess = MelneRa.INtime.ntxGetRootRtProcess(hNode);
            }
            catch (MelneRa.INtimeException ex)
            {
                uiRetry ++;
                shLastError = ex.status;
                return ERR_NODE_NOTFOUND;
            }

            int hRtprcshdr;
            try
            {
                hRtprcshdr = MelneRa.INtime.ntxLookupNtxhandle(hProcess, "PRCS_RTECHDR", 0);
            }
            catch (MelneRa.INtimeException ex)
            {
                uiRetry ++;
                shLastError = ex.status;
                return ERR_MASTER_NOTFOUND;
            }
            try
            {
                // MBD_EHAPI is the request mailbox under the PRCS_RTECHDR handle; each lookup step
                // before it reports its own error code.
                hMBD = MelneRa.INtime.ntxLookupNtxhandle(hRtprcshdr, "MBD_EHAPI", 0);
            }
            catch (MelneRa.INtimeException ex)
            {
                uiRetry ++;
                shLastError = ex.status;
                return ERR_MBD_EHAPI_NOTFOUND;
            }

            // The reply mailbox is rebuilt whenever ntxGetType does not report NTX_TYPE_MAILBOX for
            // hRespMBD.
            if (MelneRa.INtime.NTX_TYPE_MAILBOX != MelneRa.NTX.ntxGetType(hRespMBD))// 回答用MBDは毎回削除されてしまうので削除時に作成する事にした
            {
                // Create records its own NTX status in shLastError, but its return code is
                // replaced by ERR_MBD_EHAPI_CREATE here.
                if (ECAT_OK != Create(strNode))
                {
                    return ERR_MBD_EHAPI_CREATE;
                }
            }

            // The cast keeps only the low 16 bits of the reply handle. stMSG is a by-value copy,
            // so the caller's struct keeps its own mbdResp.
            stMSG.mbdResp = (ushort)hRespMBD;
            lMSGLen = Marshal.SizeOf(typeof(MSG_IFAPI));
            // Prepares the constrained region ahead of the try, so the finally that frees the
            // unmanaged buffer is ready to run.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                lpAllocMSG = Marshal.AllocCoTaskMem(lMSGLen);

                // fDeleteOld is false because the block was just allocated and holds nothing to
                // release.
                Marshal.StructureToPtr(stMSG, lpAllocMSG, false);

                // Master側に送信
                MelneRa.NTX.ntxSendRtData(hMBD, lpAllocMSG, 0x80);
            }
            finally
            {
								// The request buffer is released as soon as the send returns or
								// throws.
								if( lpAllocMSG != IntPtr.Zero )
								{
									Marshal.FreeCoTaskMem(lpAllocMSG);
								}
            }

            // 回答データ受信準備
            lpAllocRetData = Marshal.AllocCoTaskMem(lMSGLen);
            // The reply buffer has the request's size because replies are decoded as MSG_IFAPI.
            // Resetting stAns means that if no reply arrives, the caller gets a zeroed message
            // with new arrays.
            stAns.Init();
            try
            {
                // 回答受信
                do
                {
                    // Each receive waits with a timeout of 1000 on the reply mailbox. Replies with
                    // a different woMsgID are decoded and dropped, and any receive whose result is
                    // not 0x80 ends the wait.
                    if (MelneRa.NTX.ntxReceiveRtData(hRespMBD, lpAllocRetData, 1000) == 0x80)
                    {

												stAns = (MSG_IFAPI) Marshal.PtrToStructure(lpAllocRetData, typeof(MSG_IFAPI));
                    }
                    else
                    {
                        break;
                    }
                } while (stAns.woMsgID != stMSG.woMsgID);
            }
            finally
            {
							if( lpAllocRetData != IntPtr.Zero )
							{
								Marshal.FreeCoTaskMem(lpAllocRetData);
							}
            }

            // ECAT_OK is returned whether or not a matching reply arrived, so a caller can tell a
            // timeout from an answer only by checking stAns.woMsgID.
            return ECAT_OK;
        }
        #endregion

        #endregion
    }

}
