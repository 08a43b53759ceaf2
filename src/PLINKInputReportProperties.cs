/*
 * Holds the settings a report plugin needs to build input files for an external executable, and
 * shows them in a property grid through the attributes on its properties. The constructor first
 * loads two file-history lists from the current user's registry. It then reads the plugin DLL's
 * .config appSettings into the fields and sets the default browse folders from the newest history
 * entries. SaveHistoryInRegistry later pushes the current pedigree and trait paths to the front of
 * those histories, reloads them and refreshes the default folders. The history lists, default
 * paths and analysis type are static, so every instance shares and overwrites them.
 */
using System.IO;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;
using System.Drawing.Design;
using System.Collections.Generic;
using Microsoft.Win32;

namespace PLINKInputReport
{
    /// <summary>
	/// Properties used to generate reports.
	/// </summary>
	public class PLINKInputReportProperties
	{
		private bool useTabDelimited;
		private bool notifyAboutMissingSamples;
        /// <summary>
        /// Start folders for file browsing, replaced by the folder of the newest history entry
        /// whenever one exists, both in the constructor and after each save.
        /// </summary>
        public static string defaultPedigreePath = "C:\\";
        public static string defaultTraitPath = "C:\\";
        private string exePath = "C:\\jdoe\\downloads\\plink\\plink-1.04-dos\\plink.exe";
        private string pedigreeFile = String.Empty;
        private string traitDataFile = String.Empty;

        // use a List of strings to record the history of files
        public static List<string> pedigreeFileList = new List<string>();
        /// <summary>
        /// Index 0 holds the newest path. Each registry load assigns fresh lists to these statics,
        /// so a reference taken before a load no longer tracks the current history.
        /// </summary>
        public static List<string> traitFileList = new List<string>();

        private string geneticDistanceFileName = String.Empty;

		public string configPath;
        protected string dllFile = "PLINKInputReport.dll";
		private KeyValueConfigurationCollection appSettings;
		private Configuration config;
        /// <summary>
        /// The cap is applied only in SaveHistoryInRegistry, and only when a new, non-empty path
        /// not already listed is being added.
        /// </summary>
        int MAX_HISTORY_LIST_SIZE = 5;

        private string registryKeyPluginName = "PLINKInputReport";
        private string registryKeySuffixPedigreeFile = "PedigreeFileHistory";
        private string registryKeySuffixTraitFile = "TraitFileHistory";

        public static string[] analysisTypeArray = { "Association" };

        /// <summary>
        /// Static, so a value read from any instance's config or set through the property is seen
        /// by all instances.
        /// </summary>
        private static string analysisType = "Association";    

		/// <summary>
		/// Constructor which looks up and reads the properties of .config file of the plugin
		/// </summary>
        public PLINKInputReportProperties()
        {
            this.configPath = Path.Combine(Application.StartupPath, @"Modules\BSGT\ReportPlugins\PLINKInputReport");
			string pluginDllPath = Path.Combine(configPath, dllFile);
            // History loads before the config check, so the registry keys are opened or created
            // even when the constructor then throws for a missing DLL.
            LoadHistoryFromRegistry();
			if (File.Exists(pluginDllPath)) {
				// Read properties from .config file
				config = ConfigurationManager.OpenExeConfiguration(pluginDllPath);
				appSettings = config.AppSettings.Settings;
				SetProperties();
                if (pedigreeFileList.Count > 0) {
                    // Taking the folder of the newest saved path makes the file dialog open where
                    // the user last picked a pedigree file.
                    defaultPedigreePath = new FileInfo(pedigreeFileList[0]).DirectoryName;
                }
                if (traitFileList.Count > 0)
                {
                    defaultTraitPath = new FileInfo(traitFileList[0]).DirectoryName;
                }
			}
			else {
				throw new Exception("Missing config file: " + pluginDllPath);
			}
		} // end constructor

        private string GetRegistryKeyName(string registryKeySuffix)
        {
            // For the suffix "PedigreeFileHistory" this yields
            // Software\{CompanyName}\{ProductName}\PLINKInputReport\PedigreeFileHistory under the
            // current user hive.
            string registryKey = registryKeyPluginName + @"\" + registryKeySuffix;
            if (registryKey != String.Empty)
            {
                registryKey = string.Format(@"Software\{0}\{1}\{2}", Application.CompanyName, Application.ProductName, registryKey);
            }
            return registryKey;
        }

