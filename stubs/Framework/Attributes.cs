// Stand-in for the host application's instrument framework: instrument attributes, the values that
// channels and mementos hold, and the view models that the host's panels show of them.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.SystemDesigner;

namespace NationalInstruments.SystemDesigner
{
    [Flags]
    public enum UpdateBehavior
    {
        OverwriteFromHardware = 1,
        OverwriteFromModelToHardware = 2,
        OverwriteFromSessionToModel = 4,
    }

    public enum MonitorMode
    {
        Disabled,
        Enabled,
    }
}

namespace NationalInstruments.InstrumentFramework
{
    public enum AttributeAccessBehavior
    {
        ReadWrite,
        AlwaysReadOnly,

        /// <summary>
        /// Read-only while the memento's monitor mode is enabled.
        /// </summary>
        MonitorModeReadOnly,
    }

    public enum EnumControlType
    {
        ComboBox,
        YesNoRadioButtonGroup,
    }

    public enum BooleanControlType
    {
        ToggleButton,
    }

    public sealed class HelpSource
    {
        public HelpSource(string topic)
        {
            Topic = topic;
        }

        public string Topic { get; }
    }

    public sealed class AttributeValidationException : Exception
    {
        public AttributeValidationException(IAttribute attribute, string message)
            : base(message)
        {
            Attribute = attribute;
        }

        public IAttribute Attribute { get; }
    }

    public interface IAttribute
    {
        object Value { get; set; }

        Type ValueType { get; }

        AttributeAccessBehavior AccessBehavior { get; }

        IViewModelAttribute CreateStringViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label, Predicate<string> canApply);

