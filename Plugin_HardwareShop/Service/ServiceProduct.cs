/*
 * Wraps four product queries against the main server, each built as a RequestDictionary and sent
 * as a POST. Every method returns a ModelProduct and never throws. Transport errors, null
 * deserialization and exceptions become an object carrying an ErrorMsg. An rtn of "-9" adds the
 * maintenance message but keeps the deserialized data. Only the recommended list is cached. It is
 * held in a static field and refetched only while it is missing or carries an ErrorMsg. The other
 * three methods send a new request on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin_HardwareShop.Common;
using Plugin_HardwareShop.Model;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_HardwareShop.Service
{
    public class ServiceProduct
    {
         /// <summary>
         /// Cache for GetModelProductTuiJian. It is shared by all callers and kept until a result
         /// without ErrorMsg arrives.
         /// </summary>
         private static ModelProduct _modelProductTuiJian;
        /// <summary>
        /// 获取硬件商城产品
        /// </summary>
        public static ModelProduct GetModelProduct(string ty = null, int sid = -1, int xl=-1)
        {
            // Created up front so the transport-error branch can return it with only ErrorMsg set.
            ModelProduct result = new ModelProduct();
            try
            {
                var requestClient = new DefaultRequestClient(MainHelper.MainServerURL);
                var dict = new RequestDictionary();
                dict.Add("_tp", CommonBaseHelper.TpValue);
                dict.Add("_tt", 3);
                // The default sid of -1, and any value of 0 or less, leaves _sr out of the
                // request.
                if (sid > 0)
                {
                    dict.Add("_sr", sid);
                }
                // When ty is null or blank, _ty and _to are both sent as 0. When ty is given, _to
                // is sent only if xl is positive.
                if (ty!=null&&!string.IsNullOrWhiteSpace(ty))
                {
                    dict.Add("_ty", ty);
                }
                else
                {
                    dict.Add("_ty", 0);
                    dict.Add("_to", 0);
                }

                // A positive xl overrides _to. For example, ty null and xl 5 sends _ty 0 and _to
                // 5, because the 0 is removed first and only one _to entry is left.
                if (xl > 0)
                {
                    if (dict.Keys.Contains("_to"))
                    {
                        dict.Remove("_to");
                    }
                    dict.Add("_to", xl);
                }
                // Every call sends _pgs as 10.
                dict.Add("_pgs", 10);
                dict.Add("_tn", CommonBaseHelper.TnValue);

                var response = requestClient.DoExecute(dict,
                    RequestType.Post);
                if (!string.IsNullOrEmpty(response.ErrorMsg))
                {
                    result.ErrorMsg = response.ErrorMsg;
                    return result;
                }

                // The deserialized body replaces the prebuilt result entirely.
                result = JsonHelper.DeserializeJson<ModelProduct>(response.Body);
                if (result == null)
                {
                    result = new ModelProduct();
                    result.info = new ModelProductData();
                    result.ErrorMsg = "系统维护中，请稍候再试！";
                }
                // Unlike the null case, a "-9" reply keeps whatever info the server returned and
                // only gains the maintenance ErrorMsg.
                if (result.rtn == "-9")
                {
                    result.ErrorMsg = "系统维护中，请稍候再试！";
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and replaced by an object with an empty info and the
                // maintenance message.
                LogHelper.Error(ex, "");
                result = new ModelProduct();
                result.info = new ModelProductData();
                result.ErrorMsg = "系统维护中，请稍候再试！";
            }
            return result;
        }

        
        /// <summary>
        /// Sends a request only while the cache is null or holds an ErrorMsg. Otherwise it returns
        /// the cached list without contacting the server.
        /// </summary>
        public static ModelProduct GetModelProductTuiJian()
        {
            try
            {
                if (_modelProductTuiJian == null || !string.IsNullOrEmpty(_modelProductTuiJian.ErrorMsg))
                {
                    var requestClient = new DefaultRequestClient(MainHelper.MainServerURL);
                    var dict = new RequestDictionary();
                    dict.Add("_tp", CommonBaseHelper.TpValue);
                    // Unlike GetModelProduct, _tt is sent here as a string, together with a fixed
                    // _ttr.
                    dict.Add("_tt", "Hardware_ProductList");
                    dict.Add("_ttr", "-9");
                    dict.Add("_tn", CommonBaseHelper.TnValue);

                    var response = requestClient.DoExecute(dict,
                        RequestType.Post);
                    if (!string.IsNullOrEmpty(response.ErrorMsg))
                    {
                        _modelProductTuiJian = new ModelProduct();
                        _modelProductTuiJian.info = new ModelProductData();
                        _modelProductTuiJian.ErrorMsg = response.ErrorMsg;
                        return _modelProductTuiJian;
                    }

                    // An rtn of "-9" leaves ErrorMsg set on the cached object, so the next call
                    // fetches again.
                    _modelProductTuiJian = JsonHelper.DeserializeJson<ModelProduct>(response.Body);
                    if (_modelProductTuiJian == null)
                    {
                        _modelProductTuiJian = new ModelProduct();
                        _modelProductTuiJian.info = new ModelProductData();
                        _modelProductTuiJian.ErrorMsg = "系统维护中，请稍候再试！";
                    }

                    if (_modelProductTuiJian.rtn == "-9")
                    {
                        _modelProductTuiJian.ErrorMsg = "系统维护中，请稍候再试！";
                    }
                }
            }
            catch (Exception ex)
            {
                // The placeholder also carries an ErrorMsg, so a failed fetch is retried on the
                // next call rather than cached for good.
                LogHelper.Error(ex, "");
                _modelProductTuiJian = new ModelProduct();
                _modelProductTuiJian.info = new ModelProductData();
                _modelProductTuiJian.ErrorMsg = "系统维护中，请稍候再试！";
            }
            return _modelProductTuiJian;
        }

        /// <summary>
        /// 获取产品详情
        /// </summary>
        public static ModelProduct GetProductDetail(string pid)
        {
            // Starts as null, but every branch below assigns it before the return.
            ModelProduct result = null;
            try
            {
                var requestClient = new DefaultRequestClient(MainHelper.MainServerURL);
                var dict = new RequestDictionary();
                dict.Add("_tp", CommonBaseHelper.TpValue);
                dict.Add("_tt", "HW_GetProductInfo");
                // pid is passed on unchanged, with no check here.
                dict.Add("_p0", pid);
                dict.Add("_tn", CommonBaseHelper.TnValue);

                var response = requestClient.DoExecute(dict,
                    RequestType.Post);
                if (!string.IsNullOrEmpty(response.ErrorMsg))
                {
                    result = new ModelProduct();
                    result.info = new ModelProductData();
                    result.ErrorMsg = response.ErrorMsg;
                    return result;
                }

                // Null deserialization and "-9" handling follow the same rules as GetModelProduct.
                result = JsonHelper.DeserializeJson<ModelProduct>(response.Body);
                if (result == null)
                {
                    result = new ModelProduct();
                    result.info = new ModelProductData();
                    result.ErrorMsg = "系统维护中，请稍候再试！";
                }
                if (result.rtn == "-9")
                {
                    result.ErrorMsg = "系统维护中，请稍候再试！";
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                result = new ModelProduct();
                result.info = new ModelProductData();
                result.ErrorMsg = "系统维护中，请稍候再试！";
            }
            return result;
        }

        /// <summary>
        /// 获取硬件商城产品根据视频ID
        /// </summary>
        public static ModelProduct GetProductByFlid(string ty, string ed="")
        {
            ModelProduct result = new ModelProduct();
            try
            {
                var requestClient = new DefaultRequestClient(MainHelper.MainServerURL);
                var dict = new RequestDictionary();
                dict.Add("_tp", CommonBaseHelper.TpValue);
                dict.Add("_tt", 3);
                // ty is always added, with no null or blank check, unlike GetModelProduct.
                dict.Add("_ty", ty);
                // The default empty ed, or any whitespace-only value, leaves _ed out.
                if (!string.IsNullOrWhiteSpace(ed))
                {
                    dict.Add("_ed", ed);
                }
                dict.Add("_pgs", 10);
                dict.Add("_tn", CommonBaseHelper.TnValue);

                var response = requestClient.DoExecute(dict,
                    RequestType.Post);
                if (!string.IsNullOrEmpty(response.ErrorMsg))
                {
                    // As in GetModelProduct, only ErrorMsg is set on the object created at the
                    // start of the method.
                    result.ErrorMsg = response.ErrorMsg;
                    return result;
                }

                result = JsonHelper.DeserializeJson<ModelProduct>(response.Body);
                if (result == null)
                {
                    result = new ModelProduct();
                    result.info = new ModelProductData();
                    result.ErrorMsg = "系统维护中，请稍候再试！";
                }
                // A "-9" reply keeps its deserialized data and gains the maintenance ErrorMsg.
                if (result.rtn == "-9")
                {
                    result.ErrorMsg = "系统维护中，请稍候再试！";
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                result = new ModelProduct();
                result.info = new ModelProductData();
                result.ErrorMsg = "系统维护中，请稍候再试！";
            }
            // Each path has assigned a ModelProduct by this point, so callers check ErrorMsg
            // rather than testing for null.
            return result;
        }
    }
}
