/*
 * Checks the plug-in settings from three sides: values read from the config file beside the
 * plug-in, the pedigree and trait file histories saved between runs, and the converter and file
 * pickers the property grid gets. Defaults, histories and folders live in static fields, so each
 * test sets the ones it reads before asserting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PLINKInputReport.Tests
{
    /// <summary>
    /// Runs from xunit's console runner in the build output, where the plug-in is laid out under
    /// Modules\BSGT\ReportPlugins\PLINKInputReport as a host program has it.
    /// </summary>
    public class PLINKInputReportPropertiesTests
    {
        [Fact]
        public void ConfigValuesReplaceDefaultsAndEmptyValuesKeepThem()
        {
            string configFile = Path.Combine(new PLINKInputReportProperties().configPath, "PLINKInputReport.dll.config");
            // Kept so the finally block writes the shipped file back even when an assert fails.
            string shipped = File.ReadAllText(configFile);
            try
            {
                // Each replacement matches only an empty entry; if the shipped value isn't empty,
                // the text stays as it was and the asserts below fail.
                File.WriteAllText(configFile, shipped
                    .Replace("key=\"ExePath\" value=\"\"", "key=\"ExePath\" value=\"/opt/plink/plink\"")
                    .Replace("key=\"UseTabDelimited\" value=\"\"", "key=\"UseTabDelimited\" value=\"True\""));
                PLINKInputReportProperties properties = new PLINKInputReportProperties();
                Assert.Equal("/opt/plink/plink", properties.ExePath);
                Assert.True(properties.UseTabDelimited);
                // PedigreeFile keeps its empty config value, so its default stays.
                Assert.Equal(String.Empty, properties.PedigreeFile);

                File.WriteAllText(configFile, shipped.Replace("key=\"UseTabDelimited\" value=\"\"", "key=\"UseTabDelimited\" value=\"yes\""));
                // A value that isn't a boolean is expected to make the constructor throw rather
                // than fall back to the default.
                Assert.Throws<FormatException>(() => new PLINKInputReportProperties());
            }
            finally
            {
                File.WriteAllText(configFile, shipped);
            }
        }

        [Fact]
        public void HistoryKeepsTheNewestFiveFirstAndSetsTheDefaultFolders()
        {
            PLINKInputReportProperties properties = new PLINKInputReportProperties();
            // Saving empty lists and reloading them starts both histories from nothing, whatever
            // earlier runs left.
            properties.SaveHistoryInRegistry("PedigreeFileHistory", null, new List<string>());
            properties.SaveHistoryInRegistry("TraitFileHistory", null, new List<string>());
            properties.LoadHistoryFromRegistry();

            properties.TraitDataFile = "/data/traits/t.txt";
            for (int i = 1; i <= 6; i++)
            {
                properties.PedigreeFile = "/data/peds/" + i + ".ped";
                properties.SaveHistoryInRegistry();
                // Only the first save carries a trait file, so the trait history is expected to
                // end with one entry.
                properties.TraitDataFile = String.Empty;
            }
            // Newest first, the six saves give 6,5,4,3,2,1; saving 3 again moves it to the front,
            // giving 3,6,5,4,2,1, and the limit of five drops 1.
            properties.PedigreeFile = "/data/peds/3.ped";
            properties.SaveHistoryInRegistry();

            // As at the host's next start.
            PLINKInputReportProperties.defaultPedigreePath = "C:\\";
            PLINKInputReportProperties.defaultTraitPath = "C:\\";
            // A new instance is expected to reload both histories and set each default folder to
            // the folder of the newest entry, replacing the values just set.
            new PLINKInputReportProperties();
            Assert.Equal(new[] { 3, 6, 5, 4, 2 }.Select(i => "/data/peds/" + i + ".ped"), PLINKInputReportProperties.pedigreeFileList);
            Assert.Equal(new[] { "/data/traits/t.txt" }, PLINKInputReportProperties.traitFileList);
            Assert.Equal("/data/peds", PLINKInputReportProperties.defaultPedigreePath);
            Assert.Equal("/data/traits", PLINKInputReportProperties.defaultTraitPath);
        }

        [Fact]
        public void GridOffersTheAnalysisTypesAndOpensThePickersInTheDefaultFolders()
        {
            PropertyDescriptorCollection grid = TypeDescriptor.GetProperties(new PLINKInputReportProperties());
            TypeConverter analysisTypes = grid["AnalysisType"].Converter;
            Assert.True(analysisTypes.GetStandardValuesSupported());
            Assert.True(analysisTypes.GetStandardValuesExclusive());
            Assert.Equal(PLINKInputReportProperties.analysisTypeArray, analysisTypes.GetStandardValues().Cast<string>());

            PLINKInputReportProperties.defaultPedigreePath = "/data/peds";
            PLINKInputReportProperties.defaultTraitPath = "/data/traits";
            Assert.Equal("/data/peds", PickerFolder(grid["PedigreeFile"]));
            Assert.Equal("/data/traits", PickerFolder(grid["TraitDataFile"]));
        }

        private static string PickerFolder(PropertyDescriptor property)
        {
            UITypeEditor editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
            OpenFileDialog dialog = new OpenFileDialog();
            // InitializeDialog is protected, so reflection calls it to read the folder the picker
            // would open without showing the dialog.
            editor.GetType().GetMethod("InitializeDialog", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { dialog });
            return dialog.InitialDirectory;
        }
    }
}
