using System;
using System.Linq;
using Xunit;

namespace Dravelor.Tests
{
    public class WebServiceTests
    {
        private const string CreateDejeunerDemiPension = "[{\"date\":\"20260302\",\"site\":{\"extId\":\"0750705J\"},\"services\":[{\"extId\":\"0750705J_DP2_DEJ\",\"label\":\"Dejeuner Demi-pension\",\"price\":3.5,\"plannedQty\":4,\"realQty\":3,\"category\":{\"id\":1},\"serviceType\":{\"extId\":\"DP2\"},\"mealType\":{\"extId\":\"DEJ\"}}]}]";

        [Fact]
        public void TheEstablishmentNumberIsFoundAmongTheSites()
        {
            string url = Sample.FreeUrl();
            var controler = Sample.Controler(url);
            Assert.True(controler.AccessDB);
            Assert.False(controler.AccessSites);

            using var api = Sample.StartApi(url);
            controler.InitializeSitePelmenoDravelor();
            Assert.True(controler.AccessSites);
        }

        [Fact]
        public void AccessSitesIsFalseForAnEmptyEndpointOrTokenOrAnUnknownEstablishment()
        {
            string url = Sample.FreeUrl();
            using var api = Sample.StartApi(url);
            var controler = Sample.Controler(url);
            controler.SetTokenDravelor("");
            controler.SaveConfig();
            // An empty token, saved and read back by a new controller, must give AccessSites
            // false. The next step does the same with an empty root endpoint.
            Assert.False(new DravelorControler().AccessSites);

            controler.SetTokenDravelor(Sample.Token);
            controler.SetRootEndPoint("");
            controler.SaveConfig();
            Assert.False(new DravelorControler().AccessSites);

            // Reloads the sample and its settings. The main establishment is then set to 2, which
            // is expected to match no site.
            Sample.Controler(url);
            new OCS.DataConnectionOCS().Exec("UPDATE PARAMETRES_GENERAUX SET MAIN_ETABLISSEMENT = 2;");
            var unknown = new DravelorControler();
            Assert.True(unknown.AccessDB);
            Assert.False(unknown.AccessSites);
        }

        [Fact]
        public void TheSiteTypesOrderedByExtId()
        {
            string url = Sample.FreeUrl();
            using var api = Sample.StartApi(url);
            var controler = Sample.Controler(url);
            // The types are expected sorted by extId, so CO, DP2, INT, even though their ids run
            // 101 to 103. Inactive types are kept.
            Assert.Equal(new[] { "103 CO Commensal False", "101 DP2 Demi-pension True", "102 INT Internat True" },
                controler.ServiceTypesFromDravelor.Select(t => $"{t.id} {t.extId} {t.Label} {t.IsActive}"));
            Assert.Equal(new[] { "203 COLL Collation False", "201 DEJ Dejeuner True", "202 DIN Diner True" },
                controler.MealTypesFromDravelor.Select(t => $"{t.id} {t.extId} {t.Label} {t.IsActive}"));
        }

        [Fact]
        public void ARefusedTokenOrNoServiceGivesEmptyLists()
        {
            string url = Sample.FreeUrl();
            using var api = Sample.StartApi(url);
            var controler = Sample.Controler(url);
            controler.SetTokenDravelor("wrong");
            Assert.Empty(controler.ServiceTypesFromDravelor);
            Assert.Empty(controler.MealTypesFromDravelor);
            Assert.Empty(controler.ServicesFromDravelor);
            api.Dispose();
            controler.SetTokenDravelor(Sample.Token);
            Assert.Empty(controler.ServiceTypesFromDravelor);
        }

        [Fact]
        public void TheSiteServicesAreParsed()
        {
            string url = Sample.FreeUrl();
            using var api = Sample.StartApi(url);
            var controler = Sample.Controler(url);
            Assert.Empty(controler.ServicesFromDravelor);
            controler.PostDravelor(CreateDejeunerDemiPension);

            var service = Assert.Single(controler.ServicesFromDravelor);
            Assert.Equal((1, "Dejeuner Demi-pension", new DateTime(2026, 3, 2), 1, 3.5f),
                (service.id, service.label, service.dateStart, service.category.id, service.price));
            Assert.Equal((101, "Demi-pension", 201, "Dejeuner"),
                (service.serviceType.id, service.serviceType.Label, service.mealType.id, service.mealType.Label));
        }

        [Fact]
        public void PostedJsonReachesTheServiceLogsAndTheAnswerComesBack()
        {
            string url = Sample.FreeUrl();
            using var api = Sample.StartApi(url);
            var controler = Sample.Controler(url);
            string answer = controler.PostDravelor(CreateDejeunerDemiPension);
            Assert.Contains("\"success\":true", answer);
            var log = Assert.Single(api.ServiceLogs);
            // The log stores the site's extId and the service's numeric id, not the posted service
            // extId.
            Assert.Equal("{\"date\":\"20260302\",\"site\":\"0750705J\",\"service\":1,\"plannedQty\":4,\"realQty\":3}", log.ToJsonString());

            answer = controler.PostDravelor(CreateDejeunerDemiPension.Replace("0750705J", "0000000X"));
            Assert.Contains("\"success\":false", answer);
            Assert.Contains("site 0000000X unknown", answer);
        }

        [Fact]
        public void NothingListeningGivesResponseObjectNull()
        {
            // Nothing is started at this URL. PostDravelor is expected to return the text Response
            // Object Null rather than throw.
            var controler = Sample.Controler(Sample.FreeUrl());
            Assert.Equal("Response Object Null", controler.PostDravelor("[]"));
        }
    }
}
