// Stand-in for the DeviceId.Windows and DeviceId.Windows.Wmi packages, which no registry here serves:
// only OnWindows, AddProcessorId and AddMotherboardSerialNumber, the members LicenseManager calls.
using System;
using System.Linq;
using System.Management;
using DeviceId.Components;

namespace DeviceId
{
    public class WindowsDeviceIdBuilder
    {
        private readonly DeviceIdBuilder builder;

        public WindowsDeviceIdBuilder(DeviceIdBuilder builder)
        {
            this.builder = builder;
        }

        public WindowsDeviceIdBuilder AddProcessorId()
        {
            builder.AddComponent("ProcessorId", new DeviceIdComponent(() => ReadWmi("Win32_Processor", "ProcessorId")));
            return this;
        }

        public WindowsDeviceIdBuilder AddMotherboardSerialNumber()
        {
            builder.AddComponent("MotherboardSerialNumber", new DeviceIdComponent(() => ReadWmi("Win32_BaseBoard", "SerialNumber")));
            return this;
        }

        // The values of one property over all instances of a WMI class, sorted and joined by commas.
        private static string ReadWmi(string className, string propertyName)
        {
            using (var searcher = new ManagementObjectSearcher("SELECT " + propertyName + " FROM " + className))
            using (var results = searcher.Get())
            {
                return string.Join(",", results.Cast<ManagementBaseObject>()
                    .Select(o => o[propertyName]?.ToString()).Where(v => !string.IsNullOrEmpty(v)).OrderBy(v => v));
            }
        }
    }

    public static class WindowsDeviceIdBuilderExtensions
    {
        /// <summary>
        /// Runs the action only on Windows; elsewhere the builder is left as it is.
        /// </summary>
        public static DeviceIdBuilder OnWindows(this DeviceIdBuilder builder, Action<WindowsDeviceIdBuilder> windowsBuilder)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                windowsBuilder(new WindowsDeviceIdBuilder(builder));
            return builder;
        }
    }
}
