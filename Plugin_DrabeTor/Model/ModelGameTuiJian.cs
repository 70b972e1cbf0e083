/*
 * Adds an info payload of type ModelGameTuiJianData to the fields inherited from BaseRequestModel.
 */
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Model
{
    public class ModelGameTuiJian : BaseRequestModel
    {
        private ModelGameTuiJianData _info;

        public ModelGameTuiJianData info
        {
            get { return _info; }
            set { _info = value; }
        }
    }
}
