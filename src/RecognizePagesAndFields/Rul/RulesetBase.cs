/*
 * Base for a ruleset exposed through iRSnet's string-keyed Get/Set: subclasses supply the abstract
 * ruleset, UI and map-rule members, and this class routes fixed names and the
 * "DCOMapOpenRule:"/"DCOMapCloseRule:" prefixes to them, passing anything else to OnGet/OnSet.
 * Settings come from an exe-style .config file opened in the constructor and reopened by
 * Set("ConfigBase", path); the App* readers and AppData all use that one cfg. CreateRestorePoint
 * snapshots appSettings so SettingsHaveChanged can compare against it and RestorePreviousConfig
 * can write it back. FireEvent stores a payload and raises CallBackEvent, after which listeners
 * read it with Get("Event").
 */
using iRRX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Reflection;
using System.IO;

namespace RecognizePagesAndFields.Rul
{
    public abstract class RulesetBase : iRSnet
    {
        /// <summary>
        /// Open configuration shared by every App* accessor, AppData and the restore-point methods;
        /// it is replaced whenever SetConfigBase runs.
        /// </summary>
        private Configuration cfg;
        /// <summary>
        /// Copy of appSettings taken by CreateRestorePoint; it is null until the first snapshot,
        /// which SettingsHaveChanged treats as changed and RestorePreviousConfig as nothing to
        /// restore.
        /// </summary>
        private KeyValueConfigurationCollection keyValueRestorePoint;
        /// <summary>
        /// Last payload from FireEvent, returned by Get("Event"): an object[] {name, data} or just
        /// the name string.
        /// </summary>
        private object oEvent;
        private EventHandler myEventHandler;

        public RulesetBase()
        {
            SetConfigBase();
        }

