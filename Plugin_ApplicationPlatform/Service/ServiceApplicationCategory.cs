/*
 * Fetches the category list from the main server and keeps the result in a static field shared by
 * every caller. GetModelApplicationCategory returns the stored model while it holds. Otherwise it
 * requests again with tp, cmd, sv and tn and replaces the field on each attempt. Each failure path
 * stores a model with a non-null info.p and either the client's message or the E0000099 text.
 */
namespace Plugin_ApplicationPlatform.Service
{
    using Plugin_ApplicationPlatform.Model;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;
    using System;
    using SystemCommon;

    /// <summary>
    /// The first good result is cached for the life of the process; after an error the next call
    /// requests again.
    /// </summary>
    public class ServiceApplicationCategory
    {
        /// <summary>
        /// Holds the last result, good or failed; its ErrorMsg decides whether the next call reuses
        /// it.
        /// </summary>
        private static ModelApplicationCategory _modelApplicationCategory;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModelApplicationCategory GetModelApplicationCategory()
        {
            // Reuse needs ErrorMsg to be exactly the empty string. A null ErrorMsg also passes the
            // != "" test, so such a model is requested again on the next call.
            if (_modelApplicationCategory == null || _modelApplicationCategory.ErrorMsg != "")
            {
                // The field is replaced before the request is sent, so during the call it already
                // holds this new model rather than the old one.
                _modelApplicationCategory = new ModelApplicationCategory();

                try
                {
                    var client = new SystemCommon.DefaultRequestClient(Plugin_ApplicationPlatform.Common.MainHelper.MainServerURL);
                    var dic = new SystemCommon.RequestDictionary();
                    dic.Add("tp", CommonBaseHelper.TpValue);
                    dic.Add("cmd", 1);
                    dic.Add("sv", 1);
                    dic.Add("tn", CommonBaseHelper.TnValue);
                    var result = client.DoExecute(dic);

                    if (!string.IsNullOrEmpty(result.ErrorMsg))
                    {
                        _modelApplicationCategory. ErrorMsg = result.ErrorMsg;
                        _modelApplicationCategory.info = new ModelApplicationCategoryData();
                        _modelApplicationCategory.info.p = new ObservableCollection<ModelApplicationCategoryItem>();
                        return _modelApplicationCategory;
                    }

                    _modelApplicationCategory = SystemCommon.JsonHelper.DeserializeJson<ModelApplicationCategory>(result.Body);
                    // A null parse or an rtn of E0000098 discards the reply entirely and stores a
                    // fresh error model, so the next call retries.
                    if (_modelApplicationCategory == null || _modelApplicationCategory.rtn == "E0000098")
                    {
                        _modelApplicationCategory = new ModelApplicationCategory();
                        _modelApplicationCategory.info = new ModelApplicationCategoryData();
                        _modelApplicationCategory.info.p = new ObservableCollection<ModelApplicationCategoryItem>();
                        _modelApplicationCategory.ErrorMsg = "E0000099:解析错误";
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex,"");
                    _modelApplicationCategory = new ModelApplicationCategory();
                    _modelApplicationCategory.info = new ModelApplicationCategoryData();
                    _modelApplicationCategory.info.p = new ObservableCollection<ModelApplicationCategoryItem>();
                    _modelApplicationCategory.ErrorMsg = "E0000099:解析错误";
                }
            }


            return _modelApplicationCategory;
        }
    }
}
