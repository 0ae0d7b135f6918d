using System.Configuration;

namespace FTM.Shared
{
    /// <summary>The shared user settings (name options) of the application.</summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>Names show the preferred "also known as" name.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool NameOptionsUseAKA
        {
            get => (bool)this[nameof(NameOptionsUseAKA)];
            set => this[nameof(NameOptionsUseAKA)] = value;
        }

        /// <summary>Names of married women show the married name.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool NameOptionsUseMarriedName
        {
            get => (bool)this[nameof(NameOptionsUseMarriedName)];
            set => this[nameof(NameOptionsUseMarriedName)] = value;
        }

        /// <summary>Names show the title.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool NameOptionsUseTitle
        {
            get => (bool)this[nameof(NameOptionsUseTitle)];
            set => this[nameof(NameOptionsUseTitle)] = value;
        }

        /// <summary>Media are listed under their caption, when they have one, instead of the file name.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseMediaCaptionInsteadOfFilename
        {
            get => (bool)this[nameof(UseMediaCaptionInsteadOfFilename)];
            set => this[nameof(UseMediaCaptionInsteadOfFilename)] = value;
        }

        /// <summary>A death fact turns the person's "married" relationships into "married since death".</summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ChangeSpousalRelationshipStatus
        {
            get => (bool)this[nameof(ChangeSpousalRelationshipStatus)];
            set => this[nameof(ChangeSpousalRelationshipStatus)] = value;
        }
    }
}
