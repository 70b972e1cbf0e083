/*
 * Tests here call the hardware shop services directly against a GameServer started once for the
 * class. The static constructor saves a ModelSelfConfig pointing at that server before any service
 * runs. The category model is cached in a private static field, which two tests reset to null by
 * reflection to force a fresh fetch. Maintenance and an unreachable server are simulated by
 * changing the server's data and the in-memory ServiceURL, each restored in finally so later tests
 * see a working server.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Plugin_HardwareShop.Common;
using Plugin_HardwareShop.Model;
using Plugin_HardwareShop.Service;
using SystemCommon;
using SystemCommon.SysModel;
using SystemCore;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// The hardware shop plug-in (006) through its services and models, against the GameServer stand-in. The
    /// plug-in reads its server address once from Cfg\HardwareShop\SelfConfig.config, written here first.
    /// </summary>
    public class HardwareShopTests
    {
        /// <summary>
        /// The exact message the services are expected to put in ErrorMsg while the server reports
        /// maintenance.
        /// </summary>
        const string Maintenance = "系统维护中，请稍候再试！";
        static readonly GameServer.GameServer Server;

        static HardwareShopTests()
        {
            // No data folder is given here, unlike in DownloaderTests; the shop answers come from
            // the server's HardwareShopData.
            Server = new GameServer.GameServer(GameServer.GameServer.FreePort()).Start();
            // The file goes to AppDirectory/Cfg/AppKey/SelfConfigFileName, and ServiceCmd
            // "hardwareshop" goes with the server URL in the saved config.
            XMLHelper<ModelSelfConfig>.SaveToFile(new ModelSelfConfig { ServiceURL = Server.Url, ServiceCmd = "hardwareshop" },
                Path.Combine(CommonBaseHelper.AppDirectory, "Cfg", MainHelper.AppKey, MainHelper.SelfConfigFileName));
        }

        [Fact]
        public void CategoriesComeFromTheServer()
        {
            // Clears the cached model, so GetModelHardwareShop fetches it instead of returning the
            // copy from an earlier test.
            typeof(ServiceHardwareShop).GetField("_modelHardwareShop", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var shop = ServiceHardwareShop.GetModelHardwareShop();
            Assert.Equal("", shop.ErrorMsg);
            // Only the first three category names are compared, so extra categories on the server
            // do not break the test.
            Assert.Equal(new[] { "游戏主机", "游戏手柄", "周边配件" }, shop.info.p.Take(3).Select(c => c.flmc));
        }

        [Fact]
        public void ProductsOfACategoryPageOnFromTheLastReturned()
        {
            var first = ServiceProduct.GetProductByFlid("1");
            // Category "1" holds 12 products and a page holds 10.
            Assert.Equal(12, first.info.total);
            Assert.Equal(10, first.info.p.Count);
            // The list shows each batch reversed: the cursor is its first shown item, the last returned.
            var second = ServiceProduct.GetProductByFlid("1", first.info.p.Last().cpid);
            // The cursor is the last item returned, so the second page starts right after it and
            // holds only the remaining two.
            Assert.Equal(new[] { "11", "12" }, second.info.p.Select(p => p.cpid));
            // Paging from the last product, "12", yields rtn "-1", meaning nothing follows.
            Assert.Equal("-1", ServiceProduct.GetProductByFlid("1", "12").rtn);
        }

        [Fact]
        public void AllProductsPageOnBySubidAndSeries()
        {
            // An empty category with -1, -1 asks for the first page of all products.
            var first = ServiceProduct.GetModelProduct("", -1, -1);
            var last = first.info.p.Last();
            // The next page is keyed by the last product's subid and xlid, both parsed from
            // strings.
            var second = ServiceProduct.GetModelProduct("", int.Parse(last.subid), int.Parse(last.xlid));
            Assert.Equal(23, second.info.total);
            // With 23 products in all, the second page holds products 11 to 20.
            Assert.Equal(Enumerable.Range(11, 10).Select(i => i.ToString()), second.info.p.Select(p => p.cpid));
        }

        [Fact]
        public void RecommendationsAreTheThreeWithAPlace()
        {
            var tuijian = ServiceProduct.GetModelProductTuiJian();
            Assert.Equal("", tuijian.ErrorMsg);
            // Sorted by cwid, the recommendation slot, so the server's order does not matter.
            Assert.Equal(new[] { "2", "13", "18" }, tuijian.info.p.OrderBy(p => p.cwid).Select(p => p.cpid));
            // The recommendation address comes from ServerURL, which must point at this server.
            Assert.StartsWith(Server.Url, MainHelper.ServerURL.info.tuijian);
        }

        [Fact]
        public void DetailHasShopPageImagesAndVideos()
        {
            Assert.Equal(Server.Url + "shop/1", ServiceProduct.GetProductDetail("1").info.p[0].cpljdz);
            var images = ServiceProductImage.GetProductImage(1);
            Assert.Equal(2, images.info.len);
            // GetRealFilePath turns the image path into an address that can be fetched; .Result
            // blocks until the bytes arrive.
            var picture = new HttpClient().GetByteArrayAsync(MainHelper.GetRealFilePath(images.info.p[0].xltdz)).Result;
            Assert.NotEmpty(picture);
            var videos = ServiceProductVideo.GetProductVideo(1);
            Assert.Equal(Server.Url + "files/hardwareshop/video1.mp4", videos.info.p.Single().spdz);
        }

        [Fact]
        public void MaintenanceIsReported()
        {
            // The flag lives on the shared server, so the finally below turns it off even when an
            // assertion fails.
            Server.HardwareShopData["maintenance"] = true;
            try
            {
                Assert.Equal(Maintenance, ServiceProduct.GetProductByFlid("2").ErrorMsg);
                Assert.Equal(Maintenance, ServiceProductImage.GetProductImage(1).ErrorMsg);
            }
            finally
            {
                Server.HardwareShopData["maintenance"] = false;
            }
        }

        [Fact]
        public void ProductWithoutMediaAnswersNoData()
        {
            // Product 2 has no images or videos, and both services answer with the no-data code.
            Assert.Equal(MainHelper.HWS_API_DATA_NULL, ServiceProductImage.GetProductImage(2).rtn);
            Assert.Equal(MainHelper.HWS_API_DATA_NULL, ServiceProductVideo.GetProductVideo(2).rtn);
        }

        [Fact]
        public void UnreachableServerGivesErrorsAndCategoriesAreFetchedAgain()
        {
            // The cache is cleared first, so the failing call below really goes to the network.
            typeof(ServiceHardwareShop).GetField("_modelHardwareShop", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var url = MainHelper.ModelSelfConfig.ServiceURL;
            // Port 1 on localhost is not listened on, so requests fail fast.
            MainHelper.ModelSelfConfig.ServiceURL = "http://127.0.0.1:1/";
            try
            {
                Assert.NotEqual("", ServiceProduct.GetProductByFlid("1").ErrorMsg);
                Assert.NotEqual("", ServiceHardwareShop.GetModelHardwareShop().ErrorMsg);
            }
            finally
            {
                MainHelper.ModelSelfConfig.ServiceURL = url;
            }
            // After the address is restored, the categories are fetched again, so the failed
            // result was not kept in the cache.
            Assert.Equal("", ServiceHardwareShop.GetModelHardwareShop().ErrorMsg);
        }
    }
}
