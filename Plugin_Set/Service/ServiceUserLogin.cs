/*
 * Talks to the user server for sign-in, registration, name and email checks, and download
 * acceleration; each call is a POST to MainHelper.UserServerCmd with a cmd field. Login and
 * Registe first check the network, then call CheckUserName (Registe also calls CheckUserEmail) to
 * choose or gate their error codes. GetAutoLoginUser reads the locally stored user, passes it
 * through Login and, on success, stores it as Global.CurrentUser. Failures come back as ErrorMsg
 * codes such as NetWorkUnable or ServerError. The two check methods are the exception: they let
 * exceptions reach their caller.
 */
using Plugin_Set.Common;
using SystemData;
using SystemData.Model;
using System;
using System.ComponentModel;
using System.Linq;
using SystemCommon;

namespace Plugin_Set.Service
{
    /// <summary>
    /// Lara币用户服务类
    /// </summary>
    public class ServiceUserLogin
    {
        /// <summary>
        /// 加速下载结果 (rtn of AccelerateDownloadGame): 成功
        /// </summary>
        public const string CallBackRtnSuccess = "1";

        /// <summary>
        /// 加速下载结果: Lara币不足
        /// </summary>
        public const string CallBackRtnValvanixCoinNotEnough = "2";

        /// <summary>
        /// 加速下载结果: 免费加速次数已用尽
        /// </summary>
        public const string CallBackRtnExceedMaxAccelerateCount = "3";

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        [Description("登录")]
        public static ValvanixUserRet Login(ValvanixUser user)
        {
            // The network check comes first, so an offline client gets NetWorkUnable without
            // sending a request. Success means rtn "1". On failure a second request to
            // CheckUserName picks which error to report: UserNameError for an unknown name,
            // UserNamePassError for a wrong password. A transport error is reported as it is; any
            // exception ends as ServerError.
            ValvanixUserRet valvanixInfo = new ValvanixUserRet();
            // Starts false so every early return below reports failure.
            valvanixInfo.IsSuccessful = false;

            if ( !DefaultRequestClient.CheckConnectedWeb() )
            {
                valvanixInfo.ErrorMsg = "NetWorkUnable";
                return valvanixInfo;
            }
            try
            {
                DefaultRequestClient defaultRequestClient = new DefaultRequestClient( MainHelper.UserServerCmd );

                RequestDictionary dic = new RequestDictionary();
                dic.Add( "cmd", "login" );
                dic.Add( "name", user.Name );
                dic.Add( "password", user.Password );

                MyResponse reponse = defaultRequestClient.DoExecute( dic, SystemCommon.HttpRequest.RequestType.POST );
                if ( !string.IsNullOrWhiteSpace( reponse.ErrorMsg ) )
                {
                    valvanixInfo.ErrorMsg = reponse.ErrorMsg;
                    return valvanixInfo;
                }
                // Only rtn is read here; below, the body is parsed a second time as
                // LoginReponseModel to get the account data.
                var loginInfo = JsonHelper.DeserializeJson<SystemCommon.HttpRequest.BaseRequestModel>( reponse.Body );
                // rtn "1" is the only success code; anything else, including a missing rtn, counts
                // as failure.
                valvanixInfo.IsSuccessful = loginInfo.rtn == "1";
                if ( !valvanixInfo.IsSuccessful )
                {
                    bool isUnique = CheckUserName( user.Name );
                    valvanixInfo.ErrorMsg = isUnique ? "UserNameError" : "UserNamePassError";
                    return valvanixInfo;
                }

                valvanixInfo.ValvanixCoinQty = 0;

                if ( valvanixInfo.IsSuccessful )
                {
                    var Info = JsonHelper.DeserializeJson<LoginReponseModel>( reponse.Body );
                    // Email and both coin counts come from the first entry of info.p. An empty
                    // list gives a null Email and zeros (p = [] yields ValvanixCoinQty 0). A null
                    // info or p throws and ends as ServerError.
                    valvanixInfo.Email = Info.info.p.FirstOrDefault() == null ? null : Info.info.p.FirstOrDefault().email;
                    valvanixInfo.ValvanixCoinQty = Info.info.p.FirstOrDefault() == null ? 0 : Info.info.p.FirstOrDefault().credits;
                    valvanixInfo.ValvanixCoinInc = Info.info.p.FirstOrDefault() == null ? 0 : Info.info.p.FirstOrDefault().credits_Inc;
                }
                return valvanixInfo;
            }
            catch
            {
                valvanixInfo.ErrorMsg = "ServerError";
            }
            return valvanixInfo;
        }

