/*
 * Checks the view models a reader line offers: its configuration pane groups, its table row and
 * its entry in the tab list. The pane shrinks to the Default group when the line's device becomes
 * disabled. State is read-only everywhere and updates live. The row's Name changes the alias only
 * when the new alias is valid, and the last test follows a level set on the simulated device
 * through Poll into the row's State.
 */
using System;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using SimulatedDevices;
using Xunit;
using Input = NationalInstruments.InstrumentFramework.Digital.Input;

namespace Digital.Tests
{
    public class PanelTests
    {
        [Fact]
        public void ReaderLinePaneShowsItsGroupsAndOnlyTheDefaultGroupWhileItsDeviceIsDisabled()
        {
            var devices = Simulation.Devices("SimDev1");
            var reader = Simulation.Create(new Input.InstrumentFactory(), devices, out _);
            var line = (HardwareChannel)reader.AddChannels()[0];

            // Every top-level item of the pane must be a group, because Cast throws on an item
            // that is not.
            var groups = line.CreateConfigurationPaneViewModelAttributes(reader).Cast<IGroupViewModelAttribute>().ToList();
            Assert.Equal(new[] { "Default", "Input", "Documentation" }, groups.Select(group => group.Label));
            Assert.Equal(
                new[] { "Name", "Channel", "Device Model Name", "Accessory Model Name" },
                groups[0].Children.Select(attribute => attribute.Label));
            // The Input group holds only State, which is hidden from the configuration pane but
            // updates live.
            var state = groups[1].Children.Single();
            Assert.Equal("State", state.Label);
            Assert.False(state.ShowInConfigurationPane);
            Assert.True(state.LiveUpdate);

            // Adding a device under the same name but Disabled changes the existing line's
            // presence through the discovery event.
            devices.Add(new SimulatedDevice("SimDev1", 8, DevicePresence.Disabled));
            Assert.Equal(DevicePresence.Disabled, line.DevicePresence);
            Assert.Equal(new[] { "Default" }, line.CreateConfigurationPaneViewModelAttributes(reader).Select(group => group.Label));
        }

        [Fact]
        public void ReaderStateIsReadOnlyInTheTableAndTheTabList()
        {
            var reader = Simulation.Create(new Input.InstrumentFactory(), Simulation.Devices("SimDev1"), out _);
            var line = (BaseChannel)reader.AddChannels()[0];

            // The row's Value is the line's State, which is the same attribute that
            // Simulation.State reads.
            var rowState = line.CreateTableRowViewModel(reader).Value;
            var itemState = line.CreateSelectableItemViewModel(reader).Attributes.Single(attribute => attribute.Label == "State");

            Assert.True(rowState.IsReadOnly);
            Assert.True(rowState.LiveUpdate);
            Assert.True(itemState.IsReadOnly);
            // Writing the read-only State throws and leaves its value at false.
            Assert.Throws<InvalidOperationException>(() => rowState.Value = true);
            Assert.Equal(false, rowState.Value);
        }

        [Fact]
        public void TableRowHoldsTheTableColumnsAndAppliesOnlyValidAliases()
        {
            var devices = Simulation.Devices("SimDev1");
            var reader = Simulation.Create(new Input.InstrumentFactory(), devices, out var driver);
            var other = reader.AddChannels()[0];
            var line = (BaseChannel)reader.AddChannels()[0];
            var row = line.CreateTableRowViewModel(reader);
            reader.UpdateConfiguration();

            var columns = row.Groups.Cast<IGroupViewModelAttribute>().SelectMany(group => group.Children).ToList();
            Assert.All(columns, attribute => Assert.True(attribute.ShowInTable));
            Assert.Equal(new[] { "Name", "Channel" }, columns.Select(attribute => attribute.Label));

            row.Name.Value = "Door/Open";
            row.Name.Value = other.Alias.CurrentValue;
            Assert.Equal("Digital Input Line 1", line.Alias.CurrentValue);
            row.Name.Value = "Door open";
            Assert.Equal("Door open", line.Alias.CurrentValue);

            // After the rename, the driver reports the old alias as not enabled.
            reader.UpdateConfiguration();
            driver.QueryRead("Digital Input Line 1", out var enabled, out _);
            Assert.False(enabled);
            ((SimulatedDevice)devices.Devices.Single()).Levels["SimDev1/port0/line1"] = true;
            reader.Poll();
            Assert.Equal(true, Simulation.State(reader, 1).Value);
        }
    }
}
