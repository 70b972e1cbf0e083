/*
 * Fetches the hardware shop's category data with one POST to the main server and keeps it in a
 * static field shared by every caller. A result counts as good only when its ErrorMsg is empty.
 * Good results are returned again without any new request. Every failure path returns a
 * placeholder with an empty item collection and ErrorMsg set, so the next call fetches again.
 */
using System;
using Plugin_HardwareShop.Common;
using Plugin_HardwareShop.Model;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_HardwareShop.Service
{
    public class ServiceHardwareShop
    {
        /// <summary>
        /// Shared by all callers and null until the first call; it is replaced only while it is
        /// null or carries an ErrorMsg.
        /// </summary>
        private static ModelHardwareShop _modelHardwareShop;

        /// <summary>
        /// 获取硬件商城分类
        /// </summary>
        public static ModelHardwareShop GetModelHardwareShop()
        {
            // Only a result without ErrorMsg is kept; after an error the next call fetches again.
            if (_modelHardwareShop == null || !string.IsNullOrEmpty(_modelHardwareShop.ErrorMsg))
            {
                // A fresh object is created so the transport-error branch below has something to
                // fill; a stale ErrorMsg is dropped with the old instance.
                _modelHardwareShop = new ModelHardwareShop();
                try
                {
                    var requestClient = new DefaultRequestClient(MainHelper.MainServerURL);
                    var dict = new RequestDictionary();
                    dict.Add("_tp", CommonBaseHelper.TpValue);
                    dict.Add("_tt", 1);
                    dict.Add("_do", 1);
                    dict.Add("_tn", CommonBaseHelper.TnValue);

                    // Transport problems are read from response.ErrorMsg; anything thrown is
                    // handled by the catch below.
                    var response = requestClient.DoExecute(dict,
                        RequestType.Post);
                    if (!string.IsNullOrEmpty(response.ErrorMsg))
                    {
                        _modelHardwareShop.ErrorMsg = response.ErrorMsg;
                        // The empty info.p collection lets callers enumerate or bind the items
                        // even when the request failed.
                        _modelHardwareShop.info = new ModelHardwareShopData();
                        _modelHardwareShop.info.p = new System.Collections.ObjectModel.ObservableCollection<ModelHardwareShopItem>();
                        return _modelHardwareShop;
                    }

                    _modelHardwareShop = JsonHelper.DeserializeJson<ModelHardwareShop>(response.Body);
                    // A body that deserializes to null and a reply whose rtn is "-9" are treated
                    // the same: both become an empty placeholder with the maintenance message.
                    if (_modelHardwareShop == null || _modelHardwareShop.rtn == "-9")
                    {
                        _modelHardwareShop = new ModelHardwareShop();
                        _modelHardwareShop.info = new ModelHardwareShopData();
                        _modelHardwareShop.info.p = new System.Collections.ObjectModel.ObservableCollection<ModelHardwareShopItem>();
                        _modelHardwareShop.ErrorMsg = "系统维护中，请稍候再试！";
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and turned into the same placeholder, so nothing is
                    // thrown to the caller.
                    LogHelper.Error(ex, "");
                    _modelHardwareShop = new ModelHardwareShop();
                    _modelHardwareShop.info = new ModelHardwareShopData();
                    _modelHardwareShop.info.p = new System.Collections.ObjectModel.ObservableCollection<ModelHardwareShopItem>();
                    _modelHardwareShop.ErrorMsg = "系统维护中，请稍候再试！";
                }
            }
            // After a successful fetch, this returns the same cached instance on every later call.
            return _modelHardwareShop;
        }

    }
}
