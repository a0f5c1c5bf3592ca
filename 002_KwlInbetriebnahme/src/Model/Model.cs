/*
 * Holds the list of parameters shown for one connected HERMES device, keeps them in step with the
 * device, and loads, saves and extends that list. Initialize removes parameters the device lacks
 * and then starts a one-shot 500 ms timer. The timer handler reads every parameter, evaluates its
 * visibility, enabled and enabled-style dependencies, and re-arms itself, so passes never overlap.
 * Parameter writes, protocol creation and flash or NVRAM stores check the shared Device field
 * first, which is null before Initialize and after a factory upload. The static readers build a
 * model from an encrypted zip or a folder of XML files, merging the parameters of each part and
 * collecting their distinct dependencies.
 */
using HERMES.Interface;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Timers;
using System.Xml.Serialization;
using KwlInbetriebnahme.Generic;
using System.Windows.Forms;

namespace KwlInbetriebnahme.Model
{
	public class Model
	{

		/// <summary>
		/// Set by Initialize; UploadFactorySettings walks its Devices list to restart and drop the
		/// connected devices.
		/// </summary>
		HERMESParaInterface ParaInterface;
		/// <summary>
		/// Target of all parameter reads and writes; null before Initialize and after
		/// UploadFactorySettings, which the timer handler treats as a lost connection.
		/// </summary>
		HERMES.Interface.Device Device;
		/// <summary>
		/// One-shot timer: AutoReset is off and the handler restarts it at the end of a pass, so
		/// the next pass begins 500 ms after the previous one finished.
		/// </summary>
		System.Timers.Timer UpdateProcessDataTimer;
		// Held by a poll pass and by the factory upload, so neither uses the device while the other does.
		readonly object DeviceLock = new object();

		/// <summary>
		/// Built from the device in Initialize; each poll pass calls ParameterCrawlerDoWork on it
		/// before any parameter reads, then passes it to every ReadFromDevice and dependency check.
		/// </summary>
		[XmlIgnore]
		private ParameterCrawler ParaCrawler;

		/// <summary>
		/// Serialized to and from XML by WriteToFile and the readers; pruned by Initialize and read
		/// entry by entry by each poll pass.
		/// </summary>
		public BindingList<ParameterBase> CompleteParameterList { get; set; }

		/// <summary>
		/// Filled by the readers with each distinct dependency found on the loaded parameters; a
		/// poll pass evaluates each parameter's own lists instead.
		/// </summary>
		public BindingList<KwlInbetriebnahme.Generic.ParameterVisibilityDependency> VisibilityDependencyList { get; set; }

		public Model()
		{
			CompleteParameterList = new BindingList<ParameterBase>();
			VisibilityDependencyList = new BindingList<ParameterVisibilityDependency>();
			IsOem = false;
			IsService = false;
		}
		/// <summary>
		/// Raised with a FactorySettingsUpdateProgress as sender at each stage and after each
		/// uploaded element; it is invoked directly, so a handler must be attached before
		/// UploadFactorySettings runs.
		/// </summary>
		[XmlIgnore]
		public EventHandler OnFactoryDatasetUploadProgressChange;
		/// <summary>
		/// Raised from the timer thread when a pass finds Device null; a handler must be attached,
		/// as it is invoked directly.
		/// </summary>
		[XmlIgnore]
		public EventHandler OnDeviceConnectionLost;
		/// <summary>
		/// Service and OEM flags handed to every dependency check; updated from a
		/// ParameterCodeInput in WriteParameterToDevice.
		/// </summary>
		public bool IsService;
		public bool IsOem;

