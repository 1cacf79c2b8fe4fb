// STAND-IN: the instrument's Windows CE system calls (coredll), which only the instrument has.
// Only the members that COMLIB calls are here. It changes nothing on this machine: it finds no
// window, prints the time it is asked to set (refusing, as Windows does, a year before 1601), and
// opens only the "BKT0:" device, while it is there, whose commands it prints.
using System;
using System.Runtime.InteropServices;
using COMLIB.HURON_LOW_LEVEL.BKT_INTERFACE;

namespace COMLIB.OS_UTILITIES
{
    public static class OS_Win32
    {
        public struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        public static class CreateFileConstants
        {
            public const uint OPEN_EXISTING = 3;
        }

        /// <summary>
        /// Whether the "BKT0:" device is there to be opened.
        /// </summary>
        public static bool BktAvailable = true;

        private static readonly IntPtr BktHandle = new IntPtr(1);
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        public static Int32 FindWindow(string ClassName, string WindowName)
        {
            return 0;
        }

        public static bool ShowWindow(Int32 hWnd, Int32 nCmdShow)
        {
            return false;
        }

        public static bool EnableWindow(Int32 hWnd, bool bEnable)
        {
            return false;
        }

        public static void TouchCalibrate()
        {
        }

        public static uint SetLocalTime(ref SYSTEMTIME Time)
        {
            if (Time.wYear < 1601) return 0;
            Console.WriteLine("OS_Win32.SetLocalTime: {0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}.{6:D3}",
                Time.wYear, Time.wMonth, Time.wDay, Time.wHour, Time.wMinute, Time.wSecond, Time.wMilliseconds);
            return 1;
        }

        public static IntPtr CreateFile(string FileName, uint DesiredAccess, uint ShareMode, IntPtr SecurityAttributes,
            uint CreationDisposition, uint FlagsAndAttributes, IntPtr TemplateFile)
        {
            return (FileName == "BKT0:" && BktAvailable) ? BktHandle : INVALID_HANDLE_VALUE;
        }

        public static bool CloseHandle(IntPtr Handle)
        {
            return Handle == BktHandle;
        }

        public static bool DeviceIoControl(IntPtr Device, uint IoControlCode, IntPtr InBuffer, int InBufferSize,
            IntPtr OutBuffer, int OutBufferSize, ref Int32 BytesReturned, IntPtr Overlapped)
        {
            if (Device != BktHandle) return false;

            BktInterface.STRUCT_BKT_SYSTEM Command = (BktInterface.STRUCT_BKT_SYSTEM)Marshal.PtrToStructure(InBuffer, typeof(BktInterface.STRUCT_BKT_SYSTEM));
            Console.WriteLine("BKT0: command " + Command.command + ", image " + (BktInterface.ENUM_BKT_CMD)Command.image);
            BytesReturned = 0;
            return true;
        }
    }
}
