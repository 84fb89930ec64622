using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;

namespace MelneRa
{
	/// <summary>
	/// The status holds the short value of ntxGetLastRtError at the moment a wrapper failed.
	/// </summary>
	public class INtimeException: Exception
	{
		public short status;

		public INtimeException(short s)
		{
			this.status = s;
		}
	};

	public class NTX
	{
		public const short E_FILE_NOT_EXIST = 33;
		
		/// <summary>
		/// Object names go in as ANSI strings, which the wrappers below allocate and free.
		/// </summary>
		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int ntxLookupNtxhandle(int hRtProcess,
													IntPtr lpszName,
													uint dwMilliseconds);
    
		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int ntxGetRootRtProcess(int hLoc);

		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int ntxGetLocationByName(IntPtr LocationName);	

		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr ntxMapRtSharedMemoryEx(
			int hSegment,
	 		uint dwFlags
			);
      
		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern short ntxGetType(int hObject);
  
		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern short ntxGetLastRtError();
    
		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern short ntxUnmapRtSharedMemory(int hSegment);

		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int ntxGetRtSize(int hObject);
    
		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern short ntxFreeRtMemory(int hObject);

		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr ntxGetRtErrorName(short Status);

        /// <summary>
        /// The mailbox create and delete calls come from NTXEXT.dll, while the others come from
        /// NTX.dll.
        /// </summary>
        [DllImport("NTXEXT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int ntxCreateRtMailbox(int hLoc, uint dwFlags);

		[DllImport("NTXEXT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int16 ntxDeleteRtMailbox(int hMailbox);
		
		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int16 ntxSendRtData(
			int hMailbox,
			IntPtr pMessage,
			ushort wActualLength
			);

		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern ushort ntxReceiveRtData(
			int hMailbox,
			IntPtr pMessage,
			uint dwMilliseconds
			);

		[DllImport("NTX.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int ntxCreateRtProcess(
			int hLoc,
			IntPtr pExecutableFile,
			IntPtr pProcessArguments,
			IntPtr pProcessAttributes,
			uint dwFlags
			);
	}

	public class INtime
	{
		//======= Object Attributes ============================================//
		public const uint NTX_MAP_WRITE =			0x00000004;
		public const uint NTX_MAP_UNALIGNED =		0x00010000;

		/// <summary>
		/// The NTX calls wrapped below report failure with -1.
		/// </summary>
		public const int NTX_BAD_SIZE =				-1;
		public const int NTX_BAD_NTXHANDLE =		-1;

		//======= Object Types =================================================//
		public const short NTX_TYPE_RT_PROCESS =		0x0001;
		public const short NTX_TYPE_RT_THREAD =			0x0002;
		public const short NTX_TYPE_MAILBOX =			0x0003;
		public const short NTX_TYPE_RT_SEMAPHORE =		0x0004;
		public const short NTX_TYPE_REGION =			0x0005;
		public const short NTX_TYPE_RT_SHARED_MEMORY =	0x0006;
		public const short NTX_TYPE_EXTENSION =			0x0007;
		public const short NTX_TYPE_PORT =				0x0009;
		public const short NTX_TYPE_POOL =				0x000a;
		/// <summary>
		/// The HEAP value equals the POOL value.
		/// </summary>
		public const short NTX_TYPE_HEAP =				0x000a;
		public const short NTX_TYPE_SERVICE =			0x000b;
		public const short NTX_TYPE_REFOBJ =			0x000c;
		public const short NTX_TYPE_ALARM =				0x000d;
		public const short NTX_TYPE_QUEUE =				0x0201;
		public const short NTX_TYPE_RSL_OBJECT =		0x0501;
		public const short NTX_TYPE_RSL_REFERENCE =		0x0502;

		//======= Object Names =================================================//
		public const int NTX_UNDEFINED_LOCATION = -1;


		//======= Queueing Flags ===============================================//
		public const int NTX_FIFO_QUEUING =			0x00000000;

		//======= Creation Flags ===============================================//
		public const int NTX_DATA_MAILBOX =			0x00000020;

		/// <summary>
		/// Every wrapper shown here throws on failure whatever this flag holds.
		/// </summary>
		public static bool Use_INtimeException = false;
		
		/// <summary>
		/// The root process handle is returned, and a handle of -1 becomes an INtimeException that
		/// carries the last kernel status.
		/// </summary>
		public static int ntxGetRootRtProcess(int hLoc)
		{
			int hReturn = NTX.ntxGetRootRtProcess(hLoc);

			if(INtime.NTX_BAD_NTXHANDLE == hReturn)
			{
				throw new INtimeException(NTX.ntxGetLastRtError());
			}
			else 
				return hReturn;
		}

		public static int ntxCreateRtProcess(
			string NodeName, 
			string RtaPath,
			string ProcessArguments)
		{
			int hLocation = INtime.NTX_BAD_NTXHANDLE;
			int hProcess = INtime.NTX_BAD_NTXHANDLE;
			IntPtr szNodeName= IntPtr.Zero;
			IntPtr szFile = IntPtr.Zero;
			IntPtr szProcessArguments = IntPtr.Zero;

			try
			{
				// Each ANSI copy is freed in the finally block, including when a later step
				// throws, so the native strings never leak.
				szNodeName = Marshal.StringToCoTaskMemAnsi(NodeName);

				// The node name is resolved to a location handle first, because the process is
				// created at that location.
				hLocation = NTX.ntxGetLocationByName(szNodeName);
			
				if(INtime.NTX_BAD_NTXHANDLE == hLocation)
				{
					// Once the location lookup fails, szFile and szProcessArguments stay
					// IntPtr.Zero, and the finally block skips them.
					throw new INtimeException(NTX.ntxGetLastRtError());
				}
				szFile = Marshal.StringToCoTaskMemAnsi(RtaPath); 
				szProcessArguments = Marshal.StringToCoTaskMemAnsi(ProcessArguments); 

				// A null attributes pointer and zero flags are passed as the last two arguments.
				hProcess = NTX.ntxCreateRtProcess(
					hLocation,
					szFile,
					szProcessArguments,
					System.IntPtr.Zero,
					0);
			
				// Failure is signalled by NTX_BAD_NTXHANDLE, -1, and the kernel status is read
				// straight away, before another NTX call can replace it.
				if(INtime.NTX_BAD_NTXHANDLE == hProcess)
				{
					throw new INtimeException(NTX.ntxGetLastRtError());
				}
			}

			finally
			{
				if(szNodeName != IntPtr.Zero) Marshal.FreeCoTaskMem(szNodeName);
				if(szFile != IntPtr.Zero) Marshal.FreeCoTaskMem(szFile);
				if(szProcessArguments != IntPtr.Zero) Marshal.FreeCoTaskMem(szProcessArguments);
			}

			return hProcess;
		}

		public static int ntxGetLocationByName(string	
			NodeName)
		{
			int hLocation = INtime.NTX_BAD_NTXHANDLE;
			IntPtr szNodeName= IntPtr.Zero;
				
			try
			{
				szNodeName = Marshal.StringToCoTaskMemAnsi(NodeName);

				hLocation =  NTX.ntxGetLocationByName(szNodeName);

				if(INtime.NTX_BAD_NTXHANDLE == hLocation)
				{
					throw new INtimeException(NTX.ntxGetLastRtError());
				}
			}
			finally
			{
				if(szNodeName != IntPtr.Zero) Marshal.FreeCoTaskMem(szNodeName);
			}	
	
			return hLocation;
		}

		public static int ntxLookupNtxhandle(
			int ProcDir, 
			string ObjectName, 
			uint Timeout)
		{
			int hObject = INtime.NTX_BAD_NTXHANDLE;
			IntPtr szObjectName= IntPtr.Zero;

			try
			{
				szObjectName = Marshal.StringToCoTaskMemAnsi(ObjectName);
				// Timeout goes to the kernel unchanged as the wait time in milliseconds.
				hObject = NTX.ntxLookupNtxhandle(ProcDir, szObjectName, Timeout);
				
				if(INtime.NTX_BAD_NTXHANDLE == hObject)
				{
					throw new INtimeException(NTX.ntxGetLastRtError());
				}
			}
			finally
			{
				if(szObjectName != IntPtr.Zero) Marshal.FreeCoTaskMem(szObjectName);
			}

			return hObject;
		}
		
		//===================== From an existing *.rsl file ==================================//
		//
		//	Parameters 1
		//		Segment			// Return value of ntxAttachRslObject
		//		Offset
		// 	Return value
		//		Read data (1 byte)

		public static byte ntxReadRt1Byte(int Segment, int Offset)
		{
			IntPtr ptrRtSharedMemory = IntPtr.Zero;

			try
			{
				byte[] Dest = new byte[1];
     	
				// Each read maps the segment, copies and unmaps it again, so every call pays a
				// full map and unmap, and no pointer outlives the call.
				ptrRtSharedMemory = NTX.ntxMapRtSharedMemoryEx(
                    			Segment,
					NTX_MAP_UNALIGNED);

				// Check whether MAP was succeeded or not.
				if(IntPtr.Zero != ptrRtSharedMemory){
					// Offset is added to the mapped base without a bounds check against the
					// segment size, so the caller must keep Offset inside the segment.
					Marshal.Copy(ptrRtSharedMemory + Offset, Dest, 0, 1);
				}
				else // Map failed.
				{
					throw new INtimeException(NTX.ntxGetLastRtError());
				}

				return Dest[0];
			}
			finally
			{
				// Check whether MAP was succeeded or not.
				if(IntPtr.Zero != ptrRtSharedMemory)
				{
					// UNMAP Shared Memory Object
					NTX.ntxUnmapRtSharedMemory(Segment);
				}
			}
		}

		//===================== From an existing *.rsl file ==================================//
		//
		//	Parameters 1
		//		Segment			// Return value of ntxAttachRslObject
		//		Offset
		// 	Return value
		//		Read data (2 byte)

		public static short ntxReadRt2Byte(int Segment, int Offset)
		{
			IntPtr ptrRtSharedMemory = IntPtr.Zero;

			try
			{
				short[] Dest = new short[1];
     	
				ptrRtSharedMemory = NTX.ntxMapRtSharedMemoryEx(
                    			Segment,
					NTX_MAP_UNALIGNED);

				// Check whether MAP was succeeded or not.
				if(IntPtr.Zero != ptrRtSharedMemory){
					// One short is copied, so two bytes are read in host byte order, starting at
					// Offset, which need not be aligned.
					Marshal.Copy(ptrRtSharedMemory + Offset, Dest, 0, 1);
				}
				else // Map failed.
				{
					throw new INtimeException(NTX.ntxGetLastRtError());
				}

				return Dest[0];
			}
			finally
			{
				// Check whether MAP was succeeded or not.
				if(IntPtr.Zero != ptrRtSharedMemory)
				{
					// UNMAP Shared Memory Object
					NTX.ntxUnmapRtSharedMemory(Segment);
				}
			}
		}

		//===================== From an existing *.rsl file ==================================//
		//
		//	Parameters 1
		//		Segment			// Return value of ntxAttachRslObject
		//		Offset
		// 	Return value
		//		Read data (4 byte)

		public static int ntxReadRt4Byte(int Segment, int Offset)
		{
			IntPtr ptrRtSharedMemory = IntPtr.Zero;

			try
			{
				int[] Dest = new int[1];
     	
				ptrRtSharedMemory = NTX.ntxMapRtSharedMemoryEx(
                    			Segment,
					NTX_MAP_UNALIGNED);

				// Check whether MAP was succeeded or not.
				if(IntPtr.Zero != ptrRtSharedMemory){
					// One int is copied, so four bytes are read in host byte order starting at
					// Offset.
					Marshal.Copy(ptrRtSharedMemory + Offset, Dest, 0, 1);
				}
				else // Map failed.
				{
					throw new INtimeException(NTX.ntxGetLastRtError());
				}

				return Dest[0];
			}
			finally
			{
				// Check whether MAP was succeeded or not.
				if(IntPtr.Zero != ptrRtSharedMemory)
				{
					// UNMAP Shared Memory Object
					NTX.ntxUnmapRtSharedMemory(Segment);
				}
			}
		}

		//===================== From an existing *.rsl file ==================================//
		//
		//	Parameters 1
		//		Value			// Data to write (1 byte)
		//		Segment			// Return value of ntxAttachRslObject
		//		Offset
		//		IsFree			// Unmap after writing

		public static void ntxWriteRt1Byte(byte Value, int Segment, int Offset, bool IsFree)
		{
			IntPtr ptrRtSharedMemory = IntPtr.Zero;

			try
			{
				byte[] Buffer = new byte[1];

				Buffer[0] = Value;

				// Writing needs NTX_MAP_WRITE together with NTX_MAP_UNALIGNED, while the read
				// methods map with NTX_MAP_UNALIGNED alone.
				ptrRtSharedMemory = NTX.ntxMapRtSharedMemoryEx(
					Segment,
					NTX_MAP_WRITE | NTX_MAP_UNALIGNED);

				if(IntPtr.Zero != ptrRtSharedMemory)
				{
					Marshal.Copy(Buffer, 0, ptrRtSharedMemory + Offset, 1);

					// This return still runs the finally block, so the unmap decision is made
					// there for the success path too.
					return;
				}
				else	// Write failed.
				{
					throw new INtimeException(NTX.ntxGetLastRtError());
				}
			}
			finally
			{
				// Check whether MAP was succeeded or not.
				if(IntPtr.Zero != ptrRtSharedMemory)
				{
					// With IsFree false the segment stays mapped after the write, and the caller
					// is left to unmap it later.
					if(IsFree)
					{
						// UNMAP Shared Memory Object
						NTX.ntxUnmapRtSharedMemory(Segment);
					}
				}
			}
		}

		//===================== From an existing *.rsl file ==================================//
		//
		//	Parameters 1
		//		Value			// Data to write (2 byte)
		//		Segment			// Return value of ntxAttachRslObject
		//		Offset
		//		IsFree			// Unmap after writing

		public static void ntxWriteRt2Byte(short Value, int Segment, int Offset, bool IsFree)
		{
			IntPtr ptrRtSharedMemory = IntPtr.Zero;
			
			try
			{
				short[] Buffer = new short[1];

				Buffer[0] = Value;

				ptrRtSharedMemory = NTX.ntxMapRtSharedMemoryEx(
					Segment,
					NTX_MAP_WRITE | NTX_MAP_UNALIGNED);

				if(IntPtr.Zero != ptrRtSharedMemory)
				{
					// Two bytes are written in host byte order.
					Marshal.Copy(Buffer, 0, ptrRtSharedMemory + Offset, 1);
					
					return;
				}
				else	// Write failed.
				{
					throw new INtimeException(NTX.ntxGetLastRtError());
				}

			}
			finally
			{
				// Check whether MAP was succeeded or not.
				if(IntPtr.Zero != ptrRtSharedMemory)
				{
					if(IsFree)
					{
						// UNMAP Shared Memory Object
						NTX.ntxUnmapRtSharedMemory(Segment);
					}
				}
			}
		}

		//===================== From an existing *.rsl file ==================================//
		//
		//	Parameters 1
		//		Value			// Data to write (4 byte)
		//		Segment			// Return value of ntxAttachRslObject
		//		Offset
		//		IsFree			// Unmap after writing

		public static void ntxWriteRt4Byte(int Value, int Segment, int Offset, bool IsFree)
		{
			IntPtr ptrRtSharedMemory = IntPtr.Zero;
			
			try
			{
				int[] Buffer = new int[1];

				Buffer[0] = Value;

				ptrRtSharedMemory = NTX.ntxMapRtSharedMemoryEx(
					Segment,
					NTX_MAP_WRITE | NTX_MAP_UNALIGNED);

				if(IntPtr.Zero != ptrRtSharedMemory)
				{
					// Four bytes are written in host byte order.
					Marshal.Copy(Buffer, 0, ptrRtSharedMemory + Offset, 1);

					return;
				}
				else	// Write failed.
				{
					throw new INtimeException(NTX.ntxGetLastRtError());
				}
			}
			finally
			{
				// Check whether MAP was succeeded or not.
				if(IntPtr.Zero != ptrRtSharedMemory)
				{
					if(IsFree)
					{
						// UNMAP Shared Memory Object
						NTX.ntxUnmapRtSharedMemory(Segment);
					}
				}
			}
		}

		//===================== From an existing *.rsl file ==================================//
		//
		//	Parameters 1
		//		Segment			// Return value of ntxAttachRslObject
		//		Offset
		//		pDst			// Destination buffer
		//		Length			// Number of bytes to read

		public static void ntxReadRtBytes(int Segment, int Offset, byte[] pDst, int Length)
		{
			IntPtr ptrRtSharedMemory = IntPtr.Zero;

			try
			{
				ptrRtSharedMemory = NTX.ntxMapRtSharedMemoryEx(
                    			Segment,
					NTX_MAP_UNALIGNED);

				// Check whether MAP was succeeded or not.
				if(IntPtr.Zero != ptrRtSharedMemory){
					// Length bytes go to pDst starting at index 0, so pDst must hold at least
					// Length bytes.
					Marshal.Copy(ptrRtSharedMemory + Offset, pDst, 0, Length);
				}
				else // Map failed.
				{
					throw new INtimeException(NTX.ntxGetLastRtError());
				}
			}
			finally
			{
				// Check whether MAP was succeeded or not.
				if(IntPtr.Zero != ptrRtSharedMemory)
				{
					// UNMAP Shared Memory Object
					NTX.ntxUnmapRtSharedMemory(Segment);
				}
			}
		}
	}
}
