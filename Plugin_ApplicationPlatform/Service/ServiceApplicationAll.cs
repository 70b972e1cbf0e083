/*
 * Fetches application lists from the main server and hands every result back as a
 * ModelApplicationAll, which callers read for data and errors alike. Each method builds a
 * RequestDictionary of tp, cmd and tn plus its own keys, sends it with DefaultRequestClient and
 * deserializes the body. Client errors, unparsable bodies and thrown exceptions come back as a
 * model with a non-null info and ErrorMsg set, not as an exception. The recommend request parses
 * into its own reply shape, and the ToApplicationAll extension maps that shape onto the list
 * shape, so both calls return the same type.
 */
namespace Plugin_ApplicationPlatform.Service
{
    using Plugin_ApplicationPlatform.Model;
    using Plugin_ApplicationPlatform.Common;
    using SystemCommon;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;
    using System;

    public class ServiceApplicationAll
    {
        /// <summary>
        /// Failures are reported through ErrorMsg on the returned model rather than thrown; the
        /// catch below covers the request, the parsing and both rtn checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModelApplicationAll GetModelApplicationAll(int pageSize = 20, int ed = -1, int ty = 0)
        {
            var model = new ModelApplicationAll();
            try
            {
                var client = new DefaultRequestClient(MainHelper.MainServerURL);
                var dic = new RequestDictionary();
                dic.Add("tp", CommonBaseHelper.TpValue);
                dic.Add("cmd", "JyzzMkAll");
                dic.Add("ln", pageSize);

                // ty and ed are optional filters, each added only when above zero, so with the
                // defaults (ed = -1, ty = 0) the request carries just tp, cmd, ln and tn.
                if (ty > 0)
                {
                    dic.Add("ty",ty);
                }

                if (ed > 0)
                {
                    dic.Add("ed",ed);
                }

                dic.Add("tn", CommonBaseHelper.TnValue);
                var result = client.DoExecute(dic);

                // When the client reports an ErrorMsg, the body is never parsed; that message is
                // passed through with an empty info.
                if (!string.IsNullOrEmpty(result.ErrorMsg))
                {
                    model = new ModelApplicationAll()
                    {
                        info=new ModelApplicationlData(),
                        ErrorMsg = result.ErrorMsg
                    };
                    return model;
                }

                model = SystemCommon.JsonHelper.DeserializeJson<ModelApplicationAll>(result.Body);
                // A null result from DeserializeJson is replaced with the E0000099 error model,
                // which keeps the rtn checks below from dereferencing null.
                if(model==null)
                {
                    model = new ModelApplicationAll()
                    {
                        info = new ModelApplicationlData(),
                        ErrorMsg = "E0000099:解析错误"
                    };
                }

                // An rtn of E0000098 keeps whatever the reply held but sets the E0000099 error
                // text, so callers treat the result as a failure.
                if (model.rtn == "E0000098") {
                    model.ErrorMsg = "E0000099:解析错误";
                }

                // An rtn of E0000096 replaces info with an empty page (len 0, total 0 and an empty
                // p), so callers get a non-null collection to iterate.
                if (model.rtn=="E0000096")
                {
                    model.info = new ModelApplicationlData() { len=0,total=0, p=new ObservableCollection<ModelApplicationItem>() };
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the request or from parsing, is logged and becomes
                // the same E0000099 model used for an unparsable body.
                LogHelper.Error(ex,"");
                model = new ModelApplicationAll()
                {
                    info = new ModelApplicationlData(),
                    ErrorMsg = "E0000099:解析错误"
                };
            }

            return model;
        }

        /// <summary>
        /// Works on ModelApplicationRecommend throughout and converts with ToApplicationAll only at
        /// each return, so both return paths hand back the list shape. info is made non-null before
        /// conversion because ToApplicationAll reads model.info without checking it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModelApplicationAll GetModelApplicationRecommend()
        {
            var model = new ModelApplicationRecommend();

            try
            {
                var client = new DefaultRequestClient(MainHelper.MainServerURL);
                var dic = new RequestDictionary();
                dic.Add("tp", CommonBaseHelper.TpValue);
                dic.Add("cmd", "GetRecommend");
                dic.Add("secret", "E0000098");
                dic.Add("tn", CommonBaseHelper.TnValue);
                var result = client.DoExecute(dic);

                if (!string.IsNullOrEmpty(result.ErrorMsg))
                {
                    model = new ModelApplicationRecommend()
                    {
                        info = new ModelApplicationRecommendData(),
                        ErrorMsg = result.ErrorMsg
                    };
                    return model.ToApplicationAll();
                }

                model = SystemCommon.JsonHelper.DeserializeJson<ModelApplicationRecommend>(result.Body);
                if (model == null)
                {
                    model = new ModelApplicationRecommend()
                    {
                        info = new ModelApplicationRecommendData(),
                        ErrorMsg = "E0000099:解析错误"
                    };
                }

                if (model.rtn == "E0000098")
                {
                    model.ErrorMsg = "E0000099:解析错误";
                }

                // A reply without info (an error reply with only its rtn) converts to an empty list.
                if (model.info == null)
                {
                    model.info = new ModelApplicationRecommendData();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex,"");
                model = new ModelApplicationRecommend()
                {
                    info = new ModelApplicationRecommendData(),
                    ErrorMsg = "E0000099:解析错误"
                };
            }

            return model.ToApplicationAll();
        }
    }

    /// <summary>
    /// ToApplicationAll returns null for a null model. Otherwise it copies the status fields
    /// unchanged and builds a fresh info whose p starts empty.
    /// </summary>
    public static class Extenstion
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModelApplicationAll ToApplicationAll(this ModelApplicationRecommend model)
        {
            ModelApplicationAll result = null;
            if(model==null)
            {
                return result;
            }

            result = new ModelApplicationAll()
            {
                ErrorMsg=model.ErrorMsg,
                rp=model.rp,
                rp1=model.rp1,
                rp2=model.rp2,
                rp3=model.rp3,
                rtn=model.rtn,
                ver=model.ver,
                info=new ModelApplicationlData()
                {
                     len=model.info.len,
                     total=model.info.len,
                     p=new ObservableCollection<ModelApplicationItem>()
                }
            };

            // Items are copied in order only when the source has a p, so a null p leaves the
            // result with an empty collection rather than null. For example, three source items
            // give three ModelApplicationItem entries at the same indices.
            if(model.info.p!=null)
            {
                for (int i = 0; i < model.info.p.Count;i++ )
                {
                    // Field mapping: tpdz goes to cphbxdml, cpdx to yymkdx, zhpj to zhpj, yymkid
                    // to yymkid, cpmc to yymkmc and tjsj to scsj. Every other item field keeps its
                    // default value.
                    result.info.p.Add(new ModelApplicationItem()
                    {
                        cphbxdml = model.info.p[i].tpdz,
                        yymkdx=model.info.p[i].cpdx,
                        zhpj=model.info.p[i].zhpj,
                        yymkid=model.info.p[i].yymkid,
                        yymkmc=model.info.p[i].cpmc,
                        scsj=model.info.p[i].tjsj
                    });
                }
            }

            return result;
        }
    }
}
