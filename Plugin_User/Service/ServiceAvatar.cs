/*
 * Fetches a page of avatars for one category from MainHelper.MainServerURL and keeps results in a
 * static dictionary keyed by category and page size. The request carries op 3, an optional ty with
 * the category id, and cn with the page size. Each failure yields a model with ErrorMsg set and an
 * empty item collection, so callers can check ErrorMsg and still iterate safely. A key whose
 * stored model has ErrorMsg is requested again on the next call.
 */
using System;
using System.Collections.Generic;
using SystemCommon;
using SystemCommon.HttpRequest;
using Plugin_User.Model;
using Plugin_User.Common;
using System.Collections.ObjectModel;

namespace Plugin_User.Service
{
    public class ServiceAvatar
    {
        /// <summary>
        /// Public and static, so every caller shares one cache; it is created on the first
        /// GetModelAvatar call.
        /// </summary>
        public static Dictionary<string, ModelAvatar> _avatarCacheCenter;
        /// <summary>
        /// 获取头像集合对象
        /// </summary>
        /// <param name="categoryId">分类ID，如果为NUll，则认为是热门</param>
        /// <param name="maxPageSize">表示当前要获取的记录数，默认为20条</param>
        /// <returns>头像数据实体</returns>
        public static ModelAvatar GetModelAvatar(string categoryId = null, int maxPageSize = 20, int ed = -1)
        {
            if (_avatarCacheCenter == null)
            {
                _avatarCacheCenter = new Dictionary<string, ModelAvatar>();
            }
            // A null category maps to the empty-string key, so a null and an empty id share one
            // cache entry; each page size has its own entry.
            string cacheKey = (categoryId ?? string.Empty) + "|" + maxPageSize;
            ModelAvatar model = null;
            // On a miss TryGetValue leaves model null, which forces a request below.
            if (_avatarCacheCenter.Count > 0)
            {
                _avatarCacheCenter.TryGetValue(cacheKey, out model);
            }

            // Stored error-free models are returned without any request.
            if (model == null || !string.IsNullOrEmpty(model.ErrorMsg))
            {
                model = new ModelAvatar();
                try
                {
                    DefaultRequestClient client = new DefaultRequestClient(MainHelper.MainServerURL);

                    RequestDictionary reqDic = new RequestDictionary();

                    reqDic.Add("tp", CommonBaseHelper.TpValue);
                    reqDic.Add("op", 3);
                    // A null or whitespace-only id sends no ty, so " " and null make the same
                    // request but use different cache keys (" |20" versus "|20").
                    if (categoryId != null && !string.IsNullOrWhiteSpace(categoryId))
                    {
                        reqDic.Add("ty", categoryId);
                    }
                    reqDic.Add("cn", maxPageSize);
                    reqDic.Add("tn", CommonBaseHelper.TnValue);

                    MyResponse resp = client.DoExecute(reqDic, RequestType.POST);

                    // This early return skips the cache write at the end, so a transport error is
                    // not stored and any older entry for the key stays.
                    if (!string.IsNullOrEmpty(resp.ErrorMsg))
                    {
                        model.ErrorMsg = resp.ErrorMsg;
                        model.info = new ModelAvatarData();
                        model.info.p = new ObservableCollection<ModelAvatarItem>();
                        return model;
                    }

                    model = JsonHelper.DeserializeJson<ModelAvatar>(resp.Body);

                    // A null deserialization or rtn "1" is replaced by an empty placeholder, which
                    // is cached below and retried on the next call.
                    if (model == null || model.rtn == "1")//表示失败
                    {
                        model = new ModelAvatar();
                        model.info = new ModelAvatarData();
                        model.info.p = new ObservableCollection<ModelAvatarItem>();
                        model.ErrorMsg = "远程调用服务异常，请重新尝试！";
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, "");
                    model = new ModelAvatar();
                    model.info = new ModelAvatarData();
                    model.info.p = new ObservableCollection<ModelAvatarItem>();
                    model.ErrorMsg = "远程调用服务异常，请重新尝试！";
                }
                // Both successes and failed placeholders are stored; the check above refetches the
                // failed ones.
                _avatarCacheCenter[cacheKey] = model;
            }
            return model;
        }
    }
}
