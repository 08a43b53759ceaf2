using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace PLINKInputReport
{
    /// <summary>
    /// File picker for the pedigree file, opening in the folder of the most recently used one.
    /// EditValue and InitializeDialog are written out here, since Mono's FileNameEditor leaves
    /// both unimplemented.
    /// </summary>
    public class CustomFileNameEditor : FileNameEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                InitializeDialog(openFileDialog);
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return openFileDialog.FileName;
                }
            }
            return value;
        }

        protected override void InitializeDialog(OpenFileDialog openFileDialog)
        {
            openFileDialog.InitialDirectory = PLINKInputReportProperties.defaultPedigreePath;
        }
    }
}
