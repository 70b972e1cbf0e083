/*
 * Fetches the image data for one product id from the main server in a single POST and returns a
 * non-null ModelProductImage, with ErrorMsg set whenever the transport, the parse or the server
 * reports a problem. Nothing is cached, so each call sends a fresh request and callers decide
 * whether to show ErrorMsg or the info.
 */
using System;
using Plugin_HardwareShop.Common;
using Plugin_HardwareShop.Model;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_HardwareShop.Service
{
    public class ServiceProductImage
    {
        /// <summary>
        /// 获取产品图片
        /// </summary>
        public static ModelProductImage GetProductImage(int id)
        {
            ModelProductImage result = new ModelProductImage();
            try
            {
                var requestClient = new DefaultRequestClient(MainHelper.MainServerURL);
                var dict = new RequestDictionary();
                dict.Add("_tp", CommonBaseHelper.TpValue);
                // This request matches the one in ServiceProductVideo except that _debug is 2 here
                // and 1 there.
                dict.Add("_tt", 4);
                dict.Add("_debug", 2);
                // The id is sent as given; zero or negative ids are not checked and reach the
                // server unchanged.
                dict.Add("_p0", id);
                dict.Add("_tn", CommonBaseHelper.TnValue);

                var response = requestClient.DoExecute(dict,
                    RequestType.Post);
                // Every failure path returns a non-null info, so callers can read it without a
                // null check.
                if (!string.IsNullOrEmpty(response.ErrorMsg))
                {
                    result = new ModelProductImage();
                    result.info = new ModelProductImageData();
                    result.ErrorMsg = response.ErrorMsg;
                    return result;
                }

                // On success the parsed object is returned as is, so info holds whatever the body
                // supplied.
                result = JsonHelper.DeserializeJson<ModelProductImage>(response.Body);
                // Unlike ServiceProduct, rtn "-9" throws the parsed body away and returns an empty
                // info with the maintenance message.
                if (result == null || result.rtn == "-9")
                {
                    result = new ModelProductImage();
                    result.info = new ModelProductImageData();
                    result.ErrorMsg = "系统维护中，请稍候再试！";
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; callers see only the maintenance
                // message.
                LogHelper.Error(ex, "");
                result = new ModelProductImage();
                result.info = new ModelProductImageData();
                result.ErrorMsg = "系统维护中，请稍候再试！";
            }
            return result;
        }
    }
}
