// The host application's part, which cannot be had here: loads the plug-in, and runs a writer and a
// reader on a simulated device whose lines are wired back, so the reader reads what the writer drives.
using System;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.Digital.Resources;
using SimulatedDevices;
using Input = NationalInstruments.InstrumentFramework.Digital.Input;
using Output = NationalInstruments.InstrumentFramework.Digital.Output;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Only the first "--task" counts as the option and the word after it is the task file;
            // a "--task" with nothing after it leaves taskPath null, which the check below
            // refuses.
            var taskOption = Array.IndexOf(args, "--task");
            var taskPath = taskOption >= 0 && taskOption + 1 < args.Length ? args[taskOption + 1] : null;
            // All other arguments are levels: for "1 0 --task a.task" taskOption is 2, so the
            // levels are "1" and "0" and taskPath is "a.task".
            var levels = args.Where((arg, i) => taskOption < 0 || (i != taskOption && i != taskOption + 1)).ToList();
            // Exits with 2 when there is no level, when a level is not "0" or "1", or when
            // "--task" has no file.
            if (levels.Count == 0 || levels.Any(level => level != "0" && level != "1") || (taskOption >= 0 && taskPath == null))
            {
                Console.Error.WriteLine("usage: Example.exe LEVEL... [--task FILE.task]   (a LEVEL is 1 for high or 0 for low, one a line)");
                return 2;
            }

            var instruments = Host.Load(typeof(Input.InstrumentFactory).Assembly);
            foreach (var parts in instruments.Values)
            {
                Console.WriteLine($"{parts.Factory.Name}: {parts.Factory.Description}; signal type: {parts.Factory.SignalType}; weight {parts.Factory.Weight}");
                Console.WriteLine($"  {parts.DocumentType.FileExtension} documents, soft front panel and {parts.EnvoyFactories.Count} envoy factories for {parts.Name}");
            }

            var deviceManager = new SimulatedDeviceManager(new SimulatedDevice("SimDev1", 8));
            var writerParts = instruments[Output.InstrumentFactory.UnlocalizedInstrumentName];
            // Each instrument gets its own driver factory, but both share one device manager,
            // whose devices hold the levels that the simulated drivers write and read; the shared
            // manager is what lets the reader see the writer's levels.
            var writer = Host.New(writerParts, new SimulatedDriverFactory(deviceManager), deviceManager);
            var reader = Host.New(instruments[Input.InstrumentFactory.UnlocalizedInstrumentName], new SimulatedDriverFactory(deviceManager), deviceManager);
            foreach (var level in levels)
            {
                // The user toggles the new writer line's state in its row of the table.
                var line = (BaseChannel)writer.AddChannels()[0];
                // Each level adds one writer line, true for "1" and false for "0", and one reader
                // line, so both instruments end with as many lines as there are levels.
                line.CreateTableRowViewModel(writer).Value.Value = level == "1";
                reader.AddChannels();
            }

            writer.UpdateConfiguration();
            reader.UpdateConfiguration();
            writer.Start();
            reader.Start();
            // The writer is polled first so that its levels are on the lines before the reader
            // reads them.
            writer.Poll();
            reader.Poll();
            PrintLines("Writer", writer);
            PrintLines("Reader", reader);
            // Each capture value is cast to bool, so an entry holding any other type throws.
            Console.WriteLine("Reader capture: " + string.Join(", ", reader.ViewModel.CaptureData.Select(data => $"{data.Name} {LevelText((bool)data.Value)}")));
            writer.Stop();
            reader.Stop();

            if (taskPath != null)
            {
                Host.Save(writerParts, writer, taskPath);
                Console.WriteLine($"Saved the writer as {taskPath}");
                // The saved file is reopened with a new driver factory on the same device manager,
                // and its lines are printed without starting it.
                PrintLines("Opened " + taskPath, Host.Open(instruments, taskPath, new SimulatedDriverFactory(deviceManager), deviceManager));
            }

            return 0;
        }

        private static void PrintLines(string title, IInstrument instrument)
        {
            Console.WriteLine($"{title} ({instrument.Memento.Name}):");
            // The foreach casts each channel to HardwareChannel, so a channel of any other type
            // throws InvalidCastException.
            foreach (HardwareChannel line in instrument.Memento.Channels)
            {
                // The state comes from the value column of a newly made table row, which must hold
                // a bool.
                var state = (bool)line.CreateTableRowViewModel(instrument).Value.Value;
                Console.WriteLine($"  {line.Name.CurrentValue} | {line.Alias.CurrentValue} | {line.Source.CurrentValue} | {LevelText(state)}");
            }
        }

        private static string LevelText(bool level)
        {
            return level ? Strings.High : Strings.Low;
        }
    }
}