        IViewModelAttribute CreateReadOnlyStringViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label);

        IViewModelAttribute CreateBooleanViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label, BooleanControlType controlType);

        IViewModelAttribute CreateReadOnlyBooleanViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label);

        IViewModelAttribute CreateEnumViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label, EnumControlType controlType = EnumControlType.ComboBox);

        IViewModelAttribute CreateReadOnlyEnumViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label);
    }

    public interface IAttribute<T> : IAttribute
    {
        T CurrentValue { get; set; }

        IAttribute<T> Duplicate();
    }

    public interface IBooleanAttribute : IAttribute<bool>
    {
        new IBooleanAttribute Duplicate();
    }

    /// <summary>
    /// An attribute whose value is one of its supported values, each with the text that the panels show for it.
    /// </summary>
    public interface IEnumAttribute<T> : IAttribute<T>
    {
        IReadOnlyList<KeyValuePair<T, string>> SupportedEnumValueInformationPairs { get; }

        new IEnumAttribute<T> Duplicate();

        void UpdateSupportedEnumValueInformationPairsAndValue(IEnumerable<KeyValuePair<T, string>> supportedEnumValueInformationPairs, T value);
    }

    public class InstrumentAttribute<T> : IEnumAttribute<T>
    {
        public InstrumentAttribute(
            T value,
            AttributeAccessBehavior accessBehavior = AttributeAccessBehavior.ReadWrite,
            UpdateBehavior updateBehavior = UpdateBehavior.OverwriteFromModelToHardware,
            HelpSource helpSource = null,
            IEnumerable<KeyValuePair<T, string>> supportedEnumValueInformationPairs = null)
        {
            CurrentValue = value;
            AccessBehavior = accessBehavior;
            UpdateBehavior = updateBehavior;
            HelpSource = helpSource;
            SupportedEnumValueInformationPairs = (supportedEnumValueInformationPairs ?? Enumerable.Empty<KeyValuePair<T, string>>()).ToList();
        }

        public T CurrentValue { get; set; }

        public object Value
        {
            get { return CurrentValue; }
            set { CurrentValue = (T)value; }
        }

        public Type ValueType => typeof(T);

        public AttributeAccessBehavior AccessBehavior { get; }

        public UpdateBehavior UpdateBehavior { get; }

        public HelpSource HelpSource { get; }

        public IReadOnlyList<KeyValuePair<T, string>> SupportedEnumValueInformationPairs { get; private set; }

        public void UpdateSupportedEnumValueInformationPairsAndValue(IEnumerable<KeyValuePair<T, string>> supportedEnumValueInformationPairs, T value)
        {
            SupportedEnumValueInformationPairs = supportedEnumValueInformationPairs.ToList();
            CurrentValue = value;
        }

        public InstrumentAttribute<T> Duplicate() => (InstrumentAttribute<T>)MemberwiseClone();

        IAttribute<T> IAttribute<T>.Duplicate() => Duplicate();

        IEnumAttribute<T> IEnumAttribute<T>.Duplicate() => Duplicate();

        public IViewModelAttribute CreateStringViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label, Predicate<string> canApply)
            => CreateViewModelAttribute(instrument, parent, label, false, null, canApply);

        public IViewModelAttribute CreateReadOnlyStringViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label)
            => CreateViewModelAttribute(instrument, parent, label, true, null, null);

        public IViewModelAttribute CreateBooleanViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label, BooleanControlType controlType)
            => CreateViewModelAttribute(instrument, parent, label, false, controlType, null);

        public IViewModelAttribute CreateReadOnlyBooleanViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label)
            => CreateViewModelAttribute(instrument, parent, label, true, null, null);

        public IViewModelAttribute CreateEnumViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label, EnumControlType controlType = EnumControlType.ComboBox)
            => CreateViewModelAttribute(instrument, parent, label, false, controlType, null);

        public IViewModelAttribute CreateReadOnlyEnumViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label)
            => CreateViewModelAttribute(instrument, parent, label, true, null, null);

        private IViewModelAttribute CreateViewModelAttribute(IInstrument instrument, IGroupViewModelAttribute parent, string label, bool readOnly, object controlType, Predicate<string> canApply)
        {
            // In this stub, the read-only choice is made once, from the memento's monitor mode
            // when the view model is built, so a later change of monitor mode does not reach view
            // models already made.
            var monitored = AccessBehavior == AttributeAccessBehavior.MonitorModeReadOnly
                && instrument.Memento.MonitorMode != MonitorMode.Disabled;
            readOnly = readOnly || monitored || AccessBehavior == AttributeAccessBehavior.AlwaysReadOnly;
            return new ViewModelAttribute(this, parent, label, readOnly, controlType, canApply);
        }
    }

    public sealed class BooleanAttribute : InstrumentAttribute<bool>, IBooleanAttribute
    {
        public BooleanAttribute(bool value, AttributeAccessBehavior accessBehavior, UpdateBehavior updateBehavior, HelpSource helpSource, string trueText, string falseText)
            : base(value, accessBehavior, updateBehavior, helpSource, new Dictionary<bool, string> { { true, trueText }, { false, falseText } })
        {
        }

        IBooleanAttribute IBooleanAttribute.Duplicate() => (BooleanAttribute)Duplicate();
    }

    public static class AttributeFactory
    {
        public static IEnumAttribute<T> CreateEnumAttribute<T>(
            AttributeAccessBehavior accessBehavior,
            UpdateBehavior updateBehavior,
            HelpSource helpSource,
            IEnumerable<KeyValuePair<T, string>> supportedEnumValueInformationPairs,
            T value)
        {
            return new InstrumentAttribute<T>(value, accessBehavior, updateBehavior, helpSource, supportedEnumValueInformationPairs);
        }

        public static IBooleanAttribute CreateBooleanAttribute(
            AttributeAccessBehavior accessBehavior,
            UpdateBehavior updateBehavior,
            HelpSource helpSource,
            bool value,
            string trueText,
            string falseText)
        {
            return new BooleanAttribute(value, accessBehavior, updateBehavior, helpSource, trueText, falseText);
        }
    }

    public interface IViewModelAttribute
    {
        string Label { get; }

        IAttribute Attribute { get; }

        IGroupViewModelAttribute Parent { get; }

        bool IsReadOnly { get; }

        /// <summary>
        /// Gets the control that shows the attribute: an <see cref="EnumControlType"/>, a
        /// <see cref="BooleanControlType"/>, or null for the plain control of its value.
        /// </summary>
        object ControlType { get; }

        bool ShowInTable { get; set; }

        bool ShowInConfigurationPane { get; set; }

        bool LiveUpdate { get; set; }

        bool ParticipatesInMultiselect { get; set; }

        /// <summary>
        /// Gets or sets the attribute's value as the user edits it; setting a read-only one throws.
        /// </summary>
        object Value { get; set; }
    }

    public interface IGroupViewModelAttribute : IViewModelAttribute
    {
        bool IsDefault { get; }

        bool IsCollapsed { get; }

        HelpSource HelpSource { get; }

        IEnumerable<IViewModelAttribute> Children { get; set; }
    }

    public class ViewModelAttribute : IViewModelAttribute
    {
        private readonly Predicate<string> canApply;

        public ViewModelAttribute(IAttribute attribute, IGroupViewModelAttribute parent, string label, bool isReadOnly, object controlType, Predicate<string> canApply)
        {
            Attribute = attribute;
            Parent = parent;
            Label = label;
            IsReadOnly = isReadOnly;
            ControlType = controlType;
            this.canApply = canApply;

            // The table's columns are the attributes that the user edits; read-only ones are shown in the pane.
            ShowInTable = !isReadOnly;
            ShowInConfigurationPane = true;
            ParticipatesInMultiselect = true;
        }

        public string Label { get; }

        public IAttribute Attribute { get; }

        public IGroupViewModelAttribute Parent { get; }

        public bool IsReadOnly { get; }

        public object ControlType { get; }

        public bool ShowInTable { get; set; }

        public bool ShowInConfigurationPane { get; set; }

        public bool LiveUpdate { get; set; }

        public bool ParticipatesInMultiselect { get; set; }

        public object Value
        {
            get
            {
                return Attribute?.Value;
            }

            set
            {
                if (IsReadOnly)
                {
                    throw new InvalidOperationException($"{Label} is read-only.");
                }

                // A value that the attribute's check refuses is not applied, so the old value stays.
                if (canApply == null || canApply((string)value))
                {
                    Attribute.Value = value;
                }
            }
        }
    }

    public sealed class GroupViewModelAttribute : ViewModelAttribute, IGroupViewModelAttribute
    {
        public GroupViewModelAttribute(string label, bool isDefault, bool isCollapsed, IGroupViewModelAttribute parent, HelpSource helpSource)
            : base(null, parent, label, false, null, null)
        {
            IsDefault = isDefault;
            IsCollapsed = isCollapsed;
            HelpSource = helpSource;
        }

        public bool IsDefault { get; }

        public bool IsCollapsed { get; }

        public HelpSource HelpSource { get; }

        public IEnumerable<IViewModelAttribute> Children { get; set; }
    }

    public static class ViewModelAttributeFactory
    {
        public static IGroupViewModelAttribute CreateGroupViewModelAttribute(string label, bool isDefault, bool isCollapsed, IGroupViewModelAttribute parent, HelpSource helpSource)
        {
            return new GroupViewModelAttribute(label, isDefault, isCollapsed, parent, helpSource);
        }
    }

    public interface ITableRowViewModel
    {
        IChannel Channel { get; }

        IViewModelAttribute Name { get; }

        IViewModelAttribute Value { get; }

        IViewModelAttribute Source { get; }

        IEnumerable<IViewModelAttribute> Groups { get; }
    }

    public class TableRowViewModel : ITableRowViewModel
    {
        public TableRowViewModel(IChannel channel, IViewModelAttribute name, IViewModelAttribute value, IViewModelAttribute source, IEnumerable<IViewModelAttribute> groups)
        {
            Channel = channel;
            Name = name;
            Value = value;
            Source = source;
            Groups = groups;
        }

        public IChannel Channel { get; }

        public IViewModelAttribute Name { get; }

        public IViewModelAttribute Value { get; }

        public IViewModelAttribute Source { get; }

        public IEnumerable<IViewModelAttribute> Groups { get; }
    }

    /// <summary>
    /// An item of the tab list: the channel and the attributes that its tab shows, in order.
    /// </summary>
    public interface ISelectableItemViewModel
    {
        IChannel Channel { get; }

        IReadOnlyList<IViewModelAttribute> Attributes { get; }

        bool IsSelected { get; }
    }

    public static class SelectableItemViewModelFactory
    {
        private sealed class SelectableItemViewModel : ISelectableItemViewModel
        {
            public IChannel Channel { get; set; }

            public IReadOnlyList<IViewModelAttribute> Attributes { get; set; }

            public bool IsSelected { get; set; }
        }

        public static ISelectableItemViewModel CreateSelectableItemViewModel(
            IChannel channel,
            IViewModelAttribute name,
            IViewModelAttribute value,
            IViewModelAttribute units,
            IViewModelAttribute source,
            IViewModelAttribute color,
            IViewModelAttribute function,
            IViewModelAttribute range,
            IViewModelAttribute mode,
            IViewModelAttribute status,
            bool isSelected)
        {
            // Attributes passed as null are dropped, so the tab shows only the ones given, in the
            // order of the parameters.
            return new SelectableItemViewModel
            {
                Channel = channel,
                Attributes = new[] { name, value, units, source, color, function, range, mode, status }.Where(attribute => attribute != null).ToList(),
                IsSelected = isSelected,
            };
        }
    }
}
