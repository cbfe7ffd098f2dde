/*
 * Links an establishment's local data, read through DravelorDataAccesLayerManager, to a remote
 * HTTP API. The constructor loads eight configuration values. It then asks the sites endpoint for
 * the id whose extId equals PelmenoParameter.NumeroEtablissement and stores that id in
 * DravelorExtId. The type and service getters append that id to their paths, so they depend on
 * this lookup. ExtractData groups local rows into one MainTransport per date, mapped to remote
 * service and meal types; TranslateDate shifts those dates, CheckServices selects combinations the
 * API lacks, and JsonSerialize and PostDravelor send the result. Remote failures are traced and
 * become empty lists or text, while data access calls let their exceptions propagate.
 */
using Dravelor.DAL;
using Dravelor.HELPERS;
using Dravelor.HTTP;
using Dravelor.Transport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace Dravelor
{
    /// <summary>
    /// Each constructor that takes a message writes it to Trace as an error when the exception is
    /// created, so the message is logged even where a catch block later swallows the exception
    /// silently.
    /// </summary>
    [Serializable]
    public class ControlerException : Exception
    {
        public ControlerException() { }
        public ControlerException(string message)
        : base(message)
        {
            Trace.TraceError(message ?? string.Empty);
        }

        /// <summary>
        /// innerException must not be null, because its Message is read while the log line is
        /// built.
        /// </summary>
        public ControlerException(string message, Exception innerException)
        : base(message, innerException)
        {
            Trace.TraceError(message + " : " + innerException.Message);
        }

    }
    public class DravelorControler
    {
        /// <summary>
        /// Each static property builds a new instance on every access, so two instances for the
        /// same verb are different references; compare the Value strings, as the calls below do by
        /// passing Value.
        /// </summary>
        public class MethodeAPI
        {
            private MethodeAPI(string value) { Value = value; }

            public string Value { get; private set; }

            public static MethodeAPI POST => new MethodeAPI("POST");
            public static MethodeAPI GET => new MethodeAPI("GET");
            public static MethodeAPI PUT => new MethodeAPI("PUT");
        }

        #region Members
        /// <summary>
        /// Backing cache for PelmenoParameter; it stays null while loading fails.
        /// </summary>
        PelmenoParam _PelmenoParam = null;
        PelmenoParam PelmenoParameter
        {
            // The value is loaded lazily and cached once it is non-null. A failed load is
            // swallowed and leaves the cache null, so every later access, including AccessDB and
            // AccessSites, tries the data access layer again until a load succeeds.
            get
            {
                if (_PelmenoParam == null)
                {
                    try
                    {
                        _PelmenoParam = DravelorDataAccesLayerManager.GetPelmenoParam();
                    }
                    catch (Exception)
                    {
                        _PelmenoParam = null;
                    }
                }
                return _PelmenoParam;
            }
        }

        public string RootEndpoint
        {
            get
            {
                return rootEndpoint;
            }
            set
            {
                rootEndpoint = value;
            }
        }
        /// <summary>
        /// Each Set method and the matching property setter write the same backing field, so either
        /// form may be used.
        /// </summary>
        public void SetRootEndPoint(string value) => rootEndpoint = value;

        private string rootEndpoint;

        public string PathSites
        {
            get
            {
                return pathSites;
            }
            set
            {
                pathSites = value;
            }
        }
        public void SetPathSites(string value) => pathSites = value;

        private string pathSites;

        public string TokenDravelor
        {
            get
            {
                return tokenDravelor;
            }
            set
            {
                tokenDravelor = value;
            }
        }
        public void SetTokenDravelor(string value) => tokenDravelor = value;

        private string tokenDravelor;

        public string PathServiceTypes
        {
            get
            {
                return pathServiceTypes;
            }
            set
            {
                pathServiceTypes = value;
            }
        }

        public void SetPathServiceTypes(string value) => pathServiceTypes = value;

        private string pathServiceTypes;

        public string PathMealTypes
        {
            get
            {
                return pathMealTypes;
            }
            set
            {
                pathMealTypes = value;
            }
        }

        public void SetPathMealTypes(string value) => pathMealTypes = value;

        private string pathMealTypes;

        public string HeaderUserAgent
        {
            get
            {
                return headerUserAgent;
            }
            set
            {
                headerUserAgent = value;
            }
        }

        public void SetHeaderUserAgent(string value) => headerUserAgent = value;

        private string headerUserAgent;

        public string PathServiceLogs
        {
            get
            {
                return pathServiceLogs;
            }
            set
            {
                pathServiceLogs = value;
            }
        }
        public void SetPathServiceLogs(string value) => pathServiceLogs = value;

        private string pathServiceLogs;

        public string PathServices
        {
            get
            {
                return pathServices;
            }
            set
            {
                pathServices = value;
            }
        }

        public void SetPathServices(string value) => pathServices = value;

        private string pathServices;

        /// <summary>
        /// Reading this property can trigger the lazy load of PelmenoParameter.
        /// </summary>
        public bool AccessDB => PelmenoParameter != null;
        public bool AccessSites
        {
            get
            {
                if (PelmenoParameter == null)
                {
                    return false;
                }
                // A DravelorExtId of 0 means the establishment was not matched among the service's
                // sites.
                return PelmenoParameter.DravelorExtId != 0;
            }
        }
        #endregion

        #region Constructor
        public DravelorControler()
        {
            Initialize();
        }
        private void Initialize()
        {
            InitializeSitePelmenoDravelor();
        }

        /// <summary>
        /// The fields are assigned only after the data access call returns, so on failure they keep
        /// their previous values, which are null right after construction. The ControlerException
        /// thrown here logs itself through its constructor.
        /// </summary>
        private void LoadConfig()
        {
            string rootEndpoint, pathSites, tokenDravelor, pathServiceTypes, pathMealTypes, headerUserAgent, pathServiceLogs, pathServices;
            try
            {
                DravelorDataAccesLayerManager.LoadConfig(out rootEndpoint, out pathSites, out tokenDravelor, out pathServiceTypes, out pathMealTypes, out headerUserAgent, out pathServiceLogs, out pathServices);
            }
            catch (Exception ex)
            {
                throw new ControlerException("LoadConfig", ex);
            }
            this.RootEndpoint = rootEndpoint;
            this.PathSites = pathSites;
            this.TokenDravelor = tokenDravelor;
            this.PathServiceTypes = pathServiceTypes;
            this.PathMealTypes = pathMealTypes;
            this.HeaderUserAgent = headerUserAgent;
            this.PathServiceLogs = pathServiceLogs;
            this.PathServices = pathServices;
        }

        /// <summary>
        /// Writes the eight current values back in the same order that LoadConfig reads them.
        /// </summary>
        public void SaveConfig()
        {
            DravelorDataAccesLayerManager.SaveConfig(this.RootEndpoint, this.PathSites, this.TokenDravelor, this.PathServiceTypes, this.PathMealTypes, this.HeaderUserAgent, this.PathServiceLogs, this.PathServices);
        }

        /// <summary>
        /// Called by the constructor. Configuration must be loaded before the endpoint and token
        /// checks, and both checks must pass before the sites request is made. Missing values throw
        /// ControlerException, which the empty catch swallows; its constructor has already traced
        /// the message. Any other failure is traced here, so construction never throws from this
        /// method.
        /// </summary>
        public void InitializeSitePelmenoDravelor()
        {
            try
            {
                LoadConfig();

                if (RootEndpoint != string.Empty)
                {
                    if (TokenDravelor != string.Empty)
                    {
                        if (PelmenoParameter != null)
                        {
                            var invoke = ClientHelper.GetClientWithTokenUserAgentContentType(TokenDravelor, HeaderUserAgent);
                            // Requests the full site list at RootEndpoint + "/" + PathSites with
                            // no body or content type.
                            ResponseResult responseMessage = invoke(MethodeAPI.GET.Value, RootEndpoint + "/" + PathSites, string.Empty, string.Empty);
                            if (CheckResponseValidity(responseMessage))
                            {
                                JObject jObject = JObject.Parse(responseMessage.Content);
                                // The JSONPath selects the id of every data item whose extId
                                // equals the establishment number. With number 57, a body holding
                                // {"data":[{"extId":"57","id":9}]} yields the single token 9.
                                var search = $"$..data[?(@.extId == '{PelmenoParameter.NumeroEtablissement}')].id";
                                IEnumerable<JToken> jTokens = jObject.SelectTokens(search);
                                // Exactly one match is required. With zero or several matches
                                // DravelorExtId keeps its loaded value, and AccessSites stays
                                // false while that value is 0.
                                if (jTokens.Count() == 1)
                                {

                                    // The token text is parsed with int.Parse, so a non-numeric id
                                    // throws and is traced by the general catch below.
                                    PelmenoParameter.DravelorExtId = int.Parse(string.Format(CultureInfo.CurrentCulture, "{0}", jTokens.First()));
                                }
                                else
                                {
                                    Trace.TraceWarning($"Pelmeno Etablissement {PelmenoParameter.NumeroEtablissement} didn't found in API Sites;" + $"  Response : {responseMessage}");
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new ControlerException(InformationTraceHelper.InfoTrace("Token is not defined", nameof(InitializeSitePelmenoDravelor)));
                    }
                }
                else
                {
                    throw new ControlerException(InformationTraceHelper.InfoTrace("RootEndpoint is not defined", nameof(InitializeSitePelmenoDravelor)));
                }
            }
            catch (ControlerException)
            {
            }
            catch (Exception exG)
            {
                Trace.TraceError(exG.Message);
            }
        }
        #endregion
        /// <summary>
        /// Only text whose trimmed form starts and ends with matching braces or brackets is parsed.
        /// For example, " {\"a\":1} " returns true, while "plain text" returns false without any
        /// parse attempt. Null or whitespace input returns false, and parse errors are traced and
        /// return false.
        /// </summary>
        private static bool IsValidJson(string strInput)
        {
            if (string.IsNullOrWhiteSpace(strInput)) { return false; }
            strInput = strInput.Trim();
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                try
                {
                    JToken.Parse(strInput);
                    return true;
                }
                catch (JsonReaderException ex)
                {
                    Trace.TraceError(ex.Message);
                    return false;
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.ToString());
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// A status other than 200 is only traced as a warning; validity is decided by the body
        /// alone. The body must be valid JSON, and the first success token anywhere in it must
        /// render as "True", which is how a JSON true value renders. Otherwise the message and
        /// errors tokens are traced and the method returns false. A body with no success token
        /// makes First throw, and the calling code's catch receives that exception.
        /// </summary>
        private static bool CheckResponseValidity(ResponseResult response)
        {
            bool isValid = false;
            if (response != null)
            {
                if (response.Status != System.Net.HttpStatusCode.OK)
                {
                    Trace.TraceWarning($"The response have a status not equal to 200 :{response.Status} code {(int)response.Status}");
                }

                isValid = IsValidJson(response.Content);
                if (isValid)
                {
                    isValid = false;
                    JObject jObject = JObject.Parse(response.Content);

                    string query = "$..success";
                    // JValue.ToString renders a boolean true as "True", which equals
                    // true.ToString().
                    if (jObject.SelectTokens(query).First()?.ToString() == true.ToString())
                    {
                        isValid = true;
                    }
                    else
                    {
                        query = "$..message";
                        Trace.TraceWarning(jObject.SelectTokens(query).First()?.ToString());
                        query = "$..errors";
                        jObject.SelectTokens(query).ToList().ForEach(w => Trace.TraceWarning(w.ToString()));
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Each read performs a new HTTP request; nothing is cached. The result is never null: a
        /// missing parameter, an invalid response, or any exception ends in an empty list, because
        /// the finally block replaces null.
        /// </summary>
        public List<IType> ServiceTypesFromDravelor
        {
            get
            {
                List<IType> serviceTypes = null;
                try
                {
                    if (PelmenoParameter != null)
                    {
                        var invoke = ClientHelper.GetClientWithTokenUserAgentContentType(TokenDravelor, HeaderUserAgent);
                        // No separator is added between PathServiceTypes and the id, so the
                        // configured path must end with one. For example, "types/" with
                        // DravelorExtId 42 gives RootEndpoint + "/types/42".
                        ResponseResult responseMessage = invoke(MethodeAPI.GET.Value, RootEndpoint + "/" + PathServiceTypes + PelmenoParameter.DravelorExtId.ToString(), string.Empty, string.Empty);
                        if (CheckResponseValidity(responseMessage))
                        {
                            JObject jObject = JObject.Parse(responseMessage.Content);
                            var query = "data[*]";
                            // The explicit casts throw when an item lacks id, label or isActive,
                            // or holds an incompatible value. That exception discards the whole
                            // list rather than skipping one item. Results are sorted by extId.
                            serviceTypes = jObject.SelectTokens(query).Select(t =>
                            {
                                return new ServiceTypeTransport((string)t["extId"])
                                {
                                    id = (int)t["id"],
                                    Label = (string)t["label"],
                                    IsActive = (bool)t["isActive"],
                                };
                            }).OfType<IType>().OrderBy(e => e.extId).ToList();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError($"Error UnExpected in {nameof(DravelorControler)}.{nameof(ServiceTypesFromDravelor)} : {ex}");
                }
                finally
                {
                    if (serviceTypes == null)
                    {
                        serviceTypes = new List<IType>();
                    }
                }
                return serviceTypes;
            }
        }
        /// <summary>
        /// Works like ServiceTypesFromDravelor against PathMealTypes. The null-coalescing return
        /// gives the same never-null guarantee that the finally block gives there.
        /// </summary>
        public List<IType> MealTypesFromDravelor
        {
            get
            {
                List<IType> mealTypes = null;
                try
                {
                    if (PelmenoParameter != null)
                    {
                        var invoke = ClientHelper.GetClientWithTokenUserAgentContentType(TokenDravelor, HeaderUserAgent);
                        ResponseResult responseMessage = invoke(MethodeAPI.GET.Value, RootEndpoint + "/" + PathMealTypes + PelmenoParameter.DravelorExtId.ToString(), string.Empty, string.Empty);

                        if (CheckResponseValidity(responseMessage))
                        {
                            if (responseMessage.Content == string.Empty)
                            {
                                return new List<IType>();
                            }

                            JObject jObject = JObject.Parse(responseMessage.Content);
                            var query = "data[*]";

                            mealTypes = jObject.SelectTokens(query).Select(t =>
                            {
                                return new MealTypeTransport((string)t["extId"])
                                {
                                    id = (int)t["id"],
                                    Label = (string)t["label"],
                                    IsActive = (bool)t["isActive"],
                                };
                            }).OfType<IType>().OrderBy(e => e.extId).ToList();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError($"Error UnExpected in {nameof(DravelorControler)}.{nameof(MealTypesFromDravelor)} : {ex}");
                }
                return mealTypes ?? new List<IType>();
            }
        }

        /// <summary>
        /// The call never throws; the caller always receives a string. That string is either the
        /// raw response body, "Response Object Null" when no response object comes back, or text
        /// starting with "Exception PostDravelor : ". A caller must therefore inspect the text to
        /// tell success from failure. This method does not read PelmenoParameter.
        /// </summary>
        public string PostDravelor(string contentJson)
        {
            try
            {
                var invoke = ClientHelper.GetClientWithTokenUserAgentContentType(TokenDravelor, HeaderUserAgent);
                ResponseResult responseMessage = invoke(MethodeAPI.POST.Value, RootEndpoint + "/" + PathServiceLogs, contentJson, "application/json");
                if (responseMessage == null)
                {
                    return "Response Object Null";
                }

                if (IsValidJson(responseMessage?.Content))
                {
                    JObject.Parse(responseMessage.Content);
                }
                return responseMessage.Content;
            }
            catch (Exception exG)
            {
                return "Exception PostDravelor : " + exG.Message;
            }

        }
        /// <summary>
        /// Each read issues a request to PathServices followed directly by DravelorExtId. dateStart
        /// must match the exact yyyyMMdd pattern, and every other field is cast explicitly. A
        /// single item with a different date format or a missing field raises an exception, which
        /// is traced and leaves an empty list.
        /// </summary>
        public List<ServiceTransport> ServicesFromDravelor
        {
            get
            {
                List<ServiceTransport> services = null;
                try
                {
                    if (PelmenoParameter != null)
                    {
                        var invoke = ClientHelper.GetClientWithTokenUserAgentContentType(TokenDravelor, HeaderUserAgent);
                        ResponseResult responseMessage = invoke(MethodeAPI.GET.Value, RootEndpoint + "/" + PathServices + PelmenoParameter.DravelorExtId.ToString(), string.Empty, string.Empty);

                        if (CheckResponseValidity(responseMessage))
                        {
                            JObject jObject = JObject.Parse(responseMessage.Content);
                            var query = "data[*]";

                            services = jObject.SelectTokens(query).Select(t =>
                            {
                                return new ServiceTransport()
                                {
                                    id = (int)t["id"],
                                    label = (string)t["label"],
                                    dateStart = DateTime.ParseExact((string)t["dateStart"], "yyyyMMdd", CultureInfo.InvariantCulture),
                                    category = new CategoryTransport((int)t["category"]),
                                    serviceType = new ServiceTypeTransport()
                                    {
                                        id = (int)t["serviceType"]["id"],
                                        Label = (string)t["serviceType"]["label"],
                                    },
                                    mealType = new MealTypeTransport()
                                    {
                                        id = (int)t["mealType"]["id"],
                                        Label = (string)t["mealType"]["label"],
                                    },
                                    price = (float)t["price"],
                                };
                            }).ToList();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError($"Error UnExpected in {nameof(DravelorControler)}.{nameof(ServicesFromDravelor)} : {ex}");
                }
                finally
                {
                    if (services == null)
                    {
                        services = new List<ServiceTransport>();
                    }
                }
                return services;
            }
        }



        #region Data Access Layer

        /// <summary>
        /// The rows are sorted by id on every read, and any data access exception propagates to the
        /// caller unchanged.
        /// </summary>
        public ICollection<RegimePelmenoTransport> PelmenoRegime => DravelorDataAccesLayerManager.GetPelmenoRegime().OrderBy(e => e.RegimeId).ToList();
        public ICollection<PrestationPelmenoTransport> PelmenoPrestation => DravelorDataAccesLayerManager.GetPelmenoPrestation().OrderBy(e => e.PrestationId).ToList();
        /// <summary>
        /// A DataAccesLayerException is traced and then rethrown with "throw;", which keeps its
        /// original stack trace. Other exception types pass through without being traced.
        /// </summary>
        public ICollection<ServiceRegimeMapping> ServiceRegimeMapping
        {
            get
            {
                try
                {
                    return DravelorDataAccesLayerManager.GetServiceRegimeMapping();
                }
                catch (DataAccesLayerException ex)
                {
                    Trace.TraceError(ex.Message);
                    throw;
                }
            }
        }
        public ICollection<MealPrestationMapping> MealPrestationMapping
        {
            get
            {
                try
                {
                    return DravelorDataAccesLayerManager.GetMealPrestationMapping();
                }
                catch (DataAccesLayerException ex)
                {
                    Trace.TraceError(ex.Message);
                    throw;
                }
            }
        }
        public void RemoveMealPrestation(int idPelmeno, int IdDravelor) => DravelorDataAccesLayerManager.RemoveMealPrestation(idPelmeno, IdDravelor);
        public void RemoveServiceRegime(int idPelmeno, int IdDravelor) => DravelorDataAccesLayerManager.RemoveServiceRegime(idPelmeno, IdDravelor);
        /// <summary>
        /// The pair is looked up first, so adding an existing idPelmeno and IdDravelor pair does
        /// nothing instead of inserting a duplicate. AddMealPrestation follows the same rule for
        /// meal mappings.
        /// </summary>
        public void AddServiceRegime(int idPelmeno, int IdDravelor)
        {
            if (DravelorDataAccesLayerManager.GetServiceRegimeMapping(idPelmeno, IdDravelor) == null)
            {
                DravelorDataAccesLayerManager.AddServiceRegime(idPelmeno, IdDravelor);
            }

        }
        public void AddMealPrestation(int idPelmeno, int IdDravelor)
        {
            if (DravelorDataAccesLayerManager.GetMealPrestationMapping(idPelmeno, IdDravelor) == null)
            {
                DravelorDataAccesLayerManager.AddMealPrestation(idPelmeno, IdDravelor);
            }

        }
        #endregion

        /// <summary>
        /// Both ref arguments are replaced, not added to. The remote types and the two mapping
        /// lists are fetched once before the loop, not per row. Mapping exceptions propagate.
        /// PelmenoParameter must be loaded, because its NumeroEtablissement is read directly for
        /// each new date.
        /// </summary>
        public void ExtractData(DateTime dateFor, decimal range, ref ICollection<DataExtraction> dataExtract, ref List<MainTransport> mtCollection)
        {
            dataExtract = DravelorDataAccesLayerManager.ExtractData(dateFor, range);

            List<IType> serviceTypesDravelor = ServiceTypesFromDravelor;
            List<IType> mealTypesDravelor = MealTypesFromDravelor;
            var serviceRegimeMapping = ServiceRegimeMapping;
            var mealPrestationMapping = MealPrestationMapping;

            mtCollection = new List<MainTransport>();

            foreach (var extract in dataExtract)
            {
                // Rows are grouped by exact DateTime equality, so rows whose dates differ only in
                // time of day get separate MainTransport entries.
                var mainTransport = mtCollection.Find(mt => mt.date == extract.Date);
                if (mainTransport == null)
                {
                    mainTransport = new MainTransport()
                    {
                        date = extract.Date,
                        site = new SiteTransport(PelmenoParameter.NumeroEtablissement),
                    };
                    mtCollection.Add(mainTransport);
                }

                if (mainTransport.services == null)
                {
                    mainTransport.services = new List<ServiceTransport>();
                }

                // Regime_Id and Prestation_Id are translated through the stored mappings into
                // remote service and meal types.
                var mappedServiceType = MappingHelper.GetMappingValue(serviceTypesDravelor, serviceRegimeMapping.OfType<IMapping>().ToList(), extract.Regime_Id);
                var mappedMealType = MappingHelper.GetMappingValue(mealTypesDravelor, mealPrestationMapping.OfType<IMapping>().ToList(), extract.Prestation_Id);
                // An existing service for the same service type id and meal type id pair is merged
                // into. When either mapped id is 0, the match is discarded, so every unmapped row
                // gets its own entry. For example, two rows on one date that both map to service
                // type 7 and meal type 2 produce one service. Its quantities are the sums of both
                // rows, and its price comes from the first row.
                var mainTransportService = mainTransport.services.ToList().Find(x => x.serviceType.id == mappedServiceType.id && x.mealType.id == mappedMealType.id);
                if (mappedServiceType.id == 0 || mappedMealType.id == 0)
                {
                    mainTransportService = null;
                }
                if (mainTransportService == null)
                {
                    mainTransport.services.Add(new ServiceTransport()
                    {
                        extId = mainTransport.site.extId + "_" + mappedServiceType.extId + "_" + mappedMealType.extId,
                        label = mappedMealType.Label + " " + mappedServiceType.Label,
                        price = extract.Amount,
                        plannedQty = extract.Nb_Reservation,
                        realQty = extract.Nb_Passage,
                        category = new CategoryTransport(1),
                        serviceType = new ServiceTypeTransport()
                        {
                            extId = mappedServiceType.extId,
                            Label = mappedServiceType.Label,
                            id = mappedServiceType.id,
                        },
                        mealType = new MealTypeTransport()
                        {
                            extId = mappedMealType.extId,
                            Label = mappedMealType.Label,
                            id = mappedMealType.id,
                        }
                    });
                }
                else
                {
                    mainTransportService.plannedQty += extract.Nb_Reservation;
                    mainTransportService.realQty += extract.Nb_Passage;
                }
            }
        }

        /// <summary>
        /// Only the date parts of the two arguments count. For example, a dateFor on day 10 and a
        /// dateTranslation on day 17 of the same month give 7, and every mt.date moves forward by 7
        /// days. A negative difference moves dates backward, and each entry keeps its own time of
        /// day. A null collection is left untouched.
        /// </summary>
        public void TranslateDate(DateTime dateFor, DateTime dateTranslation, ref List<MainTransport> mtCollection)
        {

            double translate = (dateTranslation.Date - dateFor.Date).TotalDays;
            mtCollection?.ForEach(mt => mt.date = mt.date.AddDays(translate));
        }

        /// <summary>
        /// Every service from every day is compared by its service type id and meal type id pair
        /// against the services the API already holds. Only unknown pairs are kept, each rebuilt
        /// with the earliest date and deduplicated by extId, with the first occurrence kept. The
        /// ref result is replaced by a list containing exactly one MainTransport, which may have no
        /// services. An empty mtdata makes Min throw InvalidOperationException.
        /// </summary>
        public void CheckServices(List<MainTransport> mtdata, ref List<MainTransport> mtServicesCreateUpdate)
        {
            List<ServiceTransport> servicesDravelor = ServicesFromDravelor;
            mtServicesCreateUpdate = new List<MainTransport>();
            List<ServiceTransport> serviceToSend = new List<ServiceTransport>();
            foreach (MainTransport mt in mtdata)
            {
                serviceToSend.AddRange(mt.services);
            }
            DateTime mindate = mtdata.Min(d => d.date);
            var services = serviceToSend.Where(s => !servicesDravelor.Any(se => se.serviceType.id == s.serviceType.id && se.mealType.id == s.mealType.id)).Select(s => new ServiceTransport(s, mindate)).GroupBy(x => x.extId).Select(y => y.First()).ToList();
            MainTransport mainTransport = new MainTransport() { date = mindate, site = new SiteTransport(PelmenoParameter.NumeroEtablissement) };
            mtServicesCreateUpdate.Add(mainTransport);
            foreach (var service in services)
            {
                mainTransport.services.Add(service);
            }
        }
        /// <summary>
        /// Returns an empty string when serialisation fails. With creation true, types are written
        /// by extId, as creating services needs, instead of by id.
        /// </summary>
        public string JsonSerialize(object obj, bool creation)
        {
            try
            {
                string strResult;
                if (creation)
                {
                    // The creation path and the update path differ only in which settings object
                    // from JsonSettingHelper is used.
                    strResult = JsonConvert.SerializeObject(obj, JsonSettingHelper.GetSettingsForJsonSerializeWithExtId());
                }
                else
                {
                    strResult = JsonConvert.SerializeObject(obj, JsonSettingHelper.GetSettingsForJsonSerializeWithId());
                }
                return strResult;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

    }

}
