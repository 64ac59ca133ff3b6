/*
 * Stores per-user values through .NET's ApplicationSettingsBase. Each property reads and writes
 * its own entry by name through the base indexer and casts the stored object back to string, int
 * or bool. Default is one shared instance wrapped by the base class's Synchronized. Values last
 * beyond the run only once the base class's Save is called.
 */
using System.Configuration;

namespace TeldaNo.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The string entries have no DefaultSettingValue, so they read as null until a value is
        /// set.
        /// </summary>
        [UserScopedSetting]
        public string DeviceName
        {
            get => (string)this[nameof(DeviceName)];
            set => this[nameof(DeviceName)] = value;
        }

        [UserScopedSetting]
        public string PaperCanonicalName
        {
            get => (string)this[nameof(PaperCanonicalName)];
            set => this[nameof(PaperCanonicalName)] = value;
        }

        [UserScopedSetting]
        public string PlotStyleSheet
        {
            get => (string)this[nameof(PlotStyleSheet)];
            set => this[nameof(PlotStyleSheet)] = value;
        }

        /// <summary>
        /// The int entries start at 0, converted by the settings system from the default string
        /// "0". The getter's unboxing cast needs an int to be stored.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int OrderMode
        {
            get => (int)this[nameof(OrderMode)];
            set => this[nameof(OrderMode)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int RotationMode
        {
            get => (int)this[nameof(RotationMode)];
            set => this[nameof(RotationMode)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool SingleFileOutput
        {
            get => (bool)this[nameof(SingleFileOutput)];
            set => this[nameof(SingleFileOutput)] = value;
        }

        [UserScopedSetting]
        public string OutputFilePath
        {
            get => (string)this[nameof(OutputFilePath)];
            set => this[nameof(OutputFilePath)] = value;
        }
    }
}
