/*
 * Fetches the category list from MainHelper.MainServerURL with op 1 and tb 1, and keeps the result
 * in one static field shared by all callers. A transport error, a null or rtn "1" response, or an
 * exception each leaves an instance with ErrorMsg set and an empty p. Callers can therefore check
 * ErrorMsg and iterate without null checks. Only a stored instance carrying ErrorMsg causes a new
 * request; an error-free list is returned unchanged.
 */
using System;
using System.Collections.ObjectModel;
using Plugin_User.Model;
using SystemCommon;
using Plugin_User.Common;
using SystemCommon.HttpRequest;

namespace Plugin_User.Service
{
    /// <summary>
    /// 分类相关服务
    /// </summary>
    public class ServiceCategory
    {
        /// <summary>
        /// Holds the last result, whether success or failure, across calls.
        /// </summary>
        static ModelCategory _modelCategory;

        /// <summary>
        /// 读取分类信息,从服务器端获取默认的列表信息
        /// </summary>
        /// <returns>产品分类实体</returns>
        public static ModelCategory GetModelCategory()
        {
            if (_modelCategory == null || !string.IsNullOrEmpty(_modelCategory.ErrorMsg))
            {
                // The field is replaced before the request, so even the early return below leaves
                // the errored instance stored.
                _modelCategory = new ModelCategory();

                try
                {
                    DefaultRequestClient client = new DefaultRequestClient(MainHelper.MainServerURL);

                    RequestDictionary reqDic = new RequestDictionary();

                    reqDic.Add("tp", CommonBaseHelper.TpValue);
                    reqDic.Add("op", 1);
                    reqDic.Add("tb", 1);
                    reqDic.Add("tn", CommonBaseHelper.TnValue);

                    MyResponse resp = client.DoExecute(reqDic, RequestType.POST);

                    if (!string.IsNullOrEmpty(resp.ErrorMsg))
                    {
                        _modelCategory.ErrorMsg = resp.ErrorMsg;
                        _modelCategory.info = new ModelCategoryData();
                        _modelCategory.info.p = new ObservableCollection<ModelCategoryItem>();
                        return _modelCategory;
                    }

                    // The deserialized object replaces the field directly; a null or rtn "1"
                    // result is swapped for the placeholder next.
                    _modelCategory = JsonHelper.DeserializeJson<ModelCategory>(resp.Body);

                    if (_modelCategory == null || _modelCategory.rtn == "1")//表示失败
                    {
                        _modelCategory = new ModelCategory();
                        _modelCategory.info = new ModelCategoryData();
                        _modelCategory.info.p = new ObservableCollection<ModelCategoryItem>();
                        _modelCategory.ErrorMsg = "远程调用服务异常，请重新尝试！";
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the client or the deserializer are logged and replaced by
                    // the same placeholder.
                    LogHelper.Error(ex, "");
                    _modelCategory = new ModelCategory();
                    _modelCategory.info = new ModelCategoryData();
                    _modelCategory.info.p = new ObservableCollection<ModelCategoryItem>();
                    _modelCategory.ErrorMsg = "远程调用服务异常，请重新尝试！";
                }
            }
            return _modelCategory;
        }
    }
}