        public void LoadHistoryFromRegistry()
        {
            pedigreeFileList = LoadHistoryFromRegistry(registryKeySuffixPedigreeFile);
            traitFileList = LoadHistoryFromRegistry(registryKeySuffixTraitFile);
            return;
        }

        private List<string> LoadHistoryFromRegistry(string registryKeySuffix)
        {
            List<string> list = new List<string>();
            string registryKey = GetRegistryKeyName(registryKeySuffix);
            // CreateSubKey opens the key, or creates it when absent, so a first run reads an empty
            // key rather than failing.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey(registryKey);
            if (rk != null)
            {
                // A missing "Values" entry defaults to an empty string. Splitting that gives one
                // empty piece, which the length check drops, leaving an empty list.
                string data = (string)rk.GetValue("Values", "");
                // split it up, and use the "|" character as the delimiter
                string[] tempList = data.Split('|');
                list.Clear();
                for (int i = 0; i < tempList.Length; i++)
                {
                    string s = tempList[i].Trim();
                    if (s.Length > 0)
                        list.Add(s);
                }
                rk.Close();
            }
            return list;
        }

        public void SaveHistoryInRegistry() {
            SaveHistoryInRegistry(registryKeySuffixPedigreeFile, PedigreeFile, pedigreeFileList);
            SaveHistoryInRegistry(registryKeySuffixTraitFile, TraitDataFile, traitFileList);
            // Reloading replaces both static lists with what was just written, so the in-memory
            // order matches the registry with the new item first.
            LoadHistoryFromRegistry();
            if (pedigreeFileList.Count > 0) {
                defaultPedigreePath = new FileInfo(pedigreeFileList[0]).DirectoryName;
            }
            if (traitFileList.Count > 0) {
                defaultTraitPath = new FileInfo(traitFileList[0]).DirectoryName;
            }
        }

        public void SaveHistoryInRegistry(string registryKeySuffix, string newItem, List<string> historyList)
        {
            string registryKey = GetRegistryKeyName(registryKeySuffix);
            if (historyList.Count >= MAX_HISTORY_LIST_SIZE && 
                !historyList.Contains(newItem) && 
                !String.IsNullOrEmpty(newItem))
            {
                // Trims the caller's list in place, keeping the first four entries so the stored
                // history holds five once the new item is prepended. Example: six entries give
                // RemoveRange(4, 6 - 5 + 1 = 2), keeping indexes 0 to 3.
                historyList.RemoveRange(MAX_HISTORY_LIST_SIZE - 1, historyList.Count - MAX_HISTORY_LIST_SIZE + 1);
            }
            if (registryKey != String.Empty)
            {
                RegistryKey rk = Registry.CurrentUser.CreateSubKey(registryKey);
                if (rk != null)
                {
                    // join them with a "|" character as the delimiter
                    string s = "";
                    foreach (string item in historyList)
                    {
                        // Skipping entries equal to the new item drops its old position, so
                        // choosing a path again moves it to the front instead of duplicating it.
                        if (item != newItem)
                        {
                            s += item + "|";
                        } // fi
                    } // next
                    // Removes the trailing delimiter the loop leaves behind.
                    if (s.Length >= 1) {
                        s = s.Substring(0, s.Length- 1);
                    }
                    // Example: list A, B with new item C stores "C|A|B". An empty list stores
                    // "C|", whose empty tail loading discards. A null item keeps the old order
                    // unchanged.
                    if (newItem != null)
                    {
                        s = newItem + "|" + s;
                    }
                    rk.SetValue("Values", s);
                    rk.Close();
                }
            }
        }

