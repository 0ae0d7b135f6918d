namespace FTM.Data.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    [global::System.Configuration.SettingsProviderAttribute(typeof(ProjectSettingsProvider))]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        public Settings() {
            _Init();
        }
        
        private void _Init() {
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(PropertyChangedEventHandler);
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FilePrivitized {
            get {
                return ((bool)(this["FilePrivitized"]));
            }
            set {
                this["FilePrivitized"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Nullable<global::System.Guid> ProjectID {
            get {
                return ((global::System.Nullable<global::System.Guid>)(this["ProjectID"]));
            }
            set {
                this["ProjectID"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("n/a")]
        public string FileBackupDate {
            get {
                return ((string)(this["FileBackupDate"]));
            }
            set {
                this["FileBackupDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public global::FTM.Shared.SubmitterInfo SubmitterInfo {
            get {
                return ((global::FTM.Shared.SubmitterInfo)(this["SubmitterInfo"]));
            }
            set {
                this["SubmitterInfo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PeopleCollectionFactsToShow {
            get {
                return ((string)(this["PeopleCollectionFactsToShow"]));
            }
            set {
                this["PeopleCollectionFactsToShow"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PlaceCollectionFactsToShow {
            get {
                return ((string)(this["PlaceCollectionFactsToShow"]));
            }
            set {
                this["PlaceCollectionFactsToShow"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PeCoFactTypes {
            get {
                return ((string)(this["PeCoFactTypes"]));
            }
            set {
                this["PeCoFactTypes"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SortOptions {
            get {
                return ((string)(this["SortOptions"]));
            }
            set {
                this["SortOptions"] = value;
            }
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
        
        private void PropertyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            try {
                ((System.Configuration.ApplicationSettingsBase)(sender)).Save();
            }
            catch (System.Exception ) {
            }
        }
    }
}