        /// <summary>
        /// 注册
        /// </summary>
        /// <returns></returns>
        [Description("注册")]
        public static ValvanixUserRet Registe(ValvanixUser user)
        {
            ValvanixUserRet valvanixInfo = new ValvanixUserRet();

            if ( !DefaultRequestClient.CheckConnectedWeb() )
            {
                valvanixInfo.ErrorMsg = "NetWorkUnable";
                return valvanixInfo;
            }
            try
            {
                //检测账号名是否唯一
                bool isUnique = CheckUserName( user.Name );
                // CheckUserName returns true when the server reports the name as free. A taken
                // name stops registration before the email check or the reg request is sent.
                if ( !isUnique )
                {
                    valvanixInfo.IsSuccessful = false;
                    valvanixInfo.ErrorMsg = "UserNameIsLogined";
                    return valvanixInfo;
                }
                //检测电子邮件是否唯一
                bool isUniqueEmail = CheckUserEmail(user.Email);
                // The same gate applies to the email. Each check costs one request, so a taken
                // name saves the other two requests.
                if ( !isUniqueEmail )
                {
                    valvanixInfo.IsSuccessful = false;
                    valvanixInfo.ErrorMsg = "EmailIsRegiste";
                    return valvanixInfo;
                }

                DefaultRequestClient defaultRequestClient = new DefaultRequestClient( MainHelper.UserServerCmd );

                RequestDictionary dic = new RequestDictionary();
                dic.Add( "cmd", "reg" );
                dic.Add( "name", user.Name );
                dic.Add( "password", user.Password );
                dic.Add( "email", user.Email );

                MyResponse reponse = defaultRequestClient.DoExecute( dic, SystemCommon.HttpRequest.RequestType.POST );
                // A transport error here is returned as it is, after both uniqueness checks have
                // already passed.
                if ( !string.IsNullOrWhiteSpace( reponse.ErrorMsg ) )
                {
                    valvanixInfo.ErrorMsg = reponse.ErrorMsg;
                    return valvanixInfo;
                }
                var RegisteInfo = JsonHelper.DeserializeJson<LoginReponseModel>( reponse.Body );
                // The coin counts below are read whether or not rtn is "1". When info or p is
                // null, the access throws and the catch reports ServerError.
                valvanixInfo.IsSuccessful = RegisteInfo.rtn == "1";

                valvanixInfo.ValvanixCoinQty = RegisteInfo.info.p.FirstOrDefault() == null ? 0 : RegisteInfo.info.p.FirstOrDefault().credits;
                valvanixInfo.ValvanixCoinInc = RegisteInfo.info.p.FirstOrDefault() == null ? 0 : RegisteInfo.info.p.FirstOrDefault().credits_Inc;

                return valvanixInfo;
            }
            catch ( Exception ex )
            {
                LogHelper.Error( ex, "" );
                // A new object is used, so no field set before the exception survives in the
                // ServerError result.
                valvanixInfo = new ValvanixUserRet();
                valvanixInfo.ErrorMsg = "ServerError";
            }
            return valvanixInfo;
        }

        /// <summary>
        /// 检查用户名
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        [Description("检查用户名是否唯一")]
        public static bool CheckUserName( string userName )
        {
            bool isSuccessful = false;
            DefaultRequestClient defaultRequestClient = new DefaultRequestClient( MainHelper.UserServerCmd );

            RequestDictionary dic = new RequestDictionary();
            dic.Add( "cmd", "checkUserName" );
            dic.Add( "name", userName );

            // There is no try here: a failed request or parse throws to the caller, where Login
            // and Registe turn it into ServerError.
            MyResponse reponse = defaultRequestClient.DoExecute( dic, SystemCommon.HttpRequest.RequestType.POST );
            var RegisteInfo = JsonHelper.DeserializeJson<LoginReponseModel>( reponse.Body );
            // true means rtn "1". Registe reads it as a free name; Login reads it as no such
            // account.
            isSuccessful = RegisteInfo.rtn == "1";
            return isSuccessful;
        }

