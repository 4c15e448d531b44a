/*
 * Keeps the game's current settings in one struct, applies them to the engine and stores them as
 * XML in the app's persistent data folder. On Start the controller calls SettingsSerrializer.Load.
 * When that load succeeds, Load applies the stored values itself by calling back into
 * SettingsController.Instance.SetupSettings. When the file is missing or unreadable, Start picks a
 * preset by device name, drops to the lowest quality on devices with under 1024 MB of memory, and
 * writes the result back. Each setter updates SettingsCurrent and passes the value on to input
 * listeners, the quality level, the shader LOD or the sky.
 */
using Game.UI;
using Patterns.Portable.Singletons;
using System.Linq;
using System.Xml.Serialization;
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using Weather;
using SA.Common.Pattern;
using Plugins.SmartLocalization;

namespace Game
{
    public class SettingsController : AutoMonoSingleton<SettingsController>
    {
        /// <summary>
        /// SettingsSerializable is a struct, so every assignment copies it. Setters that change
        /// fields of SettingsCurrent therefore never alter SettingsDefault or SettingsLow.
        /// </summary>
        public SettingsSerializable SettingsCurrent = new SettingsSerializable(true, .5f,2,60,120);
        
        /// <summary>
        /// Bound to settings.xml; its Load applies what it reads through this class's singleton
        /// Instance rather than returning it.
        /// </summary>
        public SettingsSerrializer _settingsSave = new SettingsSerrializer("settings.xml");

        /// <summary>
        /// The constructor takes sound, sensitivity, graphics quality, autosave period and shader
        /// LOD, in that order. SettingsLow differs from the default in quality 0, autosave 120 and
        /// shader LOD 240.
        /// </summary>
        private readonly static SettingsSerializable SettingsDefault = new SettingsSerializable(true, .5f, 2, 60, 120);
        private readonly static SettingsSerializable SettingsLow = new SettingsSerializable(true, .5f, 0, 120,240);

        public const int AUTOSAVE_DEFAULT_PERIOD = 60;

        /// <summary>
        /// Each entry is matched as a substring of SystemInfo.deviceName to choose SettingsLow when
        /// no settings file exists.
        /// </summary>
        public string[] lowDevicies = new string[]
        {
            "BLADE A310"
        };

        public SettingsController()
        {
        }

        void Start()
        {
            // Load returns true only after it has already applied the stored settings, so nothing
            // more is needed on that path.
            if(!_settingsSave.Load())
            {
                if (lowDevicies.Any(x => SystemInfo.deviceName.Contains(x)))
                {
                    SetupSettings(SettingsLow);
                }
                else
                {
                    SetupSettings(SettingsDefault);
                }

                // systemMemorySize is in megabytes. Below 1024, quality level 0 and the minimum
                // shader LOD override the preset; they run after the preset is applied, so these
                // values win.
                if (SystemInfo.systemMemorySize < 1024)
                {
                    // SetOnlySettings changes only the Unity quality level, not the shader LOD or
                    // the sky, hence the separate SetShaderLOD call.
                    SetOnlySettings(0);
                    SetShaderLOD(100);
                    Debug.Log("[SettingsController] Device Name: " + SystemInfo.deviceName);
                    SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(LocalizationManager.GetTip("Extra low settings."));
                }

                // Writing the chosen values means the next launch takes the Load path and skips
                // device detection.
                _settingsSave.Save(SettingsCurrent);
            }
        }

        public void SetDefaults()
        {
            // Nothing is written to disk here; the defaults persist only when Save is called.
            SettingsCurrent = SettingsDefault;
            SetupSettings(SettingsDefault);
        }

        public void Save()
        {
            _settingsSave.Save(SettingsCurrent);
        }

        /// <summary>
        /// Fields are applied in the order sound, sensitivity, autosave, graphics. The incoming
        /// ShaderLod is not applied: SetGraphic sets ShaderLod to GraphicsQuality * 100. For
        /// example, SettingsDefault (quality 2, shaderLod 120) ends with ShaderLod 200.
        /// </summary>
        public void SetupSettings(SettingsSerializable settings)
        {
            SettingsCurrent = settings;
            SetSound(settings.Sound);
            SetSensitivity(settings.Sensitivity);
            SetAutoSavePeriod(settings.AutosavePeriod);
            SetGraphic(settings.GraphicsQuality);
        }

        /// <summary>
        /// Stores the raw value but applies it clamped to 100..300. A value of 0 is stored as 0 yet
        /// applied as 100, and 400 is applied as 300.
        /// </summary>
        public void SetShaderLOD(int shaderLod)
        {
            SettingsCurrent.ShaderLod = shaderLod;
            AutoMonoSingleton<ShaderProperties>.Instance.SetShaderLOD(Mathf.Clamp(SettingsCurrent.ShaderLod, 100, 300));
        }

        public void SetSound(bool enable)
        {
            SettingsCurrent.Sound = enable;
        }

        /// <summary>
        /// Static, so subscribers hear changes from any instance. It fires on every SetSensitivity
        /// call, including those made by SetupSettings, even when the value is unchanged.
        /// </summary>
        public static event Action<float> OnSensitivityChange;

        public void SetSensitivity(float value)
        {
            SettingsCurrent.Sensitivity = value;
            if (OnSensitivityChange != null)
                OnSensitivityChange(value);
        }

