/*
 * Holds the data for one scanned code: its position in a result list, the code text, its symbology
 * and a background colour string.
 */
namespace Mellavio.Views
{
    public class ScannedResult
    {
        private int resultIndex;
        private string resultCode;
        private string resultSymbology;
        private string resultBackgroundColor;

        /// <summary>
        /// With this constructor the strings stay null and the index stays 0. Only the other
        /// constructor sets a default colour.
        /// </summary>
        public ScannedResult() { }
        public ScannedResult(int _resultIndex, string _resultCode, string _resultSymbology) {
            resultIndex = _resultIndex;
            resultCode = _resultCode;
            resultSymbology = _resultSymbology;
            resultBackgroundColor = "#00ffffff";
        }

        public int ResultIndex { get => resultIndex; set => resultIndex = value; }
        public string ResultCode { get => resultCode; set => resultCode = value; }
        public string ResultSymbology { get => resultSymbology; set => resultSymbology = value; }
        public string ResultBackgroundColor { get => resultBackgroundColor; set => resultBackgroundColor = value; }
    }
}
