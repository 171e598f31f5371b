namespace OblaLio.Api.V241.Examples.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BiblioText {
            get {
                return ((string)(this["BiblioText"]));
            }
            set {
                this["BiblioText"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CB_drawing_3dviewText {
            get {
                return ((bool)(this["CB_drawing_3dviewText"]));
            }
            set {
                this["CB_drawing_3dviewText"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool checkBoxDeleteScale {
            get {
                return ((bool)(this["checkBoxDeleteScale"]));
            }
            set {
                this["checkBoxDeleteScale"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool checkBoxDispalyName {
            get {
                return ((bool)(this["checkBoxDispalyName"]));
            }
            set {
                this["checkBoxDispalyName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool checkBoxOnlyDrawingProperty {
            get {
                return ((bool)(this["checkBoxOnlyDrawingProperty"]));
            }
            set {
                this["checkBoxOnlyDrawingProperty"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool checkBoxOpenSheet {
            get {
                return ((bool)(this["checkBoxOpenSheet"]));
            }
            set {
                this["checkBoxOpenSheet"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool checkBoxSubFolder {
            get {
                return ((bool)(this["checkBoxSubFolder"]));
            }
            set {
                this["checkBoxSubFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool checkBoxAddUnfolNotes {
            get {
                return ((bool)(this["checkBoxAddUnfolNotes"]));
            }
            set {
                this["checkBoxAddUnfolNotes"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool radioButtonChooseFolder {
            get {
                return ((bool)(this["radioButtonChooseFolder"]));
            }
            set {
                this["radioButtonChooseFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool radioButtonFilePath {
            get {
                return ((bool)(this["radioButtonFilePath"]));
            }
            set {
                this["radioButtonFilePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TextBoxPathFolder {
            get {
                return ((string)(this["TextBoxPathFolder"]));
            }
            set {
                this["TextBoxPathFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public string textBoxWarningNumberSheet {
            get {
                return ((string)(this["textBoxWarningNumberSheet"]));
            }
            set {
                this["textBoxWarningNumberSheet"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string txt_drawing_template {
            get {
                return ((string)(this["txt_drawing_template"]));
            }
            set {
                this["txt_drawing_template"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string VisLibraryText {
            get {
                return ((string)(this["VisLibraryText"]));
            }
            set {
                this["VisLibraryText"] = value;
            }
        }
    }
}