        /// <summary>
        /// 检查Email
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        [Description("检查Email是否唯一")]
        public static bool CheckUserEmail( string email )
        {
            bool isSuccessful = false;
            DefaultRequestClient defaultRequestClient = new DefaultRequestClient( MainHelper.UserServerCmd );

            RequestDictionary dic = new RequestDictionary();
            dic.Add( "cmd", "checkEmail" );
            dic.Add( "email", email );

            // As in CheckUserName, exceptions pass through. true (rtn "1") means the address is
            // not yet registered.
            MyResponse reponse = defaultRequestClient.DoExecute( dic, SystemCommon.HttpRequest.RequestType.POST );
            var RegisteInfo = JsonHelper.DeserializeJson<LoginReponseModel>( reponse.Body );
            isSuccessful = RegisteInfo.rtn == "1";
            return isSuccessful;
        }
        /// <summary>
        /// 获取本地的登录用户
        /// </summary>
        [Description( "获取自动登录用户" )]
        public static Tuple<bool, string> GetAutoLoginUser()
        {
            //查询本地登录用户
            var loginUserFromLocal = new ValvanixUserDal().GetAutoLoginUser();
            //空表示无自动登录用户
            if ( loginUserFromLocal == null )
                return Tuple.Create( true, string.Empty );
            //设置当前用户
            var landResponse = Login( loginUserFromLocal );
            //登陆失败
            if ( !landResponse.IsSuccessful )
                return Tuple.Create( false, "LoginError" );
            //登录成功
            //更新用户字典
            loginUserFromLocal.ValvanixCoin = landResponse.ValvanixCoinQty;
            // Only ValvanixCoin and Email are refreshed from the login reply before the object
            // becomes the current user.
            loginUserFromLocal.Email = landResponse.Email;
            //更新当前用户
            Global.CurrentUser = loginUserFromLocal;
            // Item1 is false only for a failed login. Having no stored user also counts as true,
            // with an empty message.
            return Tuple.Create( true, "LoginSucceed" );
        }

        /// <summary>
        /// 加速下载
        /// </summary>
        /// <param name="user"></param>
        /// <param name="gameId"></param>
        /// <returns></returns>
        public static LoginReponseModel AccelerateDownloadGame(ValvanixUser user,int gameId)
        {
            // On success the reply's rtn is returned untouched, so it can be matched against the
            // CallBackRtn constants ("1", "2", "3").
            LoginReponseModel entity = new LoginReponseModel();
            try
            {
                DefaultRequestClient defaultRequestClient = new DefaultRequestClient( MainHelper.UserServerCmd );

                RequestDictionary dic = new RequestDictionary();
                dic.Add( "cmd", "dl" );
                dic.Add( "name", user.Name );
                dic.Add( "password", user.Password );
                // gameid is passed as an int, unlike the string values in the other requests.
                dic.Add( "gameid", gameId );
                MyResponse reponse = defaultRequestClient.DoExecute( dic, SystemCommon.HttpRequest.RequestType.POST );

                entity = JsonHelper.DeserializeJson<LoginReponseModel>( reponse.Body );
                // An unparsable reply becomes an empty-info result marked ServerError.
                if ( entity == null )
                {
                    entity = new LoginReponseModel();
                    entity.info = new ValvanixCreditData();
                    entity.ErrorMsg = "ServerError";
                }
                // rtn "0" keeps the parsed data but gains ServerError; other codes pass through
                // with no ErrorMsg.
                if ( entity.rtn == "0" )
                {
                    entity.ErrorMsg = "ServerError";
                }

                return entity;
            }
            catch ( Exception ex )
            {
                LogHelper.Error( ex, "" );
                // On exception the result carries only rtn "0" and no ErrorMsg, so on this path
                // failure shows only through rtn, unlike the null-reply and rtn "0" paths above.
                LoginReponseModel m = new LoginReponseModel();
                m.rtn = "0";
                return m;
            }
        }
    }

    /// <summary>
    /// 注册登录服务器端返回model
    /// </summary>
    [Serializable]
    [Description("注册登录服务器端返回model")]
    public class LoginReponseModel : SystemCommon.HttpRequest.BaseRequestModel
    {
        /// <summary>
        /// UniCoin信息
        /// </summary>
        [Description("UniCoin信息")]
        public ValvanixCreditData info { get; set; }
    }
}
