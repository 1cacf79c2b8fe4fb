/*
 * Runs an unattended update of the instrument's UGMA.ini and product calibration files, then shows
 * a summary and log. A timer fires once after the form is built, and its tick runs three steps in
 * order on the UI thread: the INI update, the calibration update and the wrap-up. Both update
 * steps act only when the audit trail database is connected. They record their file changes as
 * audit events. They share the Errors and LogStrings lists, which the wrap-up turns into the
 * on-screen summary. Meanwhile a background thread blinks the LED until Close aborts it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using COMLIB.AUDIT_TRAIL_SYSTEM;
using static COMLIB.HURON_LOW_LEVEL.HuronLowLevel.DJHuron;
using COMLIB.OS_UTILITIES;
using static COMLIB.OS_UTILITIES.DJOS;
using COMLIB.XML_INI;

namespace UgmaIniUpdater
{
    public class MainForm : Form
    {
        private IContainer components = null;

        private System.Windows.Forms.MainMenu mainMenu1;
        public Panel TitleBarPanel;
        public Label TitleLabel;
        private Label InformationLabel;
        private Button CloseButton;
        private TextBox LogTextBox;
        private Button ShowLogButton;
        private ProgressBar ProgressBar;
        private Label WarningLabel;
        /// <summary>
        /// Used as a one-shot: the tick disables it first. Because a Windows Forms timer ticks only
        /// from the running message loop, the form is already shown when the blocking update
        /// starts.
        /// </summary>
        private System.Windows.Forms.Timer AutoStart = new System.Windows.Forms.Timer();
        private Label UpdateStatusLabel;
        /// <summary>
        /// Error lines for the summary. Whether this list is empty decides the warning text, the
        /// label layout and the error block in WrapUpUpdate.
        /// </summary>
        private List<string> Errors = new List<string>();
        /// <summary>
        /// Progress lines, written after the error block under the "LOG:" heading.
        /// </summary>
        private List<string> LogStrings = new List<string>();
        private Thread BackgroundHeartbeatThread;
		/// <summary>
		/// Null until LoadProductsOnInstrument runs, which happens after the old products were
		/// backed up and deleted. UpdateProductFile reads it for every new file.
		/// </summary>
		private List<ProductInfo> ProductsOnInstrument;
		

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout. LogTextBox and UpdateStatusLabel share location (41,58). The log
        /// box stays hidden until Show Log is pressed. The constructor replaces the error text put
        /// into InformationLabel here.
        /// </summary>
        private void InitializeComponent()
        {
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.TitleBarPanel = new System.Windows.Forms.Panel();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.InformationLabel = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.LogTextBox = new System.Windows.Forms.TextBox();
            this.ShowLogButton = new System.Windows.Forms.Button();
            this.ProgressBar = new System.Windows.Forms.ProgressBar();
            this.WarningLabel = new System.Windows.Forms.Label();
            this.UpdateStatusLabel = new System.Windows.Forms.Label();
            TitleBarPanel.SuspendLayout();
            SuspendLayout();
            TitleBarPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            TitleBarPanel.BackColor = System.Drawing.Color.MidnightBlue;
            TitleBarPanel.Controls.Add(TitleLabel);
            TitleBarPanel.Location = new System.Drawing.Point(0, 0);
            TitleBarPanel.Name = "TitleBarPanel";
            TitleBarPanel.Size = new System.Drawing.Size(644, 37);
            TitleLabel.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            TitleLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            TitleLabel.Location = new System.Drawing.Point(3, 8);
            TitleLabel.Name = "TitleLabel";
            TitleLabel.Size = new System.Drawing.Size(632, 29);
            TitleLabel.Text = "GAC2500 - Product Updater";
            InformationLabel.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            InformationLabel.Location = new System.Drawing.Point(41, 112);
            InformationLabel.Name = "InformationLabel";
            InformationLabel.Size = new System.Drawing.Size(539, 235);
            InformationLabel.Text = "ERROR: UGMA.INI File not found on Flash Drive";
            CloseButton.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            CloseButton.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular);
            CloseButton.Location = new System.Drawing.Point(392, 350);
            CloseButton.Name = "CloseButton";
            CloseButton.Size = new System.Drawing.Size(188, 72);
            CloseButton.TabIndex = 6;
            CloseButton.Text = "Close";
            CloseButton.Click += new System.EventHandler(CloseButton_Click);
            LogTextBox.Location = new System.Drawing.Point(41, 58);
            LogTextBox.Multiline = true;
            LogTextBox.Name = "LogTextBox";
            LogTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            LogTextBox.Size = new System.Drawing.Size(539, 286);
            LogTextBox.TabIndex = 9;
            LogTextBox.Visible = false;
            LogTextBox.WordWrap = false;
            ShowLogButton.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            ShowLogButton.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular);
            ShowLogButton.Location = new System.Drawing.Point(41, 350);
            ShowLogButton.Name = "ShowLogButton";
            ShowLogButton.Size = new System.Drawing.Size(188, 72);
            ShowLogButton.TabIndex = 12;
            ShowLogButton.Text = "Show Log";
            ShowLogButton.Visible = false;
            ShowLogButton.Click += new System.EventHandler(ShowLogButton_Click);
            ProgressBar.Location = new System.Drawing.Point(85, 184);
            ProgressBar.Name = "ProgressBar";
            ProgressBar.Size = new System.Drawing.Size(467, 73);
            WarningLabel.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            WarningLabel.ForeColor = System.Drawing.Color.Red;
            WarningLabel.Location = new System.Drawing.Point(41, 85);
            WarningLabel.Name = "WarningLabel";
            WarningLabel.Size = new System.Drawing.Size(539, 27);
            WarningLabel.Text = "DON\'T REMOVE USB FLASH OR CYCLE POWER!";
            UpdateStatusLabel.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Underline);
            UpdateStatusLabel.Location = new System.Drawing.Point(41, 58);
            UpdateStatusLabel.Name = "UpdateStatusLabel";
            UpdateStatusLabel.Size = new System.Drawing.Size(539, 27);
            UpdateStatusLabel.Text = "UPDATE IN PROCESS...";
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            BackColor = System.Drawing.Color.FromArgb(206, 231, 255);
            ClientSize = new System.Drawing.Size(638, 455);
            ControlBox = false;
			Controls.Add(UpdateStatusLabel);
			Controls.Add(WarningLabel);
			Controls.Add(ProgressBar);
			Controls.Add(ShowLogButton);
			Controls.Add(CloseButton);
			Controls.Add(InformationLabel);
			Controls.Add(TitleBarPanel);
			Controls.Add(LogTextBox);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			Menu = mainMenu1;
            Name = "MainForm";
            Text = "UGMA Grain Calibration Updater";
            TitleBarPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        public MainForm()
        {
            InitializeComponent();

            // LED on at once, before the heartbeat thread takes over the blinking.
            Huron.LED(true);

            TitleBarPanel.Visible = true;
            TitleLabel.Visible = true;
            CloseButton.Visible = false;
            LogTextBox.Text = "";
            SetInformation("Starting Up...");
            ShowLogButton.Visible = false;

            TitleBarPanel.BringToFront();
            TitleLabel.BringToFront();

            // 250 ms after construction the single tick starts the whole update.
            AutoStart.Interval = 250;
            AutoStart.Tick += new System.EventHandler(AutoStart_Tick);
            AutoStart.Enabled = true;

            // The LED blinks from its own thread because the UI thread is blocked during the
            // update. The thread loops forever and is stopped by the Abort in CloseButton_Click,
            // or, as a background thread, when the program ends otherwise.
            BackgroundHeartbeatThread = new Thread(new ThreadStart(HeartbeatFunction));
            BackgroundHeartbeatThread.IsBackground = true;
            BackgroundHeartbeatThread.Start();
        }

        /// <summary>
        /// Alternates 250 ms on and 250 ms off, one blink per 500 ms. It calls Huron.LED from this
        /// thread, not the UI thread.
        /// </summary>
        private void HeartbeatFunction()
        {
            while (true)
            {
                Huron.LED(true);

                Thread.Sleep(250);

                Huron.LED(false);

                Thread.Sleep(250);
            }
        }

        private void AutoStart_Tick(object sender, EventArgs e)
        {
            // Disabled first so the timer cannot tick again while the long, blocking update runs
            // or after it ends.
            AutoStart.Enabled = false;
            // The order matters: UpdateIniFile creates the audit database whose Connected flag
            // gates UpdateProductCalibrations, and WrapUpUpdate reads what both steps collected.
            UpdateIniFile();
            UpdateProductCalibrations();
            WrapUpUpdate();
        }

        /// <summary>
        /// There is no bound check, and setting Value above Maximum throws. Callers first set
        /// Maximum to the number of files and Value to 0, then call this once per file.
        /// </summary>
        private void IncrementProgress()
        {
            ProgressBar.Value = ProgressBar.Value + 1;
        }

        private void WrapUpUpdate()
        {
            LogStrings.Add("Update Process Complete");
            SetInformation("");
            UpdateStatusLabel.Text = "Update Complete";
            ProgressBar.Value = ProgressBar.Maximum;

            this.WarningLabel.Text = (Errors.Count > 0 ? "ERRORS OCCURRED - SEE LOG" : "");
            this.WarningLabel.Visible = Errors.Count > 0;

            // With no errors the hidden warning label's place is reused. The information label
            // moves to the warning label's corner and grows by the same offsets, so its
            // bottom-right stays put. Example: label at (41,112), 539x235, warning at (41,85)
            // gives (41,85), 539x262, and bottom 112+235 = 85+262 = 347.
            if (Errors.Count == 0)
            {
                this.InformationLabel.Size = new System.Drawing.Size(this.InformationLabel.Size.Width + (this.InformationLabel.Left - this.WarningLabel.Left), this.InformationLabel.Size.Height + (this.InformationLabel.Top - this.WarningLabel.Top));
                this.InformationLabel.Location = new Point(this.WarningLabel.Left, this.WarningLabel.Top);
            }


            // The log is built from the bottom up. Errors (count line, then each error) and the
            // "LOG:" block are written first. Warning, information and status text are then put in
            // front, so the final order is status, information, warning, errors, log.
            this.LogTextBox.Text = "";
            if (Errors.Count > 0)
            {
                String ErrorCountLine = Errors.Count.ToString() + " ERRORS OCCURRED:";
                this.LogTextBox.Text = ErrorCountLine;
                SetInformation(ErrorCountLine);

                for (int i = 0; i < Errors.Count; i++)
                {
                    this.LogTextBox.Text = this.LogTextBox.Text + "\r\n" + Errors[i];
                }

                this.LogTextBox.Text = this.LogTextBox.Text + "\r\n" + "\r\n";
            }

            this.LogTextBox.Text = this.LogTextBox.Text + "\r\n" + "\r\n" + "LOG:";
            for (int i = 0; i < LogStrings.Count; i++)
            {
                this.LogTextBox.Text = this.LogTextBox.Text + "\r\n" + LogStrings[i];
            }

            // With no errors the text was set to "" above, so the label begins with a blank line.
            // With errors it reads e.g. "2 ERRORS OCCURRED:" and then this instruction.
            this.InformationLabel.Text = this.InformationLabel.Text + "\r\n" + "Please Press Close, Then Remove USB Drive";

            if (this.WarningLabel.Text != "")
            {
                this.LogTextBox.Text = this.WarningLabel.Text + "\r\n" + this.LogTextBox.Text;
            }

            this.LogTextBox.Text = this.InformationLabel.Text + "\r\n" + this.LogTextBox.Text;
            this.LogTextBox.Text = this.UpdateStatusLabel.Text + "\r\n" + this.LogTextBox.Text;

            // The Close and Show Log buttons appear only now, after every step has run.
            ProgressBar.Visible = false;
            ShowLogButton.Visible = true;
            CloseButton.Visible = true;
        }


        /// <summary>
        /// Connects the audit database, which is kept in the static StaticDatabase for the later
        /// steps and disposed in CloseButton_Click. The configuration copy of UGMA.ini is replaced
        /// only when OS.FileCompare finds it differs from the copy on the flash drive.
        /// </summary>
        private void UpdateIniFile()
        {
            string FilePath = OS.GetOsSafePathToFile(ENUM_DIR_PATH.CONFIG_DIRECTORY, "UGMA.ini");
            string FlashDrivePath = OS.GetOsSafePathToFile(ENUM_DIR_PATH.FLASH_DRIVE_ROOT_FOLDER, "UGMA.ini");

            try
            {
                AuditTrailDatabase.StaticDatabase = new AuditTrailDatabase();
                LogStrings.Add("Audit Trail Database Connected");
            }
            catch (Exception ex)
            {
                LogStrings.Add("WARNING: AUDIT TRAIL DATABASE DID NOT CONNECT\r\n" +
                                "\t" + ex.Message + "\r\n");
                // Nothing is updated without the audit trail, so the summary shows it as an error.
                Errors.Add("ERROR: AUDIT TRAIL DATABASE DID NOT CONNECT");
            }
            
            // The same flag is checked again in UpdateProductCalibrations, so a failed connection
            // skips all file work.
            if (AuditTrailDatabase.StaticDatabase.Connected)
            {
                LogStrings.Add("Checking out UGMA.INI file");

                if (File.Exists(FlashDrivePath))
                {
                    if (!OS.FileCompare(FilePath, FlashDrivePath))
                    {
                        // Holds the step being done, so an exception message in Errors also names
                        // where the replacement stopped.
                        string Step = "";
                        LogStrings.Add("\tUGMA.INI File Out Of Date");

                        try
                        {
                            if (File.Exists(FilePath))
                            {
                                Step = "Making File Writable";
                                OS.MakeFileWritable(FilePath);
                                Step = "Deleting Old File";
                                File.Delete(FilePath);
                                
                            }
                            // This delete event is logged even when no old file existed and the
                            // delete was skipped.
                            Step = "Adding audit trail delete event";
                            AuditTrailDatabase.LogEvent(new AuditTrailRecord(ENUM_AUDIT_TRAIL_EVENT.NTEP_CONFIG,
                                "DELETED OLD UGMA.INI",
                                 ENUM_AUDIT_TRAIL_EVENT_ACTION.DELETE,
                                "DjUpdateProducts"));

                            Step = "Copying new file over";
                            File.Copy(FlashDrivePath, FilePath);

                            Step = "Adding audit trail add event";
                            AuditTrailDatabase.LogEvent(new AuditTrailRecord(ENUM_AUDIT_TRAIL_EVENT.NTEP_CONFIG,
                                "ADDED NEW UGMA.INI",
                                 ENUM_AUDIT_TRAIL_EVENT_ACTION.ADD,
                                "DjUpdateProducts"));

                            SetInformation("UGMA.INI - Updated.....");
                            LogStrings.Add("\t- Updated Ok!");

                        }
                        catch (Exception Ex)
                        {
                            Errors.Add("ERROR:" + Ex.Message + "\r\n" + Step + "\r\n");
                            LogStrings.Add("\t- Error Updating File! " + Ex.Message);
                        }
                    }
                    else
                    {
                        SetInformation("UGMA.INI File was already up-to-date...");
                        LogStrings.Add("\tUGMA.INI File Already Up To Date");
                    }
                }
                else
                {
                    // This case goes only into Errors, not into LogStrings.
                    Errors.Add("ERROR: UGMA.INI not fount on Flash Drive\r\nPlease verify your flash drive.");
                }
            }
        }




        /// <summary>
        /// Updates all product files using local/*.cal files
        /// </summary>
        private void UpdateProductCalibrations()
        {
            // Order: back up and delete the instrument's products, list what is left, then install
            // each .cal file from the directory OS.GetExeDir returns. When the backup completed,
            // no .cal files remain, so every new file takes the plain copy branch in
            // UpdateProductFile.
            if (AuditTrailDatabase.StaticDatabase.Connected)
            {
                BackUpAndDeleteOldProducts();

                LoadProductsOnInstrument();
				DirectoryInfo info = new DirectoryInfo(OS.GetExeDir());
				FileInfo[] files = info.GetFiles("*.cal");

                SetInformation("Found " + files.Length + " on disk");
				LogStrings.Add("Found " + files.Length + " on disk");
								
				// The progress bar is reset here for this loop, after the backup loop used it for
				// its own count.
				ProgressBar.Maximum = files.Length;
				ProgressBar.Value = 0;
			
				for (int i = 0; i < files.Length; i++)
				{
                    UpdateProductFile(files[i].FullName);
					IncrementProgress();
				}
			}
		}


        /// <summary>
        /// Finds all the current products on the Instrument, and copies them to a backup directory.  
        ///     It deletes the current files and updates the history indicating they were deleted.
        /// </summary>
        private void BackUpAndDeleteOldProducts()
        {
            SetInformation("Removing old NTEP info");
            // NTEP_CERT.INI is replaced before the product files are backed up. A failed delete is
            // caught only to show its message.
            string FilePath = OS.GetOsSafePathToFile(ENUM_DIR_PATH.CONFIG_DIRECTORY, "NTEP_CERT.INI");
            SetInformation(FilePath);
            try
            {
                OS.MakeFileWritable(FilePath);
                FileInfo fileInfo = new FileInfo(FilePath);
                fileInfo.Delete();

                AuditTrailDatabase.LogEvent(new AuditTrailRecord(ENUM_AUDIT_TRAIL_EVENT.NTEP_CONFIG,
                   "DELETED OLD NTEP_CERT.INI",
                    ENUM_AUDIT_TRAIL_EVENT_ACTION.DELETE,
                   "DjUpdateProducts"));
            }
            catch (Exception ex)
            {
                SetInformation(ex.Message);
            }

			SetInformation("Removed.");

            LogStrings.Add("Deleted NTEP_CERT.INI");

            string ProgramDir = OS.GetExeDir();
            SetInformation("Copying new NTEP_CERT.ini");
            // File.Copy without overwrite throws if the old file is still there. Nothing here
            // catches it, so the exception leaves through the timer tick.
            System.IO.File.Copy(ProgramDir + "\\NTEP_CERT.INI", FilePath);
            LogStrings.Add("Copied new NTEP_CERT.INI");

            AuditTrailDatabase.LogEvent(new AuditTrailRecord(ENUM_AUDIT_TRAIL_EVENT.NTEP_CONFIG,
               "INSTALLED NTEP_CERT.INI",
                ENUM_AUDIT_TRAIL_EVENT_ACTION.ADD,
               "DjUpdateProducts"));

            //  Part 2 - Product cal files
            SetInformation("Retrieving Serial Number");
            XML_INI_CLASS MachineIni = new XML_INI_CLASS(OS.GetOsSafePathToFile(ENUM_DIR_PATH.CONFIG_DIRECTORY, "Machine.ini"));
            string SerialNumber = MachineIni.IniGet("UnitSN", OS.GetSerialNumber());
            // The folder name is the serial number with '-' turned to '_', then "_OldCals_" and a
            // yyyyMMdd_HHmm timestamp. For serial "12-34" the name starts "12_34_OldCals_". Two
            // runs in the same minute use one folder, and CopyTo's overwrite flag replaces the
            // earlier copies.
            string BackUpDir = ProgramDir + "\\" + SerialNumber.Replace('-', '_') + "_OldCals_" + DateTime.Now.ToString("yyyyMMdd_HHmm");
            System.IO.Directory.CreateDirectory(BackUpDir);

            SetInformation("Preparing to back up old calibration files");
            DirectoryInfo info = new DirectoryInfo(OS.GetOsSafeDirectory(ENUM_DIR_PATH.PRODUCT_DIRECTORY));
            FileInfo[] OldProductFiles = info.GetFiles("*.cal");
            LogStrings.Add("Backing up " + OldProductFiles.Length + " files to " + BackUpDir);
            SetInformation("Found " + OldProductFiles.Length + " on disk");
            ProgressBar.Maximum = OldProductFiles.Length;
            ProgressBar.Value = 0;

            foreach (FileInfo file in OldProductFiles)
            {
                SetInformation("Backing up " + file.Name);
                // Read before the file is deleted, so the audit record can name the product and
                // issue number. NTEP_APPROVED chooses between the NTEP_PRODUCT and PRODUCT event
                // types.
                ProductInfo Product = new ProductInfo(file.FullName);

                AuditTrailDatabase.LogEvent(new AuditTrailRecord((Product.NTEP_APPROVED ? ENUM_AUDIT_TRAIL_EVENT.NTEP_PRODUCT : ENUM_AUDIT_TRAIL_EVENT.PRODUCT),
                    "DELETED " + Product.Product + " - " + Product.IssueNumber,
                     ENUM_AUDIT_TRAIL_EVENT_ACTION.DELETE,
                    "DjUpdateProducts"));

                OS.MakeFileWritable(file.FullName);
                file.CopyTo(BackUpDir + "\\" + file.Name, true);
                file.Delete();
                LogStrings.Add("Deleted " + file.FullName);
                IncrementProgress();
            }
        }

        /// <summary>
        /// Refresh repaints at once. The UI thread is busy for the whole update, so the label would
        /// not otherwise be redrawn until the tick returns.
        /// </summary>
        private void SetInformation(string Message)
        {
            InformationLabel.Text = Message;
            InformationLabel.Refresh();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Any exception in this sequence is swallowed and skips the later steps, but Close
            // below always runs.
            try
            {
                this.BackgroundHeartbeatThread.Abort();
                Huron.BeepShort();
                Huron.Close();
                AuditTrailDatabase.StaticDatabase.Dispose();
            }
            catch { }
            Close();
        }

        private void ShowLogButton_Click(object sender, EventArgs e)
        {
            Huron.BeepShort();
            // The button text doubles as the toggle state: "Show Log" shows the box and brings it
            // in front of the labels, "Close Log" hides it.
            if (ShowLogButton.Text == "Show Log")
            {
                LogTextBox.Visible = true;
                LogTextBox.BringToFront();
                ShowLogButton.Text = "Close Log";
            }
            else
            {
                LogTextBox.Visible = false;
                ShowLogButton.Text = "Show Log";
            }
        }

        /// <summary>
        /// A file whose calibration is not valid is only reported. Otherwise two cases apply. If
        /// the instrument has products, each one with the same Product name is replaced when
        /// OS.FileCompare finds the files differ. A new product with no match is then not copied.
        /// If the instrument has no products, the file is copied straight in.
        /// </summary>
        private void UpdateProductFile(String NewProductFileName)
        {
			ProductInfo NewProduct = new ProductInfo(NewProductFileName);
            LogStrings.Add("Found: " + NewProduct.Product + " - " + NewProduct.IssueNumber);
            SetInformation("Investigating " + NewProduct.Product);

			if(!NewProduct.CalibrationValid)
			{
				string ErrorMessage = "ERROR:" + NewProduct.Product + " on disk is invalid!";
                LogStrings.Add("\t" + ErrorMessage);
				Errors.Add(ErrorMessage);
			}
			else
			{
				if(ProductsOnInstrument.Count > 0)
				{
					for(int i=0; i<ProductsOnInstrument.Count; i++)
					{
						if(ProductsOnInstrument[i].Product == NewProduct.Product)
						{
                            LogStrings.Add("\tFound Similar Product on Instrument");
                            if (!OS.FileCompare(ProductsOnInstrument[i].FileName, NewProductFileName))
                            {
                                String Step = "";
                                LogStrings.Add("\t" + NewProduct.Product + " File Out Of Date");

                                try
                                {
                                    Step = "Making File Writable";
                                    // The old file is removed from its own path. The new one is
                                    // copied into the product directory under the new file's name,
                                    // and the two names may differ.
                                    OS.MakeFileWritable(ProductsOnInstrument[i].FileName);

                                    Step = "Deleting Old File";
                                    System.IO.File.Delete(ProductsOnInstrument[i].FileName);

                                    Step = "Adding audit trail delete event";
                                    AuditTrailDatabase.LogEvent(new AuditTrailRecord((ProductsOnInstrument[i].NTEP_APPROVED ? ENUM_AUDIT_TRAIL_EVENT.NTEP_PRODUCT : ENUM_AUDIT_TRAIL_EVENT.PRODUCT),
                                        "DELETED " + ProductsOnInstrument[i].Product + " - " + ProductsOnInstrument[i].IssueNumber,
                                         ENUM_AUDIT_TRAIL_EVENT_ACTION.DELETE,
                                        "DjUpdateProducts"));

                                    Step = "Copying new file over";
                                    FileInfo NewFile = new FileInfo(NewProductFileName);
                                    string NewDestination = OS.GetOsSafePathToFile(ENUM_DIR_PATH.PRODUCT_DIRECTORY, NewFile.Name);
                                    System.IO.File.Copy(NewProductFileName, NewDestination);
                                    
                                    Step = "Adding audit trail add event";
                                    AuditTrailDatabase.LogEvent(new AuditTrailRecord((NewProduct.NTEP_APPROVED ? ENUM_AUDIT_TRAIL_EVENT.NTEP_PRODUCT : ENUM_AUDIT_TRAIL_EVENT.PRODUCT),
                                        "Added " + NewProduct.Product + " - " + NewProduct.IssueNumber,
                                        ENUM_AUDIT_TRAIL_EVENT_ACTION.ADD,
                                        "DjUpdateProducts"));

                                    SetInformation("Updated " + NewProduct.Product);
                                    LogStrings.Add("\t- Updated Ok!");
                                }
                                catch (Exception Ex)
                                {
                                    Errors.Add("ERROR:" + Ex.Message + "\r\n" + Step + "\r\n");
                                    LogStrings.Add("\t- Error Updating File! " + Ex.Message);
                                }
                            }
                            else
                            {
                                LogStrings.Add("\tFiles Match - No Update Required");
                            }
                        }
					}
				}
				else
				{
					// File.Copy without overwrite throws if the destination name already exists.
					// The error line here has no Step text.
					try
					{
						FileInfo NewFile = new FileInfo(NewProductFileName);
                        string NewDestination = OS.GetOsSafePathToFile(ENUM_DIR_PATH.PRODUCT_DIRECTORY, NewFile.Name);
						System.IO.File.Copy(NewProductFileName,NewDestination);


                        AuditTrailDatabase.LogEvent(new AuditTrailRecord((NewProduct.NTEP_APPROVED ? ENUM_AUDIT_TRAIL_EVENT.NTEP_PRODUCT : ENUM_AUDIT_TRAIL_EVENT.PRODUCT),
                            "Added " + NewProduct.Product + " - " + NewProduct.IssueNumber,
                             ENUM_AUDIT_TRAIL_EVENT_ACTION.ADD,
                            "DjUpdateProducts"));

                    }
					catch(Exception Ex)
					{
						Errors.Add("ERROR:" + Ex.Message + "\r\n");
                        LogStrings.Add("\t- Error Updating File! " + Ex.Message);
                    }
				}
			}
		}
						

		/// <summary>
		/// Parses every .cal file in the product directory into a ProductInfo. Each call builds a
		/// new list, replacing the previous one.
		/// </summary>
		private void LoadProductsOnInstrument()
		{
			SetInformation("Inspecting Instrument...");

			DirectoryInfo info = new DirectoryInfo(OS.GetOsSafeDirectory(ENUM_DIR_PATH.PRODUCT_DIRECTORY));
			FileInfo[] files = info.GetFiles("*.cal");
			ProductsOnInstrument = new List<ProductInfo>();

			for(int x=0; x<files.Length; x++)
			{
				ProductsOnInstrument.Add(new ProductInfo(files[x].FullName));
			}			
            LogStrings.Add("Found " + ProductsOnInstrument.Count + " Product Cal Files On Instrument");
        }
    }
}