		/// <summary>
		/// Removes parameters whose id does not exist on the device, or whose SubId is not below
		/// that device parameter's SubIDCount. ReadOnlyParameterError and
		/// ParameterEnOceanDeviceEdit are kept despite a too-high SubId, and entries that are null
		/// or have ParaId 0 are not checked. After each removal the scan restarts from index 0
		/// because the list has shifted. It ends after one full pass with no removal. Example: with
		/// SubIDCount 3, SubId 0 to 2 stay and SubId 3 is dropped.
		/// </summary>
		public void Initialize(HERMESParaInterface Interface, HERMES.Interface.Device dev)
		{
			bool foundParameter = false;
			this.ParaInterface = Interface;
			this.Device = dev;

			while(!foundParameter)
			{
				foundParameter = true;
				for (int i=0; i < this.CompleteParameterList.Count; i++)
				{
					ParameterBase x = this.CompleteParameterList.ElementAt(i);
					if (x != null)
					{
						if (x.ParaId != 0)
						{
							if (!dev.ParameterExists(x.ParaId))
							{
								// Parameter existiert nicht auf dem Gerät
								this.CompleteParameterList.Remove(x);
								foundParameter = false;
								break;
							}
							else
							{
								if (dev.Parameters[x.ParaId].SubIDCount <= x.SubId)
								{
									if (x.GetType() != typeof(ReadOnlyParameterError) && x.GetType() != typeof(ParameterEnOceanDeviceEdit))
									{
										// Subindex des zu bearbeitenden Parameter existiert nicht 
										this.CompleteParameterList.Remove(x);
										foundParameter = false;
										break;
									}
								}
							}
						}
					}
				}
			}
			
			ParaCrawler = new ParameterCrawler(dev);

			// The timer starts only after pruning, so the first pass already sees the cleaned
			// list.
			UpdateProcessDataTimer = new System.Timers.Timer(500);
			UpdateProcessDataTimer.Elapsed += UpdateProcessDataTimer_Elapsed;
			UpdateProcessDataTimer.AutoReset = false;
			UpdateProcessDataTimer.Start();
		}

		/// <summary>
		/// Runs on a thread-pool thread under DeviceLock. A parameter counts as visible, enabled or
		/// enabled-styled only if every dependency in the matching list reports true; an empty list
		/// gives true. Any exception ends the rest of the pass and is shown in a message box, and
		/// the timer is still restarted afterwards.
		/// </summary>
		private void UpdateProcessDataTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			lock (DeviceLock)
			{
				if (this.Device != null)
				{
					String name = "";
					try
					{
						ParaCrawler.ParameterCrawlerDoWork();
						foreach(ParameterBase pb in CompleteParameterList)
						{
							name = pb.Name;
							pb.ReadFromDevice(this.Device, this.ParaCrawler);

							object value = pb.GetProperty("IsOkButtonVisible");
							bool isVisible = true;
							foreach (ParameterVisibilityDependency visDependency in pb.VisibilityDependency)
							{
								visDependency.CheckDependency(ParaCrawler, this.Device, IsService, IsOem);
								isVisible &= visDependency.GetDependencyInfo();
							}
							pb.IsElementVisible = isVisible;

							bool enabled = true;
							foreach (ParameterVisibilityDependency enableDependency in pb.EnabledDependency)
							{
								enableDependency.CheckDependency(ParaCrawler, this.Device, IsService, IsOem);
								enabled &= enableDependency.GetDependencyInfo();
							}
							pb.IsElementEnabled = enabled;

							bool enabledStyle = true;
							foreach (ParameterVisibilityDependency enableStyleDependency in pb.EnabledStyleDependency)
							{
								enableStyleDependency.CheckDependency(ParaCrawler, this.Device, IsService, IsOem);
								enabledStyle &= enableStyleDependency.GetDependencyInfo();
							}
							pb.IsElementEnabledStyle = enabledStyle;
						}
					}
					catch(Exception ex)
					{
						MessageBox.Show(ex.ToString());
					}
				}
				else
				{
					//Verbindung ist abgerissen
					this.OnDeviceConnectionLost.Invoke(this, EventArgs.Empty);
					this.UpdateProcessDataTimer.Stop();
					return;
				}
				UpdateProcessDataTimer.Start();
			}
		}

		/// <summary>
		/// A ParameterCodeInput (exact type) updates IsService and IsOem before its write, so the
		/// next poll pass evaluates dependencies in the new mode.
		/// </summary>
		public void WriteParameterToDevice(EditableParameterBase para)
		{
			if (Device != null)
			{
				if(para.GetType() == typeof(ParameterCodeInput))
				{
					IsService = (para as ParameterCodeInput).IsServiceModeEnabled;
					IsOem= (para as ParameterCodeInput).IsOemModeEnabled;
				}
				para.WriteToDevice(Device);
			}
		}

