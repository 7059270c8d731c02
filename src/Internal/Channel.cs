using NationalInstruments.InstrumentFramework.Digital.Resources;
using NationalInstruments.InstrumentFramework.Resources;
using NationalInstruments.SystemDesigner;
using NationalInstruments.SystemDesigner.Document;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.Digital.Internal
{
    /// <summary>
    /// Base class for all sample channels.
    /// </summary>
    internal abstract class Channel :
        HardwareChannel<IDriverOperations, IDeviceCapabilities>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Channel"/>.
        /// </summary>
        /// <param name="parameters">
        /// The parameters used in initialization.
        /// </param>
        public Channel(HardwareChannelConstructorParameters<IDeviceCapabilities> parameters)
            : base(parameters)
        {
            // Direction is fixed by the derived type and always read-only, because a line's
            // direction comes from whether it is an input or output channel, not from the user.
            Direction = AttributeFactory.CreateEnumAttribute(
                AttributeAccessBehavior.AlwaysReadOnly,
                UpdateBehavior.OverwriteFromHardware,
                new HelpSource("Digital.Channel.Direction"),
                new Dictionary<LineDirection, string>
                {
                    { LineDirection.Read, Digital.Resources.Strings.Read },
                    { LineDirection.Write, Digital.Resources.Strings.Write }
                },
                LineDirectionValue);

            // The source attribute takes its value from hardware on update.
            Source = CreateSourceAttribute(parameters.Source, UpdateBehavior.OverwriteFromHardware);
            // Supported source values are filled in before the copy below, so PreviousSource
            // starts with the same choices and value as Source.
            UpdateSourceAttribute();
            // PreviousSource holds the source as of the last configuration update, so a later
            // change can be latched as a previous and current pair.
            PreviousSource = Source.Duplicate();

            // Derived types choose whether the state can be edited, and the state starts low until
            // the session overwrites it.
            State = AttributeFactory.CreateBooleanAttribute(
                StateControllerModeAccess,
                UpdateBehavior.OverwriteFromSessionToModel,
                new HelpSource("Digital.Channel.State"),
                false,
                Digital.Resources.Strings.High,
                Digital.Resources.Strings.Low);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Channel"/> that duplicates an existing channel.
        /// </summary>
        /// <param name="clone">
        /// The clone.
        /// </param>
        /// <param name="channelCollection">
        /// The channel Collection.
        /// </param>
        public Channel(Channel clone, IChannelCollection channelCollection)
            : base(clone, channelCollection)
        {
            // Every attribute is duplicated rather than shared, so editing the clone never changes
            // the original channel.
            Direction = clone.Direction.Duplicate();
            Source = clone.Source.Duplicate();
            PreviousSource = clone.PreviousSource.Duplicate();
            State = clone.State.Duplicate();
        }

        /// <summary>
        /// Gets the line direction channel property.
        /// </summary>
        public IEnumAttribute<LineDirection> Direction { get; private set; }

        /// <summary>
        /// Gets the source channel property.
        /// </summary>
        public override IEnumAttribute<string> Source { get; protected set; }

       /// <summary>
        /// Gets the active function channel property.
        /// </summary>
        public override IEnumAttribute<string> ActiveFunction { get; protected set; }

        /// <summary>
        /// Gets the state channel property.
        /// </summary>
        public IBooleanAttribute State { get; }

        /// <summary>
        /// Gets the previous source channel property.
        /// </summary>
        internal IEnumAttribute<string> PreviousSource { get; private set; }

        /// <summary>
        /// Gets the line direction to use by the derived types.
        /// </summary>
        protected abstract LineDirection LineDirectionValue { get; }

        /// <summary>
        /// Gets the access behavior of the state attribute to use by the derived types.
        /// </summary>
        protected abstract AttributeAccessBehavior StateControllerModeAccess { get; }

        /// <summary>
        /// Gets the label of the configuration group (which differs for input and output instruments).
        /// </summary>
        protected abstract string ConfigurationGroupLabel { get; }

        /// <summary>
        /// Gets the ShouldConsiderSource predicate.
        /// </summary>
        protected override Predicate<string> ShouldConsiderSource
        {
            // A null Source returns false, which matters while the base constructor runs before
            // Source is assigned.
            get { return source => Source != null && Source.CurrentValue.Equals(source); }
        }

        /// <summary>
        /// Gets whether an attempt to rename the channel for PID "DevPresence:MatchedHardware" or "DevPresence:BaseDevice" should be prevented.
        /// </summary>
        protected override bool PreventRenamesWhenPidsAreDifferent
        {
            get
            {
                // Renames go ahead even when the matched hardware and base device identifiers
                // differ.
                return false;
            }
        }

        /// <summary>
        /// Gets whether the ability to update the source drop-down values should be forced after a channel rename.
        /// </summary>
        protected override bool UpdateSourceDropDownOnForceRename
        {
            get
            {
                // After a forced rename the source drop-down is refreshed so it lists the sources
                // valid for the new name.
                return true;
            }
        }

        /// <summary>
        /// Gets whether switching the source enum valuein response to a missing device is allowed.
        /// </summary>
        protected override bool AllowAutomaticSourceSwitchWhenSourceUnsupported
        {
            get
            {
                // In the example instruments, channels are added before a device has been assigned, so automatic
                // source switching prior to device assignment would wipe out the user selection:
                return false;
            }
        }

        /// <summary>
        /// Queries the channel state from the driver.
        /// </summary>
        /// <param name="driverOperations">The driver operations.</param>
        public abstract void Query(IDriverOperations driverOperations);

        /// <summary>
        /// Updates the state attribute based on driver operations.
        /// </summary>
        /// <param name="state">The current state.</param>
        public void UpdateState(bool state)
        {
            // Called from the polling read under the memento lock; it only sets the value and does
            // no driver call itself.
            State.CurrentValue = state;
        }

        /// <summary>
        /// Creates a group containing view model attributes that can be viewed and
        /// edited in the configuration pane.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <returns>The group containing the view model attributes related to a channel that can be
        /// displayed in the configuration pane.</returns>
        public override IEnumerable<IViewModelAttribute> CreateConfigurationPaneViewModelAttributes(IInstrument instrument)
        {
            // The default group is always added; the configuration and documentation groups are
            // added only for channels that are not disabled.
            var viewModelAttributes = new List<IViewModelAttribute>();

            var defaultGroup = ViewModelAttributeFactory.CreateGroupViewModelAttribute(
                InstrumentFramework.Resources.Strings.Default,
                true,
                false,
                null,
                new HelpSource("Digital.Channel.DefaultGroup"));

            defaultGroup.Children = CreateDefaultGroupViewModelAttributes(instrument, defaultGroup);
            viewModelAttributes.Add(defaultGroup);

            // A disabled channel shows only its name, source and model names, so its configuration
            // cannot be edited while it has no active device.
            var disabledChannel = DevicePresence == DevicePresence.Disabled;
            if (disabledChannel)
            {
                return viewModelAttributes;
            }

            var configurationGroup = ViewModelAttributeFactory.CreateGroupViewModelAttribute(
                ConfigurationGroupLabel,
                false,
                false,
                null,
                new HelpSource("Digital.Channel.ConfigurationGroup"));

            configurationGroup.Children = CreateConfigurationGroupViewModelAttributes(instrument, configurationGroup);
            viewModelAttributes.Add(configurationGroup);

            var documentationGroup = ViewModelAttributeFactory.CreateGroupViewModelAttribute(
                InstrumentFramework.Resources.Strings.Documentation,
                false,
                true,
                null,
                new HelpSource("Digital.Channel.DocumentationGroup"));

            documentationGroup.Children = CreateDocumentationGroupViewModelAttributes(instrument, documentationGroup);
            viewModelAttributes.Add(documentationGroup);

            return viewModelAttributes;
        }

        /// <summary>
        /// Creates a selectable item view model object for the tab list in the UI.
        /// </summary>
        /// <returns>Selectable view model associated with the current channel.</returns>
        public override ISelectableItemViewModel CreateSelectableItemViewModel(IInstrument instrument)
        {
            // The tab list shows read-only name, source and color; editing happens through the
            // table and configuration pane.
            var aliasAttributeViewModel = Alias.CreateReadOnlyStringViewModelAttribute(
                instrument,
                null,
                InstrumentFramework.Resources.Strings.Name);

            var stateAttributeViewModel = CreateStateViewModelAttribute(instrument, null);

            var sourceAttributeViewModel = Source.CreateReadOnlyEnumViewModelAttribute(
                instrument,
                null,
                NationalInstruments.InstrumentFramework.Digital.Resources.Strings.Source);

            var plotColorAttributeViewModel =
                PlotColor.CreateReadOnlyStringViewModelAttribute(
                    instrument,
                    null,
                    InstrumentFramework.Resources.Strings.Color);

            return SelectableItemViewModelFactory.CreateSelectableItemViewModel(
                this,
                aliasAttributeViewModel,
                stateAttributeViewModel,
                null,
                sourceAttributeViewModel,
                plotColorAttributeViewModel,
                null,
                null,
                null,
                null,
                false);
        }

        /// <summary>
        /// Creates a table row view model object for the channel table in the UI.
        /// </summary>
        /// <returns>Table row view model associated with the current channel.</returns>
        public override ITableRowViewModel CreateTableRowViewModel(IInstrument instrument)
        {
            // The table row lets the name be edited, with CanApplyAlias deciding whether a typed
            // name is accepted.
            var aliasAttributeViewModel = Alias.CreateStringViewModelAttribute(
                instrument,
                null,
                string.Empty,
                CanApplyAlias);

            var stateAttributeViewModel = CreateStateViewModelAttribute(instrument, null);

            var sourceAttributeViewModel = Source.CreateEnumViewModelAttribute(
                instrument,
                null,
                string.Empty,
                EnumControlType.ComboBox);

            return new TableRowViewModel(
                this,
                aliasAttributeViewModel,
                stateAttributeViewModel,
                sourceAttributeViewModel,
                CreateTableViewModelAttributes(instrument));
        }

        /// <summary>
        /// Gets the attributes that can cause a layout change in the UI Panel.
        /// </summary>
        /// <returns>Attributes that cause a layout change of the UI panel.</returns>
        public override IEnumerable<IAttribute> GetChannelAttributesCausingLayoutChange()
        {
            // Changing the source changes the panel layout, so the panel is rebuilt whenever it
            // changes.
            return new List<IAttribute> { Source };
        }

        /// <summary>
        /// Gets the attribute that group by will be based on in the UI.
        /// </summary>
        /// <returns>Attribute that group by is based on.</returns>
        public override IAttribute GetGroupByAttributeForTable()
        {
            // Null means the table is not grouped.
            return null;
        }

        /// <summary>
        /// Bring the previous values of channel attributes in sync with their current values.
        /// </summary>
        public void UpdatePreviousValues()
        {
            // Copying both the supported values and the current value keeps PreviousSource valid
            // when the supported source list has changed.
            PreviousSource.UpdateSupportedEnumValueInformationPairsAndValue(
                Source.SupportedEnumValueInformationPairs,
                Source.CurrentValue);
        }

        /// <summary>
        /// Gets the supported sources.
        /// </summary>
        /// <returns>
        /// A list of strings which represents the supported sources.
        /// </returns>
        protected override IEnumerable<string> GetSupportedSources()
        {
            return DeviceCapabilities.Sources;
        }

        /// <summary>
        /// Takes aciton that needs to occur after a source switch.
        /// </summary>
        protected override void OnDiscoveredChannelsChanged()
        {
            // Once the discovered channels change, the previous source is resynchronized so a
            // stale value is not latched as a source change later.
            UpdatePreviousValues();
        }

        /// <summary>
        /// Collects the channel attributes that should always be synchronized between a hardware channel and its
        /// corresponding virtual channel, regardless of which update behaviors are being used.
        /// </summary>
        /// <returns>The attributes that should be synchronized between a hardware channel and its corresponding
        /// virtual channel.</returns>
        protected override IEnumerable<IAttribute> CollectSynchronizedHardwareChannelAttributes()
        {
            // Direction and state always move between hardware and virtual channels, whatever
            // update behavior is in effect.
            return new List<IAttribute> { Direction, State };
        }

        /// <summary>
        /// Gets the list of available sources on instrument load records.
        /// </summary>
        /// <returns>The list of available sources</returns>
        protected override IEnumerable<string> GetAvailableSources()
        {
            // Sources whose device is missing are left out of the list offered on load.
            return GetAvailableNonMissingSources();
        }

        /// <summary>
        /// Create the state ViewModel attribute.
        /// </summary>
        /// <returns>The state ViewModel</returns>
        protected abstract IViewModelAttribute CreateStateViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent);

        /// <summary>
        /// Create the configuration pane group for the channels.
        /// </summary>
        protected abstract IEnumerable<IViewModelAttribute> CreateConfigurationGroupViewModelAttributes(
            IInstrument instrument, IGroupViewModelAttribute parent);

        private IEnumerable<IViewModelAttribute> CreateDefaultGroupViewModelAttributes(IInstrument instrument, IGroupViewModelAttribute parent)
        {
            var aliasAttributeViewModel = Alias.CreateStringViewModelAttribute(
                instrument,
                parent,
                InstrumentFramework.Resources.Strings.Name,
                CanApplyAlias);
            // Name and source are excluded from multiselect, since one value applied to several
            // lines would give them the same name or source.
            aliasAttributeViewModel.ParticipatesInMultiselect = false;

            var sourceAttributeViewModel = Source.CreateEnumViewModelAttribute(
                instrument,
                parent,
                InstrumentFramework.Resources.Strings.Channel);
            sourceAttributeViewModel.ParticipatesInMultiselect = false;

            var deviceModelNameAttributeViewModel =
               DeviceModelName.CreateReadOnlyStringViewModelAttribute(
                   instrument,
                   parent,
                   InstrumentFramework.Resources.Strings.DeviceModelName);

            var accessoryModelNameAttributeViewModel =
               AccessoryModelName.CreateReadOnlyStringViewModelAttribute(
                   instrument,
                   parent,
                   InstrumentFramework.Resources.Strings.AccessoryModelName);
            return new List<IViewModelAttribute> 
            { 
                aliasAttributeViewModel, 
                sourceAttributeViewModel, 
                deviceModelNameAttributeViewModel,
                accessoryModelNameAttributeViewModel,
            };
        }

        private IEnumerable<IViewModelAttribute> CreateTableViewModelAttributes(IInstrument instrument)
        {
            var viewModelAttributes = new List<IViewModelAttribute>();

            var defaultGroup = ViewModelAttributeFactory.CreateGroupViewModelAttribute(
                InstrumentFramework.Resources.Strings.Default,
                true,
                false,
                null,
                new HelpSource("Digital.Channel.TableDefaultGroup"));

            // Only attributes marked to show in the table become its columns, so the pane and the
            // table share one definition.
            defaultGroup.Children = CreateDefaultGroupViewModelAttributes(instrument, defaultGroup)
                .Where(a => a.ShowInTable)
                .ToList();

            viewModelAttributes.Add(defaultGroup);

            // As in the configuration pane, disabled channels get only the default group.
            var disabledChannel = DevicePresence == DevicePresence.Disabled;
            if (disabledChannel)
            {
                return viewModelAttributes;
            }

            var configurationGroup = ViewModelAttributeFactory.CreateGroupViewModelAttribute(
                ConfigurationGroupLabel,
                false,
                false,
                null,
                new HelpSource("Digital.Channel.ConfigurationGroup"));

            configurationGroup.Children = CreateConfigurationGroupViewModelAttributes(instrument, configurationGroup)
                .Where(a => a.ShowInTable)
                .ToList();

            viewModelAttributes.Add(configurationGroup);

            return viewModelAttributes;
        }
    }
}
