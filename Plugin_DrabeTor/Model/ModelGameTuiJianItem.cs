/*
 * Holds eleven string values for one entry, each behind a plain property with its own backing
 * field. Nothing here parses, trims or validates them, so a value that was never set stays null
 * and any conversion to another type is left to the code that reads it.
 */
namespace Plugin_DrabeTor.Model
{
    public class ModelGameTuiJianItem
    {
        private string _cwid;

        public string cwid
        {
            get { return _cwid; }
            set { _cwid = value; }
        }

        private string _cpid;

        public string cpid
        {
            get { return _cpid; }
            set { _cpid = value; }
        }

        private string _cpmc;

        public string cpmc
        {
            get { return _cpmc; }
            set { _cpmc = value; }
        }

        private string _cpdx;

        public string cpdx
        {
            get { return _cpdx; }
            set { _cpdx = value; }
        }

        private string _zhpj;

        public string zhpj
        {
            get { return _zhpj; }
            set { _zhpj = value; }
        }

        private string _cpjs;

        public string cpjs
        {
            get { return _cpjs; }
            set { _cpjs = value; }
        }

        private string _cphbxdml;

        public string cphbxdml
        {
            get { return _cphbxdml; }
            set { _cphbxdml = value; }
        }

        private string _cpqzxdml;

        public string cpqzxdml
        {
            get { return _cpqzxdml; }
            set { _cpqzxdml = value; }
        }

        /// <summary>
        /// The three cpjtxltml values are separate numbered properties rather than a collection, so
        /// readers must name each one, and adding a fourth means adding another property and
        /// backing field.
        /// </summary>
        private string _cpjtxltml1;

        public string cpjtxltml1
        {
            get { return _cpjtxltml1; }
            set { _cpjtxltml1 = value; }
        }

        private string _cpjtxltml2;

        public string cpjtxltml2
        {
            get { return _cpjtxltml2; }
            set { _cpjtxltml2 = value; }
        }

        private string _cpjtxltml3;

        public string cpjtxltml3
        {
            get { return _cpjtxltml3; }
            set { _cpjtxltml3 = value; }
        }
    }
}