		/// <summary>
		/// Only a ParameterInbetriebnahmeAbschluss (exact type) leads to a document. The user picks
		/// a folder, and cancelling the dialog writes nothing. Otherwise every parameter in
		/// CompleteParameterList is handed to the generator in list order before the PDF and
		/// dataset are created.
		/// </summary>
		public void CreateInstallationDokument(EditableParameterBase para)
		{
			if (Device != null)
			{
				if (para != null)
				{
					if (para.GetType() == typeof(ParameterInbetriebnahmeAbschluss))
					{
						ParameterInbetriebnahmeAbschluss abschluss = para as ParameterInbetriebnahmeAbschluss;
						System.Windows.Forms.FolderBrowserDialog folderDlg = new System.Windows.Forms.FolderBrowserDialog();   //declare and initialise the folderbrowserdialog folderDlg
						folderDlg.Description = "Speicherpfad auswählen";   //set the Windowletter of the folderbrowserdialog so the User knows whats this about
						DialogResult result = folderDlg.ShowDialog();   //shows the folderbrowserdialog and saves the result in the declared variable
						if (result != DialogResult.OK)   //gives back what the User chose
						{
							return;
						}
						ProtocollGenerator generator = new ProtocollGenerator(Device, folderDlg.SelectedPath, abschluss);
						foreach (ParameterBase x in CompleteParameterList)
							generator.AddParameterListElement(x);
						generator.CreateProtocollPdfAndDataset();
					}
				}
			}
		}

		/// <summary>
		/// Holds DeviceLock for the whole run, so no poll pass runs meanwhile. It returns false
		/// without writing if any of the seven parameters is missing, or if the device array has
		/// fewer slots than the dataset has elements. Otherwise it fills the arrays, stores the
		/// serial, runs a sequence of commands, restarts and drops the devices, clears Device and
		/// returns true.
		/// </summary>
		public bool UploadFactorySettings(KwlDataset.ExportDataStructure Data, String Serial)
		{
			lock (DeviceLock)
			{
				FactorySettingsUpdateProgress progress = new FactorySettingsUpdateProgress();

				bool parametersFound = true;
				ushort datacnt = 0;

				HERMES.Interface.Parameter p_msk_ctrl;
				parametersFound &= this.Device.Parameters.TryGetValue(2003, out p_msk_ctrl);

				HERMES.Interface.Parameter p_array_data_cnt;
				parametersFound &= this.Device.Parameters.TryGetValue(2004, out p_array_data_cnt);

				HERMES.Interface.Parameter p_pid;
				parametersFound &= this.Device.Parameters.TryGetValue(2000, out p_pid);

				HERMES.Interface.Parameter p_psubid;
				parametersFound &= this.Device.Parameters.TryGetValue(2001, out p_psubid);

				HERMES.Interface.Parameter p_setting;
				parametersFound &= this.Device.Parameters.TryGetValue(2002, out p_setting);

				HERMES.Interface.Parameter p_command;
				parametersFound &= this.Device.Parameters.TryGetValue(4, out p_command);

				HERMES.Interface.Parameter p_serial;
				parametersFound &= this.Device.Parameters.TryGetValue(94, out p_serial);

				OnFactoryDatasetUploadProgressChange.Invoke(progress, EventArgs.Empty);

				if (parametersFound == true)
				{
					// clear array
					byte array_size = p_array_data_cnt.ReadFromDevice<byte>(0);
					if (array_size < Data.ParameterData.Count)
					{
						return false;
					}
					progress.Progress.Maximum = Data.ParameterData.Count;
					progress.State = FactorySettingsUpdateState.UPLOADING_DATA;
					OnFactoryDatasetUploadProgressChange.Invoke(progress, EventArgs.Empty);
					// Parameter 2003 is set to 1 while the arrays are written and back to 0
					// afterwards.
					p_msk_ctrl.WriteToDevice((byte)1);
					// Every slot is zeroed first, so slots beyond the dataset do not keep earlier
					// values.
					p_pid.WriteToDevice(new ushort[array_size]);
					p_psubid.WriteToDevice(new ushort[array_size]);
					p_setting.WriteToDevice(new uint[array_size]);
					// Element n is written to index n of all three arrays; the byte-sized capacity
					// check keeps datacnt within range.
					foreach (KwlDataset.ExportParameterData Element in Data.ParameterData)
					{
						p_pid.WriteToDevice(Element.ParameterId, datacnt);
						p_psubid.WriteToDevice(Element.ParameterSubId, datacnt);
						p_setting.WriteToDevice(Element.Werkseinstellungen, datacnt);
						datacnt++;
						progress.Progress.Value++;
						OnFactoryDatasetUploadProgressChange.Invoke(progress, EventArgs.Empty);
						Thread.Sleep(150);
					}

					p_msk_ctrl.WriteToDevice((byte)0x0000);
					p_serial.WriteToDevice(Serial, 0);

					// Each command is written to parameter 4 and then polled every 2 s until it
					// reads back "0". The retry-- > 0 test caps one wait at 11 reads, about 22 s,
					// and a command that never returns to "0" does not stop the sequence.
					int retry = 10;
					progress.State = FactorySettingsUpdateState.SAVING_SETTINGS;
					OnFactoryDatasetUploadProgressChange.Invoke(progress, EventArgs.Empty);
					p_command.WriteToDevice((uint)12345);
					do
					{
						p_command.ReadFromDevice();
						System.Threading.Thread.Sleep(2000);
					} while (p_command.RawValue(0) != "0" && retry-- > 0);

					progress.State = FactorySettingsUpdateState.RESTORING_DEFAULT;
					OnFactoryDatasetUploadProgressChange.Invoke(progress, EventArgs.Empty);
					// Two command values are written 1 s apart before the wait begins.
					p_command.WriteToDevice((uint)21930);
					Thread.Sleep(1000);
					p_command.WriteToDevice((uint)43605);
					retry = 10;
					do
					{
						p_command.ReadFromDevice();
						System.Threading.Thread.Sleep(2000);
					} while (p_command.RawValue(0) != "0" && retry-- > 0);

					p_command.WriteToDevice((uint)1);
					retry = 10;
					do
					{
						p_command.ReadFromDevice();
						System.Threading.Thread.Sleep(2000);
					} while (p_command.RawValue(0) != "0" && retry-- > 0);

					// This last wait polls every 4 s, so it lasts up to about 44 s.
					p_command.WriteToDevice((uint)0x0002);
					retry = 10;
					do
					{
						p_command.ReadFromDevice();
						System.Threading.Thread.Sleep(4000);
					} while (p_command.RawValue(0) != "0" && retry-- > 0);

				}
				else
				{
					return false;
				}

				progress.State = FactorySettingsUpdateState.RESTARTING_DEVICE;
				OnFactoryDatasetUploadProgressChange.Invoke(progress, EventArgs.Empty);
				// Parameter 0x001C of the first device is written and that device dropped until
				// the list is empty; if DropDevice throws, the loop ends.
				while (this.ParaInterface.Devices.Count > 0)
				{
					this.ParaInterface.Devices[0].Parameters[0x001C].WriteToDevice(336742804u);
					try
					{
						this.ParaInterface.DropDevice(ParaInterface.Devices[0]);
					}
					catch (Exception)
					{
						break;
					}
				}
				// Device is cleared so the next poll pass raises OnDeviceConnectionLost and stops
				// the timer.
				if (Device != null)
					Device.Disconnect();
				Device = null;


				return true;
			}
		}