        /// <summary>
        /// With a path, the config is looked for in that folder under the executing assembly's file
        /// name, e.g. "C:\Rules" and "C:\Rules\X.dll" for assembly X.dll both become
        /// "C:\Rules\X.dll.config". Without a path, or if that open throws or yields null, the file
        /// next to the assembly itself is opened, and an exception there is not caught.
        /// </summary>
        private void SetConfigBase(string strPath = null)
        {
            cfg = null;
            string oExecutingAssemblyLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string strExecutingName = Path.GetFileName(oExecutingAssemblyLocation);
            bool bLoadDefault = true;
            try
            {
                if (strPath != null)
                {
                    if (strPath.EndsWith(strExecutingName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        strPath = strPath.Substring(0,strPath.Length-strExecutingName.Length);
                    }
                    
                    if (!strPath.EndsWith("\\") && !strPath.EndsWith("/"))
                    {
                        strPath = strPath + '\\';
                    }
                    ExeConfigurationFileMap oConfigurationFileMap = new ExeConfigurationFileMap();
                    oConfigurationFileMap.ExeConfigFilename = $"{strPath}{strExecutingName}.config";

                    cfg = ConfigurationManager.OpenMappedExeConfiguration(oConfigurationFileMap, ConfigurationUserLevel.None);
                    bLoadDefault = (null == cfg);
                }
            }
            catch
            {
                //try load from default location next
                bLoadDefault = true;
            }

            if (bLoadDefault)
            {
                ExeConfigurationFileMap oConfigurationFileMap = new ExeConfigurationFileMap();
                oConfigurationFileMap.ExeConfigFilename = $"{oExecutingAssemblyLocation}.config";
                cfg = ConfigurationManager.OpenMappedExeConfiguration(oConfigurationFileMap, ConfigurationUserLevel.None);
            }

        }

        /// <summary>
        /// Drops references and runs the overridable CleanUp; any exception is swallowed so none
        /// leaves the finalizer.
        /// </summary>
        ~RulesetBase()
        {
            try
            {
                cfg = null;
                keyValueRestorePoint = null;
                CleanUp();
            }
            catch (Exception)
            { }
        }

        public abstract object GetUIResult();

        public abstract void OnNewMapOnOpen(string strRuleID, string strNewMapOnOpen);
        public abstract void OnNewMapOnClose(string strRuleID, string strNewMapOnClose);
        public abstract string GetRuleMapOnOpen(string strRuleID);
        public abstract string GetRuleMapOnClose(string strRuleID);

        public abstract string GetRuleset();

        public abstract int ShowRuleset();

        public abstract object GetRulesetControl();

        public abstract bool CanCloseRS();

        /// <summary>
        /// Copies each key/value into new elements, so later edits to the live settings don't alter
        /// the snapshot; an existing snapshot is cleared and reused.
        /// </summary>
        public void CreateRestorePoint()
        {
            if (keyValueRestorePoint == null)
            {
                keyValueRestorePoint = new KeyValueConfigurationCollection();
            }
            keyValueRestorePoint.Clear();

            KeyValueConfigurationElement kElement;
            foreach (KeyValueConfigurationElement elementSetting in this.cfg.AppSettings.Settings)
            {
                kElement = new KeyValueConfigurationElement(elementSetting.Key, elementSetting.Value);
                keyValueRestorePoint.Add(kElement);
            }
        }

        /// <summary>
        /// Replaces all appSettings with the snapshot, saves the file, then snapshots again so
        /// SettingsHaveChanged reports false right after a restore; without a snapshot nothing
        /// happens.
        /// </summary>
        public void RestorePreviousConfig()
        {
            if (keyValueRestorePoint == null) return;

            this.cfg.AppSettings.Settings.Clear();
            foreach (KeyValueConfigurationElement kElement in keyValueRestorePoint)
            {                
                this.cfg.AppSettings.Settings.Add(kElement);
            }

            cfg.Save();
            // Re-snapshotting also gives the restore point fresh element copies, since the old
            // ones were just added to the live settings.
            CreateRestorePoint();
        }

        private Boolean DoesCollectionContainElement(KeyValueConfigurationCollection theCollection, KeyValueConfigurationElement theElement)
        {
            foreach (KeyValueConfigurationElement element in theCollection)
            {
                if (element.Key == theElement.Key && element.Value == theElement.Value)
                { return true; }
            }
            return false;
        }

        /// <summary>
        /// Equal counts and every live key/value found in the snapshot mean no change, e.g.
        /// snapshot {a=1,b=2} against live {a=1,b=3}: the counts match but b=3 isn't found, so this
        /// returns true.
        /// </summary>
        public Boolean SettingsHaveChanged()
        {
            if (keyValueRestorePoint == null) return true;

            if (keyValueRestorePoint.Count != this.cfg.AppSettings.Settings.Count) return true;

            foreach (KeyValueConfigurationElement elementSetting in this.cfg.AppSettings.Settings)
            {
                if (!DoesCollectionContainElement(keyValueRestorePoint, elementSetting))
                { return true; }
            }
            return false;
        }

        internal virtual void CleanUp()
        {
            Collect();
        }

        /// <summary>
        /// Forces a full collection and waits for pending finalizers, ignoring any exception.
        /// </summary>
        internal void Collect()
        {
            try
            {
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A key absent from appSettings falls back to the Properties.Settings.Default entry of the
        /// same name; any exception, such as from that lookup or the cast, yields "".
        /// </summary>
        internal string AppString(string settingName)
        {
            try
            {
                var cfgFile = cfg.AppSettings.Settings[settingName];
                if (cfgFile == null) return (string)RecognizePagesAndFields.Rul.Properties.Settings.Default[settingName];
                return cfgFile.Value.ToString();
            }
            catch
            {
                return "";
            }

        }

        internal bool AppBool(string settingName)
        {
            try
            {
                var cfgFile = cfg.AppSettings.Settings[settingName];
                if (cfgFile == null) return (bool)RecognizePagesAndFields.Rul.Properties.Settings.Default[settingName];

                bool val = false;
                // Only text Boolean.TryParse accepts counts, e.g. "true" or "False"; "yes" or "1"
                // give false.
                if (!Boolean.TryParse(cfgFile.Value.ToString(), out val))
                {
                    return false;
                }
                
                return val;
            }
            catch
            {
                return false;
            }
        }

        internal int AppInt(string settingName)
        {
            try
            {
                var cfgFile = cfg.AppSettings.Settings[settingName];
                if (cfgFile == null) return (int)RecognizePagesAndFields.Rul.Properties.Settings.Default[settingName];

                int val = -1;
                // Unparseable text such as "12a" gives -1, the same value returned on any
                // exception.
                if (!Int32.TryParse(cfgFile.Value.ToString(), out val))
                {
                    return -1;
                }

                return val;
            }
            catch
            {
                return -1;
            }

        }

        /// <summary>
        /// Adds the key if it is absent and saves the file on every call. A null Value is stored
        /// as "".
        /// </summary>
        internal void AppData<T>(string settingName, T Value)
        {
            var cfgFile = cfg.AppSettings.Settings[settingName];
            string strValue = Value == null ? "" : Value.ToString();
            if (cfgFile != null)
                cfgFile.Value = strValue;
            else
                cfg.AppSettings.Settings.Add(settingName, strValue);
            cfg.Save();
        }

        public virtual object OnGet(string strName)
        {
            return null;
        }

        /// <summary>
        /// Fixed names are matched first, then the two map-rule prefixes are stripped, e.g.
        /// "DCOMapOpenRule:R7" calls GetRuleMapOnOpen("R7"); anything else goes to OnGet, which
        /// returns null unless overridden.
        /// </summary>
        public object Get(string strName)
        {
            switch (strName)
            {
                case "Ruleset":
                    return this.GetRuleset();

                case "UIControl":
                    return this.GetRulesetControl();

                case "UIResult":
                    return GetUIResult();

                case "Event":
                    return oEvent;

                case "CanClose":
                    return this.CanCloseRS();

                case "ObjectTypes":
                    // i.e. Pages and Fields
                    return "P,F";
            }

            if (strName.StartsWith("DCOMapOpenRule:"))
            {
                return GetRuleMapOnOpen(strName.Substring("DCOMapOpenRule:".Length));
            }

            if (strName.StartsWith("DCOMapCloseRule:"))
            {
                return GetRuleMapOnClose(strName.Substring("DCOMapCloseRule:".Length));
            }

            return OnGet(strName);
        }

        public virtual void OnSet(string strName, object oValue)
        {
        }
        public void Set(string strName, object oValue)
        {
            switch (strName)
            {
                case "ConfigBase":
                    // A non-string value is ignored. The existing restore point is kept, so
                    // SettingsHaveChanged compares the newly loaded file against the old snapshot
                    // until CreateRestorePoint is called.
                    if(oValue is string)
                        SetConfigBase((string)oValue);
                    return;
            }

            if (strName.StartsWith("DCOMapOpenRule:"))
            {
                // Null is passed on as null; values of any other type are dropped without calling
                // the subclass.
                if (oValue is string || oValue == null)
                {
                    OnNewMapOnOpen(strName.Substring("DCOMapOpenRule:".Length), oValue as string);
                }
                return;
            }
            
            if (strName.StartsWith("DCOMapCloseRule:"))
            {
                if (oValue is string || oValue == null)
                {
                    OnNewMapOnClose(strName.Substring("DCOMapCloseRule:".Length), oValue as string);
                }
                return;
            }

            OnSet(strName, oValue);
        }
        
        /// <summary>
        /// Listeners get only EventArgs.Empty, so they must call Get("Event") to read the name and
        /// data; a later FireEvent overwrites the stored payload.
        /// </summary>
        internal void FireEvent(string strName, object Data) 
        {
            if (Data != null)
            {
                object[] oRetArr = new object[] { strName, Data };
                oEvent = oRetArr;
            }
            else
            {
                oEvent = strName;
            }
            if (myEventHandler != null) myEventHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Subscribers are combined into the single delegate that FireEvent invokes; removing one
        /// that was never added leaves it unchanged.
        /// </summary>
        public event EventHandler CallBackEvent
        {
            add
            {
                this.myEventHandler = (EventHandler)Delegate.Combine(this.myEventHandler, value);
            }
            remove
            {
                this.myEventHandler = (EventHandler)Delegate.Remove(this.myEventHandler, value);
            }
        }
    }
}
