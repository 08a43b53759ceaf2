/*
 * Shows AnalysisType in the grid as a drop-down of the strings in analysisTypeArray, which is read
 * again on each request for the list.
 */
using System.ComponentModel;

namespace PLINKInputReport
{
    /// <summary>
    /// Drop-down list of the analysis types in PLINKInputReportProperties.analysisTypeArray.
    /// </summary>
    public class StringListConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returning true allows only the listed entries, so a typed value outside the list is
        /// rejected.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(PLINKInputReportProperties.analysisTypeArray);
        }
    }
}
