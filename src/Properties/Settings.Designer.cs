namespace Radar_to_ASC.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PROJCS[\"Lambert_Conformal_Conic\",GEOGCS[\"GCS_unnamed ellipse\",\r\nDATUM[\"D_unknown\",SPHEROID[\"Unknown\",6370195.84,0]],PRIMEM[\"Greenwich\",0],\r\nUNIT[\"Degree\",0.017453292519943295]],\r\nPROJECTION[\"Lambert_Conformal_Conic\"],\r\nPARAMETER[\"standard_parallel_1\",35],PARAMETER[\"standard_parallel_2\",37],\r\nPARAMETER[\"latitude_of_origin\",33.7],PARAMETER[\"central_meridian\",124.45],\r\nPARAMETER[\"false_easting\",0],PARAMETER[\"false_northing\",0],UNIT[\"Meter\",1]]\r\n")]
        public string lmt_radar_projcs {
            get {
                return ((string)(this["lmt_radar_projcs"]));
            }
            set {
                this["lmt_radar_projcs"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"GEOGCS[""GCS_WGS_1984"",DATUM[""D_WGS_1984"",SPHEROID[""WGS_1984"",6378137,298.257223563]],PRIMEM[""Greenwich"",0],UNIT[""Degree"",0.017453292519943295]]")]
        public string epsg4326 {
            get {
                return ((string)(this["epsg4326"]));
            }
            set {
                this["epsg4326"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public double AllowLimit_mm_per_10min {
            get {
                return ((double)(this["AllowLimit_mm_per_10min"]));
            }
            set {
                this["AllowLimit_mm_per_10min"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\\\localhost\\FileServer\\Working\\Project\\골든타임\\data\\1B\\ALTATIA_BIN_2020\\MGRF_FCVD_IDW_SIG_201910021300.bin")]
        public string ALTATIA_BIN_2020_path {
            get {
                return ((string)(this["ALTATIA_BIN_2020_path"]));
            }
            set {
                this["ALTATIA_BIN_2020_path"] = value;
            }
        }
    }
}
