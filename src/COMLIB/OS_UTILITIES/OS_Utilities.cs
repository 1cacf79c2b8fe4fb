/*
 * Provides operating-system helpers for a program that runs both on a Windows CE device and on a
 * PC, choosing its behavior through IsEnvironmentCE, which parses Environment.OSVersion on every
 * call. DJOS holds one shared OS_Utilities instance. Its constructor builds a table of device and
 * PC folder pairs indexed by ENUM_DIR_PATH and, on CE, creates every device folder except the
 * flash-drive root. GetOsSafeDirectory and GetOsSafePathToFile resolve folders from that table, or
 * on the PC from environment variables, and the listing, deleting and rescue helpers build on
 * them. Device identity and firmware strings come from the registry on CE and fall back to the
 * program version or fixed text on the PC.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Net;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using HLL = COMLIB.HURON_LOW_LEVEL.HuronLowLevel;
using System.Data.SQLite;
using System.Data;
using System.Drawing;

namespace COMLIB.OS_UTILITIES
{
    /// <summary>
    /// One instance for the whole process. The static field is set when DJOS is first touched,
    /// which runs the OS_Utilities constructor and, on CE, creates the device folders.
    /// RescueFilesToFlashDisk resolves its paths through this instance rather than through this.
    /// </summary>
    public static class DJOS
    {
        public static OS_Utilities OS = new OS_Utilities();
    }

    //*************************************
    public class OsDirectorySystemPathStructure
    {
        /// <summary>
        /// Folder used when IsEnvironmentCE is true. Both fields are set once in the constructor
        /// and cannot change afterwards.
        /// </summary>
        public readonly string CE_PATH;
        /// <summary>
        /// Folder used on the PC when no environment variable overrides it. The OS_Utilities
        /// constructor fills it with absolute folders built from GetExeDir, or with a drive letter.
        /// </summary>
        public readonly string XP_RELATIVE_PATH;

        public OsDirectorySystemPathStructure(string ce_path, string xp_relative_path)
        {
            CE_PATH = ce_path;
            XP_RELATIVE_PATH = xp_relative_path;
        }
    }

    public class OS_Utilities
    {
        /// <summary>
        /// Static, so it is shared by every instance. CopyDirectory adds one per copied file across
        /// all calls, and nothing in this class resets it.
        /// </summary>
        public static Int32 FileCount = 0;
        /// <summary>
        /// Registry subkey paths (RK_PATH_*) and the value names read beneath them under
        /// HKEY_LOCAL_MACHINE\RK_PATH_ROOT. The firmware readers below build names such as FW_PN_3
        /// at run time instead of using these constants.
        /// </summary>
        public class rk
        {
            public const string RK_PATH_ROOT = "SOFTWARE\\TELDEVIA";
            public const string RK_PATH_SYSTEM = "SYSTEM\\";
            public const string RK_STR_SYSTEM_SERIAL_NUMBER = "SerialNumber";
            public const string RK_STR_SYSTEM_MODEL_NUMBER = "ModelNumber";
            public const string RK_STR_SYSTEM_BUILD_STRING = "BuildString";
            public const string RK_STR_SYSTEM_PRODUCT = "Product";
            public const string RK_STR_SYSTEM_MANUFACTURE = "Manufacture";
            public const string RK_STR_SYSTEM_APP_PN = "FW_PN_3";
            public const string RK_STR_SYSTEM_APP_REV = "FW_REV_3";

            public const string RK_PATH_LAN9000 = "Comm\\LAN90001\\Parms\\TCPIP";
            public const string RK_STR_LAN9000_IPADDRESS = "DhcpIPAddress";

            public const string RK_PATH_RNDIS = "Comm\\MBRIDGE1\\Parms\\TCPIP";
            public const string RK_STR_RNDIS_IPADDRESS = "IPAddress";

            public const string RK_PATH_VMINI = "Comm\\VMINI1\\Parms\\TCPIP";
            public const string RK_STR_VMINI_IPADDRESS = "DhcpIPAddress";

            public const string RK_PATH_SETTINGS_DATETIME = "SAVED\\DATETIME";
            public const string RK_INT32_DATETIME_DATE_FORMAT = "Date_Format";

            public const string RK_PATH_SETTINGS_DUEDATE = "SAVED\\DUEDATE";
            public const string RK_BOOL_DUEDATE_SAVEINTERVAL = "SaveInterval";
            public const string RK_INT32_DUEDATE_INTERVAL_DAYS = "IntervalDays";

            public const string RK_PATH_SERVICE = "SAVED\\SERVICE";
            public const string RK_TIME_ORIGINAL_MANUFACTURE_DATE = "Original_Manufacture_Date";
            public const string RK_TIME_LAST_SERVICE_DATE = "Last_Service_Date";
            public const string RK_DWORD_SERVICE_INTERVAL = "Service_Interval";
            public const string RK_DWORD_RUNTIME_LIFETIME = "RunTime_Lifetime";
            public const string RK_DWORD_RUNTIME_LAST_SERVICE = "RunTime_Last_Service";
            public const string RK_DWORD_PARTICLES_LIFETIME = "Particles_Lifetime";
            public const string RK_DWORD_PARTICLES_LAST_SERVICE = "Particles_Last_Service";
            public const string RK_DWORD_SERVICE_WARNING_COUNT = "ServiceWarningCount";
            public const string RK_DWORD_LAST_SERVICE_WARNING_DATE = "LastServiceWarning";

            public const string RK_PATH_CALIBRATION = "SAVED\\CALIBRATION";

            public const string RK_PATH_TOUCH = "SAVED\\TOUCH";
            public const string RK_DWORD_TOUCH_CALIBRATED = "Calibrated";



            public const string RK_PATH_DAILY_CHECK = "SAVED\\DAILY_3";

            public const string RK_PATH_SETPOINTS = "SAVED\\SETPOINTS";
            public const string RK_FLT32_SETPOINT_DELTA_TEMP_2 = "Delta= emp_2";
            public const string RK_FLT32_SETPOINT_BACKGROUND_VOLTAGE = "Background_Voltage";
            public const string RK_FLT32_SETPOINT_CPC_PUMP_V = "Pump_Voltage";
            public const string RK_FLT32_SETPOINT_DMA_PUMP_V = "DMA_Pump_Voltage";
            public const string RK_FLT32_SETPOINT_CALEQN_A_4 = "CalEqn_A_4";
            public const string RK_FLT32_SETPOINT_CALEQN_B_4 = "CalEqn_B_4";
            public const string RK_FLT32_SETPOINT_LOW_ALCOHOL_RATIO_2 = "Low_Alcohol_Ratio_2";
            public const string RK_FLT32_SETPOINT_DMA_VOLTAGE_1 = "DMA_Voltage";
            public const string RK_FLT32_SETPOINT_CHARGER_CURRENT = "Charger_Current";
            public const string RK_FLT32_SETPOINT_PRECIP_VOLTAGE = "Precip_Voltage";

            public const string RK_PATH_ARM7 = "Arm7\\";
            public const string RK_ARM7_BINARY_NAME = "binary_name";
            public const string RK_ARM7_BINARY_REV = "binary_rev";
        }

        /// <summary>
        /// Device path of the USB flash drive. DirectoriesInit never creates it, so whether it
        /// exists shows whether a drive is mounted.
        /// </summary>
        private const string USB_FLASH_DRIVE_PATH_CE = "\\Hard Disk\\";
        /// <summary>
        /// One entry per ENUM_DIR_PATH value, found by casting the enum value to int.
        /// </summary>
        private OsDirectorySystemPathStructure[] dirs;

        //*************************************
        public bool IsEnvironmentCE()
        {
            // Nothing is cached, so every caller parses the OS version string again.
            bool bRetVal = false;

            //Tokenize the OSVersion string
            string queryString = Environment.OSVersion.ToString();

            string[] stringSeparators = new string[] { " " };
            string[] result;

            // StringSplitOptions.None keeps empty tokens, so a doubled space in the version string
            // would move "CE" out of the third slot.
            result = queryString.Split(stringSeparators, StringSplitOptions.None);
            
            // The third space-separated token is "CE" on the device. A shorter string, such as
            // "Unix 6.1.0.0", is not CE.
            if (result.Length > 2 && result[2] == "CE")
            {
                bRetVal = true;
            }

            return bRetVal;
        }

        //*************************************
        public string AppVersion()
        {
            // The version of the program that is running, also when this library asks for it.
            return Assembly.GetEntryAssembly().GetName().Version.ToString();
        }

        //*************************************
        public void HideTaskbar()
        {
            // On the PC this returns at once without looking for any window.
            if (IsEnvironmentCE() == false) return;

            Int32 WinH;
            // Win32 ShowWindow code 0 hides the window.
            const Int32 SW_HIDE = 0;

            // Finds the taskbar by its window class name, passing an empty string as the window
            // title.
            WinH = OS_Win32.FindWindow("HHTaskBar", "");
            OS_Win32.ShowWindow(WinH, SW_HIDE);
            // The window is disabled as well as hidden, so it takes no input until ShowTaskbar
            // enables it again.
            OS_Win32.EnableWindow(WinH, false);
        }

        //*************************************
        public bool FileCompare(string file1, string file2)
        {
            Int32 file1byte;
            Int32 file2byte;
            FileStream fs1;
            FileStream fs2;

            // Determine if the same file was referenced two times.
            if (file1 == file2) 
            {
                // Return true to indicate that the files are the same.
                return true;
            }

            // A missing file gives false rather than an exception. Two identical path strings have
            // already returned true above, even when that file does not exist.
            if (File.Exists(file1) == false) return false;
            if (File.Exists(file2) == false) return false;

            // Create a FileStream for each path.  Each FileStream will be created
            // with the read access to allow the sharing of the resource.
            fs1 = new FileStream(file1, FileMode.Open, FileAccess.Read, FileShare.Read);
            // If opening the second file throws, the first stream is closed before the exception
            // passes on to the caller.
            try
            {
                fs2 = new FileStream(file2, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch
            {
                fs1.Close();
                throw;
            }

            // Check the file sizes.  If they are not the same, the files are not the same.
            if (fs1.Length != fs2.Length)
            {
                // Close the file
                fs1.Close();
                fs2.Close();

                // Return false to indicate files are different
                return false;
            }

            // Read and compare a byte from each file until either file is exhausted or different.
            do
            {

                // ReadByte returns 0 to 255, or -1 at end of file. Because the lengths match, both
                // streams reach -1 on the same pass when every byte agrees.
                file1byte = fs1.ReadByte();
                file2byte = fs2.ReadByte();

            } while ((file1byte == file2byte) && (file1byte != -1));

            // After the loop the last two values are equal only when both are -1. For example,
            // bytes 65 and 66 stop the loop, and 65 - 66 = -1 gives false.
            fs1.Close();
            fs2.Close();

            // Return the success of the compare.
            return ((file1byte - file2byte) == 0);
        }

        //*************************************        
        public Int32 LaunchOtherProgramIfExists(String ExecutableName, string args, bool WaitForProgramToFinish)
        {
            // Stays -1 when the file is missing or any later step throws.
            Int32 retVal = -1;
            Process proc;

            if (File.Exists(ExecutableName))
            {
                try
                {

                    // The argument string is passed to Process.Start as given.
                    proc = Process.Start(ExecutableName, args);

                    if (WaitForProgramToFinish == true)
                    {
                        //Wait until finished
                        proc.WaitForExit();
                    }
                    
                    // ExitCode can be read only after the process has exited. If the caller does
                    // not wait and the program is still running, reading it throws, and the catch
                    // leaves -1.
                    retVal = proc.ExitCode;
                }
                catch 
                {
                    // Soemthing bad happened, but we dont care
                }

            }

            return retVal;
        }

        //*************************************  
        public void LaunchOtherProgramIfExists(String ExecutableName, bool WaitForProgramToFinish)
        {
            // Same flow as the overload above, but with no arguments and no exit code.
            Process proc;

            if (File.Exists(ExecutableName))
            {
                try
                {
                    // A null argument string starts the program with no arguments.
                    proc = Process.Start(ExecutableName, null);

                    if (WaitForProgramToFinish == true)
                    {
                        //Wait until finished
                        proc.WaitForExit();
                    }
                }
                catch
                {
                    // Soemthing bad happened, but we dont care
                }

            }

            return;
        }

        //*************************************
        public void AutosizeLabel(Label TheLabel)
        {
            try
            {
                Control ControlToAutosize = new Control();
                ControlToAutosize.Font = TheLabel.Font;
                ControlToAutosize.Text = TheLabel.Text;

                // The temporary control only supplies a Graphics object for measuring. Any
                // exception leaves the label size unchanged.
                Graphics g = ControlToAutosize.CreateGraphics();

                SizeF stringSize = g.MeasureString(ControlToAutosize.Text, ControlToAutosize.Font);
                // Width gets 10 pixels of padding and both sides are rounded up. For example, a
                // measured 53.2 x 14.6 becomes 64 x 15.
                TheLabel.Size = new Size((int)Math.Ceiling(stringSize.Width) + 10, (int)Math.Ceiling(stringSize.Height));
                g.Dispose();
                ControlToAutosize.Dispose();
            }
            catch
            {
                // Soemthing bad happened, but we dont care
            }
        }

        //*************************************
        public void TouchCalibrate()
        {
            // On the PC nothing happens. On CE, touch calibration is started through OS_Win32.
            if (IsEnvironmentCE() == false) return;

            OS_Win32.TouchCalibrate();
            return;
        }

        //*************************************
        public void ShowTaskbar()
        {
            if (IsEnvironmentCE() == false) return;

            Int32 WinH;
            // Win32 ShowWindow code 8 shows the window without activating it, so keyboard focus
            // stays where it was.
            Int32 SW_SHOWNOACTIVATE= 8;

            WinH = OS_Win32.FindWindow("HHTaskBar", "");
            OS_Win32.ShowWindow(WinH, SW_SHOWNOACTIVATE);
            OS_Win32.EnableWindow(WinH, true);
        }
        //*************************************
        public IPAddress[] GetIpAddresses()
        {
            // Resolves the local host name and returns every address DNS gives for it, which can
            // include IPv6 entries.
            string strHostName = Dns.GetHostName();
            IPHostEntry ipEntry = Dns.GetHostEntry(strHostName);
            IPAddress[] addr = ipEntry.AddressList;
            return addr;
        }

        //*************************************
        public string GetIpAddress()
        {
            string RetVal = "";
            IPAddress[] IpAddresses = GetIpAddresses();

            for (int x = 0; x < IpAddresses.Length; x++)
            {
                // A separator goes before every address except the first. Two addresses give "a,
                // b", and an empty list gives an empty string.
                if (RetVal != "") RetVal += ", ";
                RetVal += IpAddresses[x].ToString();
            }

            return RetVal;
        }

        //*************************************
        public string GetFlashImagePartNumber(Int32 ImageNumber)
        {
            string RetVal = "";
            if (IsEnvironmentCE() == true)
            {
                // Both keys must exist, because OpenSubKey returns null for a missing key.
                // GetValue returns "unknown" only when the value itself is absent.
                RegistryKey localkey = Registry.LocalMachine.OpenSubKey(rk.RK_PATH_ROOT);
                RegistryKey systemdir = localkey.OpenSubKey(rk.RK_PATH_SYSTEM);
                // The value name is built from the image number; for example, 3 gives FW_PN_3.
                RetVal = (string)systemdir.GetValue("FW_PN_" + ImageNumber.ToString(), "unknown");
                systemdir.Close();
                localkey.Close();
            }
            else
            {
                // On the PC the entry program's version is returned for every image number.
                RetVal = this.AppVersion();
            }

            return RetVal;
        }

        //*************************************
        public string GetFlashImageRevision(Int32 ImageNumber)
        {
            string RetVal = "";
            if (IsEnvironmentCE() == true)
            {
                RegistryKey localkey = Registry.LocalMachine.OpenSubKey(rk.RK_PATH_ROOT);
                RegistryKey systemdir = localkey.OpenSubKey(rk.RK_PATH_SYSTEM);

                // For example, image 3 reads FW_REV_3, the same name held in
                // rk.RK_STR_SYSTEM_APP_REV.
                RetVal = (string)systemdir.GetValue("FW_REV_" + ImageNumber.ToString(), "unknown");
                systemdir.Close();
                localkey.Close();
            }
            else
            {
                RetVal = this.AppVersion();                
            }

            return RetVal;
        }

        //*************************************
        public string GetFlashImageInformation(Int32 ImageNumber)
        {
            string RetVal = "";
            if (IsEnvironmentCE() == true)
            {
                // Part number and revision are joined by a dash, giving "unknown-unknown" when
                // both values are absent.
                RetVal = GetFlashImagePartNumber(ImageNumber) + "-" + GetFlashImageRevision(ImageNumber);
            }
            else
            {
                RetVal = this.AppVersion();   
            }

            return RetVal;
        }

        //*************************************
        public string GetFlashAllImageInformation()
        {
            string RetVal = "";
            if (IsEnvironmentCE() == true)
            {
                // Images 2 through 6 in fixed order, separated by commas, so the CE result always
                // has five entries. Each entry opens and closes the registry keys twice.
                RetVal = GetFlashImageInformation(2) + ","+
                    GetFlashImageInformation(3) + ","+                    
                    GetFlashImageInformation(4) + ","+
                    GetFlashImageInformation(5) + ","+
                    GetFlashImageInformation(6);
            }
            else
            {
                RetVal = this.AppVersion();   
            }

            return RetVal;
        }
       
        //*************************************
        public string GetMacAddress()
        {
            // Stays empty on the PC.
            string RetVal = "";
            if (IsEnvironmentCE() == true)
            {
                RegistryKey localkey = Registry.LocalMachine.OpenSubKey(rk.RK_PATH_ROOT); 
                RegistryKey systemdir = localkey.OpenSubKey(rk.RK_PATH_SYSTEM);
                RetVal = (string)systemdir.GetValue("MACAddress", "unknown");
                systemdir.Close();
                localkey.Close();
            }
            return RetVal;
        }

        //*************************************
        public string GetSerialNumber()
        {
            string RetVal = "";
            if (IsEnvironmentCE() == true)
            {
                RegistryKey localkey = Registry.LocalMachine.OpenSubKey(rk.RK_PATH_ROOT);
                RegistryKey systemdir = localkey.OpenSubKey(rk.RK_PATH_SYSTEM);
                RetVal = (string)systemdir.GetValue(rk.RK_STR_SYSTEM_SERIAL_NUMBER, "unknown");
                systemdir.Close();
                localkey.Close();
                // Surrounding whitespace is removed only from the CE registry value.
                RetVal = RetVal.Trim();
            }
            else
            {
                // The PC text is upper case, unlike the lower-case "unknown" default used when the
                // CE value is missing.
                RetVal = "UNKNOWN";
            }
            return RetVal;
        }

        //*************************************
        public string GetHostName()
        {
            return Dns.GetHostName();
        }

        //*************************************
        public void SetTimeZoneBias(Int32 bias)
        {
            if (IsEnvironmentCE() == true) 
            {
            }
        }

        //*************************************
        public void SetSystemDateTimeCE(DateTime NewDateTime)
        {
            // Unlike most methods here, this one does not test IsEnvironmentCE before calling into
            // OS_Win32.
            OS_Win32.SYSTEMTIME systim;
            uint RetVal;
            bool TryToSetTheTime = true;

            systim = new OS_Win32.SYSTEMTIME();

            systim.wYear = (ushort)NewDateTime.Year;
            systim.wMonth = (ushort)NewDateTime.Month;
            systim.wDay = (ushort)NewDateTime.Day;
            // DayOfWeek numbers Sunday as 0, the same numbering that SYSTEMTIME uses.
            systim.wDayOfWeek = (ushort)NewDateTime.DayOfWeek;
            systim.wHour = (ushort)NewDateTime.Hour;
            systim.wMinute = (ushort)NewDateTime.Minute;
            systim.wSecond = (ushort)NewDateTime.Second;
            systim.wMilliseconds = (ushort)NewDateTime.Millisecond;

            if (TryToSetTheTime == true) 
            {
                int Tries = 0;
                // SetLocalTime returns zero on failure; it is tried at most three times.
                do
                {
                    RetVal = OS_Win32.SetLocalTime(ref systim);
                } while (RetVal == 0 && ++Tries < 3);

                // Runs once after the attempts, whether or not SetLocalTime succeeded.
                HLL.DJHuron.Huron.SaveRegistry();
            }
        }

        //*************************************
        private string StripOutFileColonColon(string Path)
        {
            // On CE paths come back unchanged.
            if (IsEnvironmentCE() == false)
            {
                if (Path.StartsWith("file:\\"))
                {
                    // Removes the whole prefix, so "file:\C:\App" becomes "C:\App".
                    Path = Path.Substring("file:\\".Length);
                }
                else if (Path.StartsWith("file:/"))
                {
                    // Only "file:" is dropped, so the leading slash of an absolute Unix path
                    // stays; "file:/opt/app" becomes "/opt/app".
                    Path = Path.Substring("file:".Length);
                }
            }
            return Path;
        }

        //*************************************
        private string GetEnvPath(ENUM_DIR_PATH Path)
        {
            // The variable is named after the folder, e.g. PRODUCT_DIRECTORY; unset gives "".
            string EnvPath = Environment.GetEnvironmentVariable(Path.ToString()) ?? "";
            return EnvPath;
        }

        //*************************************
        public OS_Utilities()
        {

            // A slot that no line below fills would stay null.
            dirs = new OsDirectorySystemPathStructure[(int)ENUM_DIR_PATH.ENUM_DIR_MAX];
                        
            // Computed first because most PC folders are this folder or subfolders of it. It has
            // no trailing separator, which is why the subfolder suffixes below start with a
            // backslash.
            string ExeDir = GetExeDir();

            // On the PC the config, data, language, bin, log and product entries all resolve to
            // the same ExeDir folder.
            dirs[(int)ENUM_DIR_PATH.CONFIG_DIRECTORY] = new OsDirectorySystemPathStructure("\\NV1FLASH\\Config\\", ExeDir);
            dirs[(int)ENUM_DIR_PATH.DATA_DIRECTORY] = new OsDirectorySystemPathStructure("\\NV5FLASH\\Data\\", ExeDir);

            // On the PC the flash drive is taken to be drive J:.
            dirs[(int)ENUM_DIR_PATH.FLASH_DRIVE_ROOT_FOLDER] = new OsDirectorySystemPathStructure(OS_Utilities.USB_FLASH_DRIVE_PATH_CE, 
                    "J:\\");

            dirs[(int)ENUM_DIR_PATH.LANGUAGE_DIRECTORY] = new OsDirectorySystemPathStructure("\\NV1FLASH\\Lang\\", ExeDir);
            dirs[(int)ENUM_DIR_PATH.BIN_DIRECTORY] = new OsDirectorySystemPathStructure("\\NV5FLASH\\Bin\\", ExeDir);
            dirs[(int)ENUM_DIR_PATH.LOG_DIRECTORY] = new OsDirectorySystemPathStructure("\\NV5FLASH\\Log\\", ExeDir);
            dirs[(int)ENUM_DIR_PATH.PRODUCT_DIRECTORY] = new OsDirectorySystemPathStructure("\\NV1FLASH\\Products\\", ExeDir);


            dirs[(int)ENUM_DIR_PATH.UPDATE_NIOS_DIRECTORY] = new OsDirectorySystemPathStructure("\\NV5FLASH\\Update\\NIOS\\", ExeDir + "\\Update\\Nios\\");
            dirs[(int)ENUM_DIR_PATH.UPDATE_NXP_DIRECTORY] = new OsDirectorySystemPathStructure("\\NV5FLASH\\Update\\NXP\\", ExeDir + "\\Update\\Nxp\\");
            dirs[(int)ENUM_DIR_PATH.ROOT_NV1FLASH_DIRECTORY] = new OsDirectorySystemPathStructure("\\NV1FLASH\\", ExeDir + "\\NV1FLASH\\");
            dirs[(int)ENUM_DIR_PATH.ROOT_NV5FLASH_DIRECTORY] = new OsDirectorySystemPathStructure("\\NV5FLASH\\", ExeDir + "\\NV5FLASH\\");
            dirs[(int)ENUM_DIR_PATH.UPDATE_CE_DIRECTORY] = new OsDirectorySystemPathStructure("\\NV5FLASH\\Update\\", ExeDir + "\\Update\\");
        
            // Runs last because it reads the CE_PATH of every table entry.
            DirectoriesInit();
        }

        //*************************************
        public void MakeFileWritable(string FullFileName)
        {
            FileInfo fi = new FileInfo(FullFileName);
            // Normal clears read-only and the other attributes so that a later File.Delete is not
            // refused. Refresh reloads the cached FileInfo state.
            fi.Attributes = FileAttributes.Normal;
            fi.Refresh();
            
        }

        //*************************************
        private void DirectoriesInit()
        {
            // Folders are created only on CE. On the PC nothing is created.
            if (IsEnvironmentCE() == false) return;

            for (int x = 0; x < dirs.Length; x++)
            {
                string Path = dirs[x].CE_PATH;
                // Compared by string value against the flash-drive constant, so only that entry is
                // skipped.
                if (Path != USB_FLASH_DRIVE_PATH_CE)
                {
                    if (!Directory.Exists(Path))
                    {
                        // CreateDirectory also creates missing parents, such as \NV5FLASH\Update\
                        // for the NIOS entry, whatever order the entries come in.
                        Directory.CreateDirectory(Path);
                    }
                }
            }
            

        }

        //*************************************
        public bool IsFlashDrivePresent()
        {
            // Tests \Hard Disk\ on CE. On the PC it tests J:\, or the folder in a
            // FLASH_DRIVE_ROOT_FOLDER environment variable when one is set.
            return Directory.Exists(GetOsSafeDirectory(ENUM_DIR_PATH.FLASH_DRIVE_ROOT_FOLDER));
        }

        //*************************************
        public string GetOsSafeDirectory(ENUM_DIR_PATH SystemPath)
        {
            string NewRetVal;

            if (IsEnvironmentCE() == true)
            {
                // CE paths end in a backslash while ExeDir-based PC paths usually do not, so
                // callers that append file names must handle both, as GetOsSafePathToFile does.
                NewRetVal = dirs[(int)SystemPath].CE_PATH;
            }
            else
            {
                // A folder named by an environment variable is used first, otherwise the
                // XP_RELATIVE_PATH from the table.
                NewRetVal = GetEnvPath(SystemPath);
                if (NewRetVal == "")
                {
                    NewRetVal = dirs[(int)SystemPath].XP_RELATIVE_PATH;
                }
            }
            
            // Also applied to environment values; a variable set to file:/data/x becomes /data/x.
            NewRetVal = StripOutFileColonColon(NewRetVal);
            return NewRetVal;
        }

        //************************************
        public FileInfo[] GetFilesInDirectory(ENUM_DIR_PATH Directory)
        {
            // "*.*" matches every file in the folder but does not descend into subfolders.
            return GetFilesInDirectory(Directory, "*.*");
        }

        //*************************************
        public FileInfo[] GetFilesInDirectory(ENUM_DIR_PATH Directory, string SearchPattern)
        {
            string sDirectory = GetOsSafeDirectory(Directory);
            return GetFilesInDirectory(sDirectory, SearchPattern);
        }

        //*************************************
        public FileInfo[] GetFilesInDirectory(string sDirectory, string SearchPattern)
        {
            // Throws if the folder is missing. Only the top level is searched.
            DirectoryInfo di = new DirectoryInfo(sDirectory);
            FileInfo[] rgFiles = di.GetFiles(SearchPattern);

            return rgFiles;
        }
        
        //*************************************
        public bool DeleteFilesInDirectory(string Path, ref string Errors)
        {
            // Only files lying directly in Path are removed; subfolders are left alone.
            string[] Files = Directory.GetFiles(Path);

            int DeleteCount = 0;
            bool retVal = true;
            
            for (int i = 0; i < Files.Length; i++)
            {
                try
                {
                    // Clearing the attributes first lets read-only files be deleted. A failure is
                    // recorded and the loop goes on to the next file.
                    this.MakeFileWritable(Files[i]);
                    File.Delete(Files[i]);
                    DeleteCount++;
                }
                catch (System.Exception ex)
                {
                    // Errors is only appended to here, so text passed in by the caller is kept
                    // ahead of these messages.
                    Errors = Errors + "Unable to delete file:" + Files[i] + " - " + ex.Message + "\r\n";
                    retVal = false;
                }
            }

            // A summary line is always added, even when the folder held no files.
            Errors = Errors + "Deleted " + DeleteCount + " files in " + Path + " directory\r\n";
            return retVal;
        }

        //*************************************
        public bool CleanDirectory(ENUM_DIR_PATH Path, ref string Errors)
        {
            // Only subfolders are removed; files lying directly in the resolved folder stay.
            string[] Directories = Directory.GetDirectories(GetOsSafeDirectory(Path));
            bool retVal = true;
            int DeleteCount = 0;
            // Cleared once here. Each DeleteFilesInDirectory call then appends its own lines to
            // it.
            Errors = "";
            for (int i = 0; i < Directories.Length; i++)
            {
                try
                {
                    // Top-level files are deleted one by one first, so each failure is reported by
                    // name. Deeper subfolders are removed by the recursive Directory.Delete that
                    // follows.
                    bool retval2 = DeleteFilesInDirectory(Directories[i], ref Errors);
                    
                    if (retval2 == false)
                    {
                        retVal = false;
                    }

                    // If this throws, the folder is not counted. For example, two subfolders with
                    // one failure give false and "Deleted 1 directories".
                    Directory.Delete(Directories[i], true);
                    DeleteCount++;
                }
                catch (System.Exception ex)
                {
                    Errors = Errors + "Unable to delete directory: " + Directories[i] + " - " + ex.Message + "\r\n";
                    retVal = false;
                }
            }

            Errors = Errors + "Deleted " + DeleteCount + " directories";
            return retVal;
        }

        //*************************************
        public string GetOsSafePathToFile(ENUM_DIR_PATH SystemPath, string FileName)
        {
            string RetVal;

            // A name that already exists as given, either absolute or relative to the current
            // directory, is returned untouched.
            if(File.Exists(FileName) == true)
            {
                return FileName;
            }

            // Otherwise any folder part is dropped. For example, "old\settings.xml" with
            // CONFIG_DIRECTORY becomes \NV1FLASH\Config\settings.xml on CE.
            FileName = Path.GetFileName(FileName);
            string SystemPathDir = GetOsSafeDirectory(SystemPath);

            // Adds a separator only when the folder lacks one, which covers both the CE and the PC
            // path forms.
            if (SystemPathDir.EndsWith("\\") == true)
            {
                RetVal = SystemPathDir + FileName;
            }
            else
            {
                RetVal = SystemPathDir + "\\" + FileName;
            }

            RetVal = StripOutFileColonColon(RetVal);

            return RetVal;
        }

        //*************************************
        public bool CopyDirectory(string SourcePath, string DestinationPath, Boolean overwriteexisting)
        {
            bool ret = false;
            try
            {
                ret = true;

                // Trailing backslashes let file and folder names be appended directly below.
                SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";

                DestinationPath = DestinationPath.EndsWith(@"\") ? DestinationPath : DestinationPath + @"\";

                // A missing source copies nothing and still returns true.
                if (Directory.Exists(SourcePath))
                {
                    if (Directory.Exists(DestinationPath) == false)
                        Directory.CreateDirectory(DestinationPath);

                    foreach (string fls in Directory.GetFiles(SourcePath))
                    {
                        FileInfo flinfo = new FileInfo(fls);
                        // With overwriteexisting false, an existing target file throws. That ends
                        // the copy at this level, and the method returns false.
                        flinfo.CopyTo(DestinationPath + flinfo.Name, overwriteexisting);
                        FileCount++;
                    }

                    foreach (string drs in Directory.GetDirectories(SourcePath))
                    {
                        DirectoryInfo drinfo = new DirectoryInfo(drs);
                        // Recurses into each subfolder. A false result marks the whole copy as
                        // failed, but the remaining subfolders are still copied.
                        if (CopyDirectory(drs, DestinationPath + drinfo.Name, overwriteexisting) == false)
                            ret = false;
                    }
                }
            }
            catch
            { ret = false; }
            return ret;
        }

        //*************************************
        public string GetExeDir()
        {
            // CodeBase is a URI, not a file path. Path.GetDirectoryName leaves a "file:\" prefix on
            // Windows and a "file:/" prefix under Mono on Linux; either is removed next.
            string DirectoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            DirectoryName = StripOutFileColonColon(DirectoryName);
            return DirectoryName;
        }

        //*************************************
        public void RescueFilesToFlashDisk(ENUM_DIR_PATH RootPath, string TargetFolderName)
        {
            
            // On the PC it only shows a message and copies nothing.
            if (IsEnvironmentCE() == false)
            {
                MessageBox.Show("Unable to use RescueFilesToFlashDisk function on PC");
                return;
            }

            DirectoryInfo rootsDir = new DirectoryInfo(DJOS.OS.GetOsSafeDirectory(RootPath));
            // Only immediate subfolders are visited. Files directly under the root and anything in
            // deeper subfolders are not copied.
            DirectoryInfo[] DataProductsDirs = rootsDir.GetDirectories();

            int CopiedFiles = 0;
            int FailedCopies = 0;
            string Errors = "";

            for (int i = 0; i < DataProductsDirs.Length; i++)
            {
                FileInfo[] DataProductsFiles = DataProductsDirs[i].GetFiles();
                // The target is flash root, then TargetFolderName, then the subfolder name. For
                // example, target "Rescue" and subfolder "Log" give \Hard Disk\Rescue\Log\.
                string dirCE = DJOS.OS.GetOsSafeDirectory(ENUM_DIR_PATH.FLASH_DRIVE_ROOT_FOLDER) + TargetFolderName + "\\" +
                    DataProductsDirs[i].Name + @"\";

                // Also creates the TargetFolderName level, and does nothing if the folder already
                // exists.
                Directory.CreateDirectory(dirCE);

                for(int j=0; j < DataProductsFiles.Length; ++j)
                {
                    try
                    {
                        // Copies without overwrite, so a file already at the target throws and is
                        // counted as failed, with its message added to the report.
                        File.Copy(DataProductsFiles[j].FullName, dirCE + DataProductsFiles[j].Name);
                        CopiedFiles += 1;
                    }
                    catch (System.Exception Ex)
                    {
                        Errors = Errors + Ex.Message + "\r\n";
                        FailedCopies += 1;
                    }

                }
            }

            // A single summary is shown at the end, giving the copied and failed counts plus every
            // error message.
            MessageBox.Show("Copied " + CopiedFiles + " Files from " + RootPath.ToString() + "\r\nUnable to Copy " +
                                FailedCopies + "\r\n" + Errors);
        }

        //*************************************
        public ENUM_DIR_PATH NameToEnum(string name)
        {
            // Matching ignores case and surrounding spaces; for example, " log " maps to
            // LOG_DIRECTORY.
            name = name.Trim().ToUpper();
            if(name == "ROOT1") return ENUM_DIR_PATH.ROOT_NV1FLASH_DIRECTORY;
            if(name == "CONFIG") return ENUM_DIR_PATH.CONFIG_DIRECTORY;
            if(name == "PRODUCT") return ENUM_DIR_PATH.PRODUCT_DIRECTORY;
            if(name == "LANG") return ENUM_DIR_PATH.LANGUAGE_DIRECTORY;
            if(name == "BIN") return ENUM_DIR_PATH.BIN_DIRECTORY;
            if(name == "ROOT5") return ENUM_DIR_PATH.ROOT_NV5FLASH_DIRECTORY;
            if(name == "LOG") return ENUM_DIR_PATH.LOG_DIRECTORY;
            if(name == "DATA") return ENUM_DIR_PATH.DATA_DIRECTORY;
            if(name == "UPDATE_NXP") return ENUM_DIR_PATH.UPDATE_NXP_DIRECTORY;
            if(name == "UPDATE_NIOS") return ENUM_DIR_PATH.UPDATE_NIOS_DIRECTORY;
            // "ROOT" alone means the flash drive. The two flash roots need ROOT1 or ROOT5.
            if(name == "ROOT") return ENUM_DIR_PATH.FLASH_DRIVE_ROOT_FOLDER;
            if(name == "UPDATE") return ENUM_DIR_PATH.UPDATE_CE_DIRECTORY;

            // Unknown names throw, and the message shows the name after trimming and upper-casing.
            throw new System.Exception("INVALID DIRECTORY: " + name);
        }
    }
}
