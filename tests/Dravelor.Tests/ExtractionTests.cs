using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dravelor.Transport;
using Xunit;

namespace Dravelor.Tests
{
    public class ExtractionTests
    {
        /// <summary>
        /// This is the text expected in place of a type code when a host regime or prestation has
        /// no mapping. It then appears inside both the extId and the label.
        /// </summary>
        private const string Unmapped = "Mapping Not defined for IdPelmeno 1 RegimeOrPrestation";

        /// <summary>
        /// The rows collection filled through ref is dropped. Only the day entries are returned.
        /// </summary>
        private static List<MainTransport> Extract(DravelorControler controler, DateTime day, decimal range)
        {
            ICollection<DataExtraction> rows = null;
            List<MainTransport> days = null;
            controler.ExtractData(day, range, ref rows, ref days);
            return days;
        }

        /// <summary>
        /// Writes one line per service: date as yyyyMMdd, extId, label, planned/real quantities and
        /// price. A whole extraction can then be compared as one list of strings.
        /// </summary>
        private static IEnumerable<string> Lines(MainTransport day) =>
            day.services.Select(s => $"{day.date:yyyyMMdd} {s.extId} {s.label} {s.plannedQty}/{s.realQty} {s.price}");

        [Fact]
        public void OneEntryADayAndOneLineAMappedTypePairWithCountsSummed()
        {
            string url = Sample.FreeUrl();
            using var api = Sample.StartApi(url);
            var controler = Sample.Controler(url);
            // A range of 3 from 2 March is expected to give entries for 2, 3 and 4 March. Within a
            // day, rows of the same pair are summed, for example 4 planned and 3 real for Dejeuner
            // Demi-pension on the 2nd.
            var days = Extract(controler, new DateTime(2026, 3, 2), 3);
            Assert.Equal(new[]
            {
                "20260302 0750705J_DP2_DEJ Dejeuner Demi-pension 4/3 3.5",
                "20260302 0750705J_INT_DIN Diner Internat 2/2 4.2",
                "20260303 0750705J_DP2_DEJ Dejeuner Demi-pension 2/2 3.5",
                "20260303 0750705J_INT_DEJ Dejeuner Internat 1/0 4.2",
                $"20260304 0750705J_{Unmapped}_DEJ Dejeuner {Unmapped} 1/0 5",
            }, days.SelectMany(Lines));
            Assert.All(days, d => Assert.Equal("0750705J", d.site.extId));

            // A fractional range on a machine whose culture writes a decimal comma.
            var culture = CultureInfo.CurrentCulture;
            // Under fr-FR, 2.5 is written 2,5. A range of 2.5 must still give the three day
            // entries. The old culture is restored in finally so later formatting is unaffected.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try { Assert.Equal(3, Extract(controler, new DateTime(2026, 3, 2), 2.5m).Count); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void EveryDayMovesByTheSameWholeNumberOfDays()
        {
            var days = new List<MainTransport> { new MainTransport { date = new DateTime(2026, 3, 2) }, new MainTransport { date = new DateTime(2026, 3, 4) } };
            // From 2 March 09:00 to 9 March 18:30 is 7 days 9.5 hours. The entries must move by
            // exactly 7 days (2 to 9, 4 to 11) and stay at midnight.
            new DravelorControler().TranslateDate(new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 9, 18, 30, 0), ref days);
            Assert.Equal(new[] { new DateTime(2026, 3, 9), new DateTime(2026, 3, 11) }, days.Select(d => d.date));
        }

        [Fact]
        public void ServicesToCreateAreThePairsNotYetOnlineDatedAtTheEarliestDay()
        {
            string url = Sample.FreeUrl();
            using var api = Sample.StartApi(url);
            var controler = Sample.Controler(url);
            var days = Extract(controler, new DateTime(2026, 3, 2), 3);
            // Diner Internat goes online first; Dejeuner Demi-pension, booked on both days, is created once.
            var firstDay = new List<MainTransport> { new MainTransport { date = days[0].date, site = days[0].site, services = { days[0].services.Last() } } };
            controler.PostDravelor(controler.JsonSerialize(firstDay, true));

            List<MainTransport> toCreate = null;
            controler.CheckServices(days, ref toCreate);
            var entry = Assert.Single(toCreate);
            Assert.Equal(new DateTime(2026, 3, 2), entry.date);
            Assert.Equal(new[] { "0750705J_DP2_DEJ", "0750705J_INT_DEJ", $"0750705J_{Unmapped}_DEJ" }, entry.services.Select(s => s.extId));
            // Each service to create is expected to take the entry's date, 2 March, as its
            // dateStart.
            Assert.All(entry.services, s => Assert.Equal(entry.date, s.dateStart));
        }

        [Fact]
        public void TypesWrittenByIdOrByExtIdForCreationWithDatesAsYyyyMMdd()
        {
            // The day entry is built by hand, so neither the database nor the service is needed.
            var days = new List<MainTransport>
            {
                new MainTransport
                {
                    date = new DateTime(2026, 3, 2),
                    site = new SiteTransport("0750705J"),
                    services =
                    {
                        new ServiceTransport
                        {
                            id = 7, extId = "0750705J_DP2_DEJ", label = "Dejeuner Demi-pension", price = 3.5f, plannedQty = 4, realQty = 3,
                            category = new CategoryTransport(1), dateStart = new DateTime(2026, 3, 2),
                            serviceType = new ServiceTypeTransport("DP2") { id = 101, Label = "Demi-pension" },
                            mealType = new MealTypeTransport("DEJ") { id = 201, Label = "Dejeuner" },
                        },
                    },
                },
            };
            // This is the prefix shared by both outputs. The service's id and dateStart are left
            // out, the date is written as yyyyMMdd, and the category is written as {id}.
            const string json = "[{\"date\":\"20260302\",\"site\":{\"extId\":\"0750705J\"},\"services\":[{\"extId\":\"0750705J_DP2_DEJ\",\"label\":\"Dejeuner Demi-pension\",\"price\":3.5,\"plannedQty\":4,\"realQty\":3,\"category\":{\"id\":1},";
            var controler = new DravelorControler();
            // With false, the types are written by id, the form used for posting service logs.
            Assert.Equal(json + "\"serviceType\":{\"id\":101},\"mealType\":{\"id\":201}}]}]", controler.JsonSerialize(days, false));
            Assert.Equal(json + "\"serviceType\":{\"extId\":\"DP2\"},\"mealType\":{\"extId\":\"DEJ\"}}]}]", controler.JsonSerialize(days, true));
        }
    }
}
