using System;
using System.Runtime.InteropServices;
using COMLIB;
using COMLIB.OS_UTILITIES;

namespace COMLIB.HURON_LOW_LEVEL.BKT_INTERFACE
{
	/// <summary>
	/// Wraps the device opened as "BKT0:" and sends it reload commands by device I/O control.
	/// </summary>
	public sealed class BktInterface
	{
		// Commands
		public enum ENUM_BKT_CMD // _BKT_CMD_TYPE
		{
			/// <summary>
			/// The numeric value of each member is sent as the image field, so the order must match
			/// what the device expects.
			/// </summary>
			BKT_LOAD_BOOT_LOADER,
			BKT_LOAD_CE
		};

		// Responses for 'reload' command
		public enum ENUM_BKT_RESPONSE // BKT_RESPONSE_TYPE
		{
			BKT_RESPONSE_UNSET = 0,		// The one we are working on but have not a response at this time.
			BKT_RESPONSE_OK,
			BKT_RESPONSE_NOT_OK,
			BKT_RESPONSE_ERROR,
			BKT_RESPONSE_INVALID,
			BKT_RESPONSE_MAX
		};

		// System Commands
		public enum ENUM_BKT_SYSTEM_TYPE // SYSTEM_COMMANDS
		{
			BKT_SYSTEM_UNSET = 0,		// The one we are working on but have not a command at this time.
			BKT_SYSTEM_RELOAD,			// Reload system (take new image)
			BKT_SYSTEM_POWER_BTN_ENABLE,// Enable BKT to handle power button
			BKT_SYSTEM_POWER_BTN_DISABLE,// Disable BKT to handle power button
			BKT_SYSTEM_SHUTDOWN,		// Power down CPU
			BKT_SYSTEM_MAX
		};
		// HOST IDs
		public enum ENUM_BKT_SYS_ID // _HOST_ID_TYPE
		{
			BKT_SYS_UNSET = 0,		// uninitialized.
			BKT_SYS_GUI,			// Booter is communicating with the HOST
			BKT_SYS_MSR,			// Booter is communicating with the PM3 MSR
			BKT_SYS_MAX
		};

		/// <summary>
		/// Marshalled into a BKT_CMD_SIZE buffer: three 4-byte enums and one uint fill exactly 16
		/// bytes.
		/// </summary>
		public struct STRUCT_BKT_SYSTEM // BKT_SYSTEM
		{
			public ENUM_BKT_SYS_ID system_id;
			public ENUM_BKT_RESPONSE response;
			public ENUM_BKT_SYSTEM_TYPE command;
			public uint image;
		};


		public const int BKT_CMD_SIZE = 16;


		const uint FILE_DEVICE_UNKNOWN = 0x00000022;  

		const uint METHOD_BUFFERED = 0x00000000;
		const uint FILE_ANY_ACCESS = 0;
		/// <summary>
		/// Device type 0x22 shifted by 16, function 0xC08 by 2, buffered method, any access:
		/// 0x00223020.
		/// </summary>
		static uint IOCTL_BKT_SYSTEM_RELOAD = CTL_CODE(FILE_DEVICE_UNKNOWN , 0xC08, METHOD_BUFFERED, FILE_ANY_ACCESS);


		private bool m_bBKTOpen;
		private IntPtr m_pBKTHandle;
		private Int32 dataReturned = 0;


		static uint CTL_CODE(uint DeviceType, uint Function, uint Method, uint Access)
		{
			return ((DeviceType << 16) | (Access << 14) | (Function << 2) | Method); 
		}


		public BktInterface()
		{
			m_pBKTHandle = IntPtr.Zero;
			m_bBKTOpen = false;	
		}

		/// <summary>
		/// Runs on the finalizer thread and closes the handle only if Close was not called first.
		/// </summary>
		~BktInterface()
		{
			// If open then close.
			if (m_pBKTHandle != IntPtr.Zero) OS_Win32.CloseHandle(m_pBKTHandle);
		}

		public bool Open()
		{
			if (m_pBKTHandle == IntPtr.Zero)
			{
				m_pBKTHandle = OS_Win32.CreateFile("BKT0:", 0, 0, IntPtr.Zero, OS_Win32.CreateFileConstants.OPEN_EXISTING, 0, IntPtr.Zero);	
			}

			// A failed open returns INVALID_HANDLE_VALUE, which is -1 and so does not pass this
			// test; it is not kept, so the next Open tries again and nothing closes it.
			m_bBKTOpen = ((int) m_pBKTHandle) > 0;
			if (!m_bBKTOpen) m_pBKTHandle = IntPtr.Zero;
			return m_bBKTOpen;	
		}


		public void Close()
		{
			if (m_pBKTHandle != IntPtr.Zero) OS_Win32.CloseHandle(m_pBKTHandle);
			m_pBKTHandle = IntPtr.Zero;
			m_bBKTOpen = false;
		}


		bool _BKTCmd(uint Code, IntPtr inBuffer, int inBufferSize, IntPtr outBuffer, int outBufferSize)
		{
			// Commands are refused until Open has succeeded.
			if (!m_bBKTOpen) return false;


			bool	bSuccess	= OS_Win32.DeviceIoControl(m_pBKTHandle, Code, inBuffer,
									inBufferSize, outBuffer, outBufferSize, ref dataReturned, IntPtr.Zero);
			return	bSuccess;
		}


		public bool BKTReloadCmd(ENUM_BKT_CMD e)
		{
			bool	bResult	= false;

			STRUCT_BKT_SYSTEM		ReloadCommand;
			ReloadCommand.system_id	= ENUM_BKT_SYS_ID.BKT_SYS_MSR;
			ReloadCommand.response	= ENUM_BKT_RESPONSE.BKT_RESPONSE_UNSET;
			ReloadCommand.command	= ENUM_BKT_SYSTEM_TYPE.BKT_SYSTEM_RELOAD;
			ReloadCommand.image		= (uint) e;

			// The output buffer is the same size as the input and is freed without being read, so
			// any reply is ignored.
			IntPtr pInBuf	= Marshal.AllocHGlobal(BKT_CMD_SIZE);
			IntPtr pOutBuf	= Marshal.AllocHGlobal(BKT_CMD_SIZE);
			
			Marshal.StructureToPtr(ReloadCommand, pInBuf, false);

			if (_BKTCmd(IOCTL_BKT_SYSTEM_RELOAD, pInBuf, BKT_CMD_SIZE, pOutBuf, BKT_CMD_SIZE)) 
			{
				bResult	= true;
			}

			Marshal.FreeHGlobal(pInBuf);
			Marshal.FreeHGlobal(pOutBuf);

			return bResult;
		}


		public void RunBootLoader()
		{
			BKTReloadCmd(ENUM_BKT_CMD.BKT_LOAD_BOOT_LOADER);
		}


		public void Restart()
		{
			BKTReloadCmd(ENUM_BKT_CMD.BKT_LOAD_CE);
		}

	}
}
