using System.Windows.Forms;

namespace PLINKInputReport
{
    /// <summary>
    /// File picker for the trait data file, opening in the folder of the most recently used one.
    /// </summary>
    public class CustomTraitFileNameEditor : CustomFileNameEditor
    {
        protected override void InitializeDialog(OpenFileDialog openFileDialog)
        {
            openFileDialog.InitialDirectory = PLINKInputReportProperties.defaultTraitPath;
        }
    }
}