		private void SetProperties()
		{
			// Each key read here must exist in the config's appSettings, because the collection
			// indexer returns null for an absent key. An empty value keeps the field's default.
			if (!String.IsNullOrEmpty(appSettings["ExePath"].Value))
			{
				exePath = appSettings["ExePath"].Value;
			}
            if (!String.IsNullOrEmpty(appSettings["UseTabDelimited"].Value))
            {
                // Boolean.Parse accepts only true or false, ignoring case and surrounding
                // whitespace. Any other text throws a FormatException out of the constructor.
                useTabDelimited = Boolean.Parse(appSettings["UseTabDelimited"].Value);
            }
            if (!String.IsNullOrEmpty(appSettings["NotifyAboutMissingSamples"].Value))
            {
                notifyAboutMissingSamples = Boolean.Parse(appSettings["NotifyAboutMissingSamples"].Value);
            }
			if (!String.IsNullOrEmpty(appSettings["PedigreeFile"].Value))
			{
				pedigreeFile = appSettings["PedigreeFile"].Value;
			}
			if (!String.IsNullOrEmpty(appSettings["TraitDataFile"].Value))
			{
				traitDataFile = appSettings["TraitDataFile"].Value;
			}
            if (!String.IsNullOrEmpty(appSettings["GeneticDistanceFileName"].Value))
            {
                geneticDistanceFileName = appSettings["GeneticDistanceFileName"].Value;
            }
            if (!String.IsNullOrEmpty(appSettings["AnalysisType"].Value))
            {
                // Writes the shared static, so constructing another instance overrides the
                // analysis type for all of them.
                analysisType = appSettings["AnalysisType"].Value;
            }
		}

		/// <summary>
		/// Gets or sets the exePath
		/// </summary>
        [Browsable(true)]
        [Category("Report Input Parameters")]
        [Description("The path to the PLINK exe file.")]
		public string ExePath
		{
			get
			{
				return exePath;
			}
			set
			{
				exePath = value;
			}
		}

		/// <summary>
		/// Gets or sets the pedigreeFile
		/// </summary>
        [Browsable(true)]
        [Category("Report Input Parameters")]
        [Description("The path to the pedigree file.")]
        [Editor(typeof(CustomFileNameEditor), typeof(UITypeEditor))]
		public string PedigreeFile
		{
			get
			{
				return pedigreeFile;
			}
			set
			{
				// A new path reaches the registry history only when SaveHistoryInRegistry is
				// called afterwards.
				pedigreeFile = value;
			}
		}

		/// <summary>
		/// Gets or sets the traitDataFile
		/// </summary>
        [Browsable(true)]
        [Category("Report Input Parameters")]
        [Description("The path to the trait data file.")]
        [Editor(typeof(CustomTraitFileNameEditor), typeof(UITypeEditor))]
		public string TraitDataFile
		{
			get
			{
				return traitDataFile;
			}
			set
			{
				traitDataFile = value;
			}
		}

        /// <summary>
        /// Hidden from the property grid, so this value comes from the config file or is set in
        /// code.
        /// </summary>
        [Browsable(false)]
        [Category("Report Input Parameters")]
        [Description("The name of the genetic distance file.")]
        [Editor(typeof(CustomFileNameEditor), typeof(UITypeEditor))]
        public string GeneticDistanceFileName
        {
            get
            {
                return geneticDistanceFileName;
            }
            set
            {
                geneticDistanceFileName = value;
            }
        }


        /// <summary>
        /// If set to true, then separate most fields using tabs.  If false, then use
        /// spaces as delimiter.
        /// </summary>
        [Browsable(false)]
        [Category("Report Input Parameters")]
        [Description("If set to true, then separate most fields using tabs.  If false, then use spaces as delimiter.")]
        public bool UseTabDelimited
        {
            get
            {
                return useTabDelimited;
            }
            set
            {
                useTabDelimited = value;
            }
        }

        /// <summary>
        /// If set to true, then notify the user about missing samples (i.e., sample IDs that
        /// appear in the Data file, but which cannot be found in the Pedigree file).  If 
        /// set to false, then just skip missing samples without notifying the user.
        /// </summary>
        [Category("Report Input Parameters")]
        [Browsable(false)]
        [Description("If set to true, then notify user about each sample that is missing from the Pedigree file.  If false, then just skip missing samples without notification.")]
        public bool NotifyAboutMissingSamples
        {
            get
            {
                return notifyAboutMissingSamples;
            }
            set
            {
                notifyAboutMissingSamples = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of PLINK analysis to create.
        /// </summary>
        [Category("Report Input Parameters")]
        [Browsable(true)]
        [Description("The type of analysis to create PLINK input files for.")]
        [TypeConverterAttribute(typeof(StringListConverter))]
        public string AnalysisType
        {
            get
            {
                return analysisType;
            }
            set
            {
                // The setter does not check the value against analysisTypeArray. Any string is
                // stored and becomes visible to every instance.
                analysisType = value;
            }
        }
	}
}
