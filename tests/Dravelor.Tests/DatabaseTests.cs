/*
 * Tests the controller against the sample PostgreSQL database. Settings saved by one controller
 * must be read back by a new one. Host regimes and prestations must come back ordered by id. A
 * mapping pair must be stored only once. AccessDB and AccessSites must turn false, without
 * throwing, when rows or the whole database are missing. Each test calls Sample.Load first because
 * the tests share one database and some of them delete rows.
 */
using System;
using System.Linq;
using Xunit;

namespace Dravelor.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// Port 1 has nothing listening, so only the stored values matter here. The apostrophe in
        /// the token and the quotes in the user agent must come back unchanged.
        /// </summary>
        [Fact]
        public void SettingsSavedAreReadBackByANewControler()
        {
            Sample.Load();
            var controler = new DravelorControler();
            controler.SetRootEndPoint("http://127.0.0.1:1");
            controler.SetPathSites("sites");
            controler.SetTokenDravelor("it's-a-token");
            controler.SetPathServiceTypes("service-types/");
            controler.SetPathMealTypes("meal-types/");
            controler.SetHeaderUserAgent("Pelmeno 'host'");
            controler.SetPathServiceLogs("service-logs");
            controler.SetPathServices("services/");
            controler.SaveConfig();

            // A second controller is expected to read the saved settings when it is built. The
            // eight values are compared as one array, so a failure shows which position differs.
            var read = new DravelorControler();
            Assert.Equal(
                new[] { "http://127.0.0.1:1", "sites", "it's-a-token", "service-types/", "meal-types/", "Pelmeno 'host'", "service-logs", "services/" },
                new[] { read.RootEndpoint, read.PathSites, read.TokenDravelor, read.PathServiceTypes, read.PathMealTypes, read.HeaderUserAgent, read.PathServiceLogs, read.PathServices });
        }

        [Fact]
        public void HostRegimesAndPrestationsOrderedById()
        {
            Sample.Load();
            var controler = new DravelorControler();
            // The expected names and ids come from the sample SQL. They must appear in id order.
            Assert.Equal(new[] { "1 Externe", "2 Demi-pensionnaire", "3 Interne" },
                controler.PelmenoRegime.Select(r => $"{r.RegimeId} {r.RegimeName}"));
            Assert.Equal(new[] { "1 Dejeuner", "2 Diner" },
                controler.PelmenoPrestation.Select(p => $"{p.PrestationId} {p.PrestationName}"));
        }

        [Fact]
        public void APairAddedTwiceIsStoredOnceAndGoneOnceRemoved()
        {
            Sample.Load();
            var controler = new DravelorControler();
            // Each pair is added twice. Both the regime and the prestation mapping must still hold
            // exactly one matching entry.
            controler.AddServiceRegime(1, 103);
            controler.AddServiceRegime(1, 103);
            controler.AddMealPrestation(2, 203);
            controler.AddMealPrestation(2, 203);
            Assert.Single(controler.ServiceRegimeMapping, m => m.IdPelmeno == 1 && m.Id_Dravelor == 103);
            Assert.Single(controler.MealPrestationMapping, m => m.IdPelmeno == 2 && m.Id_Dravelor == 203);

            controler.RemoveServiceRegime(1, 103);
            controler.RemoveMealPrestation(2, 203);
            // The strings are sorted, so the check does not depend on the order the controller
            // lists mappings in. Removing the pair must leave the sample's other pairs untouched.
            Assert.Equal(new[] { "2-101", "3-102" }, controler.ServiceRegimeMapping.Select(m => $"{m.IdPelmeno}-{m.Id_Dravelor}").OrderBy(s => s));
            Assert.Equal(new[] { "1-201", "2-202" }, controler.MealPrestationMapping.Select(m => $"{m.IdPelmeno}-{m.Id_Dravelor}").OrderBy(s => s));
        }

        [Fact]
        public void ReadsTheMainEstablishmentAndNeverThrowsOnAMissingSettingsRowOrDatabase()
        {
            Sample.Load();
            Assert.True(new DravelorControler().AccessDB);

            // With the settings row gone, the database is still reached, but AccessSites is
            // expected false because no endpoint or token is left.
            new OCS.DataConnectionOCS().Exec("DELETE FROM APP_DRAVELOR_PARAM;");
            var empty = new DravelorControler();
            Assert.True(empty.AccessDB);
            Assert.False(empty.AccessSites);

            // With PARAMETRES_GENERAUX emptied, AccessDB is expected false even though the
            // connection itself still works.
            new OCS.DataConnectionOCS().Exec("DELETE FROM PARAMETRES_GENERAUX;");
            Assert.False(new DravelorControler().AccessDB);

            string database = Environment.GetEnvironmentVariable("PELMENO_DB");
            // Port 1 refuses the connection, and the constructor must report both flags false
            // rather than throw. The finally block puts the old value back so later tests reach
            // the sample database again. If the variable was unset, setting null removes it, and
            // the stub's default connection string applies.
            Environment.SetEnvironmentVariable("PELMENO_DB", "Host=127.0.0.1;Port=1;Username=none;Database=none");
            try
            {
                var none = new DravelorControler();
                Assert.False(none.AccessDB);
                Assert.False(none.AccessSites);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PELMENO_DB", database);
            }
        }
    }
}