		/// <summary>
		/// Both stores write a string to subindex 0 of parameter 4, the same command parameter the
		/// factory upload polls; only the value differs.
		/// </summary>
		public void StoreParameterToFlash()
		{
			if (this.Device != null)
			{
				this.Device.WriteToDevice(4, 0, "1");
			}
		}

		public void StoreParameterToNVRam()
		{
			if (this.Device != null)
			{
				this.Device.WriteToDevice(4, 0, "2");
			}
		}

		/// <summary>
		/// Overwrites the file with plain XML in the system default encoding; ReadFromFile expects
		/// an encrypted zip, while ReadFromDir reads plain .xml files of this form.
		/// </summary>
		public void WriteToFile(String path)
		{
			using (System.IO.TextWriter writer = new System.IO.StreamWriter(path, false, Encoding.Default))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(Model));
				serializer.Serialize(writer, this);
				writer.Close();
			}
		}

		/// <summary>
		/// The file is AES-decrypted into a zip archive in which every entry is one serialized
		/// Model. All entries are merged into one model. Any exception is shown, the file is
		/// closed, and whatever was merged up to that point is returned.
		/// </summary>
		public static Model ReadFromFile(String path)
		{
			Model loadedModel = new Model();
			FileStream fs = null;
			try
			{
				fs = new FileStream(path, FileMode.Open, FileAccess.Read);
				// AES with a 128-bit block and a 256-bit key; key and IV come from fixed ASCII
				// strings, so a file must have been encrypted with this same pair to be read.
				AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider();
				aesProvider.BlockSize = 128;
				aesProvider.KeySize = 256;
				aesProvider.Key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_32_BYTES_XXXXXXX");
				aesProvider.IV = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");
				CryptoStream cStream = new CryptoStream(fs, aesProvider.CreateDecryptor(), CryptoStreamMode.Read);
				ZipArchive archive = new ZipArchive(cStream, ZipArchiveMode.Read);
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					BinaryReader entryReader = new BinaryReader(entry.Open(), Encoding.UTF7);
					// Each entry is read fully into memory and decoded as UTF-7 text before XML
					// deserialization.
					MemoryStream entryData = new MemoryStream(entryReader.ReadBytes((int)entry.Length));
					StreamReader reader = new StreamReader(entryData, Encoding.UTF7);
					XmlSerializer serializer = new XmlSerializer(typeof(Model));
					Model entryModel = (Model)serializer.Deserialize(reader);
					reader.Close();

					// Parameters are appended in entry order, so duplicates across entries are
					// kept; a dependency is added only if Contains does not find it, by the type's
					// equality.
					foreach (ParameterBase para in entryModel.CompleteParameterList)
					{
						loadedModel.CompleteParameterList.Add(para);
						foreach (ParameterVisibilityDependency dependency in para.VisibilityDependency)
						{
							if (!loadedModel.VisibilityDependencyList.Contains(dependency))
								loadedModel.VisibilityDependencyList.Add(dependency);
						}
						foreach (ParameterVisibilityDependency dependency in para.EnabledDependency)
						{
							if (!loadedModel.VisibilityDependencyList.Contains(dependency))
								loadedModel.VisibilityDependencyList.Add(dependency);
						}
						foreach (ParameterVisibilityDependency dependency in para.EnabledStyleDependency)
                        {
							if (!loadedModel.VisibilityDependencyList.Contains(dependency))
								loadedModel.VisibilityDependencyList.Add(dependency);
						}
                    }

				}
				fs.Close();
			}
			catch (Exception ex)
			{
				fs?.Close();
				MessageBox.Show(ex.ToString());
				return loadedModel;
			}

			return loadedModel;
		}

		/// <summary>
		/// Reads only files whose extension is exactly .xml, compared case-sensitively, and merges
		/// each like a zip entry in ReadFromFile. A file that fails to parse shows the exception
		/// and its name and contributes nothing, while the files merged before it stay.
		/// Directory.GetFiles runs before the try, so a missing directory throws to the caller.
		/// </summary>
		public static Model ReadFromDir(String path)
		{
			Model loadedModel = new Model();

			List<string> files = new List<string>();

			files.AddRange(Directory.GetFiles(path));
			string name;
			try
			{

				foreach (string p in files)
				{
					FileInfo fileInfo = new FileInfo(p);
					if (fileInfo.Extension != ".xml") continue;
					var fs = new FileStream(p, FileMode.Open, FileAccess.Read);
					try
					{
						name = fs.Name;
						bool Error = false;
						XmlSerializer serializer = new XmlSerializer(typeof(Model));
						try
						{
							Model fileModel = (Model)serializer.Deserialize(fs);

							foreach (ParameterBase para in fileModel.CompleteParameterList)
							{
								loadedModel.CompleteParameterList.Add(para);
								foreach (ParameterVisibilityDependency dependency in para.VisibilityDependency)
								{
									if (!loadedModel.VisibilityDependencyList.Contains(dependency))
										loadedModel.VisibilityDependencyList.Add(dependency);
								}
								foreach (ParameterVisibilityDependency dependency in para.EnabledDependency)
								{
									if (!loadedModel.VisibilityDependencyList.Contains(dependency))
										loadedModel.VisibilityDependencyList.Add(dependency);
								}
								foreach (ParameterVisibilityDependency dependency in para.EnabledStyleDependency)
								{
									if (!loadedModel.VisibilityDependencyList.Contains(dependency))
										loadedModel.VisibilityDependencyList.Add(dependency);
								}
							}
						}
						catch (Exception ex)
						{
							Error = true;
							MessageBox.Show(ex.ToString());
						}
						if (Error)
						{
							MessageBox.Show("Fehler in Datei: " + name);
							Error = false;
						}
						fs.Close();
					}
					finally
					{
						if (fs != null)
							fs.Dispose();
					}
				}
			}catch(Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}

			return loadedModel;
		}

		/// <summary>
		/// Changes and returns oldModel itself. It adds one ParameterGroup for each non-hidden
		/// subfolder of path that contains any files, with GroupId counting up from 10001 and
		/// BaseGroupId 10000, and one ParameterVirtualMultiState for each non-hidden .pdf in that
		/// folder. Example: subfolder A with two PDFs and subfolder B with no files give group
		/// 10001 with two documents; B is skipped and uses no id.
		/// </summary>
		public static Model AddDokumentationParameter(Model oldModel, String path)
        {
			Model loadedModel = oldModel;
			List<string> folder = new List<string>();
			folder.AddRange(Directory.GetDirectories(path));
			if (folder.Count != 0)
			{
				try
				{
					ushort groupIDCount = 10000;
					foreach (string p in folder)
					{
						DirectoryInfo folderInfo = new DirectoryInfo(p);
						if (folderInfo.Attributes.HasFlag(FileAttributes.Hidden)) continue;
						List<string> files = new List<string>();
						files.AddRange(Directory.GetFiles(p));
						
						if (files.Count != 0)
                        {
							groupIDCount++;

							ParameterGroup group = new ParameterGroup();
							group.GroupId = groupIDCount;
							group.BaseGroupId = 10000;
							group.Name = folderInfo.Name;
							group.RawValue = "";
							group.IconPath = "../Bilder/anleitung.png";
							// One dependency object with Identifier TestTrue is shared by the
							// group and all its documents for visibility, enabled and
							// enabled-style.
							Generic.ParameterVisibilityDependency alwaysTrue = new Generic.ParameterVisibilityDependency();
							alwaysTrue.Identifier = "TestTrue";
							group.EnabledDependency = new List<ParameterVisibilityDependency>();
							group.EnabledStyleDependency = new List<ParameterVisibilityDependency>();
							group.VisibilityDependency = new List<ParameterVisibilityDependency>();
							group.EnabledDependency.Add(alwaysTrue);
							group.EnabledStyleDependency.Add(alwaysTrue);
							group.VisibilityDependency.Add(alwaysTrue);
							for (int i = 0; i < files.Count; i++)
							{
								FileInfo fileInfo = new FileInfo(files[i]);
								if (fileInfo.Attributes.HasFlag(FileAttributes.Hidden)) continue;
								if (fileInfo.Extension != ".pdf") continue;
								ParameterVirtualMultiState document = new ParameterVirtualMultiState();
								document.GroupId = groupIDCount;
								// Replace removes every occurrence of the extension text, e.g.
								// "a.pdf.pdf" becomes "a".
								document.Name = fileInfo.Name.Replace(fileInfo.Extension,"");
								document.RawValue = "";
								document.Identifier = "Anleitung";
								document.FallbackValue = document.Name;
								document.EditText = document.Name + " " + (App.Instance.TryFindResource("anzeigen")?.ToString());
								document.IconPath = "../Bilder/anleitung.png";
								document.EnabledDependency = new List<ParameterVisibilityDependency>();
								document.EnabledStyleDependency = new List<ParameterVisibilityDependency>();
								document.VisibilityDependency = new List<ParameterVisibilityDependency>();
								document.EnabledDependency.Add(alwaysTrue);
								document.EnabledStyleDependency.Add(alwaysTrue);
								document.VisibilityDependency.Add(alwaysTrue);
								document.ParameterStates = new List<ParameterValueState>();
								ParameterValueState yesState = new ParameterValueState();
								ParameterValueState noState = new ParameterValueState();

								// The yes state's key is the full file path and the no state's key
								// is empty; labels come from the ja and nein resources and are
								// null if a resource is missing.
								yesState.Key = files[i];
								noState.Key = "";
								noState.Value = App.Instance.TryFindResource("nein") as string;
								yesState.Value = App.Instance.TryFindResource("ja") as string;
								document.ParameterStates.Add(yesState);
								document.ParameterStates.Add(noState);

								loadedModel.CompleteParameterList.Add(document);
							}
							// The group is appended after its documents.
							loadedModel.CompleteParameterList.Add(group);
                        }
					}
				}
				catch (Exception ex)
                {
					MessageBox.Show(ex.ToString());
                }
				
			}

			return loadedModel;
		}
	}
}
