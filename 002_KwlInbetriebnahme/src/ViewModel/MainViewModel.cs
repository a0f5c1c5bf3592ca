/*
 * Drives the main window of a device commissioning tool as a WPF view model. A stack of view-type
 * view models decides which screen is shown, and the parameter tree loaded from a content file
 * supplies what each screen lists. Three commands carry the user's actions. ChangeViewCommand
 * opens, leaves and navigates screens. EditParameterCommand steps or confirms values and writes
 * them to the device through the model. ConnectCommand binds a USB device, after which a serial
 * number check may lead to a factory dataset upload. SelectedParameter, its editable copy
 * EditParameter, the schedule work objects and the pending group exit are shared state handed from
 * step to step, so screens must be pushed and popped in the order the handlers expect, while the
 * lists and button flags are recomputed on their next read after each notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using KwlInbetriebnahme.Generic;
using KwlInbetriebnahme.Model;
using HERMES.Interface;
using KwlInbetriebnahme.Commands;

namespace KwlInbetriebnahme.ViewModel
{
    /// <summary>
    /// Owns the navigation stack, the loaded parameter model and the factory dataset. The screens
    /// bind to its properties, so the state kept in its fields (selection, edit copy, schedule work
    /// objects, pending group exit) carries over between screens until a handler resets it.
    /// </summary>
    class MainViewModel : ViewModelBase
    {
        #region - Private Members -

        //The model represents the current status of the device.
        //It also holds the methods to receive Modbus Data.
        private KwlInbetriebnahme.Model.Model KwlModel;
        /// <summary>
        /// Factory dataset read from file in the constructor. It is used to check a typed serial
        /// number against known device types, to name the type, and to pick the dataset that is
        /// uploaded.
        /// </summary>
        private KwlInbetriebnahme.Generic.KwlDataset KwlWerkeinstellung;
        /// <summary>
        /// Set from the result of the file read in the constructor. Only the Save path of
        /// SerialInputCommand checks it; IsKwlTypeFromSerialValid and KwlTypeFromSerial call into
        /// KwlWerkeinstellung without checking it.
        /// </summary>
        private bool IsKwlDatasetLoaded;
        
        /// <summary>
        /// Backing values for the factory upload progress bar. Value and minimum start at 0;
        /// maximum and state keep their defaults until the first progress callback updates them.
        /// </summary>
        private double _FactoryProgressValue = 0;
        private int _FactoryProgressMin = 0;
        private int _FactoryProgressMax;
        private UInt32 _FactoryProgressState;

        /// <summary>
        /// Backing field for SubmitDoneVisibility, which StoreData holds true for the time of its
        /// two store calls and its two pauses.
        /// </summary>
        public bool _submitDoneVisibility;
        /// <summary>
        /// Serial number typed on the serial input screen; its setter refreshes every property
        /// derived from it.
        /// </summary>
        private string _kwlInputSerial;

        
        //The currently selected parameter. It is mapped to the ListBox Element in the View.
        //When you select a different Element in the View, this variable will change its contents.
        private ParameterBase _selectedParameter;
        /// <summary>
        /// Group with an enter action and a leave action whose messages are pending or shown. While
        /// it is set, Back and Home are routed through its leave message before the stack is
        /// unwound; it is cleared once the leave action has been sent.
        /// </summary>
        private ParameterBase _parameterToExitFirst;
        /// <summary>
        /// Option picked in a multi-state editor. Its Key becomes the RawValue written on OK, so
        /// the Edit path seeds it with the parameter's current state before pushing the editor.
        /// </summary>
        private ParameterValueState _selectedValueString;
        /// <summary>
        /// Working schedule objects shared by all schedule steps. Day selection fills them with
        /// clones of the current day and chosen days, single-value edits change them, and the final
        /// OK hands them to the parameter as StoreZp. They are created once in the constructor and
        /// reused for every edit.
        /// </summary>
        private ZeitprogrammOldEdit _selectedOldZp;
        private ZeitprogrammNewEdit _selectedNewZp;
        
        /// <summary>
        /// The View is only observing changes of the list entries. Therefore adding and removing entries
        /// would not change the View. That's the reason, why we are using a Binding List with notification
        /// about additions and removed list entries.
        /// By nulling the variable we trigger the notification so the View is updated.
        /// </summary>
        private BindingList<ParameterBase> _childrenOfSelectedParameter;
        /// <summary>
        /// Cached lists for the root, the two home columns and the groups under the selection. Each
        /// is built on the first read while it is null and is kept until a setter replaces it.
        /// </summary>
        private BindingList<ParameterBase> _rootGroupsParameter;
        private BindingList<ParameterBase> _homeLeftGroupsParameter;
        private BindingList<ParameterBase> _homeRightGroupsParameter;
        private BindingList<ParameterBase> _parameterGroupsParameter;

        /// <summary>
        /// We will use the ObservableStack here, which is based on the System.Collections.ObservableCollection.
        /// The View is only observing changes of the list entries. So adding and removing entries would not change the view.
        /// Because of that ObservableCollection is useful because it provides a collection changed event.
        /// The point is that we need the convenience of a stack for our needs.
        /// I decided to write my own observable stack class. I didn't find appropriate source codes.
        /// </summary>
        private ObservableStack<ViewTypeViewModelBase> _viewStack;

        #endregion //- Private Members -

        #region - Construction an Destruction -

        /// <summary>
        /// Sets up navigation, loads the factory dataset and the parameter model, and connects the
        /// model's callbacks. The stack starts with Home at the bottom and Connection on top, so
        /// the first screen is the connection screen and a successful connect pops back to Home.
        /// </summary>
        public MainViewModel()
        {
            ///Create the View Stack
            _viewStack = new ObservableStack<ViewTypeViewModelBase>();
            ///Push the root element HomeView
            _viewStack.Push(new HomeViewTypeViewModel());
            // Both pushes happen before the CollectionChanged handler is attached, so they raise
            // no SelectedView notification; the binding reads SelectedView when it is first
            // evaluated instead.
            _viewStack.Push(new ConnectionViewTypeViewModel());
            ///Add Methode to trigger the ViewStackChange Eventq
            _viewStack.CollectionChanged += new NotifyCollectionChangedEventHandler(_viewStack_CollectionChanged);
            
            KwlWerkeinstellung = new Generic.KwlDataset();
            // A failed read is recorded only in IsKwlDatasetLoaded. The constructor goes on and
            // KwlWerkeinstellung stays assigned, so the serial properties still call into it.
            if (KwlWerkeinstellung.ReadDatasetFromFile("KWL_Werkseinstellungen.Dataset") == false)
                IsKwlDatasetLoaded = false;
            else
                IsKwlDatasetLoaded = true;

            

            // The three language cases all read the same content file, so the chosen language only
            // changes anything if these cases are changed to load different files.
            switch (App.Language)
            {
                case App.AppLanguages.DEUTSCH:
                    KwlModel = Model.Model.ReadFromFile("UserInterface.content");
                    break;

                case App.AppLanguages.ENGLISCH:
                    KwlModel = Model.Model.ReadFromFile("UserInterface.content");
                    break;
                case App.AppLanguages.FRANZÖSICH:
                    KwlModel = Model.Model.ReadFromFile("UserInterface.content");
                    break;
            }
                
            KwlModel = Model.Model.AddDokumentationParameter(KwlModel, "Documents");
            // Starting with an empty string rather than null means the serial getters, which build
            // KwlSerial from the value, never receive null from the start. Assigning through the
            // property also raises the three validity notifications once.
            KwlInputSerial = "";
            


            // These two callbacks let the model report back: upload progress updates the progress
            // properties, and a lost connection rebuilds the stack with the connection screen on
            // top.
            KwlModel.OnFactoryDatasetUploadProgressChange = FactorySettingsUploadProgressChange;
            KwlModel.OnDeviceConnectionLost = DeviceConnectionLost;

            // Both schedule work objects must exist before the first schedule OK, because the
            // day-selection step writes into them rather than creating them.
            SelectedOldZp = new ZeitprogrammOldEdit();
            SelectedNewZp = new ZeitprogrammNewEdit();
        }

        #endregion //- Construction an Destruction -

        #region - Public Members -

        /// <summary>
        /// Raised for every push and pop on the stack created in the constructor or in
        /// DeviceConnectionLost, including the direct Pop and Push calls in the command handlers.
        /// </summary>
        void _viewStack_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            //We are using databinding of the CurrentViewType for the View.
            //Every time the viewstack changes we have to inform the View.
            //Therefore we raise the OnPropertyChanged event.
            OnPropertyChanged("SelectedView");
        }
        /// <summary>
        /// The four progress properties raise change notifications for bindings. They are written
        /// from FactorySettingsUploadProgressChange, which skips values that have not changed.
        /// </summary>
        public double FactoryProgressValue
        {
            get { return this._FactoryProgressValue; }
            set
            {
                this._FactoryProgressValue = value;
                this.OnPropertyChanged("FactoryProgressValue");
            }
        }
        public int FactoryProgressMin
        {
            get { return this._FactoryProgressMin; }
            set
            {
                this._FactoryProgressMin = value;
                this.OnPropertyChanged("FactoryProgressMin");
            }
        }
        public int FactoryProgressMax
        {
            get { return this._FactoryProgressMax; }
            set
            {
                this._FactoryProgressMax = value;
                this.OnPropertyChanged("FactoryProgressMax");
            }
        }
        public UInt32 FactoryProgressState
        {
            get { return this._FactoryProgressState; }
            set
            {
                this._FactoryProgressState = value;
                this.OnPropertyChanged("FactoryProgressState");
            }
        }

        /// <summary>
        /// Progress callback wired to the model in the constructor. The sender is cast with as, so
        /// it must be a FactorySettingsUpdateProgress. Minimum, maximum, value and state are each
        /// compared with their backing field, and only a changed one goes through its setter.
        /// Example: minimum 0, maximum 100 and value 40 arriving after value 30 raises only
        /// FactoryProgressValue.
        /// </summary>
        void FactorySettingsUploadProgressChange(object sender, EventArgs e)
        {
            FactorySettingsUpdateProgress item = sender as FactorySettingsUpdateProgress;

            if (item.Progress.Minimum != this._FactoryProgressMin)
                this.FactoryProgressMin = item.Progress.Minimum;

            if (item.Progress.Maximum != this._FactoryProgressMax)
                this.FactoryProgressMax = item.Progress.Maximum;

            if (item.Progress.Value != this._FactoryProgressValue)
                this.FactoryProgressValue = item.Progress.Value;

            // State is converted to uint both for the comparison and for storing, matching the
            // UInt32 backing field.
            if ((uint)item.State != this._FactoryProgressState)
                this.FactoryProgressState = (uint)item.State;
        }

        /// <summary>
        /// After a lost connection, a new stack is built with the Home and Connection views. The
        /// handler is removed before it is added so it is attached exactly once, and SelectedView
        /// is raised so the view rebinds to the new stack. The selection is cleared as on the root
        /// view, and the buttons are re-notified so Back and Home hide on the connection view.
        /// </summary>
        void DeviceConnectionLost(object sender, EventArgs e)
        {
            _viewStack = new ObservableStack<ViewTypeViewModelBase>();
            _viewStack.Push(new HomeViewTypeViewModel());
            _viewStack.Push(new ConnectionViewTypeViewModel());
            ///Add Methode to trigger the ViewStackChange Eventq
            _viewStack.CollectionChanged -= new NotifyCollectionChangedEventHandler(_viewStack_CollectionChanged);
            _viewStack.CollectionChanged += new NotifyCollectionChangedEventHandler(_viewStack_CollectionChanged);
            OnPropertyChanged("SelectedView");
            // The field is written directly because the SelectedParameter setter ignores null.
            this._selectedParameter = null;
            OnPropertyChanged("SelectedParameter");
            OnPropertyChanged("IsOkButtonVisible");
            OnPropertyChanged("IsBackButtonVisible");
            OnPropertyChanged("IsHomeButtonVisible");
        }

        /// <summary>
        /// Shown while StoreData runs: its background task sets it true before storing and false
        /// after both store calls and pauses.
        /// </summary>
        public bool SubmitDoneVisibility
        {
            get
            {
                return this._submitDoneVisibility;
            }
            set
            {
                this._submitDoneVisibility = value;
                this.OnPropertyChanged("SubmitDoneVisibility");
            }
        }

        /// <summary>
        /// IsKwlInputSerialValid, IsKwlTypeFromSerialValid and IsKwlInputSerialAndTypeValid are
        /// computed from this value and have no setters, so this setter raises them too; without
        /// that, their bindings would keep showing the old values.
        /// </summary>
        public string KwlInputSerial
        {
            get
            {
                return this._kwlInputSerial;
            }
            set
            {
                this._kwlInputSerial = value;
                this.OnPropertyChanged("KwlInputSerial");
                this.OnPropertyChanged("IsKwlInputSerialValid");
                this.OnPropertyChanged("IsKwlTypeFromSerialValid");
                this.OnPropertyChanged("IsKwlInputSerialAndTypeValid");
            }
        }

        public bool IsKwlInputSerialValid
        {
            get
            {
                // Recomputed on every read by parsing the current input; no result is cached.
                KwlSerial serialObj = new KwlSerial(this.KwlInputSerial);
                return serialObj.IsSerialValid;
            }
        }

        public bool IsKwlTypeFromSerialValid
        {
            get
            {
                // Checks the raw input against the factory dataset. On a match it also raises
                // KwlTypeFromSerial, so the device name is refreshed in the same pass as the
                // check. On a miss it raises nothing.
                if(this.KwlWerkeinstellung.CheckSerialForKnownDataset(this._kwlInputSerial) == KwlDatasetError_e.ERROR_NONE)
                {
                    OnPropertyChanged("KwlTypeFromSerial");
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public string KwlTypeFromSerial
        {
            get
            {
                // Returns the device name of the first dataset entry whose part number equals the
                // one taken from the serial. An invalid serial, or no matching entry, gives the
                // resource text GeraetetypUnbekannt. TryFindResource returns null when the key is
                // not found, and the as cast also yields null if the resource is not a string.
                KwlSerial serialObj = new KwlSerial(this._kwlInputSerial);

                if (!serialObj.IsSerialValid)
                    return App.Instance.TryFindResource("GeraetetypUnbekannt") as string;

                foreach(KwlDataset.ExportDataStructure dataset in this.KwlWerkeinstellung.Data.Datensatz)
                {
                    if (dataset.ArtikelnummerAlsTeilDerSeriennummer == serialObj.PartNumberFromSerial)
                        return dataset.GeraeteName;
                }

                return App.Instance.TryFindResource("GeraetetypUnbekannt") as string;
            }
        }

        public bool IsKwlInputSerialAndTypeValid
        {
            get
            {
                // Both checks run on every read. Because of the &&, the dataset check and its
                // KwlTypeFromSerial notification are skipped when the serial itself is invalid.
                return (this.IsKwlInputSerialValid && this.IsKwlTypeFromSerialValid);
            }
        }

        //This Property holds a selected Parameter.
        //The view has data binding to this parameter and will show the content of the Parameter.
        //Additionally the view will add this parameter to the view stack. The last element of the view stack is also displayed.
        public ParameterBase SelectedParameter
        {
            get { return _selectedParameter; }
            // Null is ignored here. Code that must clear the selection therefore writes
            // _selectedParameter directly and raises the notification itself, as
            // DeviceConnectionLost, PopMenueStack and the Back handler do.
            set
            {
                //Take the newly selected Element as current Element.
                if (value != null)
                {
                    this._selectedParameter = value;

                    // For a non-null value EditParameter becomes a ShallowCopy of it, except for
                    // the four schedule edit types outside day selection. Those keep the existing
                    // EditParameter, so the copy made when the schedule was opened survives every
                    // step that reselects the same parameter, and with it the ViewState the
                    // commands set on it. The two copy types and all other types always get a
                    // fresh copy. Example: reselecting a ParameterScheduleOldEdit whose ViewState
                    // is EDIT_VALUES leaves EditParameter untouched.
                    if (SelectedParameter.GetType() == typeof(ParameterScheduleOldEdit))
                    {
                        if (((ParameterScheduleOldEdit)_selectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            EditParameter = _selectedParameter.ShallowCopy();
                        }
                    }
                    else if (SelectedParameter.GetType() == typeof(ParameterScheduleNewEdit))
                    {
                        if (((ParameterScheduleNewEdit)_selectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            EditParameter = _selectedParameter.ShallowCopy();
                        }
                    }
                    else if (SelectedParameter.GetType() == typeof(ParameterScheduleOldZoneEdit))
                    {
                        if (((ParameterScheduleOldZoneEdit)_selectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            EditParameter = _selectedParameter.ShallowCopy();
                        }
                    }
                    else if (SelectedParameter.GetType() == typeof(ParameterScheduleNewZoneEdit))
                    {
                        if (((ParameterScheduleNewZoneEdit)_selectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            EditParameter = _selectedParameter.ShallowCopy();
                        }
                    }
                    else if (SelectedParameter.GetType() == typeof(ParameterScheduleOldCopy))
                        EditParameter = _selectedParameter.ShallowCopy();
                    else if (SelectedParameter.GetType() == typeof(ParameterScheduleNewCopy))
                        EditParameter = _selectedParameter.ShallowCopy();
                    else
                        EditParameter = _selectedParameter.ShallowCopy();
                    ///IMPORTANT!
                    ///We have to delete the previously selected children before the new children can be read.
                    ///There is already a lot GUI data connected to this list, so we do not want explicitly delete
                    ///the entries of the list. Therefore we 'forget' our selected children. In this way GUI data connection
                    ///will be switched to the new selected children. The list of selected children is automatically renewed when
                    ///the property ChildrenOfSelectedParameter will be called.
                    this._childrenOfSelectedParameter = null;
                    // Only SelectedParameter and IsOkButtonVisible are raised here; callers that
                    // move through the stack raise IsBackButtonVisible and IsHomeButtonVisible
                    // themselves.
                    OnPropertyChanged("SelectedParameter");
                    OnPropertyChanged("IsOkButtonVisible");
                }
            }
        }

        /// <summary>
        /// Set by the Edit path for a ParameterGroupWithMsgAndAction. The OK, Back and Home
        /// handlers read its ViewState to decide which message or group screen comes next.
        /// </summary>
        public ParameterBase ParameterToExitFirst
        {
            get { return _parameterToExitFirst; }
            set
            {
                this._parameterToExitFirst = value;
                OnPropertyChanged("ParameterToExitFirst");
            }
        }

        public ParameterValueState SelectedValueString
        {
            get { return _selectedValueString; }
            set
            {
                _selectedValueString = value;
                OnPropertyChanged("SelectedValueString");
            }
        }

        /// <summary>
        /// Replacing a work object through these setters swaps the instance that later schedule
        /// steps read and hand over as StoreZp.
        /// </summary>
        public ZeitprogrammOldEdit SelectedOldZp
        {
            get { return _selectedOldZp; }
            set
            {
                _selectedOldZp = value;
                OnPropertyChanged("SelectedOldZp");
            }
        }

        public ZeitprogrammNewEdit SelectedNewZp
        {
            get { return _selectedNewZp; }
            set
            {
                _selectedNewZp = value;
                OnPropertyChanged("SelectedNewZp");
            }
        }

        /// <summary>
        /// Home is hidden at the root, whenever a connection screen is anywhere in the stack, and
        /// when the first enumerated stack entry is a message screen. Example: the start stack of
        /// Home plus Connection has a count of 2 but contains the connection screen, so the button
        /// stays hidden until connecting pops that screen.
        /// </summary>
        public bool IsHomeButtonVisible
        {
            get
            {
                if (this.ViewStack.Count > 1 )
                {
                    // The foreach returns on the first match, so it acts as an any-check over all
                    // stack entries.
                    foreach (ViewTypeViewModelBase vm in this.ViewStack.Where(x => x.GetType() == typeof(ConnectionViewTypeViewModel)))
                    {
                        return false;
                    }

                    if(this.ViewStack.First().GetType() == typeof(MessageViewTypeViewModel))
                        return false;
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Same rules as Home without the message check, so Back stays visible on a message screen
        /// and the user can leave it.
        /// </summary>
        public bool IsBackButtonVisible
        {
            get
            {
                if (this.ViewStack.Count > 1)
                {
                    foreach (ViewTypeViewModelBase vm in this.ViewStack.Where(x => x.GetType() == typeof(ConnectionViewTypeViewModel)))
                    {
                        return false;
                    }
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Decides from the exact runtime type of SelectedParameter, so a subclass of a listed type
        /// does not match its branch. ParameterFloat asks its edit copy for an
        /// IsLocalOkButtonVisible value and uses it only when that value is a bool; otherwise OK is
        /// visible. With no selection, or with an unlisted type, the result is false, except that
        /// an unlisted type gives true while the first enumerated stack entry is a message screen.
        /// </summary>
        public bool IsOkButtonVisible
        {
            get
            {
                if(this.SelectedParameter != null)
                {
                    if (this.SelectedParameter.GetType() == typeof(ParameterFloat))
                    {
                        if(this.EditParameter != null)
                        {
                            object obj = ((ParameterFloat)this.EditParameter).GetProperty("IsLocalOkButtonVisible");
                            if (obj != null)
                            {
                                if (obj.GetType() == typeof(bool))
                                    return Convert.ToBoolean(obj);

                                return true;
                            }
                        }
                        return true;
                    }
                    else if (this.SelectedParameter.GetType() == typeof(ParameterString))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterBinary))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterInbetriebnahmeAbschluss))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterFloatWithMinMaxDependency))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterMultiState))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterTimeZoneSelection))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterMultiStateWithEnterMsg))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterVirtualMultiState))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterVirtualMultiStateBetriebsart))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterVirtualMultiStateWithConfirmation))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterVirtualFloat))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterDataset))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterTime))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterDate))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterFerienDatum))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterIpAdr))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldEdit))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewEdit))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldZoneEdit))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewZoneEdit))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldShow))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewShow))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldZoneShow))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewZoneShow))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldCopy))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewCopy))
                        return true;
                    else if (ViewStack.First().GetType() == typeof(MessageViewTypeViewModel))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterCodeInput))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterEnOceanDeviceEdit))
                        return true;
                    else if (this.SelectedParameter.GetType() == typeof(ParameterEnOceanAnlernmodus))
                    {
                        // A learn-mode parameter shows OK on the screens pushed by StartManualEEp
                        // and ChangeName; on its own screen IsTeachInOkVisible decides.
                        if (ViewStack.First().GetType() == typeof(ParameterEnOceanEEpEditViewTypeViewModel))
                            return true;
                        else if (ViewStack.First().GetType() == typeof(ParameterEnOceanNameEditViewTypeViewModel))
                            return true;
                        return ((ParameterEnOceanAnlernmodus)this.SelectedParameter).IsTeachInOkVisible();
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            // The setter stores nothing. It compares the value with the computed result and raises
            // the notification only when they differ, which makes the bindings read the getter
            // again.
            set
            {
                if(this.IsOkButtonVisible != value)
                    OnPropertyChanged("IsOkButtonVisible");
            }
        }

        /// <summary>
        /// Runs the store sequence on a separate task and returns at once, so callers go on popping
        /// screens while the device stores. The task shows SubmitDoneVisibility, stores to flash,
        /// waits 2 s, stores to NV-RAM, waits 2 s and hides it again. The indicator is therefore
        /// shown for at least 4 s plus the time of the two store calls.
        /// </summary>
        public void StoreData()
        {
            Task.Factory.StartNew((vm) =>
            {
                SubmitDoneVisibility = true;
                KwlModel.StoreParameterToFlash();
                Thread.Sleep(2000);
                KwlModel.StoreParameterToNVRam();
                Thread.Sleep(2000);
                SubmitDoneVisibility = false;
            }, this);
        }

        public BindingList<ParameterBase> ChildrenOfSelectedParameter
        {
            get
            {
                // Built lazily: the selection setter and the navigation handlers set the list to
                // null, and the next read rebuilds it from CompleteParameterList. An entry is
                // taken when it is visible and either shares the selected GroupId without being
                // one of the four group types, or has the selected GroupId as its BaseGroupId.
                // With no selection the rebuilt list stays empty.
                if (_childrenOfSelectedParameter == null)
                {
                    UInt16 sortIndexCount = 0;
                    this._childrenOfSelectedParameter = new BindingList<ParameterBase>();
                    if (this.SelectedParameter != null)
                    {
                        foreach (ParameterBase entry in this.KwlModel.CompleteParameterList.Where(x => (x.GroupId == SelectedParameter.GroupId && x.GetType() != typeof(ParameterGroup) &&
                                                                                                        x.GetType() != typeof(ParameterVirtualGroup) && x.GetType() != typeof(ParameterGroupWithMsgAndAction) &&
                                                                                                        x.GetType() != typeof(ParameterGroupWithEnterMsgIfDisabled)) || x.BaseGroupId == SelectedParameter.GroupId))
                        {
                            if (entry.IsElementVisible == true)
                            {
                                // SortIndex numbers the taken entries from 0 in list order, and
                                // hidden entries take no number. Example: visible, hidden, visible
                                // gets SortIndex 0 and 1, while the hidden entry keeps whatever
                                // SortIndex it had before.
                                entry.SortIndex = sortIndexCount;
                                sortIndexCount++;
                                this._childrenOfSelectedParameter.Add(entry);
                                // These notifications are raised once per added entry, not once
                                // after the loop.
                                OnPropertyChanged("SortIndex");
                                OnPropertyChanged("ChildrenOfSelectedParameter");
                            }

                        }
                    }
                }
                return this._childrenOfSelectedParameter;
            }

            set
            {
                this._childrenOfSelectedParameter = value;
                this.OnPropertyChanged("ChildrenOfSelectedParameter");
            }
        }

        public BindingList<ParameterBase> RootGroupsParameter
        {
            get
            {
                // Root groups are the entries with GroupId 0. The list is built once and is not
                // rebuilt unless the setter replaces it, so later visibility changes do not reach
                // it.
                if (_rootGroupsParameter == null)
                {
                    this._rootGroupsParameter = new BindingList<ParameterBase>();

                    foreach (ParameterBase entry in this.KwlModel.CompleteParameterList.Where(x => x.GroupId == 0))
                        this._rootGroupsParameter.Add(entry);
                }
                return this._rootGroupsParameter;
            }

            set
            {
                this._rootGroupsParameter = value;
                this.OnPropertyChanged("RootGroupsParameter");
            }
        }

        public BindingList<ParameterBase> HomeLeftGroupsParameter
        {
            get
            {
                if (_homeLeftGroupsParameter == null)
                {
                    this._homeLeftGroupsParameter = new BindingList<ParameterBase>();
                    // The left and right home columns take the entries whose BaseGroupId is 1 and
                    // 2. Unlike the child and group lists they do not filter on IsElementVisible.
                    foreach (ParameterBase entry in this.KwlModel.CompleteParameterList.Where(x => x.BaseGroupId == 1))
                        this._homeLeftGroupsParameter.Add(entry);
                }
                return this._homeLeftGroupsParameter;
            }

            set
            {
                this._homeLeftGroupsParameter = value;
                this.OnPropertyChanged("HomeLeftGroupsParameter");
            }
        }

        public BindingList<ParameterBase> HomeRightGroupsParameter
        {
            get
            {
                if (_homeRightGroupsParameter == null)
                {
                    this._homeRightGroupsParameter = new BindingList<ParameterBase>();

                    foreach (ParameterBase entry in this.KwlModel.CompleteParameterList.Where(x => x.BaseGroupId == 2))
                        this._homeRightGroupsParameter.Add(entry);
                }
                // Every read of the right column resets the group list through its setter, which
                // raises ParameterGroupsParameter so that list is rebuilt for the current
                // selection. This happens on every read, not only on the first build.
                this.ParameterGroupsParameter = null;
                return this._homeRightGroupsParameter;
            }

            set
            {
                this._homeRightGroupsParameter = value;
                this.OnPropertyChanged("HomeRightGroupsParameter");
            }
        }

        public BindingList<ParameterBase> ParameterGroupsParameter
        {
            get
            {
                // Rebuilt on the first read after a reset. It takes the visible entries whose
                // BaseGroupId is the selected GroupId and that are flagged IsVirtualGroup or are
                // one of the four group types. With no selection the rebuilt list stays empty.
                if (this._parameterGroupsParameter == null)
                {
                    this._parameterGroupsParameter = new BindingList<ParameterBase>();
                    if (this.SelectedParameter != null)
                    {
                        foreach (ParameterBase entry in this.KwlModel.CompleteParameterList.Where(x => x.BaseGroupId == SelectedParameter.GroupId &&
                                                                                                       (x.IsVirtualGroup == true || (x.GetType() == typeof(ParameterGroup) ||
                                                                                                        x.GetType() == typeof(ParameterVirtualGroup) || x.GetType() == typeof(ParameterGroupWithEnterMsgIfDisabled)) ||
                                                                                                        x.GetType() == typeof(ParameterGroupWithMsgAndAction))))
                        {
                            if (entry.IsElementVisible == true)
                                this._parameterGroupsParameter.Add(entry);
                        }
                    }
                }
                return this._parameterGroupsParameter;
            }
            set
            {
                this._parameterGroupsParameter = value;
                this.OnPropertyChanged("ParameterGroupsParameter");
            }
        }

        /// <summary>
        /// The setter raises only ViewStack, not SelectedView or the button flags.
        /// </summary>
        public ObservableStack<ViewTypeViewModelBase> ViewStack
        {
            get { return _viewStack; }
            set
            {
                _viewStack = value;
                OnPropertyChanged("ViewStack");
            }
        }

        /// <summary>
        /// The screen shown is the top of the stack. PopMenueStack never pops the last entry, so
        /// the home screen stays at the bottom.
        /// </summary>
        public ViewModelBase SelectedView
        {
            get
            {
                return ViewStack.Peek();
            }
        }

        /// <summary>
        /// Editable copy of the selection, made by the SelectedParameter setter. Editors change it
        /// and OK writes from it in most branches. It raises no notification itself, so
        /// CmdEditParameter raises EditParameter after each increment or decrement.
        /// </summary>
        public ParameterBase EditParameter { get; set; }

        private RelayCommand editParameterCommand;

        public ICommand EditParameterCommand
        {
            get
            {
                if (editParameterCommand == null)
                {
                    // Created on first read and reused afterwards. The second lambda is the
                    // CanExecute check, which lets the increment and decrement buttons disable at
                    // their limits.
                    editParameterCommand = new RelayCommand(param => this.CmdEditParameter(param), param => CanCmdEditParameter(param));
                }

                return editParameterCommand;
            }
        }

        /// <summary>
        /// Handles the value editors' commands. IncrementTempValue and DecrementTempValue step the
        /// edit copy. Inherit is the OK action: it branches on the exact type of the edit copy to
        /// write a value, to advance a multi-step editor or to show a confirmation. When the edit
        /// copy is not an EditableParameterBase, Inherit falls to the final branch, which handles
        /// only the message-based group types on SelectedParameter.
        /// </summary>
        private void CmdEditParameter(object parameter)
        {
            string cmd = parameter.ToString();
            if (cmd.Equals("IncrementTempValue"))
            {
                // The as cast yields null when EditParameter is not editable. The var pattern
                // always matches, so the null test is what skips the step.
                if (this.EditParameter as EditableParameterBase is var item && item != null)
                {
                    item.ValueIncrement();
                    OnPropertyChanged("EditParameter");
                }
            }
            else if (cmd.Equals("DecrementTempValue"))
            {
                if (this.EditParameter as EditableParameterBase is var item && item != null)
                {
                    item.ValueDecrement();
                    OnPropertyChanged("EditParameter");
                }
            }
            else if (cmd.Equals("Inherit"))
            {
                if (this.EditParameter as EditableParameterBase is var parameter_ && parameter_ != null)
                {
                    // ParameterVirtualMultiStateBetriebsart: the picked key is set first, so
                    // CheckEcoBeforeChange judges the new value. If that check returns true, the
                    // first OK pushes a message screen and the second OK, given on that screen,
                    // writes, stores and pops twice to leave both the message and the editor.
                    // Otherwise a single OK writes, stores and pops once.
                    if (parameter_.GetType() == typeof(ParameterVirtualMultiStateBetriebsart))
                    {
                        parameter_.RawValue = this.SelectedValueString.Key;
                        if (((ParameterVirtualMultiStateBetriebsart)parameter_).CheckEcoBeforeChange())
                        {
                            if (ViewStack.First().GetType() == typeof(MessageViewTypeViewModel))
                            {
                                KwlModel.WriteParameterToDevice(parameter_);
                                StoreData();
                                PopMenueStack();
                                PopMenueStack();
                                // The selection is cleared through the field because the setter
                                // ignores null, and all three button states are raised because the
                                // stack lost two entries.
                                this._selectedParameter = null;
                                this.OnPropertyChanged("SelectedParameter");
                                this.OnPropertyChanged("IsOkButtonVisible");
                                this.OnPropertyChanged("IsBackButtonVisible");
                                this.OnPropertyChanged("IsHomeButtonVisible");
                                return;
                            }
                            else 
                            {
                                // For key "4" the message text is replaced with the resource text
                                // LuftausgleichMeldung before the message screen is pushed; other
                                // keys keep the parameter's existing ActualMessage.
                                if (parameter_.RawValue == "4") ((ParameterVirtualMultiStateBetriebsart)SelectedParameter).ActualMessage = App.Instance.TryFindResource("LuftausgleichMeldung") as string;
                                ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                                this.OnPropertyChanged("IsOkButtonVisible");
                                this.OnPropertyChanged("IsHomeButtonVisible");
                                return;
                            }
                        }
                        else
                        {
                            this.KwlModel.WriteParameterToDevice(parameter_);
                            StoreData();
                            PopMenueStack();
                            this._selectedParameter = null;
                            this.OnPropertyChanged("SelectedParameter");
                            this.OnPropertyChanged("IsOkButtonVisible");
                            this.OnPropertyChanged("IsBackButtonVisible");
                            this.OnPropertyChanged("IsHomeButtonVisible");
                            return;
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterEnOceanDeviceEdit))
                    {
                        // A device edit acts on OK here only while the name editor is the first
                        // stack entry: it sends SubmitSensorName with SelectedParameter, pops the
                        // name editor and stores. On any other screen this type matches nothing in
                        // the chain starting below, so it reaches the generic tail, which writes
                        // the edit copy, stores and pops.
                        if (ViewStack.First().GetType() == typeof(ParameterEnOceanNameEditViewTypeViewModel))
                        {
                            ((ParameterEnOceanDeviceEdit)SelectedParameter).ParameterCommand = "SubmitSensorName";
                            this.KwlModel.WriteParameterToDevice(SelectedParameter as ParameterEnOceanDeviceEdit);
                            PopMenueStack();
                            StoreData();
                            this.OnPropertyChanged("IsOkButtonVisible");
                            return;
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterEnOceanAnlernmodus))
                    {
                        // Learn mode sends one of three commands chosen by the first stack entry:
                        // SubmitEEpData on the StartManualEEp screen, SubmitSensorName on the
                        // ChangeName screen, otherwise SaveDeviceData, which is the only one
                        // followed by StoreData. Each writes SelectedParameter, not the edit copy,
                        // pops one screen and returns.
                        if (ViewStack.First().GetType() == typeof(ParameterEnOceanEEpEditViewTypeViewModel))
                        {
                            ((ParameterEnOceanAnlernmodus)SelectedParameter).ParameterCommand = "SubmitEEpData";
                            this.KwlModel.WriteParameterToDevice(SelectedParameter as ParameterEnOceanAnlernmodus);
                            this.PopMenueStack();
                            this.OnPropertyChanged("IsOkButtonVisible");
                            return;
                        }
                        else if (ViewStack.First().GetType() == typeof(ParameterEnOceanNameEditViewTypeViewModel))
                        {
                            ((ParameterEnOceanAnlernmodus)SelectedParameter).ParameterCommand = "SubmitSensorName";
                            this.KwlModel.WriteParameterToDevice(SelectedParameter as ParameterEnOceanAnlernmodus);
                            this.PopMenueStack();
                            this.OnPropertyChanged("IsOkButtonVisible");
                            return;
                        }
                        else
                        {
                            ((ParameterEnOceanAnlernmodus)SelectedParameter).ParameterCommand = "SaveDeviceData";
                            this.KwlModel.WriteParameterToDevice(SelectedParameter as ParameterEnOceanAnlernmodus);
                            this.StoreData();
                            this.PopMenueStack();
                            this.OnPropertyChanged("IsOkButtonVisible");
                            return;
                        }
                    }
                    // A second if-chain starts here, so any type not returned from above is tested
                    // again. ParameterString writes SelectedParameter rather than the edit copy,
                    // then pops and stores.
                    if (parameter_.GetType() == typeof(ParameterString))
                    {
                        this.KwlModel.WriteParameterToDevice(SelectedParameter as ParameterString);
                        this.PopMenueStack();
                        this.StoreData();
                        this.OnPropertyChanged("IsOkButtonVisible");
                        return;
                    }
                    else if (parameter_.GetType() == typeof(ParameterScheduleOldEdit))
                    {
                        // ParameterScheduleOldEdit moves through a state machine kept in
                        // ViewState. DAY_SELECTION loads the work object and opens the value
                        // editor. EDIT_VALUES builds the plot from the work object's day and opens
                        // it. EDIT_SINGLE_VALUE applies one change and returns to the editor.
                        // SHOW_PLOT writes the schedule and leaves. The edit copy's ViewState is
                        // the one tested, which is why the SelectedParameter setter keeps that
                        // copy across these steps.
                        if (((ParameterScheduleOldEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            // Clones of the current day and of the chosen days go into
                            // SelectedOldZp, and the value edits that follow change SelectedOldZp.
                            // FillVentStepSelectionWithoutZone is the non-zone variant, matching
                            // IsZonenbetrieb set to false; the zone types call the WithZone
                            // variant.
                            SelectedOldZp.Tag = ((ParameterScheduleOldEdit)parameter_).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedOldZp.AuswahlTage = ((ParameterScheduleOldEdit)parameter_).AuswahlTageBoolean.DeepClone();
                            SelectedOldZp.FillVentStepSelectionWithoutZone();
                            ((ParameterScheduleOldEdit)parameter_).IsZonenbetrieb = false;
                            ((ParameterScheduleOldEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ((ParameterScheduleOldEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ViewStack.Push(new ParameterZpOldEditViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else if (((ParameterScheduleOldEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES)
                        {
                            ((ParameterScheduleOldEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterScheduleOldEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterScheduleOldEdit)SelectedParameter).CreateGraphDataFromSchedule(SelectedOldZp.Tag);
                            // ViewState is moved to SHOW_PLOT on both the edit copy and the
                            // selection before the plot is built, so Back on the plot screen finds
                            // SHOW_PLOT on the selection.
                            ViewStack.Push(new ParameterZpOldShowViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else if (((ParameterScheduleOldEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE)
                        {
                            // SelectedElementType was set by the ChangeView command that opened
                            // the single-value screen. Start and end times go through
                            // SetzeZeitImZeitprogramm, the Luftstufe entries through
                            // SetzeLuftstufeImZeitprogramm, and any other value changes nothing
                            // before the screen is popped.
                            switch (SelectedOldZp.SelectedElementType)
                            {
                                case ZpOldSelectedElementType.StartZeitSeg1:
                                case ZpOldSelectedElementType.StartZeitSeg2:
                                case ZpOldSelectedElementType.StartZeitSeg3:
                                case ZpOldSelectedElementType.StartZeitSeg4:
                                case ZpOldSelectedElementType.EndZeitSeg1:
                                case ZpOldSelectedElementType.EndZeitSeg2:
                                case ZpOldSelectedElementType.EndZeitSeg3:
                                case ZpOldSelectedElementType.EndZeitSeg4:
                                    SelectedOldZp.SetzeZeitImZeitprogramm();
                                    break;

                                case ZpOldSelectedElementType.LuftstufeSeg1:
                                case ZpOldSelectedElementType.LuftstufeSeg2:
                                case ZpOldSelectedElementType.LuftstufeSeg3:
                                case ZpOldSelectedElementType.LuftstufeSeg4:
                                    SelectedOldZp.SetzeLuftstufeImZeitprogramm();
                                    break;
                                default:
                                    break;
                            }
                            // Popping returns to the value editor; ViewState goes back to
                            // EDIT_VALUES so the next OK moves on to the plot.
                            PopMenueStack();
                            ((ParameterScheduleOldEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                        }
                        else if (((ParameterScheduleOldEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT)
                        {
                            ((ParameterScheduleOldEdit)parameter_).StoreZp = SelectedOldZp;
                            // The work object is handed over as StoreZp before the write.
                            // Afterwards screens are popped while the top screen's parameter is
                            // still this schedule type, and each such parameter has its selection
                            // cleared. Example: Home, group, day selection, value editor, plot
                            // gives three pops (plot, editor, day selection) and stops on the
                            // group screen.
                            this.KwlModel.WriteParameterToDevice(parameter_);
                            StoreData();
                            this.SelectedParameter = null;
                            do
                            {
                                this.PopMenueStack();
                                this.SelectedParameter = ViewStack.Peek().Parameter;
                                if(this.SelectedParameter.GetType() == typeof(ParameterScheduleOldEdit))
                                    ((ParameterScheduleOldEdit)this.SelectedParameter).ClearSelection();
                            } while (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldEdit));
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterScheduleNewEdit))
                    {
                        // ParameterScheduleNewEdit follows the same state machine with
                        // SelectedNewZp; its single values are six start times and six mode
                        // segments instead of start times, end times and Luftstufe entries.
                        if (((ParameterScheduleNewEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            SelectedNewZp.Tag = ((ParameterScheduleNewEdit)parameter_).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedNewZp.AuswahlTage = ((ParameterScheduleNewEdit)parameter_).AuswahlTageBoolean.DeepClone();
                            SelectedNewZp.FillVentStepSelectionWithoutZone();
                            ((ParameterScheduleNewEdit)parameter_).IsZonenbetrieb = false;
                            ((ParameterScheduleNewEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ((ParameterScheduleNewEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ViewStack.Push(new ParameterZpNewEditViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else if (((ParameterScheduleNewEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES)
                        {
                            ((ParameterScheduleNewEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterScheduleNewEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterScheduleNewEdit)SelectedParameter).CreateGraphDataFromSchedule(SelectedNewZp.Tag);
                            ViewStack.Push(new ParameterZpNewShowViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else if (((ParameterScheduleNewEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE)
                        {
                            // Start times go through SetzeZeitImZeitprogramm and mode segments
                            // through SetzeModusImZeitprogramm; any other element type changes
                            // nothing.
                            switch (SelectedNewZp.SelectedElementType)
                            {
                                case ZpNewSelectedElementType.StartZeitSeg1:
                                case ZpNewSelectedElementType.StartZeitSeg2:
                                case ZpNewSelectedElementType.StartZeitSeg3:
                                case ZpNewSelectedElementType.StartZeitSeg4:
                                case ZpNewSelectedElementType.StartZeitSeg5:
                                case ZpNewSelectedElementType.StartZeitSeg6:
                                    SelectedNewZp.SetzeZeitImZeitprogramm();
                                    break;

                                case ZpNewSelectedElementType.ZpModusSeg1:
                                case ZpNewSelectedElementType.ZpModusSeg2:
                                case ZpNewSelectedElementType.ZpModusSeg3:
                                case ZpNewSelectedElementType.ZpModusSeg4:
                                case ZpNewSelectedElementType.ZpModusSeg5:
                                case ZpNewSelectedElementType.ZpModusSeg6:
                                    SelectedNewZp.SetzeModusImZeitprogramm();
                                    break;
                                default:
                                    break;
                            }
                            PopMenueStack();
                            ((ParameterScheduleNewEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                        }
                        else if (((ParameterScheduleNewEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT)
                        {
                            ((ParameterScheduleNewEdit)parameter_).StoreZp = SelectedNewZp;
                            // Same write-and-unwind as the old schedule: store, then pop until the
                            // top screen no longer carries a ParameterScheduleNewEdit.
                            this.KwlModel.WriteParameterToDevice(parameter_);
                            StoreData();
                            this.SelectedParameter = null;
                            do
                            {
                                this.PopMenueStack();
                                this.SelectedParameter = ViewStack.Peek().Parameter;
                                if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewEdit))
                                    ((ParameterScheduleNewEdit)this.SelectedParameter).ClearSelection();
                            } while (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewEdit));
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterScheduleOldZoneEdit))
                    {
                        // Zone variant of the old schedule: the steps are the same, but the work
                        // object is filled with the WithZone choices and IsZonenbetrieb is set to
                        // true.
                        if (((ParameterScheduleOldZoneEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            SelectedOldZp.Tag = ((ParameterScheduleOldZoneEdit)parameter_).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedOldZp.AuswahlTage = ((ParameterScheduleOldZoneEdit)parameter_).AuswahlTageBoolean.DeepClone();
                            SelectedOldZp.FillVentStepSelectionWithZone();
                            ((ParameterScheduleOldZoneEdit)parameter_).IsZonenbetrieb = true;
                            ((ParameterScheduleOldZoneEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ((ParameterScheduleOldZoneEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ViewStack.Push(new ParameterZpOldEditViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else if (((ParameterScheduleOldZoneEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES)
                        {
                            ((ParameterScheduleOldZoneEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterScheduleOldZoneEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterScheduleOldZoneEdit)this.SelectedParameter).CreateGraphDataFromSchedule(SelectedOldZp.Tag);
                            ViewStack.Push(new ParameterZpOldShowViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else if (((ParameterScheduleOldZoneEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE)
                        {
                            switch (SelectedOldZp.SelectedElementType)
                            {
                                case ZpOldSelectedElementType.StartZeitSeg1:
                                case ZpOldSelectedElementType.StartZeitSeg2:
                                case ZpOldSelectedElementType.StartZeitSeg3:
                                case ZpOldSelectedElementType.StartZeitSeg4:
                                case ZpOldSelectedElementType.EndZeitSeg1:
                                case ZpOldSelectedElementType.EndZeitSeg2:
                                case ZpOldSelectedElementType.EndZeitSeg3:
                                case ZpOldSelectedElementType.EndZeitSeg4:
                                    SelectedOldZp.SetzeZeitImZeitprogramm();
                                    break;

                                case ZpOldSelectedElementType.LuftstufeSeg1:
                                case ZpOldSelectedElementType.LuftstufeSeg2:
                                case ZpOldSelectedElementType.LuftstufeSeg3:
                                case ZpOldSelectedElementType.LuftstufeSeg4:
                                    SelectedOldZp.SetzeLuftstufeImZeitprogramm();
                                    break;
                                default:
                                    break;
                            }
                            PopMenueStack();
                            ((ParameterScheduleOldZoneEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                        }
                        else if (((ParameterScheduleOldZoneEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT)
                        {
                            ((ParameterScheduleOldZoneEdit)parameter_).StoreZp = SelectedOldZp;
                            // Write and unwind as above, until the top screen no longer carries a
                            // ParameterScheduleOldZoneEdit.
                            this.KwlModel.WriteParameterToDevice(parameter_);
                            StoreData();
                            this.SelectedParameter = null;
                            do
                            {
                                this.PopMenueStack();
                                this.SelectedParameter = ViewStack.Peek().Parameter;
                                if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldZoneEdit))
                                    ((ParameterScheduleOldZoneEdit)this.SelectedParameter).ClearSelection();
                            } while (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldZoneEdit));
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterScheduleNewZoneEdit))
                    {
                        // Zone variant of the new schedule: same steps with SelectedNewZp,
                        // WithZone choices and IsZonenbetrieb true.
                        if (((ParameterScheduleNewZoneEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            SelectedNewZp.Tag = ((ParameterScheduleNewZoneEdit)parameter_).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedNewZp.AuswahlTage = ((ParameterScheduleNewZoneEdit)parameter_).AuswahlTageBoolean.DeepClone();
                            SelectedNewZp.FillVentStepSelectionWithZone();
                            ((ParameterScheduleNewZoneEdit)parameter_).IsZonenbetrieb = true;
                            ((ParameterScheduleNewZoneEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ((ParameterScheduleNewZoneEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ViewStack.Push(new ParameterZpNewEditViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else if (((ParameterScheduleNewZoneEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES)
                        {
                            ((ParameterScheduleNewZoneEdit)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterScheduleNewZoneEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterScheduleNewZoneEdit)SelectedParameter).CreateGraphDataFromSchedule(SelectedNewZp.Tag);
                            ViewStack.Push(new ParameterZpNewShowViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else if (((ParameterScheduleNewZoneEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE)
                        {
                            switch (SelectedNewZp.SelectedElementType)
                            {
                                case ZpNewSelectedElementType.StartZeitSeg1:
                                case ZpNewSelectedElementType.StartZeitSeg2:
                                case ZpNewSelectedElementType.StartZeitSeg3:
                                case ZpNewSelectedElementType.StartZeitSeg4:
                                case ZpNewSelectedElementType.StartZeitSeg5:
                                case ZpNewSelectedElementType.StartZeitSeg6:
                                    SelectedNewZp.SetzeZeitImZeitprogramm();
                                    break;

                                case ZpNewSelectedElementType.ZpModusSeg1:
                                case ZpNewSelectedElementType.ZpModusSeg2:
                                case ZpNewSelectedElementType.ZpModusSeg3:
                                case ZpNewSelectedElementType.ZpModusSeg4:
                                case ZpNewSelectedElementType.ZpModusSeg5:
                                case ZpNewSelectedElementType.ZpModusSeg6:
                                    SelectedNewZp.SetzeModusImZeitprogramm();
                                    break;
                                default:
                                    break;
                            }
                            PopMenueStack();
                            ((ParameterScheduleNewZoneEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                        }
                        else if (((ParameterScheduleNewZoneEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT)
                        {
                            ((ParameterScheduleNewZoneEdit)parameter_).StoreZp = SelectedNewZp;
                            // Write and unwind as above, until the top screen no longer carries a
                            // ParameterScheduleNewZoneEdit.
                            this.KwlModel.WriteParameterToDevice(parameter_);
                            StoreData();
                            this.SelectedParameter = null;
                            do
                            {
                                this.PopMenueStack();
                                this.SelectedParameter = ViewStack.Peek().Parameter;
                                if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewZoneEdit))
                                    ((ParameterScheduleNewZoneEdit)this.SelectedParameter).ClearSelection();
                            } while (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewZoneEdit));
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterScheduleOldShow))
                    {
                        // Show-only schedules have two steps. From day selection the work object
                        // is loaded and the plot opened directly, without the value editor. Any
                        // later OK only unwinds the screens carrying this type and writes nothing
                        // to the device.
                        if (((ParameterScheduleOldEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            SelectedOldZp.Tag = ((ParameterScheduleOldEdit)parameter_).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedOldZp.AuswahlTage = ((ParameterScheduleOldEdit)parameter_).AuswahlTageBoolean.DeepClone();
                            SelectedOldZp.FillVentStepSelectionWithoutZone();
                            ((ParameterScheduleOldShow)parameter_).IsZonenbetrieb = false;
                            ((ParameterScheduleOldEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterScheduleOldEdit)this.SelectedParameter).CreateGraphDataFromSchedule(SelectedOldZp.Tag);
                            ViewStack.Push(new ParameterZpOldShowViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else
                        {
                            this.SelectedParameter = null;
                            do
                            {
                                this.PopMenueStack();
                                this.SelectedParameter = ViewStack.Peek().Parameter;

                            } while (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldShow));
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterScheduleNewShow))
                    {
                        // Same two steps for the new show-only schedule, using SelectedNewZp.
                        if (((ParameterScheduleNewEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            SelectedNewZp.Tag = ((ParameterScheduleNewEdit)parameter_).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedNewZp.AuswahlTage = ((ParameterScheduleNewEdit)parameter_).AuswahlTageBoolean.DeepClone();
                            SelectedNewZp.FillVentStepSelectionWithoutZone();
                            ((ParameterScheduleNewShow)parameter_).IsZonenbetrieb = false;
                            ((ParameterScheduleNewEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterScheduleNewEdit)this.SelectedParameter).CreateGraphDataFromSchedule(SelectedNewZp.Tag);
                            ViewStack.Push(new ParameterZpNewShowViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else
                        {
                            this.SelectedParameter = null;
                            do
                            {
                                this.PopMenueStack();
                                this.SelectedParameter = ViewStack.Peek().Parameter;

                            } while (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewShow));
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterScheduleOldZoneShow))
                    {
                        // Zone show variant of the old schedule: same two steps, with WithZone
                        // choices and IsZonenbetrieb true.
                        if (((ParameterScheduleOldEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            SelectedOldZp.Tag = ((ParameterScheduleOldEdit)parameter_).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedOldZp.AuswahlTage = ((ParameterScheduleOldEdit)parameter_).AuswahlTageBoolean.DeepClone();
                            SelectedOldZp.FillVentStepSelectionWithZone();
                            ((ParameterScheduleOldZoneShow)parameter_).IsZonenbetrieb = true;
                            ((ParameterScheduleOldEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterScheduleOldEdit)this.SelectedParameter).CreateGraphDataFromSchedule(SelectedOldZp.Tag);
                            ViewStack.Push(new ParameterZpOldShowViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else
                        {
                            this.SelectedParameter = null;
                            do
                            {
                                this.PopMenueStack();
                                this.SelectedParameter = ViewStack.Peek().Parameter;

                            } while (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldZoneShow));
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterScheduleNewZoneShow))
                    {
                        // Zone show variant of the new schedule: same two steps, with WithZone
                        // choices and IsZonenbetrieb true.
                        if (((ParameterScheduleNewEdit)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION)
                        {
                            SelectedNewZp.Tag = ((ParameterScheduleNewEdit)parameter_).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedNewZp.AuswahlTage = ((ParameterScheduleNewEdit)parameter_).AuswahlTageBoolean.DeepClone();
                            SelectedNewZp.FillVentStepSelectionWithZone();
                            ((ParameterScheduleNewZoneShow)parameter_).IsZonenbetrieb = true;
                            ((ParameterScheduleNewEdit)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT;
                            ((ParameterScheduleNewEdit)this.SelectedParameter).CreateGraphDataFromSchedule(SelectedNewZp.Tag);
                            ViewStack.Push(new ParameterZpNewShowViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else
                        {
                            this.SelectedParameter = null;
                            do
                            {
                                this.PopMenueStack();
                                this.SelectedParameter = ViewStack.Peek().Parameter;

                            } while (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewZoneShow));
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterScheduleOldCopy))
                    {
                        // Copying a schedule takes two OKs. The first stores the source day and
                        // days in the work object and moves to target day selection on a new
                        // screen. The second adds the target days, hands the work object over as
                        // StoreZp, writes, stores and unwinds all screens carrying the copy type.
                        if (((ParameterScheduleOldCopy)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION)
                        {
                            SelectedOldZp.Tag = ((ParameterScheduleOldCopy)parameter_).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedOldZp.AuswahlTage = ((ParameterScheduleOldCopy)parameter_).AuswahlTageBoolean.DeepClone();
                            ((ParameterScheduleOldCopy)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_TARGET_DAY_SELECTION;
                            ViewStack.Push(new ParameterZpCopyDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else
                        {
                            SelectedOldZp.AuswahlTargetTage = ((ParameterScheduleOldCopy)parameter_).AuswahlZielTageBoolean.DeepClone();
                            ((ParameterScheduleOldCopy)parameter_).StoreZp = SelectedOldZp;
                            this.KwlModel.WriteParameterToDevice(parameter_);
                            StoreData();
                            this.SelectedParameter = null;
                            do
                            {
                                this.PopMenueStack();
                                this.SelectedParameter = ViewStack.Peek().Parameter;

                            } while (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldCopy));
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterScheduleNewCopy))
                    {
                        // Same two-step copy for the new schedule, using SelectedNewZp.
                        if (((ParameterScheduleNewCopy)parameter_).ViewState == ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION)
                        {
                            SelectedNewZp.Tag = ((ParameterScheduleNewCopy)parameter_).ZeitprogrammAktuellerTag.DeepClone();
                            SelectedNewZp.AuswahlTage = ((ParameterScheduleNewCopy)parameter_).AuswahlTageBoolean.DeepClone();
                            ((ParameterScheduleNewCopy)parameter_).ViewState = ZpViewState_e.ZP_VIEW_STATE_TARGET_DAY_SELECTION;
                            ViewStack.Push(new ParameterZpCopyDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                        else
                        {
                            SelectedNewZp.AuswahlTargetTage = ((ParameterScheduleNewCopy)parameter_).AuswahlZielTageBoolean.DeepClone();
                            ((ParameterScheduleNewCopy)parameter_).StoreZp = SelectedNewZp;
                            this.KwlModel.WriteParameterToDevice(parameter_);
                            StoreData();
                            this.SelectedParameter = null;
                            do
                            {
                                this.PopMenueStack();
                                this.SelectedParameter = ViewStack.Peek().Parameter;

                            } while (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewCopy));
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterMultiStateWithEnterMsg) && ViewStack.First().GetType() == typeof(MessageViewTypeViewModel))
                    {
                        // Confirming the message screen of this type swaps it for the multi-state
                        // editor seeded with the current state. The next OK then reaches the
                        // generic tail, which sets the picked key, writes and pops.
                        this.ViewStack.Pop();
                        this.SelectedValueString = ((ParameterMultiStateWithEnterMsg)this.SelectedParameter).ActualState();
                        this.ViewStack.Push(new ParameterMultiStateEditViewTypeViewModel() { Parameter = this.SelectedParameter });
                        this.OnPropertyChanged("IsBackButtonVisible");
                        return;
                    }
                    else if (parameter_.GetType() == typeof(ParameterInbetriebnahmeAbschluss))
                    {
                        // The wizard has ViewState steps 0 to 5. Each OK below step 5 advances one
                        // step and calls StoreDefaultValue on Projekt, Planer, Installateur and
                        // Kunde. Example: at step 4 OK moves to 5, and the next OK takes the else
                        // branch. Back in ChangeView steps down again while the step is above 0.
                        if ((int)((ParameterInbetriebnahmeAbschluss)parameter_).ViewState < 5)
                        {
                            ((ParameterInbetriebnahmeAbschluss)parameter_).ViewState += 1;
                            ((ParameterInbetriebnahmeAbschluss)parameter_).Projekt.StoreDefaultValue();
                            ((ParameterInbetriebnahmeAbschluss)parameter_).Planer.StoreDefaultValue();
                            ((ParameterInbetriebnahmeAbschluss)parameter_).Installateur.StoreDefaultValue();
                            ((ParameterInbetriebnahmeAbschluss)parameter_).Kunde.StoreDefaultValue();
                        }
                        else
                        {
                            // On the last step the notes are persisted in the user settings, the
                            // document is created from the parameter and the wizard screen is
                            // popped; nothing is written to the device here.
                            Properties.Settings.Default.NotizenIBS = ((ParameterInbetriebnahmeAbschluss)parameter_).Notizen;
                            Properties.Settings.Default.Save();
                            this.KwlModel.CreateInstallationDokument(parameter_);
                            PopMenueStack();
                            this.OnPropertyChanged("IsOkButtonVisible");
                        }
                    }
                    else if (parameter_.GetType() == typeof(ParameterVirtualMultiStateWithConfirmation))
                    {
                        // Any key but "0" needs confirmation. Key "0" closes the editor without
                        // writing; other keys push a message screen. OK on that message pops it,
                        // sets the key, writes, stores and pops the editor.
                        if (ViewStack.First().GetType() != typeof(MessageViewTypeViewModel))
                        {
                            if (this.SelectedValueString.Key == "0")
                            {
                                PopMenueStack();
                                this.OnPropertyChanged("IsOkButtonVisible");
                                this.OnPropertyChanged("IsHomeButtonVisible");
                                return;
                            }
                            else
                            {
                                ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                                this.OnPropertyChanged("IsOkButtonVisible");
                                this.OnPropertyChanged("IsHomeButtonVisible");
                            }
                        }
                        else
                        {
                            ViewStack.Pop();
                            parameter_.RawValue = this.SelectedValueString.Key;
                            this.OnPropertyChanged("IsBackButtonVisible");
                            this.KwlModel.WriteParameterToDevice(parameter_);
                            StoreData();
                            PopMenueStack();
                            this.OnPropertyChanged("IsOkButtonVisible");
                        }
                    }
                    else
                    {
                        // Generic tail: the multi-state style types take the picked option's key
                        // as RawValue, while other types already carry their edited value in the
                        // copy. Then the edit copy is written, stored and one screen is popped.
                        if (parameter_.GetType() == typeof(ParameterMultiState))
                            parameter_.RawValue = this.SelectedValueString.Key;
                        if (parameter_.GetType() == typeof(ParameterTimeZoneSelection))
                            parameter_.RawValue = this.SelectedValueString.Key;
                        if (parameter_.GetType() == typeof(ParameterMultiStateWithEnterMsg))
                            parameter_.RawValue = this.SelectedValueString.Key;
                        if (parameter_.GetType() == typeof(ParameterVirtualMultiState))
                            parameter_.RawValue = this.SelectedValueString.Key;
                        if (parameter_.GetType() == typeof(ParameterDataset))
                            parameter_.RawValue = this.SelectedValueString.Key;
                        // A code input returns to the root after writing and resets both lists so
                        // the next reads rebuild them; the return skips the generic single pop.
                        if (parameter_.GetType() == typeof(ParameterCodeInput))
                        {
                            this.KwlModel.WriteParameterToDevice(parameter_);
                            StoreData();
                            while (this.ViewStack.Count > 1) PopMenueStack();
                            this.ChildrenOfSelectedParameter = null;
                            this.ParameterGroupsParameter = null;
                            this.OnPropertyChanged("IsBackButtonVisible");
                            this.OnPropertyChanged("IsHomeButtonVisible");
                            return;
                        }

                        this.KwlModel.WriteParameterToDevice(parameter_);
                        StoreData();
                        PopMenueStack();
                        this.OnPropertyChanged("IsOkButtonVisible");
                    }
                }
                else
                {

                    // Reached when the edit copy is not editable. A
                    // ParameterGroupWithEnterMsgIfDisabled replaces its message screen with its
                    // group screen on OK.
                    if (this.SelectedParameter.GetType() == typeof(ParameterGroupWithEnterMsgIfDisabled))
                    {
                        ViewStack.Pop();
                        ViewStack.Push(new ParameterGroupWithEnterMsgIfDisabledViewTypeViewModel() { Parameter = SelectedParameter });
                        this.OnPropertyChanged("IsOkButtonVisible");
                    }

                    if (this.SelectedParameter.GetType() == typeof(ParameterGroupWithMsgAndAction))
                    {
                        // For a ParameterGroupWithMsgAndAction the action depends on
                        // ParameterToExitFirst's ViewState; GroupEntered does nothing on OK.
                        if (ParameterToExitFirst != null)
                        {
                            if (ParameterToExitFirst.GetType() == typeof(ParameterGroupWithMsgAndAction))
                            {
                                switch (((ParameterGroupWithMsgAndAction)ParameterToExitFirst).ViewState)
                                {
                                    case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered:
                                        break;

                                    case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnEnter:
                                        // OK on the enter message swaps it for the group screen,
                                        // marks the group entered and then sends the group's enter
                                        // action.
                                        ViewStack.Pop();
                                        ((ParameterGroupWithMsgAndAction)ParameterToExitFirst).ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered;
                                        ViewStack.Push(new ParameterGroupWithMsgAndActionViewTypeViewModel() { Parameter = SelectedParameter });
                                        this.OnPropertyChanged("IsOkButtonVisible");
                                        ParameterGroupWithMsgAndAction enteredGroup = this.SelectedParameter as ParameterGroupWithMsgAndAction;

                                        if (enteredGroup != null)
                                        {
                                            // The action is sent as a temporary ParameterFloat.
                                            // ParaId and SubId are parsed as UInt16, and the write
                                            // happens only when both parse; the && skips the
                                            // second parse once the first has failed. Example:
                                            // ParaId "12" and SubId "x" leave convertEnable false,
                                            // so nothing is sent. Value is passed unparsed as
                                            // RawValue.
                                            ParameterFloat cmdParameter = new ParameterFloat();
                                            ushort id = 0;
                                            bool convertEnable = true;
                                            convertEnable = convertEnable && UInt16.TryParse(enteredGroup.ActionOnEnter.ParaId, out id);
                                            cmdParameter.ParaId = id;
                                            convertEnable = convertEnable && UInt16.TryParse(enteredGroup.ActionOnEnter.SubId, out id);
                                            cmdParameter.SubId = id;
                                            cmdParameter.RawValue = enteredGroup.ActionOnEnter.Value;

                                            if (convertEnable)
                                                KwlModel.WriteParameterToDevice(cmdParameter);
                                        }
                                        break;

                                    case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveBack:
                                    case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveHome:
                                        // OK on a leave message pops it and sends the leave action
                                        // the same way. A Back exit then also pops the group
                                        // screen and selects the new top; a Home exit unwinds to
                                        // the root.
                                        ViewStack.Pop();
                                        ParameterGroupWithMsgAndAction leftGroup = this.ParameterToExitFirst as ParameterGroupWithMsgAndAction;

                                        if (leftGroup != null)
                                        {
                                            ParameterFloat cmdParameter = new ParameterFloat();
                                            ushort id = 0;
                                            bool convertEnable = true;
                                            convertEnable = convertEnable && UInt16.TryParse(leftGroup.ActionOnLeave.ParaId, out id);
                                            cmdParameter.ParaId = id;
                                            convertEnable = convertEnable && UInt16.TryParse(leftGroup.ActionOnLeave.SubId, out id);
                                            cmdParameter.SubId = id;
                                            cmdParameter.RawValue = leftGroup.ActionOnLeave.Value;

                                            if (convertEnable)
                                                KwlModel.WriteParameterToDevice(cmdParameter);
                                        }

                                        if (leftGroup.ViewState == ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveBack)
                                        {
                                            this.ViewStack.Pop();
                                            this.SelectedParameter = ViewStack.Peek().Parameter;
                                            this.ChildrenOfSelectedParameter = null;

                                            // Reaching the root clears the selection through the
                                            // field, since the setter ignores null.
                                            if (this.ViewStack.Count == 1)
                                            {
                                                this._selectedParameter = null;
                                                OnPropertyChanged("SelectedParameter");
                                            }
                                        }

                                        if (leftGroup.ViewState == ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveHome)
                                        {
                                            while (this.ViewStack.Count > 1) PopMenueStack();
                                            this.ChildrenOfSelectedParameter = null;
                                            this.ParameterGroupsParameter = null;
                                        }

                                        this.OnPropertyChanged("IsBackButtonVisible");
                                        this.OnPropertyChanged("IsHomeButtonVisible");
                                        // Clearing it ends the message routing, so the next Back
                                        // or Home acts normally.
                                        this.ParameterToExitFirst = null;
                                        break;
                                }
                            }
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Once there is nothing more to check for the initial check, make this condition true. Then you can either set
        /// CanExecute = true or false if your final check.
        /// </summary>
        private bool CanCmdEditParameter(object parameter)
        {
            // Only the step commands can be disabled: they follow CanIncrement and CanDecrement of
            // the edit copy and are disabled when there is no editable copy. Every other command
            // can always run.
            string cmd = parameter.ToString();
            if (cmd.Equals("IncrementTempValue"))
            {
                if (this.EditParameter as EditableParameterBase is var item && item != null)
                {
                    return item.CanIncrement();
                }
                else
                    return false;
            }
            else if (cmd.Equals("DecrementTempValue"))
            {
                if (this.EditParameter as EditableParameterBase is var item && item != null)
                {
                    return item.CanDecrement();
                }
                else
                    return false;
            }
            else
                return true;

        }

        private RelayCommand changeViewCommand;

        public ICommand ChangeViewCommand
        {
            get
            {
                if (changeViewCommand == null)
                {
                    // Created on first read and reused; CanChangeView allows every command.
                    changeViewCommand = new RelayCommand(param => this.ChangeView(param), param => CanChangeView(param));
                }

                return changeViewCommand;
            }
        }

        private void ChangeView(object parameter)
        {
            // Handles navigation: the EnOcean actions, Edit to open the editor for the selection,
            // the schedule segment commands that open a single-value editor, Back and Home.
            // params_ is the edit copy cast with as, and null when that copy is not editable.
            string cmd = parameter.ToString();
            EditableParameterBase params_ = this.EditParameter as EditableParameterBase;

            if (cmd.Equals("SwitchLearnMode"))
            {
                // SwitchLearnMode and DropLastReceivedData send the command name itself as
                // ParameterCommand on SelectedParameter and only refresh OK, leaving the
                // learn-mode screen in place.
                if (this.SelectedParameter.GetType() == typeof(ParameterEnOceanAnlernmodus))
                {
                    ((ParameterEnOceanAnlernmodus)SelectedParameter).ParameterCommand = cmd;
                    this.KwlModel.WriteParameterToDevice(SelectedParameter as ParameterEnOceanAnlernmodus);
                    this.OnPropertyChanged("IsOkButtonVisible");
                }
            }
            else if (cmd.Equals("DropLastReceivedData"))
            {
                if (this.SelectedParameter.GetType() == typeof(ParameterEnOceanAnlernmodus))
                {
                    ((ParameterEnOceanAnlernmodus)SelectedParameter).ParameterCommand = cmd;
                    this.KwlModel.WriteParameterToDevice(SelectedParameter as ParameterEnOceanAnlernmodus);
                    this.OnPropertyChanged("IsOkButtonVisible");
                }
            }
            else if (cmd.Equals("DeleteDevice"))
            {
                ((ParameterEnOceanDeviceEdit)SelectedParameter).ParameterCommand = cmd;
                // DeleteDevice sends its command, leaves the device screen and stores.
                this.KwlModel.WriteParameterToDevice(SelectedParameter as ParameterEnOceanDeviceEdit);
                PopMenueStack();
                StoreData();
                this.OnPropertyChanged("IsOkButtonVisible");
            }
            else if (cmd.Equals("StartManualEEp"))
            {
                // StartManualEEp and ChangeName open editors on the same parameter. OK on them is
                // handled by the learn-mode and device-edit branches of CmdEditParameter, which
                // check which of these screens is the first stack entry.
                ViewStack.Push(new ParameterEnOceanEEpEditViewTypeViewModel() { Parameter = SelectedParameter });
                this.OnPropertyChanged("IsOkButtonVisible");
            }
            else if (cmd.Equals("ChangeName"))
            {
                ViewStack.Push(new ParameterEnOceanNameEditViewTypeViewModel() { Parameter = SelectedParameter });
                this.OnPropertyChanged("IsOkButtonVisible");
            }
            else if (cmd.Equals("CheckIfOkButtonVisible"))
            {
                // Lets a view ask for the OK button state to be read again.
                this.OnPropertyChanged("IsOkButtonVisible");
            }
            else if (cmd.Equals("Edit"))
            {
                // Edit opens the screen for the exact type of the selection. The ifs are separate,
                // but exact type comparisons let at most one match, and ReadOnlyParameterVirtual
                // also needs IsVirtualGroup. A type with no branch pushes nothing but still resets
                // the child list.
                if (this.SelectedParameter != null)
                {

                    if (this.SelectedParameter.GetType() == typeof(ReadOnlyParameterEnOceanDeviceStatus))
                        ViewStack.Push(new ReadOnlyParameterEnOceanDeviceStatusViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterInbetriebnahmeAbschluss))
                    {
                        ((ParameterInbetriebnahmeAbschluss)SelectedParameter).ViewState = InbetriebnahmeViewState.InbetriebnahmeViewState_Auswahl;
                        // ViewState is set to InbetriebnahmeViewState_Auswahl before the wizard
                        // screen opens, so the wizard starts there each time.
                        ViewStack.Push(new ParameterInbetriebnahmeAbschlussViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (this.SelectedParameter.GetType() == typeof(ParameterEnOceanAnlernmodus))
                        ViewStack.Push(new ParameterEnOceanAnlernmodusViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterEnOceanDeviceEdit))
                        ViewStack.Push(new ParameterEnOceanDeviceEditViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterCodeInput))
                        ViewStack.Push(new ParameterCodeInputViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterHomeLeftGroup))
                        ViewStack.Push(new ParameterGroupViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterHomeRightGroup))
                        ViewStack.Push(new ParameterGroupViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterGroup))
                        ViewStack.Push(new ParameterViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterVirtualGroup))
                        ViewStack.Push(new ParameterViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterGroupWithEnterMsgIfDisabled))
                    {
                        // An enabled group opens directly. A disabled one first shows a message,
                        // and OK on it in CmdEditParameter swaps the message for the group screen.
                        if (this.SelectedParameter.IsElementEnabledStyle == true)
                            ViewStack.Push(new ParameterGroupWithEnterMsgIfDisabledViewTypeViewModel() { Parameter = SelectedParameter });
                        else
                        {
                            ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                            this.OnPropertyChanged("IsOkButtonVisible");
                            this.OnPropertyChanged("IsHomeButtonVisible");
                        }
                    }
                    if (this.SelectedParameter.GetType() == typeof(ParameterMultiStateWithEnterMsg))
                    {
                        // ShowMessage decides whether a message comes first; without one, the
                        // editor is seeded with the current state and opened at once.
                        if (((ParameterMultiStateWithEnterMsg)SelectedParameter).ShowMessage())
                        {
                            ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                            this.OnPropertyChanged("IsOkButtonVisible");
                            this.OnPropertyChanged("IsHomeButtonVisible");
                        }
                        else
                        {
                            SelectedValueString = ((ParameterMultiState)SelectedParameter).ActualState();
                            ViewStack.Push(new ParameterMultiStateEditViewTypeViewModel() { Parameter = SelectedParameter });
                        }
                    }
                    if (this.SelectedParameter.GetType() == typeof(ParameterString))
                    {
                        ((ParameterString)SelectedParameter).SelectedValue = ((ParameterString)SelectedParameter).Value;
                        // The string editor starts from the stored Value copied into
                        // SelectedValue.
                        ViewStack.Push(new ParameterStringEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                        
                    if (this.SelectedParameter.GetType() == typeof(ParameterSingleError))
                        ViewStack.Push(new ParameterSingleErrorViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterGroupWithMsgAndAction))
                    {
                        ((ParameterGroupWithMsgAndAction)SelectedParameter).ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnEnter;
                        // Remembering the group here routes the later OK, Back and Home through
                        // its enter and leave messages.
                        ParameterToExitFirst = SelectedParameter;
                        ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                        this.OnPropertyChanged("IsOkButtonVisible");
                        this.OnPropertyChanged("IsHomeButtonVisible");
                    }
                    if (this.SelectedParameter.GetType() == typeof(ReadOnlyParameterVirtual) && this.SelectedParameter.IsVirtualGroup)
                        ViewStack.Push(new ParameterViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterFloat))
                        ViewStack.Push(new ParameterStringValueEditViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterVirtualFloat))
                        ViewStack.Push(new ParameterEditViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterFloatWithMinMaxDependency))
                        ViewStack.Push(new ParameterStringValueEditViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterBinary))
                        ViewStack.Push(new ParameterEditViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldEdit))
                        ViewStack.Push(new ParameterZpOldDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewEdit))
                        ViewStack.Push(new ParameterZpNewDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldZoneEdit))
                        ViewStack.Push(new ParameterZpOldDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewZoneEdit))
                        ViewStack.Push(new ParameterZpNewDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldShow))
                        ViewStack.Push(new ParameterZpSingleDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewShow))
                        ViewStack.Push(new ParameterZpSingleDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldZoneShow))
                        ViewStack.Push(new ParameterZpSingleDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewZoneShow))
                        ViewStack.Push(new ParameterZpSingleDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldCopy))
                    {
                        ((ParameterScheduleOldCopy)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION;
                        ((ParameterScheduleOldCopy)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION;
                        // The copy starts at source day selection on both the selection and the
                        // edit copy, because CmdEditParameter tests the edit copy and Back tests
                        // the selection.
                        ViewStack.Push(new ParameterZpCopySingleDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                    }

                    if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewCopy))
                    {
                        ((ParameterScheduleNewCopy)SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION;
                        ((ParameterScheduleNewCopy)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION;
                        ViewStack.Push(new ParameterZpCopySingleDaySelectionViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                        

                    if (this.SelectedParameter.GetType() == typeof(ParameterSchalttest))
                    {
                        // A switch test acts immediately: it writes the parameter when
                        // CanSwitchState allows and opens no screen.
                        if (this.SelectedParameter as EditableParameterBase is var parameter_ && parameter_ != null)
                        {
                            if (((ParameterSchalttest)parameter_).CanSwitchState())
                                this.KwlModel.WriteParameterToDevice(parameter_);
                        }
                    }
                    if (this.SelectedParameter.GetType() == typeof(ParameterMultiState))
                    {
                        // Multi-state editors are seeded with the current state, so OK without a
                        // change writes the same key back.
                        SelectedValueString = ((ParameterMultiState)SelectedParameter).ActualState();
                        ViewStack.Push(new ParameterMultiStateEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (this.SelectedParameter.GetType() == typeof(ParameterTimeZoneSelection))
                    {
                        SelectedValueString = ((ParameterTimeZoneSelection)SelectedParameter).ActualState();
                        ViewStack.Push(new ParameterMultiStateEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (this.SelectedParameter.GetType() == typeof(ParameterVirtualMultiState))
                    {
                        SelectedValueString = ((ParameterVirtualMultiState)SelectedParameter).ActualState();
                        ViewStack.Push(new ParameterVirtualMultiStateEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (this.SelectedParameter.GetType() == typeof(ParameterVirtualMultiStateBetriebsart))
                    {
                        SelectedValueString = ((ParameterVirtualMultiStateBetriebsart)SelectedParameter).ActualState();
                        ViewStack.Push(new ParameterVirtualMultiStateEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (this.SelectedParameter.GetType() == typeof(ParameterVirtualMultiStateWithConfirmation))
                    {
                        SelectedValueString = ((ParameterVirtualMultiStateWithConfirmation)SelectedParameter).ActualState();
                        ViewStack.Push(new ParameterVirtualMultiStateEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (this.SelectedParameter.GetType() == typeof(ParameterDataset))
                    {
                        // A dataset choice starts at the first entry of ParameterStates, not at a
                        // current state.
                        SelectedValueString = ((ParameterDataset)SelectedParameter).ParameterStates[0];
                        ViewStack.Push(new ParameterDatasetViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                    if (this.SelectedParameter.GetType() == typeof(ParameterTime))
                    {
                        ((ParameterTime)EditParameter).SelectedTime = DateTime.Now.TimeOfDay;
                        // The time editor starts at the computer's current time of day, set on the
                        // edit copy.
                        ViewStack.Push(new ParameterTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
                    }
                        
                    if (this.SelectedParameter.GetType() == typeof(ParameterDate))
                        ViewStack.Push(new ParameterDateEditViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterFerienDatum))
                        ViewStack.Push(new ParameterDateEditViewTypeViewModel() { Parameter = SelectedParameter });
                    if (this.SelectedParameter.GetType() == typeof(ParameterIpAdr))
                        ViewStack.Push(new ParameterIpAdrEditViewTypeViewModel() { Parameter = SelectedParameter });

                    // Resetting the child list makes the next read rebuild it for the new
                    // selection.
                    this.ChildrenOfSelectedParameter = null;
                    this.OnPropertyChanged("ChildrenOfSelectedParameter");
                }
                    
                this.OnPropertyChanged("IsBackButtonVisible");
                this.OnPropertyChanged("IsHomeButtonVisible");
            }
            else if (cmd.Equals("ZpOldEditStartSeg1"))
            {
                // Each segment command records which element is edited and puts the edit copy into
                // EDIT_SINGLE_VALUE, so the next OK applies that element and Back knows to return
                // to the value editor. Start and end times open the time editor; Luftstufe
                // segments open the Luftstufe editor.
                SelectedOldZp.SelectedElementType = ZpOldSelectedElementType.StartZeitSeg1;
                ((ParameterScheduleOldEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpOldTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpNewEditStartSeg1"))
            {
                // The new schedule uses the same pattern with SelectedNewZp and
                // ZpNewSelectedElementType.
                SelectedNewZp.SelectedElementType = ZpNewSelectedElementType.StartZeitSeg1;
                ((ParameterScheduleNewEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpNewTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }

            else if (cmd.Equals("ZpOldEditStartSeg2"))
            {
                SelectedOldZp.SelectedElementType = ZpOldSelectedElementType.StartZeitSeg2;
                ((ParameterScheduleOldEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpOldTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpNewEditStartSeg2"))
            {
                SelectedNewZp.SelectedElementType = ZpNewSelectedElementType.StartZeitSeg2;
                ((ParameterScheduleNewEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpNewTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }

            else if (cmd.Equals("ZpOldEditStartSeg3"))
            {
                SelectedOldZp.SelectedElementType = ZpOldSelectedElementType.StartZeitSeg3;
                ((ParameterScheduleOldEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpOldTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpNewEditStartSeg3"))
            {
                SelectedNewZp.SelectedElementType = ZpNewSelectedElementType.StartZeitSeg3;
                ((ParameterScheduleNewEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpNewTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }

            else if (cmd.Equals("ZpOldEditStartSeg4"))
            {
                SelectedOldZp.SelectedElementType = ZpOldSelectedElementType.StartZeitSeg4;
                ((ParameterScheduleOldEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpOldTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpNewEditStartSeg4"))
            {
                SelectedNewZp.SelectedElementType = ZpNewSelectedElementType.StartZeitSeg4;
                ((ParameterScheduleNewEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpNewTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }

            else if (cmd.Equals("ZpOldEditEndeSeg1"))
            {
                SelectedOldZp.SelectedElementType = ZpOldSelectedElementType.EndZeitSeg1;
                ((ParameterScheduleOldEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpOldTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }


            else if (cmd.Equals("ZpOldEditEndeSeg2"))
            {
                SelectedOldZp.SelectedElementType = ZpOldSelectedElementType.EndZeitSeg2;
                ((ParameterScheduleOldEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpOldTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpOldEditEndeSeg3"))
            {
                SelectedOldZp.SelectedElementType = ZpOldSelectedElementType.EndZeitSeg3;
                ((ParameterScheduleOldEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpOldTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpOldEditEndeSeg4"))
            {
                SelectedOldZp.SelectedElementType = ZpOldSelectedElementType.EndZeitSeg4;
                ((ParameterScheduleOldEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpOldTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }

            else if (cmd.Equals("ZpOldEditLuftstufeSeg1"))
            {
                SelectedOldZp.SelectedElementType = ZpOldSelectedElementType.LuftstufeSeg1;
                ((ParameterScheduleOldEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpOldLuftstufeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpOldEditLuftstufeSeg2"))
            {
                SelectedOldZp.SelectedElementType = ZpOldSelectedElementType.LuftstufeSeg2;
                ((ParameterScheduleOldEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpOldLuftstufeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpOldEditLuftstufeSeg3"))
            {
                SelectedOldZp.SelectedElementType = ZpOldSelectedElementType.LuftstufeSeg3;
                ((ParameterScheduleOldEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpOldLuftstufeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }

            else if (cmd.Equals("ZpOldEditLuftstufeSeg4"))
            {
                SelectedOldZp.SelectedElementType = ZpOldSelectedElementType.LuftstufeSeg4;
                ((ParameterScheduleOldEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpOldLuftstufeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }

            else if (cmd.Equals("ZpNewEditStartSeg5"))
            {
                // Start segments 5 and 6 exist only for the new schedule.
                SelectedNewZp.SelectedElementType = ZpNewSelectedElementType.StartZeitSeg5;
                ((ParameterScheduleNewEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpNewTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpNewEditStartSeg6"))
            {
                SelectedNewZp.SelectedElementType = ZpNewSelectedElementType.StartZeitSeg6;
                ((ParameterScheduleNewEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpNewTimeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }

            else if (cmd.Equals("ZpNewEditModusSeg1"))
            {
                // Mode segments of the new schedule open
                // ParameterZpNewLuftstufeEditViewTypeViewModel; the following OK applies them
                // through SetzeModusImZeitprogramm.
                SelectedNewZp.SelectedElementType = ZpNewSelectedElementType.ZpModusSeg1;
                ((ParameterScheduleNewEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpNewLuftstufeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpNewEditModusSeg2"))
            {
                SelectedNewZp.SelectedElementType = ZpNewSelectedElementType.ZpModusSeg2;
                ((ParameterScheduleNewEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpNewLuftstufeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpNewEditModusSeg3"))
            {
                SelectedNewZp.SelectedElementType = ZpNewSelectedElementType.ZpModusSeg3;
                ((ParameterScheduleNewEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpNewLuftstufeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpNewEditModusSeg4"))
            {
                SelectedNewZp.SelectedElementType = ZpNewSelectedElementType.ZpModusSeg4;
                ((ParameterScheduleNewEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpNewLuftstufeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpNewEditModusSeg5"))
            {
                SelectedNewZp.SelectedElementType = ZpNewSelectedElementType.ZpModusSeg5;
                ((ParameterScheduleNewEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpNewLuftstufeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }
            else if (cmd.Equals("ZpNewEditModusSeg6"))
            {
                SelectedNewZp.SelectedElementType = ZpNewSelectedElementType.ZpModusSeg6;
                ((ParameterScheduleNewEdit)EditParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE;
                ViewStack.Push(new ParameterZpNewLuftstufeEditViewTypeViewModel() { Parameter = SelectedParameter });
            }

            else if (cmd.Equals("Back"))
            {
                // Back first lets multi-step editors step back inside themselves; only when no
                // branch returns does the shared tail pop one screen.
                if (this.SelectedParameter != null)
                {
                    if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldEdit))
                    {
                        // From a single-value screen the edit copy returns to EDIT_VALUES and the
                        // tail pops that screen. From the value editor the selection is cleared
                        // and the tail pops the editor. From the plot, the plot is popped here and
                        // both objects go back to EDIT_VALUES before returning early.
                        if (((ParameterScheduleOldEdit)params_).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE)
                            ((ParameterScheduleOldEdit)params_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                        else if (((ParameterScheduleOldEdit)this.SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES)
                            ((ParameterScheduleOldEdit)this.SelectedParameter).ClearSelection();
                        else if (((ParameterScheduleOldEdit)this.SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT)
                        {
                            // The early return skips the shared tail, so only PopMenueStack's
                            // notifications are raised.
                            this.PopMenueStack();
                            this.SelectedParameter = ViewStack.Peek().Parameter;
                            this.ChildrenOfSelectedParameter = null;
                            ((ParameterScheduleOldEdit)this.SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ((ParameterScheduleOldEdit)params_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            return;
                        }

                    }
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewEdit))
                    {
                        // Same three cases for the new schedule.
                        if (((ParameterScheduleNewEdit)params_).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE)
                            ((ParameterScheduleNewEdit)params_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                        else if (((ParameterScheduleNewEdit)this.SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES)
                            ((ParameterScheduleNewEdit)this.SelectedParameter).ClearSelection();
                        else if (((ParameterScheduleNewEdit)this.SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT)
                        {
                            this.PopMenueStack();
                            this.SelectedParameter = ViewStack.Peek().Parameter;
                            this.ChildrenOfSelectedParameter = null;
                            ((ParameterScheduleNewEdit)this.SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ((ParameterScheduleNewEdit)params_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            return;
                        }

                    }
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldZoneEdit))
                    {
                        // Same three cases for the old zone schedule.
                        if (((ParameterScheduleOldZoneEdit)params_).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE)
                            ((ParameterScheduleOldZoneEdit)params_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                        else if (((ParameterScheduleOldZoneEdit)this.SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES)
                            ((ParameterScheduleOldZoneEdit)this.SelectedParameter).ClearSelection();
                        else if (((ParameterScheduleOldZoneEdit)this.SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT)
                        {
                            this.PopMenueStack();
                            this.SelectedParameter = ViewStack.Peek().Parameter;
                            this.ChildrenOfSelectedParameter = null;
                            ((ParameterScheduleOldZoneEdit)this.SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ((ParameterScheduleOldZoneEdit)params_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            return;
                        }

                    }
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewZoneEdit))
                    {
                        // Same three cases for the new zone schedule.
                        if (((ParameterScheduleNewZoneEdit)params_).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_SINGLE_VALUE)
                            ((ParameterScheduleNewZoneEdit)params_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                        else if (((ParameterScheduleNewZoneEdit)this.SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES)
                            ((ParameterScheduleNewZoneEdit)this.SelectedParameter).ClearSelection();
                        else if (((ParameterScheduleNewZoneEdit)this.SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_SHOW_PLOT)
                        {
                            this.PopMenueStack();
                            this.SelectedParameter = ViewStack.Peek().Parameter;
                            this.ChildrenOfSelectedParameter = null;
                            ((ParameterScheduleNewZoneEdit)this.SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            ((ParameterScheduleNewZoneEdit)params_).ViewState = ZpViewState_e.ZP_VIEW_STATE_EDIT_VALUES;
                            return;
                        }

                    }
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleNewCopy))
                    {
                        // A copy on target day selection goes back to source day selection, and
                        // the tail then pops the target screen.
                        if (((ParameterScheduleNewCopy)this.SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_TARGET_DAY_SELECTION)
                            ((ParameterScheduleNewCopy)this.SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION;
                    }
                    else if (this.SelectedParameter.GetType() == typeof(ParameterScheduleOldCopy))
                    {
                        if (((ParameterScheduleOldCopy)this.SelectedParameter).ViewState == ZpViewState_e.ZP_VIEW_STATE_TARGET_DAY_SELECTION)
                            ((ParameterScheduleOldCopy)this.SelectedParameter).ViewState = ZpViewState_e.ZP_VIEW_STATE_SOURCE_DAY_SELECTION;
                    }
                    else if (this.SelectedParameter.GetType() == typeof(ParameterInbetriebnahmeAbschluss))
                    {
                        if (params_ != null)
                        {
                            // The wizard steps back one ViewState without leaving its screen; at
                            // step 0 Back falls through and closes it. Only the edit copy's state
                            // changes, which is the one CmdEditParameter advances.
                            if ((int)((ParameterInbetriebnahmeAbschluss)params_).ViewState > 0)
                            {
                                ((ParameterInbetriebnahmeAbschluss)params_).ViewState -= 1;
                                return;
                            }
                        }
                    }

                    // With a remembered group: Back inside the entered group shows the leave
                    // message instead of popping. Back on the enter message falls through and pops
                    // it. Back on a leave message cancels it, marks the group entered again and
                    // pushes a group screen.
                    if (ParameterToExitFirst != null)
                    {
                        if (ParameterToExitFirst.GetType() == typeof(ParameterGroupWithMsgAndAction))
                        {
                            switch (((ParameterGroupWithMsgAndAction)ParameterToExitFirst).ViewState)
                            {
                                case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered:
                                    ((ParameterGroupWithMsgAndAction)ParameterToExitFirst).ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveBack;
                                    this.SelectedParameter = this.ParameterToExitFirst;
                                    ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                                    this.OnPropertyChanged("IsOkButtonVisible");
                                    this.OnPropertyChanged("IsHomeButtonVisible");
                                    return;

                                case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnEnter:
                                    break;

                                case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveBack:
                                case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveHome:
                                    ((ParameterGroupWithMsgAndAction)ParameterToExitFirst).ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered;
                                    ViewStack.Push(new ParameterGroupWithMsgAndActionViewTypeViewModel() { Parameter = this.ParameterToExitFirst });
                                    this.OnPropertyChanged("IsOkButtonVisible");
                                    this.OnPropertyChanged("IsHomeButtonVisible");
                                    return;
                            }
                        }
                    }


                }


                // Shared tail: pop one screen, reselect the new top's parameter and reset the
                // child list. At the root the field is cleared directly, because the setter
                // ignores null.
                this.PopMenueStack();
                this.SelectedParameter = ViewStack.Peek().Parameter;
                this.ChildrenOfSelectedParameter = null;

                if (this.ViewStack.Count == 1)
                {
                    this._selectedParameter = null;
                    OnPropertyChanged("SelectedParameter");
                }
                this.OnPropertyChanged("IsOkButtonVisible");
                this.OnPropertyChanged("IsBackButtonVisible");
                this.OnPropertyChanged("IsHomeButtonVisible");
            }
            else if (cmd.Equals("Home"))
            {
                // Home first clears an open schedule edit's selection; the null-conditional
                // operator makes each test false when nothing is selected.
                if (this.SelectedParameter?.GetType() == typeof(ParameterScheduleOldEdit))
                    ((ParameterScheduleOldEdit)this.SelectedParameter).ClearSelection();
                else if (this.SelectedParameter?.GetType() == typeof(ParameterScheduleNewEdit))
                    ((ParameterScheduleNewEdit)this.SelectedParameter).ClearSelection();
                else if (this.SelectedParameter?.GetType() == typeof(ParameterScheduleOldZoneEdit))
                    ((ParameterScheduleOldZoneEdit)this.SelectedParameter).ClearSelection();
                else if (this.SelectedParameter?.GetType() == typeof(ParameterScheduleNewZoneEdit))
                    ((ParameterScheduleNewZoneEdit)this.SelectedParameter).ClearSelection();

                // A remembered group intercepts Home like Back, but the leave message is marked
                // MessageOnLeaveHome, so its OK unwinds to the root.
                if (ParameterToExitFirst != null)
                {
                    if (ParameterToExitFirst.GetType() == typeof(ParameterGroupWithMsgAndAction))
                    {
                        switch (((ParameterGroupWithMsgAndAction)ParameterToExitFirst).ViewState)
                        {
                            case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered:
                                ((ParameterGroupWithMsgAndAction)ParameterToExitFirst).ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveHome;
                                this.SelectedParameter = this.ParameterToExitFirst;
                                ViewStack.Push(new MessageViewTypeViewModel() { Parameter = SelectedParameter });
                                this.OnPropertyChanged("IsOkButtonVisible");
                                this.OnPropertyChanged("IsHomeButtonVisible");
                                return;

                            case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnEnter:
                                break;

                            case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveBack:
                            case ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveHome:
                                ((ParameterGroupWithMsgAndAction)ParameterToExitFirst).ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered;
                                ViewStack.Push(new ParameterGroupWithMsgAndActionViewTypeViewModel() { Parameter = this.ParameterToExitFirst });
                                this.OnPropertyChanged("IsOkButtonVisible");
                                this.OnPropertyChanged("IsHomeButtonVisible");
                                return;
                        }
                    }
                }

                while (this.ViewStack.Count > 1) PopMenueStack();
                // After unwinding to the root both lists are reset, so they are rebuilt on their
                // next read.
                this.ChildrenOfSelectedParameter = null;
                this.ParameterGroupsParameter = null;
                this.OnPropertyChanged("IsBackButtonVisible");
                this.OnPropertyChanged("IsHomeButtonVisible");
            }
        }

        /// <summary>
        /// This function is a helper function for all the views where you conform an selection
        /// </summary>
        private void PopMenueStack()
        {
            // Never pops the last entry, so the home screen stays at the bottom. The selection is
            // then taken from the new top's parameter, or cleared at the root. It is written to
            // the field so that the setter neither makes a new edit copy nor resets the child
            // list; the three notifications follow.
            if (ViewStack.Count > 1)
                this.ViewStack.Pop();

            if (ViewStack.Count == 1)
                this._selectedParameter = null;
            else
                this._selectedParameter = ViewStack.Peek().Parameter;
            OnPropertyChanged("SelectedParameter");
            OnPropertyChanged("IsBackButtonVisible");
            OnPropertyChanged("IsHomeButtonVisible");
        }

        /// <summary>
        /// Once there is nothing more to check for the initial check, make this condition true. Then you can either set
        /// CanExecute = true or false if your final check.
        /// </summary>
        private bool CanChangeView(object parameter)
        {
            // Both branches return true, so every navigation command can run.
            string cmd = parameter.ToString();
            if (cmd.Equals("Edit"))
            {
                return true;
            }
            else
                return true;
        }

        private RelayCommand connectCommand;

        public ICommand ConnectCommand
        {
            get
            {
                if (connectCommand == null)
                {
                    // Created on first read and reused; CanConnect allows every command.
                    connectCommand = new RelayCommand(param => this.Connect(param), param => CanConnect(param));
                }

                return connectCommand;
            }
        }

        /// <summary>
        /// Creates a new device interface on every call; only the USB command starts a device
        /// search here. The first device whose name matches is bound to the model, the connection
        /// screen is popped, and the device's serial is read to decide whether a serial input
        /// screen is needed.
        /// </summary>
        private void Connect(object parameter)
        {
            ///Calling the device interface
            HERMESParaInterface devInterface = new HERMESParaInterface();

            string cmd = parameter.ToString();

            if (cmd.Equals("USB"))
            {
                // USB devices are searched for under two vendor IDs. Only a device whose name
                // contains "DRATELIO KWL" is used, and only the first match.
                devInterface.UsbLookForDevices(0x1252, -1);
                devInterface.UsbLookForDevices(0x24a8, -1);
            }

            if (cmd.Equals("ETH"))
            {

            }

            if (cmd.Equals("HESPV2"))
            {

            }

            if (devInterface.Devices.Count > 0)
            {
                foreach (Device device in devInterface.Devices)
                {
                    // Devices checked before the match are initialized as well; once a match is
                    // bound, the break stops the loop and later devices are left as they are.
                    if (device.isInitialized == false)
                        device.DeviceInitialize(true, true);
                    if (device.Name.Contains("DRATELIO KWL"))
                    {
                        Device usedKwl = device;
                        // The model is initialized with this interface and device before the
                        // connection screen is popped, so Home appears with the model already
                        // bound.
                        this.KwlModel.Initialize(devInterface, usedKwl);
                        ViewStack.Pop();

                        try
                        {
                            // Parameter index 94 is read from the device and its raw value parsed
                            // as a serial number. An invalid serial replaces the connection screen
                            // with the serial input screen and returns before the button
                            // notifications. An exception during the read is swallowed, and the
                            // device stays connected as if the serial were valid.
                            usedKwl.Parameters[94].ReadFromDevice();
                            string value = usedKwl.Parameters[94].RawValue();
                            KwlSerial serialObj = new KwlSerial(value);

                            if (serialObj.IsSerialValid == false)
                            {
                                ViewStack.Push(new SerialNumberInputViewTypeViewModel());
                                return;
                            }
                        }
                        catch
                        {

                        }


                        // Reached for a valid serial or a failed read; the buttons are
                        // re-evaluated now that the connection screen is gone.
                        OnPropertyChanged("IsBackButtonVisible");
                        OnPropertyChanged("IsHomeButtonVisible");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Once there is nothing more to check for the initial check, make this condition true. Then you can either set
        /// CanExecute = true or false if your final check.
        /// </summary>
        private bool CanConnect(object parameter)
        {
            // Both branches return true, so every connect command can run.
            string cmd = parameter.ToString();
            if (cmd.Equals("USB"))
            {
                return true;
            }
            else
                return true;
        }

        //SerialInputCommand
        private RelayCommand serialInputCommand;

        public ICommand SerialInputCommand
        {
            get
            {
                if (serialInputCommand == null)
                {
                    // Always executable; the checks happen in InputSerialCMD.
                    serialInputCommand = new RelayCommand(param => this.InputSerialCMD(param), param => true);
                }

                return serialInputCommand;
            }
        }

        private void InputSerialCMD(object parameter)
        {
            string cmd = parameter.ToString();
            // Save goes on only when the input is non-null, parses as a valid serial, the factory
            // dataset was loaded and the serial matches a known dataset. Any failed check leaves
            // the screen as it is, with no feedback raised here.
            if (cmd.Equals("Save"))
            {
                if (this.KwlInputSerial != null)
                {
                    KwlSerial serialObj = new KwlSerial(KwlInputSerial);
                    if(serialObj.IsSerialValid == true)
                    {
                        if (IsKwlDatasetLoaded)
                        {
                            KwlDatasetError_e result = KwlWerkeinstellung.CheckSerialForKnownDataset(KwlInputSerial);
                            if (result == KwlDatasetError_e.ERROR_NONE)
                            {
                                // The serial input screen is replaced by the progress screen, then
                                // the dataset picked for this serial is uploaded on a separate
                                // task. Progress comes back through the
                                // OnFactoryDatasetUploadProgressChange callback wired in the
                                // constructor.
                                ViewStack.Pop();
                                ViewStack.Push(new FactorySettingsUpdateViewTypeViewModel());
                                TaskFactory taskFactory = new TaskFactory();
                                taskFactory.StartNew(() =>
                                {
                                    KwlModel.UploadFactorySettings(KwlWerkeinstellung.GetDatasetFromSerial(KwlInputSerial), KwlInputSerial);
                                });
                            }
                        }
                    }
                }
            }
        }
        #endregion //- Public Members -
    }
}
