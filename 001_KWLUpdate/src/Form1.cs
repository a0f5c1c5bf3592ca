/*
 * Runs a step-by-step firmware and application-file update of a USB device from a wizard whose
 * panels are swapped into the form's middle area. OnGuiStateNext moves GUI_State from intro
 * through info and file-open to the update, summary or error panel, and
 * UpdateProcessLoadFirmwareFile reads either a plain firmware image or an AES-encrypted zip
 * holding firmware plus application files. The update is a chain: BG_Worker_UpdateProcess_DoWork
 * runs the one step named by UpdateState on a worker thread, and its RunWorkerCompleted handler on
 * the UI thread picks the next step and restarts the worker. Steps that reboot the device start
 * DeviceConnectTimer instead; it reconnects, advances UpdateState, and the firmware-info worker's
 * completion restarts the chain. Worker code reaches the UI only through Invoke with the progress
 * and list delegates, while updateDevice, MyDeviceInfo and OverallArg are shared between the two
 * threads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using TALTEDEX.Interface;
using TALTEDEX.Bootloader;
using System.Security.Cryptography;

namespace KWL_Update
{
    public partial class Form1 : Form
    {
        //---------------------------------
        //--- private auto properties
        //---------------------------------
        private GUI_States_e GUI_State { get; set; }
        /// <summary>
        /// Step the update worker runs next. It is written on the UI thread by UpdateProcessStart,
        /// the completed handler and the reconnect timer, and read by DoWork, which is only started
        /// after each write.
        /// </summary>
        private UpdateProcessInfo_e UpdateState { get; set; }

        /// <summary>
        /// Set once a firmware image was parsed from the chosen file. While it is false,
        /// UpdateProcessStart begins at deleting old application files instead of the full flashing
        /// sequence; the catch in UpdateProcessLoadFirmwareFile clears it.
        /// </summary>
        private bool FirmwareFileLoaded { get; set; }
        /// <summary>
        /// True when the last ConnectToDeviceUSB picked a device whose description contains
        /// "Bootloader". Then the file-open serial check is skipped and the update starts directly
        /// at the compatibility check.
        /// </summary>
        private bool DeviceInBooloaderMode { get; set; }
        /// <summary>
        /// Result of the last ConnectToDeviceUSB; the intro step reads it to choose between
        /// continuing and the error panel.
        /// </summary>
        private bool DeviceConnected { get; set; }

        /// <summary>
        /// Path taken from the info panel. A name containing ".firmware" anywhere is read as a
        /// plain image; any other name is read as the encrypted archive.
        /// </summary>
        private string UpdateImageFileName { get; set; }

        /// <summary>
        /// Reflected CRC-32 polynomial used by CRC32AddInt, which shifts right and so consumes data
        /// bits least significant first.
        /// </summary>
        private const UInt32 CRC32POLYREV = 0xEDB88320;

        /// <summary>
        /// Bound once in the constructor to ShowOverallProgress, so worker code can marshal overall
        /// progress to the UI thread with Invoke.
        /// </summary>
        private ShowOverallProgressEvent ShowOverallProgressEvt;
        /// <summary>
        /// Overall progress counter shared by every step: Maximum is set when the update file
        /// loads, and each step adds to Value on the worker thread before invoking the overall
        /// display.
        /// </summary>
        private TALTEDEX.Interface.ParameterInfoLesenProgressEventArg OverallArg { get; set; }

        /// <summary>
        /// Device every read and write goes through. ConnectToDeviceUSB replaces it on each
        /// connection, so after a reboot it points to the newly found device object. It is locked
        /// while the intro step and the firmware-info worker both read from it.
        /// </summary>
        private Device updateDevice = new Device();

        /// <summary>
        /// Each panel is created once and re-added to the middle split panel whenever its state is
        /// shown, so its contents persist while the user moves back and forth.
        /// </summary>
        private IntroPanel PanelIntro = new IntroPanel();
        private ErrorPanel PanelError = new ErrorPanel();
        private InfoPanel PanelInfo = new InfoPanel();
        private FileOpenPanel PanelFileOpen = new FileOpenPanel();
        private UpdateProcessPanel PanelUpdateProcess = new UpdateProcessPanel();
        private UpdateSummayPanel PanelSummary = new UpdateSummayPanel();

        /// <summary>
        /// Holds the list of found USB devices; ConnectToDeviceUSB drops all of them before every
        /// new scan.
        /// </summary>
        private TALTEDEXParaInterface ParaIfc = new TALTEDEXParaInterface();

        /// <summary>
        /// Holds the parsed image: FwHeader supplies addresses, checksums, versions and
        /// compatibility data, and firmware maps each flash address to one page of bytes.
        /// </summary>
        private Bootloader myBootloader = new Bootloader();

        /// <summary>
        /// Firmware data read from the device by the info worker after each connection; after a
        /// finished update it is the "new" side on the summary panel.
        /// </summary>
        private Device_Info MyDeviceInfo = new Device_Info();
        /// <summary>
        /// Member-wise copy of MyDeviceInfo taken after the parameter backup, before the device is
        /// rebooted and re-read; the summary compares it with MyDeviceInfo. Paths that skip reading
        /// parameters leave it at its initial value.
        /// </summary>
        private Device_Info OldDeviceInfo = new Device_Info();
        /// <summary>
        /// Firmware data taken from the update file's header; the START step compares it with
        /// MyDeviceInfo to decide whether flashing can be skipped.
        /// </summary>
        private Device_Info UpdateInfo = new Device_Info();

        /// <summary>
        /// Polls for the device after a reboot step. Each tick stops it and only a failed reconnect
        /// restarts it, so the poll ends on the first successful connect.
        /// </summary>
        private Timer DeviceConnectTimer = new Timer();
        /// <summary>
        /// Application files unpacked from an archive. Null means the loaded file had none (plain
        /// image or failed load), which decides whether file deletion and upload run after the
        /// restart.
        /// </summary>
        private List<ApplicationFile> FileList = new List<ApplicationFile>();

        //---------------------------------
        //--- languages
        //---------------------------------
        private TranslationManager TextTranslator = new TranslationManager();

        private bool IsValidFirmwareInfo = true;

        /// <summary>
        /// Marshals one progress-list line from the worker thread to AddStringToListBox through
        /// Invoke.
        /// </summary>
        private delegate void AddString(String str);

        /// <summary>
        /// Signature used to invoke ShowProgress on the UI thread with a Value/Maximum pair for the
        /// current step's bar.
        /// </summary>
        private delegate void ShowProgressEvent(object sender, TALTEDEX.Interface.ParameterInfoLesenProgressEventArg arg);

        private delegate void ShowOverallProgressEvent(object sender, TALTEDEX.Interface.ParameterInfoLesenProgressEventArg arg);

        /// <summary>
        /// Wires the Next and Back events of the intro, info, file-open and error panels to the
        /// single state machine in OnGuiStateNext and OnGuiStateBack; the update and summary panels
        /// get no such handlers here.
        /// </summary>
        public Form1()
        {
            InitializeComponent();

            Text = "KWL " + TextTranslator.GetString("Update");

            // Created once because every step reuses it for its overall-progress Invoke.
            this.ShowOverallProgressEvt = new ShowOverallProgressEvent(this.ShowOverallProgress);

            this.OverallArg = new TALTEDEX.Interface.ParameterInfoLesenProgressEventArg();

            PanelIntro.OnSelectionNext += new System.EventHandler(OnGuiStateNext);
            PanelIntro.OnSelectionBack += new System.EventHandler(OnGuiStateBack);

            PanelInfo.OnSelectionNext += new EventHandler(OnGuiStateNext);
            PanelInfo.OnSelectionBack += new EventHandler(OnGuiStateBack);
         
            PanelFileOpen.OnSelectionNext += new System.EventHandler(OnGuiStateNext);
            PanelFileOpen.OnSelectionBack += new System.EventHandler(OnGuiStateBack);

            PanelError.OnSelectionNext += new EventHandler(OnGuiStateNext);
            PanelError.OnSelectionBack += new EventHandler(OnGuiStateBack);
            
            // device connection
            DeviceConnectTimer.Tick += new EventHandler(OnDeviceConnectTimer);
            // The timer is only configured here; it is started by the completed handler after a
            // reboot step.
            DeviceConnectTimer.Interval = 1000;

            // GUI_State has not been assigned yet, so this shows the panel for the enum's default
            // value.
            ShowPanels();

            // Same folder the READ_PARAMETER_VALUES step writes its parameter backup into and that
            // IsParameterFileSaved, RestoreDefaults and UploadParameterData look in; it is created
            // here so it exists before the first backup.
            String settingsFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            settingsFolder = Path.Combine(settingsFolder, "HERMESelectronic");
            if (Directory.Exists(settingsFolder) == false)
            {
                Directory.CreateDirectory(settingsFolder);
            }
        }

        /// <summary>
        /// Maps GUI_State to one Show method. Every state change in this form is followed by a call
        /// here; values without a case leave the current panel on screen.
        /// </summary>
        private void ShowPanels()
        {
            switch (this.GUI_State)
            {
                case GUI_States_e.GUI_STATE_INTRO:
                    {
                        this.ShowPanelIntro();
                    }
                    break;

                case GUI_States_e.GUI_STATE_INFO:
                    {
                        this.ShowPanelInfo();
                    }
                    break;

                case GUI_States_e.GUI_STATE_FILE_OPEN_DIALOG:
                    {
                        this.ShowPanelFileOpenDialog();
                    }
                    break;

                case GUI_States_e.GUI_STATE_UPDATE_PROCESS:
                    {
                        this.ShowPanelUpdateProcess();
                    }
                    break;

                case GUI_States_e.GUI_STATE_SUMMARY:
                    {
                        this.ShowPanelSummary();
                    }
                    break;

                case GUI_States_e.GUI_STATE_ERROR:
                    {
                        this.ShowPanelError();
                    }
                    break;

                default:
                    break;
            }
        }

        // show panels
        private void ShowPanelIntro()
        {
            // Each Show method clears the middle panel first, so only one wizard panel is hosted
            // at a time, then lets the panel build its view and fit the current size.
            this.splitContainer2.Panel1.Controls.Clear();
            this.splitContainer2.Panel1.Controls.Add(PanelIntro);
            this.splitContainer2.Panel1.Show();
            this.splitContainer2.Update();
            PanelIntro.CreateView();
            PanelIntro.ResizeToFit();
        }

        private void ShowPanelInfo()
        {
            this.splitContainer2.Panel1.Controls.Clear();
            this.splitContainer2.Panel1.Controls.Add(PanelInfo);
            this.splitContainer2.Panel1.Show();
            this.splitContainer2.Update();
            // Built from MyDeviceInfo, which the info worker filled just before its completion
            // handler switched to this state.
            PanelInfo.CreateView(MyDeviceInfo);
            PanelInfo.ResizeToFit();
        }

        private void ShowPanelFileOpenDialog()
        {
            this.splitContainer2.Panel1.Controls.Clear();
            this.splitContainer2.Panel1.Controls.Add(PanelFileOpen);
            this.splitContainer2.Panel1.Show();
            this.splitContainer2.Update();
            // Shows the device's current firmware data next to the header data of the loaded
            // update file.
            PanelFileOpen.CreateView(MyDeviceInfo, UpdateInfo);
            PanelFileOpen.ResizeToFit();
        }

        private void ShowPanelUpdateProcess()
        {
            this.splitContainer2.Panel1.Controls.Clear();
            this.splitContainer2.Panel1.Controls.Add(PanelUpdateProcess);
            this.splitContainer2.Panel1.Show();
            this.splitContainer2.Update();
            // No CreateView here: the update panel is filled step by step through ShowStepProgres,
            // ShowOverallProgres and UpdateInfoItemAdd.
            PanelUpdateProcess.ResizeToFit();
        }

        private void ShowPanelSummary()
        {
            this.splitContainer2.Panel1.Controls.Clear();
            this.splitContainer2.Panel1.Controls.Add(PanelSummary);
            this.splitContainer2.Panel1.Show();
            // OldDeviceInfo was copied before the first reboot and MyDeviceInfo was re-read after
            // the last reconnect, so the panel shows before against after.
            PanelSummary.CreateView(OldDeviceInfo, MyDeviceInfo);
            this.splitContainer2.Update();
            PanelSummary.ResizeToFit();
        }

        private void ShowPanelError()
        {
            this.splitContainer2.Panel1.Controls.Clear();
            this.splitContainer2.Panel1.Controls.Add(PanelError);
            this.splitContainer2.Panel1.Show();
            this.splitContainer2.Update();
            PanelError.CreateView();
            PanelError.ResizeToFit();
        }
        /// <summary>
        /// Handler for the form's SizeChanged event. Only the panel of the current state is
        /// resized; the others are fitted when ShowPanels next shows them.
        /// </summary>
        private void ResizeToFit(object sender, EventArgs e)
        {
            switch (this.GUI_State)
            {
                case GUI_States_e.GUI_STATE_INTRO:
                    {
                        if (PanelIntro != null)
                        {
                            PanelIntro.ResizeToFit();
                        }
                    }
                    break;

                case GUI_States_e.GUI_STATE_INFO:
                    {
                        if (PanelInfo != null)
                        {
                            PanelInfo.ResizeToFit();
                        }
                    }
                    break;

                case GUI_States_e.GUI_STATE_FILE_OPEN_DIALOG:
                    {
                        if (PanelFileOpen != null)
                        {
                            PanelFileOpen.ResizeToFit();
                        }
                    }
                    break;

                case GUI_States_e.GUI_STATE_UPDATE_PROCESS:
                    {
                        if (PanelUpdateProcess != null)
                        {
                            PanelUpdateProcess.ResizeToFit();
                        }
                    }
                    break;

                case GUI_States_e.GUI_STATE_SUMMARY:
                    {
                        if (PanelSummary != null)
                        {
                            PanelSummary.ResizeToFit();
                        }
                    }
                    break;

                case GUI_States_e.GUI_STATE_ERROR:
                    {
                        if (PanelError != null)
                        {
                            PanelError.ResizeToFit();
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Chooses the first step of the update chain and starts the worker. Example: a device
        /// found in bootloader mode goes straight to START_FIRMWARE_UPLOAD, skipping the parameter
        /// backup and bootloader start; a running device with an archive holding only application
        /// files starts at DELETE_OLD_FILES; otherwise the full chain starts at START.
        /// </summary>
        private void UpdateProcessStart()
        {
            if (this.DeviceInBooloaderMode == true)
            {
                this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_START_FIRMWARE_UPLOAD;
            }
            else if (FirmwareFileLoaded == false)
            {
                this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_DELETE_OLD_FILES;
            }
            else
            {
                this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_START;
            }
            // BackgroundWorker.RunWorkerAsync throws if the worker is still busy, so this may only
            // run while no update step is in flight.
            BG_Worker_UpdateProcess.RunWorkerAsync();
        }

        // GUI control
        private void OnGuiStateNext(object sender, EventArgs e)
        {
            // Handles Next from any panel according to the current GUI_State. Entering the summary
            // or leaving the update panel is driven by the workers, so Next does nothing in those
            // states.
            switch (this.GUI_State)
            {
                // The move to INFO does not happen here: a successful connect starts the
                // firmware-info worker, whose completion handler switches INTRO to INFO. This
                // branch only changes state on errors.
                case GUI_States_e.GUI_STATE_INTRO:
                    {
                        ConnectToDeviceUSB();
                        if (DeviceConnected == true)
                        {
                            if (DeviceInBooloaderMode == false)
                            {
                                String RawSerial;
                                // Locked because ConnectToDeviceUSB has just started the info
                                // worker, which reads from the same device under the same lock.
                                lock (this.updateDevice)
                                {
                                    this.updateDevice.Parameters[ParameterIDs.SERIAL_NR].ReadFromDevice();
                                    RawSerial = this.updateDevice.Parameters[ParameterIDs.SERIAL_NR].RawValue(0);
                                }
                                // The factory dataset file is opened by relative name, so it is
                                // looked up in the working directory; if it cannot be read the
                                // serial check is skipped and the device is accepted.
                                KwlInbetriebnahme.Generic.KwlDataset FactoryDataset = new KwlInbetriebnahme.Generic.KwlDataset();
                                if (FactoryDataset.ReadDatasetFromFile("KWL_Werkseinstellungen.Dataset") == true)
                                {
                                    // A serial without a dataset entry is rejected up front;
                                    // RestoreDefaults, run later in the update, returns false for
                                    // such a serial.
                                    if (FactoryDataset.CheckSerialForKnownDataset(RawSerial) != KwlInbetriebnahme.Generic.KwlDatasetError_e.ERROR_NONE)
                                    {
                                        ShowMessageError(TextTranslator.GetString("Verbindungsfehler"), TextTranslator.GetString("UnbekanntesGeraet"));
                                        this.GUI_State = GUI_States_e.GUI_STATE_ERROR;
                                        ShowPanels();
                                    }
                                }
                            }
                        }
                        else
                        {
                            ShowMessageError(TextTranslator.GetString("Verbindungsfehler"), TextTranslator.GetString("NichtAlleVerbindungen"));
                            this.GUI_State = GUI_States_e.GUI_STATE_ERROR;
                            ShowPanels();
                        }
                    }
                    break;

                case GUI_States_e.GUI_STATE_INFO:
                    {
                        // State is set to FILE_OPEN before loading because a load error calls
                        // ShowMessageError, which overwrites it with ERROR; the ShowPanels below
                        // then shows the error panel.
                        this.GUI_State = GUI_States_e.GUI_STATE_FILE_OPEN_DIALOG;
                        UpdateImageFileName = PanelInfo.FileName;
                        UpdateProcessLoadFirmwareFile();
                        
                        // No firmware was loaded but the archive supplied application files, so
                        // the file-open panel is skipped and the update starts at once, at
                        // DELETE_OLD_FILES unless the device is in bootloader mode.
                        if ((FirmwareFileLoaded == false) && (FileList != null))
                        {
                            this.GUI_State = GUI_States_e.GUI_STATE_UPDATE_PROCESS;
                            UpdateProcessStart();
                        }
                        ShowPanels();
                    }
                    break;

                case GUI_States_e.GUI_STATE_FILE_OPEN_DIALOG:
                    {
                        // The serial check is only made against a device running its main
                        // firmware.
                        if (DeviceInBooloaderMode == false)
                        {
                            this.updateDevice.Parameters[ParameterIDs.SERIAL_NR].ReadFromDevice();
                            String RawSerial = this.updateDevice.Parameters[ParameterIDs.SERIAL_NR].RawValue(0);
                            // Only format version 2 headers are checked: the device's raw serial
                            // must contain the header's serial as a substring. Example: header
                            // serial "A12" accepts a raw serial "X-A12-Y" and rejects "X-A13-Y".
                            if ((this.myBootloader.FwHeader.FirmwareFileFormatVersion == 2)
                                && (RawSerial.Contains(this.myBootloader.FwHeader.SerialNumber) == false))
                            {
                                ShowMessageError(TextTranslator.GetString("Verbindungsfehler"), TextTranslator.GetString("FehlerSeriennummer"));
                                this.GUI_State = GUI_States_e.GUI_STATE_ERROR;
                                ShowPanels();
                                // Leaves the switch without starting the update.
                                break;
                            }
                        }
                        // The update panel is shown before the worker starts, so the progress list
                        // is on screen when the first step writes to it.
                        this.GUI_State = GUI_States_e.GUI_STATE_UPDATE_PROCESS;
                        ShowPanels();
                        UpdateProcessStart();
                    }
                    break;

                case GUI_States_e.GUI_STATE_ERROR:
                    {
                        // Next on the error panel closes the main window.
                        this.Close();
                    }
                    break;

                case GUI_States_e.GUI_STATE_UPDATE_PROCESS:
                    {
                    }
                    break;

                case GUI_States_e.GUI_STATE_SUMMARY:
                    {
                    }
                    break;

                default:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Back is honored only on the file-open panel, returning to INFO so another file can be
        /// chosen; every other panel ignores it.
        /// </summary>
        private void OnGuiStateBack(object sender, EventArgs e)
        {
            if (this.GUI_State == GUI_States_e.GUI_STATE_FILE_OPEN_DIALOG)
            {
                this.GUI_State = GUI_States_e.GUI_STATE_INFO;
                ShowPanels();
            }
            
        }


        /// <summary>
        /// Loads the chosen update file into myBootloader and FileList, then sizes the overall
        /// progress bar. Plain images go straight to LoadFirmwareStream; anything else is
        /// AES-decrypted and read as a zip, where entries whose name contains ".firmware" are
        /// parsed as firmware and all others are kept in memory as application files. Any exception
        /// closes the file, clears the loaded state and shows a file error.
        /// </summary>
        private void UpdateProcessLoadFirmwareFile()
        {
            FileStream Filestream = null;
            try
            {
                // Cleared first so a plain image or a failed load leaves no application files from
                // an earlier attempt.
                FileList = null;
                Filestream = new FileStream(UpdateImageFileName, FileMode.Open, FileAccess.Read);
                if (UpdateImageFileName.Contains(".firmware"))
                {
                    this.myBootloader.LoadFirmwareStream(Filestream);
                }
                else
                {
                    // AES with a 128-bit block and 256-bit key. Key and IV are built from fixed
                    // ASCII strings that must be exactly 32 and 16 bytes long, or the assignments
                    // throw and the load ends in the catch; cipher mode and padding stay at the
                    // provider's defaults, CBC and PKCS7.
                    AesCryptoServiceProvider cryptoAlgo = new AesCryptoServiceProvider();
                    cryptoAlgo.BlockSize = 128;
                    cryptoAlgo.KeySize = 256;
                    cryptoAlgo.Key = Encoding.ASCII.GetBytes("REPLACE_WITH_32_BYTE_AES_KEY____");
                    cryptoAlgo.IV = Encoding.ASCII.GetBytes("REPLACE_IV_16B__");
                    // The zip is read through the decrypting stream, so the archive only opens if
                    // it was encrypted with the same key, IV and settings.
                    ZipArchive zipArchive = new ZipArchive(new CryptoStream(Filestream, cryptoAlgo.CreateDecryptor(), CryptoStreamMode.Read), ZipArchiveMode.Read);

                    FileList = new List<ApplicationFile>();

                    foreach (ZipArchiveEntry entry in zipArchive.Entries)
                    {
                        // Every entry whose name contains ".firmware" is passed to
                        // LoadFirmwareStream, in archive order.
                        if (entry.Name.Contains(".firmware"))
                        {
                            using (Stream EntryStream = entry.Open())
                            {
                                this.myBootloader.LoadFirmwareStream(EntryStream);
                            }
                        }
                        else
                        {
                            ApplicationFile newFile = new ApplicationFile();
                            newFile.FileName = entry.FullName;
                            newFile.FileSize = entry.Length;
                            using (BinaryReader memory = new BinaryReader(entry.Open()))
                            {
                                // Each entry is held fully in memory; Length is the uncompressed
                                // size, cast to int.
                                newFile.FileData = memory.ReadBytes((int)entry.Length);
                            }
                            FileList.Add(newFile);
                        }
                    }
                }

                Filestream.Close();

                // A file without a firmware image leaves firmware null, so UpdateInfo is not
                // filled and FirmwareFileLoaded is not set here.
                if (this.myBootloader.firmware != null)
                {
                    // One overall unit per flash page, because UploadFirmwareFile adds 1 to
                    // OverallArg for each page written.
                    this.OverallArg.Maximum = myBootloader.firmware.Keys.Count;
                    UpdateInfo.FirmwareName = myBootloader.FwHeader.DeviceIdentifikation;
                    UpdateInfo.FirmwareChecksum = myBootloader.FwHeader.FirmwareCrc;
                    UpdateInfo.FirmwareSize = myBootloader.FwHeader.FirmwareSize;
                    UpdateInfo.FirmwareVersionHigh = myBootloader.FwHeader.VersionHigh;
                    UpdateInfo.FirmwareVersionLow = myBootloader.FwHeader.VersionLow;
                    UpdateInfo.DeviceInfoText = myBootloader.FwHeader.CreationDate.ToString();
                    FirmwareFileLoaded = true;
                }

                if (FileList != null)
                {
                    foreach (ApplicationFile file in FileList)
                    {
                        // Plus one unit per application-file byte, matching the FileSize that
                        // UploadApplicationData adds once a file is accepted.
                        this.OverallArg.Maximum += (Int32)file.FileSize;
                    }
                }
                // Plus 15000 for the fixed steps, which add 1000 each. Example: 300 pages and two
                // files of 4000 and 1000 bytes give 300 + 5000 + 15000 = 20300; after the START
                // step alone the bar shows 1000 of 20300, rounded to 5 %.
                this.OverallArg.Maximum += 15000;
                this.OverallArg.Value = 0;
                // This runs on the UI thread, so Invoke calls the delegate synchronously.
                this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
            }
            catch (Exception)
            {
                // The stream is only non-null once the file was opened, so a missing file has
                // nothing to close.
                if (Filestream != null)
                {
                    Filestream.Close();
                }
                FirmwareFileLoaded = false;
                FileList = null;
                ShowMessageError(TextTranslator.GetString("Dateifehler"), TextTranslator.GetString("UpdateDateiFehlerhaft"));
            }
        }

        /// <summary>
        /// Tick handler of the reconnect poll, running on the UI thread. ConnectToDeviceUSB runs
        /// first and starts the firmware-info worker; that worker's completion, which restarts the
        /// update worker, is marshaled to the UI thread and so can only run after this handler
        /// returns, meaning the UpdateState set below is in place before the next step runs.
        /// </summary>
        private void OnDeviceConnectTimer(object sender, EventArgs e)
        {
            // Stopped while scanning; only a failed scan restarts it below, so polling ends on the
            // first successful connect.
            DeviceConnectTimer.Stop();

            if (ConnectToDeviceUSB() == true)
            {
                // Maps each reboot step to the step after reconnection: START_BOOTLOADER leads to
                // START_FIRMWARE_UPLOAD, START_FIRMWARE to RESTORE_DEFAULT_VALUES, the restart
                // after the parameter upload to DELETE_OLD_FILES or FINISCH depending on FileList,
                // and the restart after the file upload to FINISCH.
                if (this.UpdateState == UpdateProcessInfo_e.UPDATE_PROCESS_START_BOOTLOADER)
                {
                    this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_START_FIRMWARE_UPLOAD;
                }
                else if (this.UpdateState == UpdateProcessInfo_e.UPDATE_PROCESS_START_FIRMWARE)
                {
                    this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_RESTORE_DEFAULT_VALUES;
                }
                else if (this.UpdateState == UpdateProcessInfo_e.UPDATA_PROCESS_RESTART_AFTER_PARAMETER_UPLOAD)
                {
                    if (this.FileList != null)
                    {
                        this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_DELETE_OLD_FILES;
                    }
                    else
                    {
                        this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_FINISCH;
                    }
                }
                else if (this.UpdateState == UpdateProcessInfo_e.UPDATE_PROCESS_RESTART_AFTER_FILE_UPLOAD)
                {
                    this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_FINISCH;
                }
                // the update goes on once the firmware info is read (BG_Worker_LoadFirmwareInfo_RunWorkerCompleted)
            }
            else
            {
                // Device not back yet: the timer runs again one second later, with no limit on the
                // number of tries.
                DeviceConnectTimer.Start();
            }
        }

        /// <summary>
        /// Rescans USB and takes the first initialized device whose description marks main firmware
        /// or bootloader, storing it in updateDevice and setting both connection flags. Each
        /// successful pick also starts the firmware-info worker, which is how both the intro step
        /// and the reconnect timer continue. With no match both flags are cleared and it returns
        /// false.
        /// </summary>
        private bool ConnectToDeviceUSB()
        {
            // delete exiting connection to device
            try
            {
                // Errors while dropping old devices are swallowed so that a link lost during a
                // reboot does not stop the new scan.
                while (ParaIfc.Devices.Count > 0)
                {
                    ParaIfc.DropDevice(0);
                }
            }
            catch (Exception)
            {
            }

            // Scans for two fixed USB ids; devices found by either call end up in ParaIfc.Devices.
            ParaIfc.UsbLookForDevices(0x1252, -1);
            ParaIfc.UsbLookForDevices(0x2490, -1);
            
            if (ParaIfc.Devices.Count == 0)
            {
                DeviceConnected = false;
                DeviceInBooloaderMode = false;
                return false;
            }

            foreach (Device dev in ParaIfc.Devices)
            {
                // Every connected device is initialized, including ones that then match neither
                // description.
                if (dev.ConnectionType != TALTEDEX.Interface.Device.CommInterfaceType.NONE)
                {
                    dev.DeviceInitialize(true, true);
                }

                // The main-firmware check comes before the bootloader check; the first matching
                // device in list order wins and later devices are not examined.
                if (dev.Description.Contains("DRATELIO KWL") && (dev.ConnectionType != TALTEDEX.Interface.Device.CommInterfaceType.NONE))
                {
                    // Only a device running main firmware has all its parameter values read here;
                    // a bootloader device is used with its parameters as initialized.
                    dev.ReadAllParameterValues(true);
                    this.updateDevice = dev;
                    // Throws if the info worker is still running from an earlier connect, since a
                    // busy BackgroundWorker rejects RunWorkerAsync.
                    this.BG_Worker_LoadFirmwareInfo.RunWorkerAsync();
                    DeviceConnected = true;
                    DeviceInBooloaderMode = false;
                    return true;
                }
                else if (dev.Description.Contains("Bootloader") && (dev.ConnectionType != TALTEDEX.Interface.Device.CommInterfaceType.NONE))
                {
                    this.updateDevice = dev;
                    this.BG_Worker_LoadFirmwareInfo.RunWorkerAsync();
                    DeviceInBooloaderMode = true;
                    DeviceConnected = true;
                    return true;
                }
            }
            DeviceConnected = false;
            DeviceInBooloaderMode = false;
            return false;
        }

        /// <summary>
        /// Shows ErrorText and ErrorInfo in a modal fixed tool window sized to the error control,
        /// then switches the wizard to the error panel. Every call leaves GUI_State at ERROR once
        /// the dialog is closed.
        /// </summary>
        private void ShowMessageError(String ErrorText, String ErrorInfo)
        {
            Form form = new Form();
            KWL_Update.MessageBox.MessageError ErrBox = new MessageBox.MessageError(ErrorText, ErrorInfo);
            form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            form.AutoScroll = false;
            form.AutoScaleMode = AutoScaleMode.None;

            // set height
            while (form.ClientSize.Height != ErrBox.Height)
            {
                // The outer Height changes one pixel at a time until ClientSize.Height equals the
                // error control's height, so the border size is found by trial rather than
                // computed; the width loop below does the same.
                if (form.ClientSize.Height > ErrBox.Height)
                {
                    form.Height--;
                }
                else if (form.ClientSize.Height < ErrBox.Height)
                {
                    form.Height++;
                }
            }

            // set width
            while (form.ClientSize.Width != ErrBox.Width)
            {
                if (form.ClientSize.Width > ErrBox.Width)
                {
                    form.Width--;
                }
                else if (form.ClientSize.Width < ErrBox.Width)
                {
                    form.Width++;
                }
            }

            form.StartPosition = FormStartPosition.CenterParent;
            form.Controls.Add(ErrBox);
            // The error control is handed its host form before ShowDialog starts the modal loop,
            // which blocks here until the form closes.
            ErrBox.AssignForm(form);
            form.ShowDialog();
            // Runs only after the dialog has been closed.
            this.GUI_State = GUI_States_e.GUI_STATE_ERROR;
            ShowPanels();
        }

#region backgroundworker

        /// <summary>
        /// Worker body that reads the firmware identification, CRC, size, versions and update time
        /// of updateDevice into MyDeviceInfo. An empty name or a failed read only marks the info
        /// invalid; the completion handler still continues the wizard or the update chain.
        /// </summary>
        private void BG_WorkerLoadFirmwareInfo_DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.updateDevice == null)
            {
                MyDeviceInfo.IsValidFirmwareInfo = false;
                return;
            }

            try
            {
                // on the intro step the UI thread reads the serial of the device just connected meanwhile (OnGuiStateNext)
                lock (this.updateDevice)
                {
                    MyDeviceInfo.FirmwareName = this.updateDevice.Parameters[ParameterIDs.FIRMWARE_IDENTIFIKATION].ReadFromDevice<String>(0);
                    // An empty name marks the info invalid, but the remaining fields are still
                    // read.
                    if (MyDeviceInfo.FirmwareName == "")
                    {
                        MyDeviceInfo.IsValidFirmwareInfo = false;
                    }
                    MyDeviceInfo.FirmwareChecksum = this.updateDevice.Parameters[ParameterIDs.FIRMWARE_CRC32].ReadFromDevice<UInt32>(0);
                    MyDeviceInfo.FirmwareSize = this.updateDevice.Parameters[ParameterIDs.FIRMWARE_GROESSE].ReadFromDevice<UInt32>(0);
                    MyDeviceInfo.FirmwareVersionHigh = this.updateDevice.Parameters[ParameterIDs.FIRMWARE_VERSION_HIGH].ReadFromDevice<UInt32>(0);
                    MyDeviceInfo.FirmwareVersionLow = this.updateDevice.Parameters[ParameterIDs.FIRMWARE_VERSION_LOW].ReadFromDevice<UInt32>(0);
                    MyDeviceInfo.FirmwareUpdateDateTime = this.updateDevice.Parameters[ParameterIDs.FIRMWARE_UPDATE_DATE_TIME].ReadFromDevice<UInt32>(0);
                }
            }
            catch (Exception)
            {
                // On a failed read the fields read so far keep their new values and the later ones
                // keep whatever they held before.
                MyDeviceInfo.IsValidFirmwareInfo = false;
                return;
            }
            return;
        }

        /// <summary>
        /// UI-thread continuation of a connect. On the intro step it opens the info panel; during
        /// an update it resumes the step chain with the UpdateState the reconnect timer has just
        /// set; in any other state it does nothing.
        /// </summary>
        private void BG_Worker_LoadFirmwareInfo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.GUI_State == GUI_States_e.GUI_STATE_INTRO)
            {
                this.GUI_State = GUI_States_e.GUI_STATE_INFO;
                ShowPanels();
            }
            else if (this.GUI_State == GUI_States_e.GUI_STATE_UPDATE_PROCESS)
            {
                BG_Worker_UpdateProcess.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs the single step named by UpdateState on the worker thread and hands back a
        /// BackgroundWorkerInfo whose ErrorCode is set only when the step fails. UI calls go
        /// through Invoke, which blocks the worker until the UI thread has run them. Every step
        /// adds 1000 to the overall counter even when it fails, except FINISCH, which fills it.
        /// </summary>
        private void BG_Worker_UpdateProcess_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorkerInfo Info = new BackgroundWorkerInfo();
            ShowProgressEvent ShowProgressEvt = new ShowProgressEvent(this.ShowProgress);
            TALTEDEX.Interface.ParameterInfoLesenProgressEventArg arg = new TALTEDEX.Interface.ParameterInfoLesenProgressEventArg();
            AddString AddStringToList = new AddString(AddStringToListBox);

            switch (this.UpdateState)
            {
                // Only announces the start; whether flashing is needed is decided in the completed
                // handler.
                case UpdateProcessInfo_e.UPDATE_PROCESS_START:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("StarteUpdate") });
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Backs up all parameter values to an XML file in the settings subfolder, named
                // from the first two values of the file-name parameter joined by an underscore;
                // UploadParameterData restores from it after flashing. Example: values "A" and "B"
                // give A_B.xml.
                case UpdateProcessInfo_e.UPDATE_PROCESS_READ_PARAMETER_VALUES:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("LeseParameterDaten") });
                        try
                        {
                            String Produktname;
                            String Geraeteart;
                            String DirPathAppData;
                            String ParameterFileName;
                            this.updateDevice.ReadAllParameterValues(true);
                            Produktname = this.updateDevice.Parameters[ParameterIDs.PARAMETER_FILE_NAME].Value(0);
                            Geraeteart = this.updateDevice.Parameters[ParameterIDs.PARAMETER_FILE_NAME].Value(1);
                            DirPathAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                            ParameterFileName = Produktname + "_" + Geraeteart + ".xml";
                            this.updateDevice.WriteToFile(Path.Combine(DirPathAppData, "HERMESelectronic", ParameterFileName));

                            // update progress bar
                            arg.Maximum = 100;
                            arg.Value = 100;
                            this.Invoke(ShowProgressEvt, new Object[] { this, arg });
                            this.OverallArg.Value += 1000;
                            this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                        }
                        catch
                        {
                            Info.ErrorCode = ApplicationErrorCodes_e.ERROR_READ_PARAMETER_DATA;
                        }
                    }
                    break;

                // Commands the device into its bootloader; the device then leaves the bus, so the
                // completed handler starts the reconnect timer instead of the next step.
                case UpdateProcessInfo_e.UPDATE_PROCESS_START_BOOTLOADER:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("StarteBootloaderModus") });

                        // update progress bar
                        arg.Maximum = 100;
                        arg.Value = 100;
                        this.Invoke(ShowProgressEvt, new Object[] { this, arg });

                        if (this.StartBootloader() == false)
                        {
                            Info.ErrorCode = ApplicationErrorCodes_e.ERROR_START_BOOTLOADER;
                        }
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Sends the header's compatibility data to the bootloader and waits for its
                // verdict, so an incompatible image fails before the flash is erased.
                case UpdateProcessInfo_e.UPDATE_PROCESS_START_FIRMWARE_UPLOAD:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("PruefeKompatibilitaet") });
                        // update progress bar
                        arg.Maximum = 100;
                        arg.Value = 100;
                        this.Invoke(ShowProgressEvt, new Object[] { this, arg });
                        if (this.WriteFirmwareSupport() == false)
                        {
                            Info.ErrorCode = ApplicationErrorCodes_e.ERROR_FIRMWARE_NOT_COMPATIBLE;
                        }
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Erases the header's address range; this can take minutes because
                // DeleteFlashMemory checks only every five seconds.
                case UpdateProcessInfo_e.UPDATE_PROCESS_ERASE_FLASH_MEMORY:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("LoescheFlash") });
                        // update progress bar
                        arg.Maximum = 100;
                        arg.Value = 100;
                        this.Invoke(ShowProgressEvt, new Object[] { this, arg });
                        if (this.DeleteFlashMemory(myBootloader.FwHeader.StartAdr, myBootloader.FwHeader.EndAdr) == false)
                        {
                            Info.ErrorCode = ApplicationErrorCodes_e.ERROR_ERASE_FLASH_MEMORY;
                        }
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Writes every page of the image; the step bar is driven from inside
                // UploadFirmwareFile.
                case UpdateProcessInfo_e.UPDATE_PROCESS_UPLOAD_FIRMWARE_FILE:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("UebertrageFirmware") });
                        if (this.UploadFirmwareFile() == false)
                        {
                            Info.ErrorCode = ApplicationErrorCodes_e.ERROR_WRITE_FIRMWARE;
                        }
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Stores size, CRC, version, name and a packed time stamp through the bootloader
                // after all pages are written.
                case UpdateProcessInfo_e.UPDATE_PROCESS_WRITE_FIRMWARE_INFO:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("SchreibeFirmwareInformationen") });
                        if (this.WriteFirmwareInfo() == false)
                        {
                            Info.ErrorCode = ApplicationErrorCodes_e.ERROR_WRITE_FIRMWARE_INFO;
                        }
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Makes the bootloader start the application; the completed handler then waits for
                // reconnection, after which the timer selects RESTORE_DEFAULT_VALUES.
                case UpdateProcessInfo_e.UPDATE_PROCESS_START_FIRMWARE:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("StarteFirmware") });

                        if (this.RestartDevice() == false)
                        {
                            Info.ErrorCode = ApplicationErrorCodes_e.ERROR_RESTART_DEVICE;
                        }
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Writes the factory dataset for the device's serial plus a fixed command
                // sequence; fails when the serial is unknown to the dataset file.
                case UpdateProcessInfo_e.UPDATE_PROCESS_RESTORE_DEFAULT_VALUES:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("WerkseinstellungenWerdenWiederhergestellt") });

                        if (this.RestoreDefaults() == false)
                        {
                            Info.ErrorCode = ApplicationErrorCodes_e.ERROR_RESTORE_DEFAULTS;
                        }
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Without a saved backup file this step does nothing and reports no error, so the
                // device keeps the factory values written in the previous step.
                case UpdateProcessInfo_e.UPDATE_PROCESS_UPLOAD_PARAMETER_DATA:
                    {
                        if (this.IsParameterFileSaved() == true)
                        {
                            this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("ParameterdatenWerdenUebertragen") });
                            if (this.UploadParameterData() == false)
                            {
                                Info.ErrorCode = ApplicationErrorCodes_e.ERROR_UPLOAD_PARAMETER_DATA;
                            }
                        }
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Also the landing step when START found the device already on the update's
                // firmware; the restart's reconnection then leads to file handling or to FINISCH.
                case UpdateProcessInfo_e.UPDATA_PROCESS_RESTART_AFTER_PARAMETER_UPLOAD:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("NeustartSystem") });

                        if (this.RestartFirmware() == false)
                        {
                            Info.ErrorCode = ApplicationErrorCodes_e.ERROR_RESTART_DEVICE;
                        }
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Removes the device's old application files; devices reporting software version
                // 127 or lower skip this and report success.
                case UpdateProcessInfo_e.UPDATE_PROCESS_DELETE_OLD_FILES:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("AppDatenWerdenGeloescht") });
                        if (this.DeleteApplicationData() == false)
                        {
                            Info.ErrorCode = ApplicationErrorCodes_e.ERROR_DELETE_APPLICATION_DATA;
                        }
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Sends each archive file with per-block read-back and a final CRC comparison; a
                // file failing four tries stops the update.
                case UpdateProcessInfo_e.UPDATE_PROCESS_UPLOAD_NEW_FILES:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("NeueAppDatenWerdenUebertragen") });
                        if (this.UploadApplicationData() == false)
                        {
                            Info.ErrorCode = ApplicationErrorCodes_e.ERROR_WRITE_APPLICATION_FILES;
                        }
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Same restart as after the parameter upload; this time the reconnect timer leads
                // straight to FINISCH.
                case UpdateProcessInfo_e.UPDATE_PROCESS_RESTART_AFTER_FILE_UPLOAD:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("SystemNeustartWirdDurchgefuehrt") });

                        if (this.RestartFirmware() == false)
                        {
                            Info.ErrorCode = ApplicationErrorCodes_e.ERROR_RESTART_DEVICE;
                        }
                        this.OverallArg.Value += 1000;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;

                // Sets Value to Maximum regardless of how much was counted so far.
                case UpdateProcessInfo_e.UPDATE_PROCESS_FINISCH:
                    {
                        this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("UpdateAbgeschlossen") });
                        this.OverallArg.Value = this.OverallArg.Maximum;
                        this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                    }
                    break;
            }
            // Read back by the completed handler as e.Result.
            e.Result = Info;
        }

        /// <summary>
        /// Chooses the next step on the UI thread. Any error code shows the error and ends the
        /// chain; otherwise each step either restarts the worker with the next UpdateState or,
        /// after a step that reboots the device, starts the reconnect timer and leaves UpdateState
        /// for the timer to advance.
        /// </summary>
        private void BG_Worker_UpdateProcess_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorkerInfo Info = e.Result as BackgroundWorkerInfo;
            if (Info == null)
            {
                return;
            }
            // ShowMessageError already moves to the error panel; no further step is started, so
            // the update stops at the failed step.
            if (Info.ErrorCode != ApplicationErrorCodes_e.NO_ERRORS)
            {
                ShowMessageError(Info.GetErrorText(), Info.GetErrorInfo());
                this.GUI_State = GUI_States_e.GUI_STATE_ERROR;
                ShowPanels();
                return;
            }

            switch (this.UpdateState)
            {
                case UpdateProcessInfo_e.UPDATE_PROCESS_START:
                {
                    // Flashing is skipped only when the CRC and both version parts all match what
                    // the device reported.
                    if ((this.MyDeviceInfo.FirmwareChecksum == this.UpdateInfo.FirmwareChecksum)
                      && (this.MyDeviceInfo.FirmwareVersionHigh == this.UpdateInfo.FirmwareVersionHigh)
                      && (this.MyDeviceInfo.FirmwareVersionLow == this.UpdateInfo.FirmwareVersionLow))
                    {
                        // Firmware schon aktuell - nur App-Dateien zurückspielen, neustart
                        this.UpdateState = UpdateProcessInfo_e.UPDATA_PROCESS_RESTART_AFTER_PARAMETER_UPLOAD;
                    }
                    else
                    {
                        this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_READ_PARAMETER_VALUES;
                    }
                    BG_Worker_UpdateProcess.RunWorkerAsync();
                }
                break;

                case UpdateProcessInfo_e.UPDATE_PROCESS_READ_PARAMETER_VALUES:
                {
                    this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_START_BOOTLOADER;
                        
                    // Copies the device's firmware data before the reboots refill MyDeviceInfo, so
                    // the summary can show old against new. DeepClone makes a member-wise copy, so
                    // reference-type fields are shared with MyDeviceInfo.
                    this.OldDeviceInfo = DeepClone<Device_Info>(this.MyDeviceInfo);
                    BG_Worker_UpdateProcess.RunWorkerAsync();
                }
                break;

                case UpdateProcessInfo_e.UPDATE_PROCESS_START_BOOTLOADER:
                {
                    // The device is rebooting into the bootloader; UpdateState stays
                    // START_BOOTLOADER until the timer's reconnect changes it.
                    this.DeviceConnectTimer.Start();
                }
                break;

                // From here the chain runs without reboots through erase, page upload and firmware
                // info, each success restarting the worker with the next step.
                case UpdateProcessInfo_e.UPDATE_PROCESS_START_FIRMWARE_UPLOAD:
                {
                    this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_ERASE_FLASH_MEMORY;
                    BG_Worker_UpdateProcess.RunWorkerAsync();
                }
                break;

                case UpdateProcessInfo_e.UPDATE_PROCESS_ERASE_FLASH_MEMORY:
                {
                    this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_UPLOAD_FIRMWARE_FILE;
                    BG_Worker_UpdateProcess.RunWorkerAsync();
                }
                break;

                case UpdateProcessInfo_e.UPDATE_PROCESS_UPLOAD_FIRMWARE_FILE:
                {
                    this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_WRITE_FIRMWARE_INFO;
                    BG_Worker_UpdateProcess.RunWorkerAsync();
                }
                break;

                case UpdateProcessInfo_e.UPDATE_PROCESS_WRITE_FIRMWARE_INFO:
                {
                    this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_START_FIRMWARE;
                    BG_Worker_UpdateProcess.RunWorkerAsync();
                }
                break;

                case UpdateProcessInfo_e.UPDATE_PROCESS_START_FIRMWARE:
                {
                    // Application is starting; the reconnect timer then moves on to restoring
                    // defaults.
                    this.DeviceConnectTimer.Start();
                }
                break;

                case UpdateProcessInfo_e.UPDATE_PROCESS_RESTORE_DEFAULT_VALUES:
                {
                    this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_UPLOAD_PARAMETER_DATA;
                    BG_Worker_UpdateProcess.RunWorkerAsync();
                }
                break;

                case UpdateProcessInfo_e.UPDATE_PROCESS_UPLOAD_PARAMETER_DATA:
                {
                    this.UpdateState = UpdateProcessInfo_e.UPDATA_PROCESS_RESTART_AFTER_PARAMETER_UPLOAD;
                    BG_Worker_UpdateProcess.RunWorkerAsync();
                }
                break;

                case UpdateProcessInfo_e.UPDATA_PROCESS_RESTART_AFTER_PARAMETER_UPLOAD:
                {
                    // After this restart the timer picks DELETE_OLD_FILES when FileList holds
                    // files, otherwise FINISCH.
                    this.DeviceConnectTimer.Start();
                }
                break;

                // File handling after the restart: delete, upload, then one more restart before
                // finishing.
                case UpdateProcessInfo_e.UPDATE_PROCESS_DELETE_OLD_FILES:
                {
                    this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_UPLOAD_NEW_FILES;
                    BG_Worker_UpdateProcess.RunWorkerAsync();
                }
                break;

                case UpdateProcessInfo_e.UPDATE_PROCESS_UPLOAD_NEW_FILES:
                {
                    this.UpdateState = UpdateProcessInfo_e.UPDATE_PROCESS_RESTART_AFTER_FILE_UPLOAD;
                    BG_Worker_UpdateProcess.RunWorkerAsync();
                }
                break;

                case UpdateProcessInfo_e.UPDATE_PROCESS_RESTART_AFTER_FILE_UPLOAD:
                {
                    // Last reboot; its reconnect leads to FINISCH.
                    this.DeviceConnectTimer.Start();
                }
                break;

                // Reached after the final reconnect, when the info worker has re-read
                // MyDeviceInfo, so the summary shows the device's new firmware data.
                case UpdateProcessInfo_e.UPDATE_PROCESS_FINISCH:
                {
                    this.GUI_State = GUI_States_e.GUI_STATE_SUMMARY;
                    ShowPanels();
                }
                break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Turns Value/Maximum into a whole percent for the step bar, on the UI thread.
        /// Convert.ToInt32 rounds half to even and the result is capped at 100; a Maximum of 0
        /// shows 0. Example: 5 of 200 is 2.5 % and shows 2; 1 of 3 is 33.3 % and shows 33.
        /// </summary>
        private void ShowProgress(object sender, EventArgs e)
        {
            TALTEDEX.Interface.ParameterInfoLesenProgressEventArg arg = (TALTEDEX.Interface.ParameterInfoLesenProgressEventArg)e;
            float progress = 0;
            if (arg.Maximum != 0)
            {
                progress = Convert.ToSingle(arg.Value) / Convert.ToSingle(arg.Maximum);
                progress *= 100;
                progress = Convert.ToSingle(Convert.ToInt32(progress)); // runden
                if (progress > 100)
                {
                    progress = 100;
                }
            }
            this.PanelUpdateProcess.ShowStepProgres((Int32)progress);
        }
        /// <summary>
        /// Same conversion for the overall bar, fed from OverallArg. Example: 10150 done of 20300
        /// shows 50.
        /// </summary>
        private void ShowOverallProgress(object sender, EventArgs e)
        {
            TALTEDEX.Interface.ParameterInfoLesenProgressEventArg arg = (TALTEDEX.Interface.ParameterInfoLesenProgressEventArg)e;
            float progress = 0;
            if (arg.Maximum != 0)
            {
                progress = Convert.ToSingle(arg.Value) / Convert.ToSingle(arg.Maximum);
                progress *= 100;
                progress = Convert.ToSingle(Convert.ToInt32(progress)); // runden
                if (progress > 100)
                {
                    progress = 100;
                }
            }
            this.PanelUpdateProcess.ShowOverallProgres((Int32)progress);
        }

        private void AddStringToListBox(String str)
        {
            this.PanelUpdateProcess.UpdateInfoItemAdd(str);
        }

#endregion

        //#################################################################
        //#################################################################
        //######
        //###### - function for update process
        //######
        //#################################################################
        //#################################################################
        private bool StartBootloader()
        {
            // Writes BOOTLOADER_ON to parameter 29, then releases the link on this side: a
            // connected device is disconnected, an unconnected one is dropped from ParaIfc.
            // Returns true once the command went out, false when the parameter is missing or the
            // write throws.
            TALTEDEX.Interface.Parameter StartBootloaderParameter;

            // try to find command parameter
            this.updateDevice.Parameters.TryGetValue(29, out StartBootloaderParameter);
            if (StartBootloaderParameter != null)
            {
                try
                {
                    StartBootloaderParameter.WriteToDevice<UInt32>(KWL1SystemCommand.SystemCommands.BOOTLOADER_ON, 0);
                    // The body returns on its first pass, so it runs at most once; the sleep below
                    // is reached only when updateDevice is null.
                    while (this.updateDevice != null)
                    {
                        if (this.updateDevice.ConnectionType != TALTEDEX.Interface.Device.CommInterfaceType.NONE)
                        {
                            this.updateDevice.Disconnect();
                        }
                        else
                        {
                            ParaIfc.DropDevice(this.updateDevice);
                        }
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
                System.Threading.Thread.Sleep(1000);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the firmware header's compatibility data (device CRC, product id range, hardware
        /// version range, serial) to the bootloader, starts its check with CHECK_FWSUPPORT_INIT and
        /// polls for the answer. All seven parameters must exist, or it fails before writing
        /// anything.
        /// </summary>
        private bool WriteFirmwareSupport()
        {
            // try to find command to write firmware support parameter
            TALTEDEX.Interface.Parameter TryParaFwSupport;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_BEFEHL, out TryParaFwSupport);
            if (TryParaFwSupport == null)
            {
                return false;
            }

            // try to find crc32 parameter
            TALTEDEX.Interface.Parameter TryParaCRC32;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_FIRMWARE_CRC32, out TryParaCRC32);
            if (TryParaCRC32 == null)
            {
                return false;
            }

            // try to find startkennung high parameter
            TALTEDEX.Interface.Parameter TryParaStartkennungHigh;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_PRODUKT_ID_BEGIN, out TryParaStartkennungHigh);
            if (TryParaStartkennungHigh == null)
            {
                return false;
            }

            // try to find startkennung low parameter
            TALTEDEX.Interface.Parameter TryParaStartkennungLow;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_PRODUKT_ID_END, out TryParaStartkennungLow);
            if (TryParaStartkennungLow == null)
            {
                return false;
            }

            // try to find hardware begin parameter
            TALTEDEX.Interface.Parameter TryParaHardwareBegin;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_HARDWARE_BEGIN, out TryParaHardwareBegin);
            if (TryParaHardwareBegin == null)
            {
                return false;
            }

            // try to find hardware end parameter
            TALTEDEX.Interface.Parameter TryParaHardwareEnd;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_HARDWARE_END, out TryParaHardwareEnd);
            if (TryParaHardwareEnd == null)
            {
                return false;
            }

            // try to find serial parameter
            TALTEDEX.Interface.Parameter TryParaSerial;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_SERIAL_STRING, out TryParaSerial);
            if (TryParaSerial == null)
            {
                return false;
            }

            // write parameter values
            if (!(TryParaCRC32.WriteToDevice<UInt32>((UInt32)(this.myBootloader.FwHeader.DeviceCRC >> 32), 0)
                & TryParaCRC32.WriteToDevice<UInt32>((UInt32)(this.myBootloader.FwHeader.DeviceCRC), 1)
                & TryParaStartkennungHigh.WriteToDevice<UInt32>(this.myBootloader.FwHeader.DeviceProductIdBegin, 0)
                & TryParaStartkennungLow.WriteToDevice<UInt32>(this.myBootloader.FwHeader.DeviceProductIdEnd, 0)
                & TryParaHardwareBegin.WriteToDevice<UInt32>(this.myBootloader.FwHeader.DeviceHardwareVersionBegin, 0)
                & TryParaHardwareEnd.WriteToDevice<UInt32>(this.myBootloader.FwHeader.DeviceHardwareVersionEnd, 0)
                & TryParaSerial.WriteToDevice<String>(this.myBootloader.FwHeader.DeviceSerialNumber, 0)
                & TryParaSerial.WriteToDevice(this.myBootloader.FwHeader.DeviceSerialNumber, 0)
                & TryParaFwSupport.WriteToDevice<UInt32>(SystemBEFEHL.CHECK_FWSUPPORT_INIT, 0)))
            {
                // Reached when any write failed. The single & evaluates every write, so all values
                // are sent even after an earlier one failed; the 64-bit DeviceCRC goes out with
                // its upper 32 bits at index 0 and its lower 32 bits at index 1, and the serial
                // string goes through both WriteToDevice overloads.
                return false;
            }

            // wait until bootloader is finished
            System.Threading.Thread.Sleep(100);
            // At most 100 polls, 100 ms apart, about ten seconds: 0 means accepted, 1 and 2 mean
            // rejected, any other answer means still checking. Timeout-- > 0 leaves Timeout at -1
            // once all 100 polls ran, which the check below turns into false.
            Int32 Timeout = 100;
            while (Timeout-- > 0)
            {
                UInt32 Antwort = TryParaFwSupport.ReadFromDevice<UInt32>(0);
                if (Antwort == 0)
                {
                    return true;
                }
                else if (Antwort == 1)
                {
                    return false;
                }
                else if (Antwort == 2)
                {
                    return false;
                }
                System.Threading.Thread.Sleep(100);
            }
            if (Timeout < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Erases from startAdr to endAdr through the bootloader, trying the whole sequence up to
        /// four times. Each try writes start and end into indices 0 and 1 of the block address
        /// parameter, sends BL_CMD_ERASE_FLASH and polls up to 100 times, five seconds apart, until
        /// the command parameter reads back BL_CMD_NONE. A try whose write fails or whose poll runs
        /// out moves on to the next; after four, false.
        /// </summary>
        private bool DeleteFlashMemory(UInt32 startAdr, UInt32 endAdr)
        {
            // Requires at least one device in ParaIfc; updateDevice itself is not tested here.
            if (ParaIfc.Devices.Count == 0)
            {
                return false;
            }

            for (Int32 Repeat = 0; Repeat < 4; Repeat++)
            {
                // try to find parameter for command
                TALTEDEX.Interface.Parameter TryParaBlock;
                TALTEDEX.Interface.Parameter TryParaBefehl;

                this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_BLOCK_ADR, out TryParaBlock);
                this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_BEFEHL, out TryParaBefehl);

                if ((TryParaBlock != null) && (TryParaBefehl != null))
                {
                    System.Threading.Thread.Sleep(10);
                    if (TryParaBlock.WriteToDevice<UInt32>(startAdr, 0))
                    {
                        System.Threading.Thread.Sleep(10);
                        if (TryParaBlock.WriteToDevice<UInt32>(endAdr, 1))
                        {
                            System.Threading.Thread.Sleep(10);
                            if (TryParaBefehl.WriteToDevice<UInt32>(BootLoaderCommand.BL_CMD_ERASE_FLASH, 0))
                            {
                                // wait until write process is completed
                                Int32 Timeout = 100;
                                while (Timeout-- > 0)
                                {
                                    // Five seconds pass before each check, so a finished erase is
                                    // noticed at the next check after it ends.
                                    System.Threading.Thread.Sleep(5000);
                                    if (TryParaBefehl.ReadFromDevice<UInt32>(0) == BootLoaderCommand.BL_CMD_NONE)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the image page by page in the order of firmware's keys. Each page is read as 128
        /// little-endian 32-bit words, 512 bytes, and given to WriteDataToFlashMemory with up to
        /// four tries. A page shorter than 512 bytes makes ReadUInt32 throw, which the catch
        /// reports in message boxes and turns into false.
        /// </summary>
        private bool UploadFirmwareFile()
        {
            ShowProgressEvent ShowProgressEvt = new ShowProgressEvent(this.ShowProgress);
            TALTEDEX.Interface.ParameterInfoLesenProgressEventArg arg = new TALTEDEX.Interface.ParameterInfoLesenProgressEventArg();
            Int32 Index = 0;

            // ################################################################
            // Flash-Inhalt schreiben

            // update progress bar
            arg.Maximum = this.myBootloader.firmware.Keys.Count;
            arg.Value = 0;
            this.Invoke(ShowProgressEvt, new Object[] { this, arg });

            // Schleife über den gesamten Flashbereich
            try
            {
                foreach (UInt32 FlashAdr in this.myBootloader.firmware.Keys)
                {
                    Index++;
                    byte[] data = myBootloader.firmware[FlashAdr];
                    UInt32[] adr = new UInt32[128];
                    Int32 z;

                    // byte Daten in Integer Daten umwandeln
                    using (MemoryStream stream = new MemoryStream(data))
                    {
                        BinaryReader reader = new BinaryReader(stream);
                        for (Int32 k = 0; k < 128; k++)
                        {
                            adr[k] = (reader.ReadUInt32());
                        }
                    }

                    // 100 ms pause before each page, so a 300-page image spends at least 30
                    // seconds in these pauses.
                    System.Threading.Thread.Sleep(100);
                    // z reaches 4 only when all four tries failed; a success breaks out with z
                    // between 0 and 3.
                    for (z = 0; z < 4; z++)
                    {
                        if (this.WriteDataToFlashMemory(FlashAdr, adr) == true)
                        {
                            break;
                        }
                    }
                    if (z == 4)
                    {
                        // Message boxes here are shown on the worker thread and hold the step
                        // until dismissed.
                        System.Windows.Forms.MessageBox.Show("Daten konnten nach 4 Versuchen nicht geschrieben werden");
                        return false;
                    }

                    // update progress bar
                    arg.Value = Index;
                    this.Invoke(ShowProgressEvt, new Object[] { this, arg });
                    // One overall unit per page, matching the page count added to
                    // OverallArg.Maximum at load.
                    this.OverallArg.Value += 1;
                    this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                System.Windows.Forms.MessageBox.Show("Zugriffsfehler im Memory Stream");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads one page into the bootloader and commits it: the start address into index 0 of the
        /// block address parameter, the 128 words into the block data parameter, then
        /// BL_CMD_WRITE_FLASH_PAGE. It then polls the command parameter until it reads BL_CMD_NONE
        /// or the timeout runs out.
        /// </summary>
        private bool WriteDataToFlashMemory(UInt32 startAdr, UInt32[] data)
        {
            if (this.updateDevice != null)
            {
                TALTEDEX.Interface.Parameter ParaBlockAdr;
                TALTEDEX.Interface.Parameter ParaBlockData;
                TALTEDEX.Interface.Parameter ParaBootloaderBefehl;

                // Parameter holen
                this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_BLOCK_ADR, out ParaBlockAdr);
                this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_BLOCK_DATA, out ParaBlockData);
                this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_BEFEHL, out ParaBootloaderBefehl);

                if ((ParaBlockAdr != null) && (ParaBlockData != null) && (ParaBootloaderBefehl != null))
                {
                    // Daten schreiben
                    bool ok = true;
                    System.Threading.Thread.Sleep(10);
                    // With & instead of &&, the data is written even if the address write failed;
                    // the combined result is checked once.
                    ok = ok & ParaBlockAdr.WriteToDevice<UInt32>(startAdr, 0);
                    System.Threading.Thread.Sleep(10);
                    if ((ok & ParaBlockData.WriteToDevice<UInt32>(data)) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Fehler beim Schreiben der Adresse oder Daten");
                        return false;
                    }

                    // Schreibbefehl senden
                    System.Threading.Thread.Sleep(10);
                    ParaBootloaderBefehl.WriteToDevice<UInt32>(BootLoaderCommand.BL_CMD_WRITE_FLASH_PAGE, 0);

                    // warten bis der Schreibvorgang abgeschlossen ist
                    Int32 Timeout = 100;
                    // --Timeout > 0 allows at most 99 polls with about 20 ms of sleep each,
                    // roughly two seconds. A completed write breaks with Timeout at 1 or more;
                    // running out leaves exactly 0.
                    while (--Timeout > 0)
                    {
                        System.Threading.Thread.Sleep(10);
                        if (ParaBootloaderBefehl.ReadFromDevice<UInt32>(0) == BootLoaderCommand.BL_CMD_NONE)
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(10);
                    }

                    // Timeout abgelaufen?
                    if (Timeout <= 0)
                    {
                        System.Windows.Forms.MessageBox.Show("Timeout beim Schreiben der Daten ins Flash");
                        return false;
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Parameterzugriff gescheitert");
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the header's size, CRC, version high and low and identification into the device's
        /// firmware info parameters, adds a packed local time stamp and sends
        /// BL_CMD_WRITE_FIRMWARE_INFO. All seven parameters must exist; write results are and-ed
        /// with &amp;, so every write is attempted and any failure gives false. It does not wait
        /// for the command to finish.
        /// </summary>
        private bool WriteFirmwareInfo()
        {
            Boolean ok = true;
            // try to find commands to write firmware information parameter
            TALTEDEX.Interface.Parameter TryParaFirmwareSize;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.FIRMWARE_GROESSE, out TryParaFirmwareSize);
            if (TryParaFirmwareSize == null)
            {
                return false;
            }

            TALTEDEX.Interface.Parameter TryParaFirmwareCRC;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.FIRMWARE_CRC32, out TryParaFirmwareCRC);
            if (TryParaFirmwareCRC == null)
            {
                return false;
            }

            TALTEDEX.Interface.Parameter TryParaFirmwareVersionHigh;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.FIRMWARE_VERSION_HIGH, out TryParaFirmwareVersionHigh);
            if (TryParaFirmwareVersionHigh == null)
            {
                return false;
            }

            TALTEDEX.Interface.Parameter TryParaFirmwareVersionLow;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.FIRMWARE_VERSION_LOW, out TryParaFirmwareVersionLow);
            if (TryParaFirmwareVersionLow == null)
            {
                return false;
            }

            TALTEDEX.Interface.Parameter TryParaFirmwareName;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.FIRMWARE_IDENTIFIKATION, out TryParaFirmwareName);
            if (TryParaFirmwareName == null)
            {
                return false;
            }

            TALTEDEX.Interface.Parameter TryParaFirmwareDate;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.FIRMWARE_UPDATE_DATE_TIME, out TryParaFirmwareDate);
            if (TryParaFirmwareDate == null)
            {
                return false;
            }

            TALTEDEX.Interface.Parameter ParaBefehl;
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_BEFEHL, out ParaBefehl);
            if (ParaBefehl == null)
            {
                return false;
            }

            // write firmware information
            ok = ok & TryParaFirmwareSize.WriteToDevice<UInt32>(this.myBootloader.FwHeader.FirmwareSize, 0);
            ok = ok & TryParaFirmwareCRC.WriteToDevice<UInt32>(this.myBootloader.FwHeader.FirmwareCrc, 0);
            ok = ok & TryParaFirmwareVersionHigh.WriteToDevice<UInt32>(this.myBootloader.FwHeader.VersionHigh, 0);
            ok = ok & TryParaFirmwareVersionLow.WriteToDevice<UInt32>(this.myBootloader.FwHeader.VersionLow, 0);
            ok = ok & TryParaFirmwareName.WriteToDevice<String>(this.myBootloader.FwHeader.DeviceIdentifikation, 0);
            DateTime LocalDateTime = DateTime.Now;
            UInt32 DateU32;
            // Packs local time into 32 bits, from the top: year 12 bits (20–31), month 4 (16–19),
            // day 5 (11–15), hour 5 (6–10), minute 6 (0–5); each shift opens room for the next
            // field after the previous OR. Example for the low part: hour 14 and minute 30 give 14
            // × 64 + 30 = 926 in bits 0–10.
            DateU32 = (UInt32)LocalDateTime.Year << 4; // 12 Bit Jahr
            DateU32 |= (UInt32)LocalDateTime.Month; // 4 Bit Monat
            DateU32 <<= 5;
            DateU32 |= (UInt32)LocalDateTime.Day; // 5 Bit Tag
            DateU32 <<= 5;
            DateU32 |= (UInt32)LocalDateTime.Hour; // 5 Bit Stunde
            DateU32 <<= 6;
            DateU32 |= (UInt32)LocalDateTime.Minute; // 6 Bit Minute
            ok = ok & TryParaFirmwareDate.WriteToDevice<UInt32>(DateU32, 0);
            ok = ok & ParaBefehl.WriteToDevice<UInt32>(BootLoaderCommand.BL_CMD_WRITE_FIRMWARE_INFO, 0);

            return ok;
        }

        /// <summary>
        /// Tells the bootloader to start the application with BL_CMD_RESET_MYAPP, written as a
        /// 16-bit value, waits a second, then disconnects or drops updateDevice once. True once the
        /// command went out; false when the command parameter is missing or anything throws.
        /// </summary>
        private bool RestartDevice()
        {
            TALTEDEX.Interface.Parameter ParaResetBefehl;

            // try to find command parameter
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.BOOTLOADER_BEFEHL, out ParaResetBefehl);
            if (ParaResetBefehl != null)
            {
                try
                {
                    ParaResetBefehl.WriteToDevice<UInt16>(BootLoaderCommand.BL_CMD_RESET_MYAPP, 0);
                    System.Threading.Thread.Sleep(1000);
                    // The break makes this a single pass over the disconnect-or-drop choice.
                    while (this.updateDevice != null)
                    {
                        if (this.updateDevice.ConnectionType != TALTEDEX.Interface.Device.CommInterfaceType.NONE)
                        {
                            this.updateDevice.Disconnect();
                        }
                        else
                        {
                            ParaIfc.DropDevice(this.updateDevice);
                        }
                        break;
                    }
                }
                catch
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes a fixed value to parameter 28, then releases the link the same way as
        /// RestartDevice. Both restart steps use it, and the reconnect timer picks the device up
        /// afterwards.
        /// </summary>
        private bool RestartFirmware()
        {
            TALTEDEX.Interface.Parameter StartFirmwareParameter;

            // try to find command parameter
            this.updateDevice.Parameters.TryGetValue(28, out StartFirmwareParameter);
            if (StartFirmwareParameter != null)
            {
                try
                {
                    StartFirmwareParameter.WriteToDevice<UInt32>(336742804, 0);
                    System.Threading.Thread.Sleep(1000);
                    while (this.updateDevice != null)
                    {
                        if (this.updateDevice.ConnectionType != TALTEDEX.Interface.Device.CommInterfaceType.NONE)
                        {
                            this.updateDevice.Disconnect();
                        }
                        else
                        {
                            ParaIfc.DropDevice(this.updateDevice);
                        }
                        break;
                    }
                }
                catch
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes a factory-settings dataset into the device's transfer table and tells the device
        /// to store all factory settings. It fails early if any of the seven parameters is missing
        /// or the dataset has more entries than the table has slots (EepAnzahl). Example: with 50
        /// slots and 40 entries, all 50 slots are zeroed first, entries fill slots 0–39 and slots
        /// 40–49 stay zero.
        /// </summary>
        public Boolean UploadFactorySettings(KwlInbetriebnahme.Generic.KwlDataset.ExportDataStructure Data, String Serial)
        {
            TALTEDEX.Interface.Parameter FlashTransferIndex, FlashTransferParameterMenu, FlashTransferParameterSub;
            TALTEDEX.Interface.Parameter FlashTransferFactory, FlashTransferAnzahl, ParaSystemBefehl, ParaSerial;
            UInt16 ParaSet = 0;
            Byte EepAnzahl;
            Boolean ok = true;

            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_INDEX, out FlashTransferIndex);
            ok = ok & (FlashTransferIndex != null);
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_ANZAHL, out FlashTransferAnzahl);
            ok = ok & (FlashTransferAnzahl != null);
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_PARAMETER_MENU, out FlashTransferParameterMenu);
            ok = ok & (FlashTransferParameterMenu != null);
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_PARAMETER_SUB, out FlashTransferParameterSub);
            ok = ok & (FlashTransferParameterSub != null);
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_WERKSEINSTELLUNG, out FlashTransferFactory);
            ok = ok & (FlashTransferFactory != null);
            this.updateDevice.Parameters.TryGetValue(4, out ParaSystemBefehl);
            ok = ok & (ParaSystemBefehl != null);
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.SERIAL_NR, out ParaSerial);
            ok = ok & (ParaSerial != null);
            if (ok == false)
            {
                return false;
            }

            // number of factory setting entries available in the device
            EepAnzahl = FlashTransferAnzahl.ReadFromDevice<Byte>(0);
            if (EepAnzahl < Data.ParameterData.Count)
            {
                return false;
            }

            // Transfer index is 1 while the table is being written and is set back to 0
            // afterwards.
            FlashTransferIndex.WriteToDevice<Byte>(1, 0);
            FlashTransferParameterMenu.WriteToDevice<UInt16>(new UInt16[EepAnzahl]);
            FlashTransferParameterSub.WriteToDevice<UInt16>(new UInt16[EepAnzahl]);
            FlashTransferFactory.WriteToDevice<UInt32>(new UInt32[EepAnzahl]);
            foreach (KwlInbetriebnahme.Generic.KwlDataset.ExportParameterData ParaData in Data.ParameterData)
            {
                // ParaSet is the slot number: each entry puts its parameter id, sub-id and factory
                // value into the same slot of the three arrays, 150 ms apart.
                FlashTransferParameterMenu.WriteToDevice<UInt16>(ParaData.ParameterId, ParaSet);
                FlashTransferParameterSub.WriteToDevice<UInt16>(ParaData.ParameterSubId, ParaSet);
                FlashTransferFactory.WriteToDevice<UInt32>(ParaData.Werkseinstellungen, ParaSet);
                ParaSet++;
                System.Threading.Thread.Sleep(150);
            }
            FlashTransferIndex.WriteToDevice<Byte>(0, 0);

            // Polls every two seconds while the raw command value is not "0"; with Retrycount
            // starting at 10 the body runs at most 11 times, about 22 seconds.
            Int32 Retrycount = 10;
            ParaSystemBefehl.WriteToDevice<UInt32>(SystemBEFEHL.WRITE_ALL_FACTORY_SETTINGS, 0);
            do
            {
                ParaSystemBefehl.ReadFromDevice();
                System.Threading.Thread.Sleep(2000);
            }
            while ((ParaSystemBefehl.RawValue(0) != "0") && (Retrycount-- > 0));
            return true;
        }

        /// <summary>
        /// Restores factory settings after flashing. If the device's serial is invalid and a
        /// parameter backup exists, the serial is first written back from the backup and the
        /// device's stored factory settings are applied, then the serial is re-read. The serial
        /// must then be known to the factory dataset file, whose entry goes through
        /// UploadFactorySettings; a missing file or unknown serial returns false. It ends with four
        /// fixed command writes to parameter 4.
        /// </summary>
        private Boolean RestoreDefaults()
        {
            Boolean ok = true;

            TALTEDEX.Interface.Parameter ParaSystemBefehl;

            // read actual device serial from device and load related factory settings from file
            this.updateDevice.Parameters[ParameterIDs.SERIAL_NR].ReadFromDevice();
            String RawSerial = this.updateDevice.Parameters[ParameterIDs.SERIAL_NR].RawValue(0);

            KwlInbetriebnahme.Generic.KwlDataset FactoryDataset = new KwlInbetriebnahme.Generic.KwlDataset();
            KwlInbetriebnahme.Generic.KwlSerial Serial = new KwlInbetriebnahme.Generic.KwlSerial(RawSerial);
            // Only an invalid serial triggers the restore from the backup file; a valid one goes
            // straight to the dataset lookup.
            if (Serial.IsSerialValid == false)
            {
                if (IsParameterFileSaved() == true)
                {
                    TALTEDEX.Interface.Parameter UpdateParaFileName;
                    this.updateDevice.Parameters.TryGetValue(ParameterIDs.PARAMETER_FILE_NAME, out UpdateParaFileName);
                    if (UpdateParaFileName == null)
                    {
                        return false;
                    }
                    String DirPathAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    TALTEDEX.Interface.Parameter CommandParaWriteFactory;
                    String ParameterFileName = UpdateParaFileName.Value(0) + "_" + UpdateParaFileName.Value(1) + ".xml";
                    // The backup uses the same Value(0)_Value(1).xml name as IsParameterFileSaved
                    // and the READ_PARAMETER_VALUES step.
                    Device RestoreDevice = TALTEDEX.Interface.Device.ReadFromFile(Path.Combine(DirPathAppData, "HERMESelectronic", ParameterFileName));
                    // write the serial number from the saved parameter file
                    this.updateDevice.Parameters[ParameterIDs.SERIAL_NR].WriteToDevice(RestoreDevice.Parameters[ParameterIDs.SERIAL_NR].Values);                  
                    System.Threading.Thread.Sleep(200);
                    // write the remaining factory settings
                    this.updateDevice.Parameters.TryGetValue(4, out CommandParaWriteFactory);
                    // Same poll as in UploadFactorySettings: up to 11 reads two seconds apart
                    // until the raw value is "0".
                    Int32 Retrycount = 10;
                    CommandParaWriteFactory.WriteToDevice<UInt32>(SystemBEFEHL.WRITE_ALL_FACTORY_SETTINGS, 0);
                    do
                    {
                        CommandParaWriteFactory.ReadFromDevice();
                        System.Threading.Thread.Sleep(2000);
                    }
                    while ((CommandParaWriteFactory.RawValue(0) != "0") && (Retrycount-- > 0));
                }

                // read actual device serial from device
                this.updateDevice.Parameters[ParameterIDs.SERIAL_NR].ReadFromDevice();
                RawSerial = this.updateDevice.Parameters[ParameterIDs.SERIAL_NR].RawValue(0);
            }
            // Opened by relative name, so the dataset is looked up in the process's working
            // directory.
            if (FactoryDataset.ReadDatasetFromFile("KWL_Werkseinstellungen.Dataset") == true)
            {
                if (FactoryDataset.CheckSerialForKnownDataset(RawSerial) == KwlInbetriebnahme.Generic.KwlDatasetError_e.ERROR_NONE)
                {
                    this.UploadFactorySettings(FactoryDataset.GetDatasetFromSerial(RawSerial), RawSerial);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // write update parameters
            this.updateDevice.Parameters.TryGetValue(4, out ParaSystemBefehl);
            // Four fixed command values follow, with 100 ms after the first and three seconds
            // after each of the others; every write's result is and-ed into ok.
            if (ParaSystemBefehl != null)
            {
                ok = ok & ParaSystemBefehl.WriteToDevice<UInt32>(21930, 0);
                System.Threading.Thread.Sleep(100);
                ok = ok & ParaSystemBefehl.WriteToDevice<UInt32>(43605, 0);
                System.Threading.Thread.Sleep(3000);
                ok = ok & ParaSystemBefehl.WriteToDevice<UInt32>(1, 0);
                System.Threading.Thread.Sleep(3000);
                ok = ok & ParaSystemBefehl.WriteToDevice<UInt32>(2, 0);
                System.Threading.Thread.Sleep(3000);
                return ok;
            }
            return false;
        }

        //
        // check if last settings were saved (KWL running and user exit update)
        //
        private Boolean IsParameterFileSaved()
        {
            // Reads the file-name parameter from the device and reports whether
            // Value(0)_Value(1).xml exists in the settings subfolder of the roaming application
            // data. A missing parameter or any file-system exception counts as no backup.
            // UploadParameterData deletes that file after restoring it, so afterwards this returns
            // false.
            TALTEDEX.Interface.Parameter UpdateParaFileName;

            // find parameter "Produktname"
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.PARAMETER_FILE_NAME, out UpdateParaFileName);
            if (UpdateParaFileName == null)
            {
                return false;
            }

            // read parameter "Produktname"
            UpdateParaFileName.ReadFromDevice();

            // try to read AppData-Path
            String DirPathAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            String ParameterFileName = UpdateParaFileName.Value(0) + "_" + UpdateParaFileName.Value(1) + ".xml";

            // does the configuration file exist?
            try
            {
                FileInfo ParameterFile = new FileInfo(Path.Combine(DirPathAppData, "HERMESelectronic", ParameterFileName));
                if (ParameterFile.Exists)
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Restores the parameter backup into the flashed device: sends BL_CMD_RESTORE_PARA_INIT on
        /// parameter 96, loads the backup named from the file-name parameter and writes each saved
        /// parameter whose live counterpart exists and passes the filter. It then writes 1, 1, 2,
        /// 2, 2 to parameter 4 one second apart and deletes the backup. A missing parameter, failed
        /// init, unreadable file or any exception returns false and keeps the backup.
        /// </summary>
        private Boolean UploadParameterData()
        {
            ShowProgressEvent ShowProgressEvt = new ShowProgressEvent(this.ShowProgress);
            TALTEDEX.Interface.ParameterInfoLesenProgressEventArg arg = new TALTEDEX.Interface.ParameterInfoLesenProgressEventArg();
            AddString AddStringToList = new AddString(AddStringToListBox);
            Device d = this.updateDevice;
            TALTEDEX.Interface.Parameter KommandoPara, ProduktnamePara;
            Int32 ParaCountWrote = 0;
            Boolean SetupWrote = false;
            Boolean ok = true;

            try
            {
                // find Befehl-Parameter
                this.updateDevice.Parameters.TryGetValue(96, out KommandoPara);
                if (KommandoPara == null)
                {
                    return false;
                }

                // find Produktname-Parameter
                this.updateDevice.Parameters.TryGetValue(ParameterIDs.PARAMETER_FILE_NAME, out ProduktnamePara);
                if (ProduktnamePara == null)
                {
                    return false;
                }

                // Vorbereitung um gesicherte Parameter wiederherzustellen
                ok = ok & KommandoPara.WriteToDevice<UInt16>(BootLoaderCommand.BL_CMD_RESTORE_PARA_INIT, 0);
                ok = ok & ProduktnamePara.ReadFromDevice();
                if (!ok)
                {
                    return false;
                }

                // load device settings from previously saved file
                String DirPathAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                String ParameterFileName = ProduktnamePara.Value(0) + "_" + ProduktnamePara.Value(1) + ".xml";
                Device RestoreDevice = TALTEDEX.Interface.Device.ReadFromFile(Path.Combine(DirPathAppData, "HERMESelectronic", ParameterFileName));

                // write device settings
                if (RestoreDevice != null)
                {
                    // The step bar counts every saved parameter, including those that are not
                    // written.
                    arg.Maximum = RestoreDevice.Parameters.Values.Count;

                    // write all Parameter
                    foreach (TALTEDEX.Interface.Parameter para in RestoreDevice.Parameters.Values)
                    {
                        ParaCountWrote++;

                        // find the same parameter on the system
                        TALTEDEX.Interface.Parameter ParaOnSystem;
                        Boolean writeable = true;
                        d.Parameters.TryGetValue(para.ParameterID, out ParaOnSystem);

                        if (ParaOnSystem != null)
                        {
                            // IDs 720–728, 730 and 731 bypass the access check and the 28/29
                            // exclusion and are written whenever the device has them; 729 and
                            // every other id go through both.
                            if ((para.ParameterID != 720)
                                && (para.ParameterID != 721)
                                && (para.ParameterID != 722)
                                && (para.ParameterID != 723)
                                && (para.ParameterID != 724)
                                && (para.ParameterID != 725)
                                && (para.ParameterID != 726)
                                && (para.ParameterID != 727)
                                && (para.ParameterID != 728)
                                && (para.ParameterID != 730)
                                && (para.ParameterID != 731))
                            {
                                // Written only when the live parameter's AccessModes shares at
                                // least one bit with the mask 42.
                                writeable = writeable & ((((Int32)ParaOnSystem.AccessModes & 42) != 0));

                                // 28 and 29 are the parameters RestartFirmware and StartBootloader
                                // write to; they are never restored from the backup.
                                writeable = writeable & (!(para.ParameterID == 28));
                                writeable = writeable & (!(para.ParameterID == 29));

                            }
                            if (writeable == true)
                            {
                                // 200 ms between parameter writes, so a backup of 500 parameters
                                // takes at least 100 seconds.
                                ParaOnSystem.WriteToDevice(para.Values);
                                System.Threading.Thread.Sleep(200);
                            }
                        }

                        // update progress bar
                        arg.Value = ParaCountWrote;
                        this.Invoke(ShowProgressEvt, new Object[] { this, arg });
                    }

                    // setze progress auf 100%
                    this.Invoke(ShowProgressEvt, new Object[] { this, arg });
                    this.Invoke(AddStringToList, new Object[] { TextTranslator.GetString("EinstellungenWerdenGespeichert") });
                    // Parameter 4 receives 1 twice and then 2 three times, one second apart, once
                    // all saved parameters were written.
                    this.updateDevice.Parameters[4].WriteToDevice<UInt32>(1, 0);
                    System.Threading.Thread.Sleep(1000);
                    this.updateDevice.Parameters[4].WriteToDevice<UInt32>(1, 0);
                    System.Threading.Thread.Sleep(1000);
                    this.updateDevice.Parameters[4].WriteToDevice<UInt32>(2, 0);
                    System.Threading.Thread.Sleep(1000);
                    this.updateDevice.Parameters[4].WriteToDevice<UInt32>(2, 0);
                    System.Threading.Thread.Sleep(1000);
                    this.updateDevice.Parameters[4].WriteToDevice<UInt32>(2, 0);
                    System.Threading.Thread.Sleep(1000);
                    SetupWrote = true;
                }
            }
            catch
            {
                return false;
            }

            // delete parameter file
            if (SetupWrote == true)
            {
                try
                {
                    File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "HERMESelectronic", ProduktnamePara.Value(0)
                        + "_" + ProduktnamePara.Value(1) + ".xml"));
                }
                catch (Exception)
                {
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the device's application files before new ones are uploaded. The software
        /// version is parameter 2 × 100 + parameter 3; version 127 or lower, or a device lacking
        /// those parameters, skips deletion and reports success. Example: 1 and 28 give 128 and the
        /// files are deleted; 1 and 27 give 127 and nothing is done.
        /// </summary>
        private Boolean DeleteApplicationData()
        {
            ShowProgressEvent ShowProgressEvt = new ShowProgressEvent(this.ShowProgress);
            TALTEDEX.Interface.ParameterInfoLesenProgressEventArg arg = new TALTEDEX.Interface.ParameterInfoLesenProgressEventArg();

            TALTEDEX.Interface.Parameter ParaCommand, ParaControl, ParaState, ParaTransferSize, ParaData, ParaMenu, ParaSub;
            Boolean ok = true;
            UInt32 SoftwareVersion = 0;


            this.updateDevice.Parameters.TryGetValue(2, out ParaMenu);
            ok = ok & (ParaMenu != null);
            this.updateDevice.Parameters.TryGetValue(3, out ParaSub);
            ok = ok & (ParaSub != null);

            if (ok)
            {
                SoftwareVersion = (UInt32)(ParaMenu.ReadFromDevice<Byte>(0) * 100);
                SoftwareVersion += ParaSub.ReadFromDevice<Byte>(0);
                if (SoftwareVersion <= 127)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            Int32 Retry = 0;
            Byte Status = 0;

            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_CMD, out ParaCommand);
            if (ParaCommand == null)
            {
                return false;
            }
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_CONTROL, out ParaControl);
            if (ParaControl == null)
            {
                return false;
            }
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_DATA, out ParaData);
            if (ParaData == null)
            {
                return false;
            }
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_SIZE, out ParaTransferSize);
            if (ParaTransferSize == null)
            {
                return false;
            }
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_STATE, out ParaState);
            if (ParaState == null)
            {
                return false;
            }

            // update progress bar
            arg.Maximum = 5000;
            arg.Value = 0;
            this.Invoke(ShowProgressEvt, new Object[] { this, arg });

            ok = ok & ParaControl.WriteToDevice<Byte>(KWL1SystemCommand.SystemCommands.APP_DELETE_FILES, 0);    // Lösche Datei Befehl setzen

            // warten bis der Befehl bearbeitet wurde
            for (Retry = 0; Retry <= 5000; Retry++)
            {
                // Up to 5001 polls with 10 ms sleep each, about 50 seconds plus read time, until
                // the control parameter no longer holds APP_DELETE_FILES; the step bar tracks the
                // poll count against 5000.
                arg.Value = Retry;
                this.Invoke(ShowProgressEvt, new Object[] { this, arg });

                Status = ParaControl.ReadFromDevice<Byte>(0); // aktuellen Status lesen
                System.Threading.Thread.Sleep(10);
                if (Status != KWL1SystemCommand.SystemCommands.APP_DELETE_FILES)
                {
                    break;
                }
            }

            // update progress bar
            arg.Value = arg.Maximum;
            this.Invoke(ShowProgressEvt, new Object[] { this, arg });

            // Fixed five-second pause after the device's answer, before the result is judged.
            System.Threading.Thread.Sleep(5000);

            // Fails on an error acknowledgement, on any failed write, or when polling ran out,
            // which leaves Retry at 5001; a change seen only on the last poll (Retry 5000) also
            // counts as failure.
            if ((Status == KWL1SystemCommand.SystemCommands.APP_COMMAND_ACK_ERROR) || (!ok) || (Retry >= 5000))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Uploads every archive file through the transfer parameters, with up to four tries per
        /// file. A try opens the file on the device with APP_STORE_FILE_START, sends 256-byte
        /// blocks each checked by read-back and committed with APP_STORE_FILE_PROCEED, closes with
        /// APP_STORE_FILE_END, and asks for the device's CRC with APP_STORE_FILE_CRC32 to compare
        /// with one computed here. A file still failing after four tries ends the upload with
        /// false.
        /// </summary>
        private Boolean UploadApplicationData()
        {
            ShowProgressEvent ShowProgressEvt = new ShowProgressEvent(this.ShowProgress);
            TALTEDEX.Interface.ParameterInfoLesenProgressEventArg arg = new TALTEDEX.Interface.ParameterInfoLesenProgressEventArg();
            TALTEDEX.Interface.Parameter ParaCommand, ParaControl, ParaState, ParaTransferSize, ParaData, ParaMenu, ParaSub;
            Byte[] DataHin = new Byte[256];
            Byte[] DataGelesen = new Byte[256];
            Int32 Retry = 0;
            Byte Status = 0;
            String Filename = null;
            Boolean ok = true;
            // Device-side path prefix: software versions above 127 switch to the other prefix
            // below, and a device without the version parameters keeps this one.
            String FileNamePath = "S:\\";
            UInt32 SoftwareVersion = 0;


            this.updateDevice.Parameters.TryGetValue(2, out ParaMenu);
            ok = ok & (ParaMenu != null);
            this.updateDevice.Parameters.TryGetValue(3, out ParaSub);
            ok = ok & (ParaSub != null);

            if (ok)
            {
                SoftwareVersion = (UInt32)(ParaMenu.ReadFromDevice<Byte>(0) * 100);
                SoftwareVersion += ParaSub.ReadFromDevice<Byte>(0);
                if (SoftwareVersion > 127)
                {
                    FileNamePath = "F0:\\";
                }
                else
                {
                    FileNamePath = "S:\\";
                }
            }

            // ok also carried the version-parameter check above; it is reset so that check does
            // not count against the transfer.
            ok = true;

            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_CMD, out ParaCommand);
            if (ParaCommand == null)
            {
                return false;
            }
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_CONTROL, out ParaControl);
            if (ParaControl == null)
            {
                return false;
            }
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_DATA, out ParaData);
            if (ParaData == null)
            {
                return false;
            }
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_SIZE, out ParaTransferSize);
            if (ParaTransferSize == null)
            {
                return false;
            }
            this.updateDevice.Parameters.TryGetValue(ParameterIDs.TRANSFER_STATE, out ParaState);
            if (ParaState == null)
            {
                return false;
            }

            // Alle Dateien durchlaufen
            foreach (ApplicationFile file in this.FileList)
            {
                // Decremented at the start of each try and tested at the end, giving tries with 3,
                // 2, 1 and 0 left: four in all.
                UInt32 retrycount = 4;
                Boolean ok2 = true;

                // Wiederhole solange, bis die Datei fehlerfrei geschrieben wurde
                do
                {
                    retrycount--;
                    ok2 = true;

                    // Dateiname auslesen
                    Filename = FileNamePath + file.FileName;
                    // Slashes in the archive path become underscores, so nested entries land flat
                    // under the prefix. Example: entry "web/a.htm" with prefix F0:\ becomes
                    // F0:\web_a.htm.
                    Filename = Filename.Replace("/", "_");

                    // update progress bar
                    arg.Maximum = (Int32)file.FileSize;
                    // The step bar counts this file's bytes and starts again at 0 on each try.
                    arg.Value = 0;
                    this.Invoke(ShowProgressEvt, new Object[] { this, arg });

                    //#################################################
                    // Dateiübertragungsbefehl senden
                    ok = ok & ParaCommand.WriteToDevice<String>(Filename, 0);
                    ok = ok & ParaControl.WriteToDevice<Byte>(KWL1SystemCommand.SystemCommands.APP_STORE_FILE_START, 0);   // Übertrage Datei - Start Befehl setzen
                    //#################################################
                    // warten bis Datei geöffnet wurde (bis zu 10s)
                    for (Retry = 1000; Retry >= 0; Retry--)
                    {
                        // Each wait loop reads the control parameter up to 1001 times about 10 ms
                        // apart, around ten seconds, until the device replaces the command just
                        // set; the value it leaves there is its answer.
                        Status = ParaControl.ReadFromDevice<Byte>(0);
                        System.Threading.Thread.Sleep(10);
                        if (Status != KWL1SystemCommand.SystemCommands.APP_STORE_FILE_START)
                        {
                            break;
                        }
                    }
                    // A try fails on an error acknowledgement, a failed write, or a poll that ran
                    // out (Retry -1); a change found only on the very last poll leaves Retry at 0
                    // and also counts as a timeout.
                    if (Status == KWL1SystemCommand.SystemCommands.APP_COMMAND_ACK_ERROR || (!ok) || (Retry <= 0))
                    {
                        ok2 = false;
                    }

                    //#################################################
                    // Datei schreiben
                    MemoryStream stream = new MemoryStream(file.FileData);
                    stream.Seek(0, SeekOrigin.Begin);
                    Int32 i;
                    if (ok2)
                    {
                        UInt32 Bytes = 0;
                        // Übertragungsschleife
                        do
                        {
                            // 256 Byte einlesen und RAM schreiben
                            i = stream.Read(DataHin, 0, 256);
                            Bytes += (UInt32)i;
                            // Read returns 0 at the end of the data, which ends the block loop. A
                            // short last block still sends the whole 256-byte buffer, but
                            // TRANSFER_SIZE tells the device how many of its bytes count.
                            if (i > 0)
                            {
                                // Each block is sent and read back up to four times (--BlockRetry
                                // > 0 allows retries with 3, 2 and 1 left); only the first i bytes
                                // are compared.
                                Int32 BlockRetry = 4;
                                do
                                {
                                    // 256 Byte senden
                                    ok = ParaData.WriteToDevice(DataHin);
                                    ok = ok & ParaTransferSize.WriteToDevice<UInt32>((UInt32)i, 0);

                                    // prüfen ob alle Bytes richtig geschrieben wurden
                                    DataGelesen = ParaData.ReadFromDevice<Byte>();
                                    for (Int32 k = 0; k < (i); k++)
                                    {
                                        ok = ok & (DataGelesen[k] == DataHin[k]);
                                    }
                                }
                                while ((ok == false) && (--BlockRetry > 0));    // Sende wiederholen, wenn nicht alles ok war

                                // Übertrage Datei Befehl setzen
                                ok = ok & ParaControl.WriteToDevice<Byte>(KWL1SystemCommand.SystemCommands.APP_STORE_FILE_PROCEED, 0);

                                // warten bis Daten geschrieben wurden
                                for (Retry = 1000; Retry >= 0; Retry--)
                                {
                                    System.Threading.Thread.Sleep(10);
                                    Status = ParaControl.ReadFromDevice<Byte>(0);
                                    if (Status != KWL1SystemCommand.SystemCommands.APP_STORE_FILE_PROCEED)
                                    {
                                        break;
                                    }
                                }
                                // A failed block marks the try as failed, but the remaining blocks
                                // are still sent before the try ends.
                                if (Status == KWL1SystemCommand.SystemCommands.APP_COMMAND_ACK_ERROR || (!ok) || (Retry <= 0))
                                {
                                    ok2 = false;
                                }
                            }
                            arg.Value += i;
                            this.Invoke(ShowProgressEvt, new Object[] { this, arg });
                        }
                        // Datei schreiben ist fertig, wenn keine Daten mehr gelesen wurden
                        while (i != 0);

                        // 'Datei geschrieben' Befehl senden
                        ok = ParaControl.WriteToDevice<Byte>(KWL1SystemCommand.SystemCommands.APP_STORE_FILE_END, 0);
                        // warten bis Datei geschlossen wurde
                        for (Retry = 1000; Retry >= 0; Retry--)
                        {
                            System.Threading.Thread.Sleep(10);
                            Status = this.updateDevice.Parameters[ParameterIDs.TRANSFER_CONTROL].ReadFromDevice<Byte>(0);
                            if (Status != KWL1SystemCommand.SystemCommands.APP_STORE_FILE_END)
                            {
                                break;
                            }
                        }
                        if (Status == KWL1SystemCommand.SystemCommands.APP_COMMAND_ACK_ERROR || (!ok) || (Retry <= 0))
                        {
                            ok2 = false;
                        }
                    }

                    //#################################################
                    // CRC kontrollieren
                    System.Threading.Thread.Sleep(50);
                    // Stream zurücksetzen
                    stream.Seek(0, SeekOrigin.Begin);
                    // The CRC starts from all ones with no final inversion. Each byte goes through
                    // CRC32AddInt as a zero-extended 32-bit value, so every byte costs 32 shift
                    // steps, 24 of them on zero bits; the value the device reports must follow the
                    // same rule to match.
                    UInt32 CRCKalc = 0xFFFFFFFF;
                    UInt32 Bytes2 = 0;
                    if (ok2)
                    {
                        do
                        {
                            i = stream.Read(DataHin, 0, 256);
                            Bytes2 += (UInt32)i;

                            // CRC bilden
                            for (int k = 0; k < i; k++)
                            {
                                CRCKalc = this.CRC32AddInt(CRCKalc, DataHin[k]);
                            }
                        }
                        while (i != 0);

                        // 'CRC senden' Befehl senden
                        ok = ParaControl.WriteToDevice<Byte>(KWL1SystemCommand.SystemCommands.APP_STORE_FILE_CRC32, 0);
                        // warten bis der Befehl bearbeitet wurde
                        for (Retry = 1000; Retry >= 0; Retry--)
                        {
                            System.Threading.Thread.Sleep(10);
                            Status = this.updateDevice.Parameters[ParameterIDs.TRANSFER_CONTROL].ReadFromDevice<Byte>(0);
                            if (Status != KWL1SystemCommand.SystemCommands.APP_STORE_FILE_CRC32)
                            {
                                break;
                            }
                        }
                        if (Status == KWL1SystemCommand.SystemCommands.APP_COMMAND_ACK_ERROR || (!ok) || (Retry <= 0))
                        {
                            ok2 = false;
                        }
                    }

                    // CRC vergleichen
                    if (ok2)
                    {
                        // After APP_STORE_FILE_CRC32 the device reports its CRC in the transfer
                        // state parameter, which must equal the one computed here.
                        if (ParaState.ReadFromDevice<UInt32>(0) != CRCKalc)
                        {
                            ok2 = false;
                        }
                    }

                    stream.Close();
                }
                while ((retrycount > 0) && (ok2 == false));

                // Wenn nach 4 Versuchen immer noch Fehler in der Datei sind, dann Update abbrechen
                if (ok2 == false)
                {
                    return false;
                }

                // update overall progress
                this.OverallArg.Value += (Int32)file.FileSize;
                // Once the file is accepted the overall counter grows by its size, matching the
                // byte count added to the maximum at load.
                this.Invoke(this.ShowOverallProgressEvt, new Object[] { this, this.OverallArg });
            }
            return true;
        }

        /// <summary>
        /// Feeds all 32 bits of data into crc, least significant first: when the crc's low bit
        /// differs from the data bit the shifted crc is XORed with CRC32POLYREV, otherwise it is
        /// only shifted. Example: crc 1 and data 0 give 0xEDB88320 after the first step.
        /// </summary>
        private UInt32 CRC32AddInt(UInt32 crc, UInt32 data)
        {
            UInt32 Cnt;
            UInt32 DBit;

            for (Cnt = 0; Cnt < 32; Cnt++)
            {
                DBit = data & 1;
                if ((crc & 1) != DBit)
                {
                    crc = (crc >> 1) ^ CRC32POLYREV;
                }
                else
                {
                    crc = crc >> 1;
                }

                // Read next data bit
                data = data >> 1;
            }
            return (crc);
        }

        /// <summary>
        /// Folds Adr[StartIndex] up to but not including Adr[length] into StartValue one word at a
        /// time, so length is an end index, not a count. Example: StartIndex 2 and length 5 fold
        /// words 2, 3 and 4; StartIndex at or past length returns StartValue unchanged.
        /// </summary>
        private UInt32 CalcCRC32(UInt32 StartValue, UInt32[] Adr, uint length, UInt32 StartIndex)
        {
            UInt32 Count;
            UInt32 Data;

            for (Count = StartIndex; Count < length; Count++)
            {
                Data = Adr[Count];
                StartValue = CRC32AddInt(StartValue, Data);
            }

            return (StartValue);
        }

        /// <summary>
        /// Returns null unchanged; otherwise calls object.MemberwiseClone through reflection, since
        /// that method is protected and cannot be called on another type's instance directly. The
        /// result is a shallow copy: value fields are copied and reference fields point to the same
        /// objects.
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            if (obj == null)
            {
                return obj;
            }

            MethodInfo cloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return (T)cloneMethod.Invoke(obj, null);
        }
    }
}
