/*
 * Reads Pelmeno reference data and reads and writes the Dravelor parameter and mapping tables
 * through Connection, building each SQL statement as text. Text values go through EscapeSql before
 * being quoted, while integer ids are written straight into the SQL. Each database method catches
 * any exception and rethrows it as DataAccesLayerException with the original inside.
 * APP_DRAVELOR_PARAM is shared: SaveParam updates it by environment, SaveConfig replaces all its
 * rows and LoadConfig reads its first row. The mapping tables pair Pelmeno regime or prestation
 * ids with Dravelor service or meal type ids, and are read, checked, added to and removed from by
 * pair.
 */
#region

using Dravelor.HELPERS;
using Dravelor.Transport;
using MIVENIX;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

#endregion

namespace Dravelor.DAL
{
  internal class DravelorDataAccesLayerManager : DataAccesLayerManager
  {
    /// <summary>
    /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Brien
    /// becomes O''Brien; a null value stays null and is then written as nothing between the quotes.
    /// </summary>
    private static string EscapeSql(string value) => value?.Replace("'", "''");

    /// <summary>
    /// Updates the token and flag of the row whose environment matches p, then clears the flag on
    /// all other environments, leaving the given one as the only row that can be active.
    /// </summary>
    internal static void SaveParam(IDravelorParam p)
    {
      try
      {
        // A null parameter is ignored, not reported.
        if (p == null)
          return;

        // The placeholders are out of column order: {0} is the environment, {1} the flag (true
        // gives 1, false 0) and {2} the token.
        var strexec = string.Format("UPDATE app_dravelor_param set api_token='{2}', is_active = {1} where environment = '{0}'; ", EscapeSql(p.Environment), Convert.ToInt32(p.Is_Active), EscapeSql(p.Api_Token));
        // Exec is taken to return the affected row count; only when the environment's row was
        // updated is the second statement run.
        if (Connection.Exec(strexec) != 0)
        {
          // Runs on a new DataConnectionMIVENIX rather than the shared Connection, and deactivates
          // every environment other than the one given.
          new DataConnectionMIVENIX().Exec(string.Format("UPDATE app_dravelor_param set is_active = 0 where environment <> '{0}' ", EscapeSql(p.Environment)));
        }
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "SaveParam"), ex);
      }
    }

    /// <summary>
    /// Reads the main establishment named by PARAMETRES_GENERAUX; if several rows come back, only
    /// the first is used.
    /// </summary>
    internal static PelmenoParam GetPelmenoParam()
    {
      try
      {
        var dt = Connection.Select("select e.NUMERO, e.ID as Pelmeno_ID FROM PARAMETRES_GENERAUX pg INNER JOIN ETABLISSEMENT e on e.ID = pg.MAIN_ETABLISSEMENT;");
        // With no row, the exception thrown below is itself caught and wrapped, so callers find it
        // as the inner exception of a second DataAccesLayerException.
        if (dt.Rows.Count > 0)
          return new PelmenoParam
          {
            EtablissementIdPelmeno = dt.Rows[0].Field<int>("Pelmeno_ID"),
            NumeroEtablissement = dt.Rows[0].Field<string>("NUMERO")
          };
        else
          throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("PARAMETRES_GENERAUX OR ETABLISSEMENT NOT DEFINED IN PELMENO...", "GetPelmenoParam"));

      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "GetPelmenoParam"), ex);
      }
    }

    /// <summary>
    /// Returns every regime with no filter; an empty table gives an empty list.
    /// </summary>
    internal static ICollection<RegimePelmenoTransport> GetPelmenoRegime()
    {
      try
      {
        return Connection.Select("SELECT R.ID as RegimeId, R.DESIGNATION as RegimeName FROM REGIME  R;")
                         .Rows
                         .Cast<DataRow>()
                         .Select(dr => new RegimePelmenoTransport
                         {
                           RegimeId = dr.Field<int>("RegimeId"),
                           RegimeName = dr.Field<string>("RegimeName")
                         })
                         .ToList();
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "GetPelmenoRegime"), ex);
      }
    }

    internal static ICollection<PrestationPelmenoTransport> GetPelmenoPrestation()
    {
      try
      {
        return Connection.Select("SELECT P.ID as PrestationId, P.designation as PrestationName from PRESTATION P;")
                         .Rows
                         .Cast<DataRow>()
                         .Select(dr => new PrestationPelmenoTransport
                         {
                           PrestationId = dr.Field<int>("PrestationId"),
                           PrestationName = dr.Field<string>("PrestationName")
                         })
                         .ToList();
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "GetPelmenoPrestation"), ex);
      }
    }

    /// <summary>
    /// Returns the whole mapping table; the two-argument overload below checks a single pair.
    /// </summary>
    internal static ICollection<ServiceRegimeMapping> GetServiceRegimeMapping()
    {
      try
      {
       return Connection.Select("SELECT RegimeId_Pelmeno, ServiceType_Id FROM APP_DRAVELOR_Service_MAPPING;")
                                  .Rows
                                  .Cast<DataRow>()
                                  .Select(dr => new ServiceRegimeMapping
                                  {
                                    IdPelmeno = dr.Field<int>("RegimeId_Pelmeno"),
                                    Id_Dravelor = dr.Field<int>("ServiceType_Id")
                                  })
                                  .ToList();
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "GetServiceRegimeMapping"), ex);
      }
    }

    internal static ICollection<MealPrestationMapping> GetMealPrestationMapping()
    {
      try
      {
        return Connection.Select("SELECT PrestationId_Pelmeno, MealType_Id FROM APP_DRAVELOR_Meal_MAPPING;")
                         .Rows
                         .Cast<DataRow>()
                         .Select(dr => new MealPrestationMapping
                         {
                           IdPelmeno = dr.Field<int>("PrestationId_Pelmeno"),
                           Id_Dravelor = dr.Field<int>("MealType_Id")
                         })
                         .ToList();
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "GetMealPrestationMapping"), ex);
      }
    }

    /// <summary>
    /// Returns the pair if stored and null if not; SingleOrDefault throws when the pair is stored
    /// twice, and that is wrapped like any other failure.
    /// </summary>
    internal static ServiceRegimeMapping GetServiceRegimeMapping(int IdPelmeno, int IdDravelor)
    {
      try
      {
        return Connection.Select($"SELECT RegimeId_Pelmeno, ServiceType_Id FROM APP_DRAVELOR_Service_MAPPING WHERE RegimeId_Pelmeno = {IdPelmeno} AND ServiceType_Id = {IdDravelor};")
                                  .Rows
                                  .Cast<DataRow>()
                                  .Select(dr => new ServiceRegimeMapping
                                  {
                                    IdPelmeno = dr.Field<int>("RegimeId_Pelmeno"),
                                    Id_Dravelor = dr.Field<int>("ServiceType_Id")
                                  })
                                  .SingleOrDefault();
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "GetServiceRegimeMapping"), ex);
      }
    }

    internal static MealPrestationMapping GetMealPrestationMapping(int IdPelmeno, int IdDravelor)
    {
      try
      {
        return Connection.Select($"SELECT PrestationId_Pelmeno, MealType_Id FROM APP_DRAVELOR_Meal_MAPPING WHERE PrestationId_Pelmeno = {IdPelmeno} AND MealType_Id = {IdDravelor};")
                         .Rows
                         .Cast<DataRow>()
                         .Select(dr => new MealPrestationMapping
                         {
                           IdPelmeno = dr.Field<int>("PrestationId_Pelmeno"),
                           Id_Dravelor = dr.Field<int>("MealType_Id")
                         })
                         .SingleOrDefault();
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "GetMealPrestationMapping"), ex);
      }
    }

    /// <summary>
    /// Inserts without checking for an existing row; GetServiceRegimeMapping(int, int) can test for
    /// the pair first.
    /// </summary>
    internal static void AddServiceRegime(int idPelmeno, int IdDravelor)
    {
      try
      {
        Connection.Exec($"INSERT INTO APP_DRAVELOR_Service_MAPPING (RegimeId_Pelmeno, ServiceType_Id) VALUES({idPelmeno}, {IdDravelor})");
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "AddServiceRegime"), ex);
      }
    }

    internal static void AddMealPrestation(int idPelmeno, int IdDravelor)
    {
      try
      {
        Connection.Exec($"INSERT INTO APP_DRAVELOR_Meal_MAPPING (PrestationId_Pelmeno, MealType_Id) VALUES({idPelmeno}, {IdDravelor})");
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "AddMealPrestation"), ex);
      }
    }

    /// <summary>
    /// Deletes every row holding the pair; finding none is not an error, since the Exec result is
    /// not checked.
    /// </summary>
    internal static void RemoveServiceRegime(int idPelmeno, int IdDravelor)
    {
      try
      {
        Connection.Exec($"DELETE FROM APP_DRAVELOR_Service_MAPPING WHERE RegimeId_Pelmeno = {idPelmeno} AND ServiceType_Id = {IdDravelor};");
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "RemoveServiceRegime"), ex);
      }
    }

    /// <summary>
    /// Same rule as RemoveServiceRegime, on the meal mapping table.
    /// </summary>
    internal static void RemoveMealPrestation(int idPelmeno, int IdDravelor)
    {
      try
      {
        Connection.Exec($"DELETE FROM APP_DRAVELOR_Meal_MAPPING WHERE PrestationId_Pelmeno = {idPelmeno} AND MealType_Id = {IdDravelor};");
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "RemoveMealPrestation"), ex);
      }
    }

    /// <summary>
    /// Reads the APP_DRAVELOR_EXTRACT table function for one day and range, one DataExtraction per
    /// row; pRange 7.5m is written as 7.5.
    /// </summary>
    internal static ICollection<DataExtraction> ExtractData(DateTime pDateFor, decimal pRange)
    {
      try
      {
        // The date is sent as dd.MM.yyyy, so 5 March 2024 becomes '05.03.2024'; the database must
        // parse that format. Both values are written with the invariant culture, so the machine's
        // calendar or decimal comma can't change the SQL.
        string str = $"SELECT p.FOR_THIS_DAY, p.SITE, p.STATUT_ID, p.PRESTATION_ID, p.regime_id, p.AMOUNT, p.NB_PASSAGE, p.NB_RESERVATION FROM APP_DRAVELOR_EXTRACT(cast('{pDateFor.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture)}' as date), {pRange.ToString(CultureInfo.InvariantCulture)}) p; ";
       // Field<float> needs AMOUNT to arrive as a Single and Field<int> throws on a NULL id or
       // count; either failure is wrapped by the catch.
       return Connection.Select(str).Rows
                                  .Cast<DataRow>()
                                  .Select(dr => new DataExtraction
                                  {
                                    Date = dr.Field<DateTime>("FOR_THIS_DAY"),
                                    Site = dr.Field<string>("SITE"),
                                    Statut_Id = dr.Field<int>("STATUT_ID"),
                                    Prestation_Id = dr.Field<int>("PRESTATION_ID"),
                                    Regime_Id = dr.Field<int>("regime_id"),
                                    Amount = dr.Field<float>("AMOUNT"),
                                    Nb_Passage = dr.Field<int>("NB_PASSAGE"),
                                    Nb_Reservation = dr.Field<int>("NB_RESERVATION")
                                  })
                                  .ToList();
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(InformationTraceHelper.InfoTrace("Message", "ExtractData"), ex);
      }
    }

    /// <summary>
    /// Fills the eight outs from the first row of APP_DRAVELOR_PARAM.
    /// </summary>
    internal static void LoadConfig(
      out string RootEndpoint,
      out string PathSites,
      out string TokenDravelor,
      out string PathServiceTypes,
      out string PathMealTypes,
      out string HeaderUserAgent,
      out string PathServiceLogs,
      out string PathServices
      )
    {
      // Each out starts empty, so callers get empty strings when the table has no row; a NULL
      // column in an existing row still yields null.
      RootEndpoint = string.Empty;
      PathSites = string.Empty;
      TokenDravelor = string.Empty;
      PathServiceTypes = string.Empty;
      PathMealTypes = string.Empty;
      HeaderUserAgent = string.Empty;
      PathServiceLogs = string.Empty;
      PathServices = string.Empty;
      try
      {
        // The using disposes the DataTable once its values are copied out.
        using (DataTable DtResult = Connection.Select("SELECT ROOT_ENDPOINT, API_TOKEN, PATH_SITE, PATH_SERVICE_TYPES, PATH_MEAL_TYPES, PATH_SERVICE_LOGS, HEADER_USER_AGENT, PATH_SERVICES FROM APP_DRAVELOR_PARAM;"))
        {
          if (DtResult.Rows.Count > 0)
          {
            DataRow dataRow = DtResult.Rows[0];
            RootEndpoint = dataRow.Field<string>("ROOT_ENDPOINT");
            TokenDravelor = dataRow.Field<string>("API_TOKEN");
            PathSites = dataRow.Field<string>("PATH_SITE");
            PathServiceTypes = dataRow.Field<string>("PATH_SERVICE_TYPES");
            PathMealTypes = dataRow.Field<string>("PATH_MEAL_TYPES");
            PathServiceLogs = dataRow.Field<string>("PATH_SERVICE_LOGS");
            HeaderUserAgent = dataRow.Field<string>("HEADER_USER_AGENT");
            PathServices = dataRow.Field<string>("PATH_SERVICES");
          }
        }
      }
      catch (Exception ex)
      {
        // This message is the class and method name rather than an InfoTrace text.
        throw new DataAccesLayerException(nameof(DravelorDataAccesLayerManager) + " - " + nameof(LoadConfig), ex);
      }
    }

    internal static void SaveConfig(
      string RootEndpoint,
      string PathSites,
      string TokenDravelor,
      string PathServiceTypes,
      string PathMealTypes,
      string HeaderUserAgent,
      string PathServiceLogs,
      string PathServices
      )
    {
      // The DELETE removes every row, including the per-environment rows SaveParam updates, and
      // the INSERT sets only the eight columns listed, leaving the single row LoadConfig reads.
      try
      {
        // Cleanup
        Connection.Exec("DELETE FROM APP_DRAVELOR_PARAM;");

        // Insert
        string str = "INSERT INTO APP_DRAVELOR_PARAM (ROOT_ENDPOINT, API_TOKEN, PATH_SITE, PATH_SERVICE_TYPES, PATH_MEAL_TYPES, PATH_SERVICE_LOGS, HEADER_USER_AGENT, PATH_SERVICES) VALUES('" + EscapeSql(RootEndpoint) + "', '" + EscapeSql(TokenDravelor) + "', '" + EscapeSql(PathSites) + "', '" + EscapeSql(PathServiceTypes) + "', '" + EscapeSql(PathMealTypes) + "', '" + EscapeSql(PathServiceLogs) + "', '" + EscapeSql(HeaderUserAgent) + "', '" + EscapeSql(PathServices) + "');";
        // The values follow the INSERT's column order, not the parameter order: the token comes
        // second, and PathServiceLogs precedes HeaderUserAgent.
        Connection.Exec(str);
      }
      catch (Exception ex)
      {
        throw new DataAccesLayerException(nameof(DravelorDataAccesLayerManager) + " - " + nameof(SaveConfig), ex);
      }
    }
  }
}