        /// <summary>
        /// Sets the stored and Unity quality level without touching the shader LOD or the sky,
        /// unlike SetGraphic.
        /// </summary>
        public void SetOnlySettings(int value)
        {
            SettingsCurrent.GraphicsQuality = value;
            QualitySettings.SetQualityLevel(value);
        }

        /// <summary>
        /// The shader LOD becomes value * 100. Sky cloud and mesh quality become value - 1 clamped
        /// to 0..2: 0 and 1 give 0, 2 gives 1, and 3 or more give 2. The sky part is skipped when
        /// no TOD_Sky instance exists.
        /// </summary>
        public void SetGraphic(int value)
        {
            SetShaderLOD(value * 100);
            SettingsCurrent.GraphicsQuality = value;
            if (TOD_Sky.Instance)
            {
                TOD_Sky.Instance.CloudQuality = (TOD_CloudQualityType)Mathf.Clamp(value - 1, 0, 2);
                TOD_Sky.Instance.MeshQuality = (TOD_MeshQualityType)Mathf.Clamp(value - 1, 0, 2);
            }
            QualitySettings.SetQualityLevel(value);
        }

        public void SetAutoSavePeriod(int value)
        {
            SettingsCurrent.AutosavePeriod = value;
        }
    }

    /// <summary>
    /// Defines the XML shape of the file: a root element named Settings holding these public
    /// fields. A default-constructed value has sound off and every number zero.
    /// </summary>
    [Serializable]
    [XmlRootAttribute("Settings")]
    public struct SettingsSerializable
    {
        public int ShaderLod;
        public bool Sound;
        public float Sensitivity;
        public int GraphicsQuality;
        public int AutosavePeriod;

        public SettingsSerializable(bool sound, float sensitivity, int graphicsQuality,int autosavePeriod, int shaderLod)
        {
            this.Sound = sound;
            this.Sensitivity = sensitivity;
            this.GraphicsQuality = graphicsQuality;
            this.AutosavePeriod = autosavePeriod;
            ShaderLod = shaderLod;
        }

        public override string ToString()
        {
            // Used by the serializer's log lines.
            return string.Format(" Sound {0} Sensitivity {1} GraphicsQuality {2} AutosavePeriod {3} ShaderLod {4}", Sound, Sensitivity, GraphicsQuality, AutosavePeriod,ShaderLod);
        }
    }
    


    //The class to Save/Load Settings
    public class SettingsSerrializer
    {
        private string _filename;
        public SettingsSerrializer( string filename ) 
        {
            _filename = filename;
        }

        /// <summary>
        /// Application.persistentDataPath, then the platform separator, then the file name given to
        /// the constructor.
        /// </summary>
        private string Path {
            get{
                return Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar
                    + _filename;
            }
        }
       


        public void Save(SettingsSerializable seriatlSettings)
        {
            Debug.Log("[SaveLoadSetting] Serialization..."+seriatlSettings.ToString());
            XmlSerializer serializer = new XmlSerializer(typeof(SettingsSerializable));
            // FileMode.Create replaces any existing file, so each save rewrites all five fields.
            FileStream stream = new FileStream(Path, FileMode.Create);
            serializer.Serialize(stream, seriatlSettings);
            stream.Close();
            
        }

        public bool IsExist()
        {
            return File.Exists(Path);

        }
        /// <summary>
        /// Returns the stored values without applying them, or a default struct when the file is
        /// missing. Malformed XML is not caught here.
        /// </summary>
        public SettingsSerializable LoadSettings()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SettingsSerializable));
           
            if( File.Exists(this.Path) )
            {
                //Open File		
                FileStream stream = new FileStream( this.Path, FileMode.Open );
                
                //Deserialize		
                
                SettingsSerializable SaveSettings = (SettingsSerializable)serializer.Deserialize( XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }) );

                stream.Close();

                return SaveSettings;
                
                
            }
            
            return new SettingsSerializable();
        }
        /// <summary>
        /// Returns false when the file is missing or cannot be read as settings; the stream is
        /// closed in either case.
        /// </summary>
        public bool Load()
        {
           
            
            if (!File.Exists(this.Path))
            {
                return false;
            }

            FileStream stream = new FileStream(this.Path, FileMode.Open);
            SettingsSerializable SaveSettings;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SettingsSerializable));
                // DTD processing is prohibited, so a document type declaration makes reading fail.
                // XmlSerializer reports that and other malformed input as
                // InvalidOperationException, which is caught below.
                SaveSettings = (SettingsSerializable)serializer.Deserialize( XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }) );
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            finally
            {
                stream.Close();
            }

            

            // A true result therefore means the values are already in effect through the
            // controller singleton.
            SettingsController.Instance.SetupSettings(SaveSettings);

            Debug.Log("[SaveLoadSetting] Deserialization..."+SaveSettings);

            stream.Close();

            return true;
        }

        /// <summary>
        /// Same behaviour as LoadSettings: reads without applying and returns a default struct when
        /// the file is missing.
        /// </summary>
        public SettingsSerializable GetSettings()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SettingsSerializable));

            if (File.Exists(this.Path))
            {
                //Open File		
                FileStream stream = new FileStream(this.Path, FileMode.Open);

                //Deserialize		

                SettingsSerializable SaveSettings = (SettingsSerializable)serializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }));

                stream.Close();

                return SaveSettings;
            }
            return new SettingsSerializable();
        }
        
       
    }




}
