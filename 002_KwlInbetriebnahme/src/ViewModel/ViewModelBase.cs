/*
 * Supplies change notification for view models and a family of view-type view models that each
 * carry one ParameterBase. ViewModelBase raises PropertyChanged only when a derived class calls
 * OnPropertyChanged. ViewTypeViewModelBase adds the Parameter property. Every class derived from
 * it declares only an empty constructor, so those classes differ from one another only by their
 * runtime type. No property here raises PropertyChanged on its own; a subclass must call
 * OnPropertyChanged after changing a value that bound views should see.
 */
using System;
using System.Windows;
using System.ComponentModel;

using KwlInbetriebnahme.Model;
using KwlInbetriebnahme.Properties;

namespace KwlInbetriebnahme.ViewModel
{
    /// <summary>
    /// Abstract, so only subclasses are instantiated; its only state is DisplayName and the list of
    /// PropertyChanged subscribers.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// Protected and empty: nothing is initialised, so DisplayName starts as null.
        /// </summary>
        protected ViewModelBase()
        {
        }

        #endregion // Constructor

        #region DisplayName

        /// <summary>
        /// Returns the user-friendly name of this object.
        /// Child classes can set this property to a new value,
        /// or override it to determine the value on-demand.
        /// </summary>
        public virtual String DisplayName { get; protected set; }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Null while there are no subscribers; WPF bindings subscribe when a view binds to an
        /// instance.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name, which is not checked against the class's
        /// properties; by the INotifyPropertyChanged convention, null or an empty string signals
        /// that all properties changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local first means that a subscriber removed between the
            // null test and the call cannot turn the call into a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // The sender is the view model itself, so one handler shared by several instances
                // can tell them apart.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

     }
    #endregion // DisplayName

    /// <summary>
    /// Base of every view-type view model below; each subclass inherits Parameter and adds nothing
    /// else.
    /// </summary>
    public class ViewTypeViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Null until a caller assigns it, because no constructor sets it; as a plain
        /// auto-property, assigning it raises no PropertyChanged.
        /// </summary>
        public ParameterBase Parameter { get; set; }
    }

    /// <summary>
    /// The home view type; its constructor, like every one below, is empty and leaves Parameter
    /// null.
    /// </summary>
    public class HomeViewTypeViewModel : ViewTypeViewModelBase
    {
        public HomeViewTypeViewModel()
	    {
	    }

    }

    /// <summary>
    /// The configuration counterpart of HomeViewTypeViewModel, with the same members.
    /// </summary>
    public class ConfigHomeViewTypeViewModel : ViewTypeViewModelBase
    {
        public ConfigHomeViewTypeViewModel()
        {
        }
    }

    /// <summary>
    /// The group view type; the two variants that follow have the same members and are told apart
    /// only by type.
    /// </summary>
    public class ParameterGroupViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterGroupViewTypeViewModel()
        {
        }
    }
    public class ParameterGroupWithEnterMsgIfDisabledViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterGroupWithEnterMsgIfDisabledViewTypeViewModel()
        {
        }
    }
    public class ParameterGroupWithMsgAndActionViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterGroupWithMsgAndActionViewTypeViewModel()
        {
        }
    }
    /// <summary>
    /// The single-parameter view types start here; the edit variants that follow (string, string
    /// value, multi-state, virtual multi-state) all hold their data only in Parameter.
    /// </summary>
    public class ParameterViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterViewTypeViewModel()
        {
        }
    }
    public class ParameterEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterEditViewTypeViewModel()
        {
        }
    }
    public class ParameterStringEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterStringEditViewTypeViewModel()
        {
        }
    }
    public class ParameterStringValueEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterStringValueEditViewTypeViewModel()
        {
        }
    }
    public class ParameterMultiStateEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterMultiStateEditViewTypeViewModel()
        {
        }
    }
    public class ParameterVirtualMultiStateEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterVirtualMultiStateEditViewTypeViewModel()
        {
        }
    }
    /// <summary>
    /// The EnOcean view types; the read-only status variant below has the same settable Parameter
    /// as the edit variants.
    /// </summary>
    public class ParameterEnOceanAnlernmodusViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterEnOceanAnlernmodusViewTypeViewModel()
        {
        }
    }
    public class ParameterEnOceanEEpEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterEnOceanEEpEditViewTypeViewModel()
        {
        }
    }
    public class ParameterEnOceanNameEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterEnOceanNameEditViewTypeViewModel()
        {
        }
    }
    public class ParameterEnOceanDeviceEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterEnOceanDeviceEditViewTypeViewModel()
        {
        }
    }
    public class ReadOnlyParameterEnOceanDeviceStatusViewTypeViewModel : ViewTypeViewModelBase
    {
        public ReadOnlyParameterEnOceanDeviceStatusViewTypeViewModel()
        {
        }
    }
    public class ParameterDatasetViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterDatasetViewTypeViewModel()
        {
        }
    }
    /// <summary>
    /// Like its siblings, this type holds what it shows only in the inherited Parameter.
    /// </summary>
    public class ParameterInbetriebnahmeAbschlussViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterInbetriebnahmeAbschlussViewTypeViewModel()
        {
        }
    }
    public class ParameterCodeInputViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterCodeInputViewTypeViewModel()
        {
        }
    }
    /// <summary>
    /// The Zp view types come in Old/New pairs; each member of a pair is a separate type with the
    /// same inherited Parameter.
    /// </summary>
    public class ParameterZpOldEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpOldEditViewTypeViewModel()
        {
        }
    }
    public class ParameterZpNewEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpNewEditViewTypeViewModel()
        {
        }
    }
    public class ParameterZpOldShowViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpOldShowViewTypeViewModel()
        {
        }
    }
    public class ParameterZpNewShowViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpNewShowViewTypeViewModel()
        {
        }
    }
    public class ParameterZpOldDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpOldDaySelectionViewTypeViewModel()
        {
        }
    }
    public class ParameterZpNewDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpNewDaySelectionViewTypeViewModel()
        {
        }
    }
    public class ParameterZpCopyDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpCopyDaySelectionViewTypeViewModel()
        {
        }
    }
    public class ParameterZpSingleDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpSingleDaySelectionViewTypeViewModel()
        {
        }
    }
    public class ParameterZpCopySingleDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpCopySingleDaySelectionViewTypeViewModel()
        {
        }
    }
    /// <summary>
    /// The time and date edit types carry the edited value only through Parameter.
    /// </summary>
    public class ParameterTimeEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterTimeEditViewTypeViewModel()
        {
        }
    }
    public class ParameterDateEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterDateEditViewTypeViewModel()
        {
        }
    }
    public class ParameterSingleErrorViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterSingleErrorViewTypeViewModel()
        {
        }
    }
    public class ParameterZpOldTimeEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpOldTimeEditViewTypeViewModel()
        {
        }
    }
    public class ParameterZpNewTimeEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpNewTimeEditViewTypeViewModel()
        {
        }
    }
    public class ParameterZpOldLuftstufeEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpOldLuftstufeEditViewTypeViewModel()
        {
        }
    }
    public class ParameterZpNewLuftstufeEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterZpNewLuftstufeEditViewTypeViewModel()
        {
        }
    }
    /// <summary>
    /// The last parameter view type; the non-parameter view types that follow still inherit
    /// Parameter.
    /// </summary>
    public class ParameterIpAdrEditViewTypeViewModel : ViewTypeViewModelBase
    {
        public ParameterIpAdrEditViewTypeViewModel()
        {
        }
    }



    /// <summary>
    /// The message, connection, serial-number and factory-settings view types also inherit
    /// Parameter, which stays null unless a caller assigns it.
    /// </summary>
    public class MessageViewTypeViewModel: ViewTypeViewModelBase
    {
        public MessageViewTypeViewModel()
        {
        }
 
    }

    public class ConnectionViewTypeViewModel : ViewTypeViewModelBase
    {
        public ConnectionViewTypeViewModel()
        {
        }

    }
    public class SerialNumberInputViewTypeViewModel : ViewTypeViewModelBase
    {
        public SerialNumberInputViewTypeViewModel()
        {
        }

    }

    public class FactorySettingsUpdateViewTypeViewModel : ViewTypeViewModelBase
    {
        public FactorySettingsUpdateViewTypeViewModel()
        {
        }

    }
}
