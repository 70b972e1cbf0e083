/*
 * Tests for the settings and avatar services: login, registration, auto-login, update checks,
 * accelerated download, settings XML and avatar lists, all run against one in-process GameServer.
 * The static constructor starts the server and points both services' config files at sub-paths of
 * its URL. Several tests change Server.SetData, either by adding users or by editing the update
 * entry, and put edited values back so later tests see the original answers.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Plugin_Set.Common;
using Plugin_Set.Service;
using SystemCommon;
using SystemCommon.SysModel;
using SystemCore;
using SystemData;
using SystemData.Model;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// The settings plug-in (001) and its avatar library (009) through their services and stores, against the
    /// GameServer stand-in. Both read their server address once from their config files under the program folder,
    /// so one server serves the whole class and the config files are written before the first request.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Shared by every test in the class, so server data added by one test, such as registered
        /// or added users, stays visible to the others.
        /// </summary>
        static readonly GameServer.GameServer Server;

        /// <summary>
        /// Runs once, before any test touches the class, so the config files exist before the first
        /// service call reads them.
        /// </summary>
        static SettingsTests()
        {
            Server = new GameServer.GameServer(GameServer.GameServer.FreePort()).Start();
            WriteConfig(Path.Combine(CommonBaseHelper.AppDirectory, "platform", "plconfig.cdg"), Server.Url + "set/", "platform");
            WriteConfig(Path.Combine(CommonBaseHelper.AppDirectory, "Data", "UserConfig.xml"), Server.Url + "user/", "avatar");
        }

        static void WriteConfig(string path, string url, string cmd)
        {
            // Both files are written as XML by XMLHelper, whatever their extension.
            XMLHelper<ModelSelfConfig>.SaveToFile(new ModelSelfConfig { ServiceURL = url, ServiceCmd = cmd }, path);
        }

        /// <summary>
        /// Builds a user with the fixed password "pw", an email derived from the name and the given
        /// credits.
        /// </summary>
        static JObject AddUser(string name, int credits)
        {
            var user = new JObject { ["name"] = name, ["password"] = "pw", ["email"] = name + "@example.com", ["credits"] = credits, ["credits_Inc"] = 0 };
            // The append is done under a lock on SetData so it cannot interleave with other code
            // that locks the same object.
            lock (Server.SetData)
            {
                ((JArray)Server.SetData["users"]).Add(user);
            }
            // Returned so the caller can read the name back for its request.
            return user;
        }

        [Fact]
        public void LoginRightGivesCoinsAndEmail()
        {
            // Logs in as the "player" user from the server's data. The email and coin increment
            // checked below come from that entry.
            var ret = ServiceUserLogin.Login(new ValvanixUser { Name = "player", Password = "secret" });
            Assert.True(ret.IsSuccessful);
            Assert.Equal("player@example.com", ret.Email);
            Assert.Equal(5, ret.ValvanixCoinInc);
        }

        [Fact]
        public void LoginWrongTellsPasswordFromUnknownName()
        {
            // A known name with a bad password and an unknown name give two different error codes.
            Assert.Equal("UserNamePassError", ServiceUserLogin.Login(new ValvanixUser { Name = "player", Password = "wrong" }).ErrorMsg);
            Assert.Equal("UserNameError", ServiceUserLogin.Login(new ValvanixUser { Name = "nobody", Password = "secret" }).ErrorMsg);
        }

        [Fact]
        public void RegistrationChecksNameAndEmail()
        {
            // Eight hex characters of a new GUID make a name that has not been registered before,
            // since the server data outlives each test.
            var name = "new" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Checks that the name is free before registering, then taken afterwards.
            Assert.True(ServiceUserLogin.CheckUserName(name));
            var ret = ServiceUserLogin.Registe(new ValvanixUser { Name = name, Password = "pw", Email = name + "@example.com" });
            Assert.True(ret.IsSuccessful);
            Assert.False(ServiceUserLogin.CheckUserName(name));
            Assert.False(ServiceUserLogin.CheckUserEmail(name + "@example.com"));
            // Same name with a new email fails on the name. A new name with player's email fails
            // on the email.
            Assert.Equal("UserNameIsLogined", ServiceUserLogin.Registe(new ValvanixUser { Name = name, Password = "x", Email = "other@example.com" }).ErrorMsg);
            Assert.Equal("EmailIsRegiste", ServiceUserLogin.Registe(new ValvanixUser { Name = name + "b", Password = "x", Email = "player@example.com" }).ErrorMsg);
            Assert.True(ServiceUserLogin.Login(new ValvanixUser { Name = name, Password = "pw" }).IsSuccessful);
        }

        [Fact]
        public void AutoLoginFromStoredUserUntilLogout()
        {
            // Stores the credentials with auto-login on, then clears CurrentUser so only the
            // plug-in's start can set it again.
            new ValvanixUserDal().StoreLoginInfo(new ValvanixUser { Name = "player", Password = "secret", IsAutoLogIn = true });
            Global.CurrentUser = null;
            // The shell's start of the plug-in signs the stored user in.
            PluginLoader.FindPluginManagers(AppContext.BaseDirectory).Single(m => m.GetType().FullName == "Plugin_Set.PluginManager").PluginInit();
            // Polls up to 100 times at 50 ms, about 5 s, and stops as soon as CurrentUser is set.
            for (int i = 0; i < 100 && Global.CurrentUser == null; i++)
            {
                System.Threading.Thread.Sleep(50);
            }
            Assert.Equal("player@example.com", Global.CurrentUser.Email);
            // With valid stored credentials the auto-login check reports success.
            Assert.Equal(Tuple.Create(true, "LoginSucceed"), ServiceUserLogin.GetAutoLoginUser());

            // After LoginOut there is nothing to sign in. The result is (true, empty) and
            // CurrentUser stays null.
            new ValvanixUserDal().LoginOut(Global.CurrentUser);
            Global.CurrentUser = null;
            Assert.Equal(Tuple.Create(true, string.Empty), ServiceUserLogin.GetAutoLoginUser());
            Assert.Null(Global.CurrentUser);

            // A stored password that no longer matches gives (false, "LoginError"). The final
            // LoginOut clears the stored user for later runs.
            new ValvanixUserDal().StoreLoginInfo(new ValvanixUser { Name = "player", Password = "changed", IsAutoLogIn = true });
            Assert.Equal(Tuple.Create(false, "LoginError"), ServiceUserLogin.GetAutoLoginUser());
            new ValvanixUserDal().LoginOut(new ValvanixUser { Name = "player" });
        }

        [Fact]
        public async Task UpdateCheckNewerSameForcedAndPackage()
        {
            var update = ServiceUpdate.CheckPlatformUpdate();
            var item = update.info.p[0];
            Assert.True(string.IsNullOrEmpty(update.ErrorMsg));
            Assert.True(new Version(item.yybbh) > new Version("1.0.0.0"));
            Assert.Equal("2", item.qzsjbj);

            // The package is on the file server and matches its MD5.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            // Downloads the package from the address built from xzdz and compares its MD5 with
            // yymd5.
            File.WriteAllBytes(file, await new HttpClient().GetByteArrayAsync(MainHelper.GetFileAddress(item.xzdz)));
            Assert.Equal(item.yymd5, MD5Helper.GetFileMd5Code(file));

            // Edits the served entry in place. Each later check returns the edited values, then
            // the last two lines restore what was first read.
            var served = (JObject)Server.SetData["update"]["info"]["p"][0];
            served["qzsjbj"] = "0";
            Assert.Equal("0", ServiceUpdate.CheckPlatformUpdate().info.p[0].qzsjbj);
            served["qzsjbj"] = "1";
            served["yybbh"] = "1.0.0.0";
            Assert.Equal("1.0.0.0", ServiceUpdate.CheckPlatformUpdate().info.p[0].yybbh);
            served["yybbh"] = item.yybbh;
            served["qzsjbj"] = "2";
        }

        [Fact]
        public void UpdateCheckReportsServerFailure()
        {
            // An rtn of "0" from the server shows up as ErrorMsg "ServerError". The finally block
            // resets it even if the assertion fails.
            Server.SetData["update"]["rtn"] = "0";
            try
            {
                Assert.Equal("ServerError", ServiceUpdate.CheckPlatformUpdate().ErrorMsg);
            }
            finally
            {
                Server.SetData["update"]["rtn"] = "1";
            }
        }

        [Fact]
        public void AcceleratedDownloadRefusedUnpaidTakenWhenPaid()
        {
            // "player" lacks the coins for a request of 7, so rtn is the not-enough code.
            var unpaid = ServiceUserLogin.AccelerateDownloadGame(new ValvanixUser { Name = "player", Password = "secret" }, 7);
            Assert.Equal(ServiceUserLogin.CallBackRtnValvanixCoinNotEnough, unpaid.rtn);

            // Only a test sets the stand-in to paid: a user with enough coins.
            var rich = AddUser("rich" + Guid.NewGuid().ToString("N").Substring(0, 6), 25);
            // A user added with 25 credits succeeds, and the reply reports 15 credits.
            var paid = ServiceUserLogin.AccelerateDownloadGame(new ValvanixUser { Name = (string)rich["name"], Password = "pw" }, 7);
            Assert.Equal(ServiceUserLogin.CallBackRtnSuccess, paid.rtn);
            Assert.Equal(15, paid.info.p.First().credits);

            // A bad password gives ErrorMsg "ServerError" rather than an rtn code.
            var wrong = ServiceUserLogin.AccelerateDownloadGame(new ValvanixUser { Name = "player", Password = "wrong" }, 7);
            Assert.Equal("ServerError", wrong.ErrorMsg);
        }

        [Fact]
        public void BasicSettingsRoundTrip()
        {
            // A new GUID folder means no earlier file can be read back by mistake.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "BasicSetting.xml");
            XMLHelper<BasicSetting>.SaveToFile(new BasicSetting { Drive = "D:\\", AudioDevice = "无", IsSleepEnable = true, IsLidModeEnable = true }, path);
            var read = XMLHelper<BasicSetting>.LoadFromFile(path);
            Assert.Equal("D:\\", read.Drive);
            // IsHibernateEnable was never set, so it reads back false.
            Assert.True(read.IsSleepEnable && read.IsLidModeEnable && !read.IsHibernateEnable);
        }

        [Fact]
        public void AvatarCategoriesAndAvatars()
        {
            // The server serves two categories. The first category's flid returns two avatars.
            var categories = Plugin_User.Service.ServiceCategory.GetModelCategory();
            Assert.True(string.IsNullOrEmpty(categories.ErrorMsg));
            Assert.Equal(2, categories.info.len);
            var avatars = Plugin_User.Service.ServiceAvatar.GetModelAvatar(categories.info.p[0].flid);
            Assert.Equal(2, avatars.info.len);
            // GetRealFilePath turns the relative tpdz into a full URL under the server's
            // files/user/ path.
            Assert.Equal(Server.Url + "files/user/avatar.png", Plugin_User.Common.MainHelper.GetRealFilePath(avatars.info.p[0].tpdz));
        }
    }
}
