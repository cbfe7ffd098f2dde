/*
 * Defines the object graph written as JSON: a MainTransport holds a date, a site and its services,
 * and each ServiceTransport carries a label, price, planned and real quantities, a category, a
 * service type and a meal type. Properties keep their lower-case names as JSON keys. Every
 * property of ServiceTypeTransport and MealTypeTransport is JsonIgnore, so they come out as empty
 * objects unless a contract resolver, such as the one JsonSettingHelper builds, restores id or
 * extId.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Dravelor.Transport
{
    public class SiteTransport
    {
        public string extId { get; set; }

        public SiteTransport(string pexId)
        {
            extId = pexId;
        }
    }

    public class CategoryTransport
    {
        public int id { get; set; }
        public CategoryTransport(int pId)
        {
            id = pId;
        }
    }


    public class ServiceTypeTransport : IType
    {
        /// <summary>
        /// Copies id, extId and Label only; IsActive stays false, and a null argument throws
        /// NullReferenceException.
        /// </summary>
        public ServiceTypeTransport(ServiceTypeTransport pST)
        {
            id = pST.id;
            extId = pST.extId;
            Label = pST.Label;
        }

        [JsonIgnore]
        public int id { get; set; }

        [JsonIgnore]
        public string extId { get; set; }

        [JsonIgnore]
        public string Label { get; set; }

        public ServiceTypeTransport() { }
        public ServiceTypeTransport(string pextId)
        {
            extId = pextId;
        }
        [JsonIgnore]
        public bool IsActive { get; set; }

        public override string ToString() => $"id:{id} Label:{Label}";
    }

    public class MealTypeTransport : IType
    {
        public MealTypeTransport(MealTypeTransport pMT)
        {
            id = pMT.id;
            extId = pMT.extId;
            Label = pMT.Label;
        }
        [JsonIgnore]
        public int id { get; set; }

        [JsonIgnore]
        public string extId { get; set; }

        [JsonIgnore]
        public string Label { get; set; }
        public MealTypeTransport() { }
        public MealTypeTransport(string pextId)
        {
            extId = pextId;
        }
        [JsonIgnore]
        public bool IsActive { get; set; }
        public override string ToString() => $"id:{id} Label:{Label}";
    }


    public class ServiceTransport
    {
        public ServiceTransport()
        {

        }
        /// <summary>
        /// Copies the source's fields but takes the start date given and a fresh category with id
        /// 1; serviceType and mealType are shared references, not copies, and dateEnd keeps its
        /// default.
        /// </summary>
        public ServiceTransport(ServiceTransport pST, DateTime pdateStart)
        {
            id = pST.id;
            extId = pST.extId;
            dateStart = pdateStart;
            plannedQty = pST.plannedQty;
            realQty = pST.realQty;
            label = pST.label;
            price = pST.price;
            serviceType = pST.serviceType;
            mealType = pST.mealType;
            category = new CategoryTransport(1);

        }
        [JsonIgnore]
        public int id { get; set; }
        public string extId { get; set; }

        public string label { get; set; }

        public float price { get; set; }

        public int plannedQty { get; set; }

        public int realQty { get; set; }
        public CategoryTransport category { get; set; }

        public ServiceTypeTransport serviceType { get; set; }

        public MealTypeTransport mealType { get; set; }

        [JsonIgnore]
        public DateTime dateStart { get; set; }

        [JsonIgnore]
        public DateTime dateEnd { get; set; }
        /// <summary>
        /// Dereferences serviceType and mealType, so it throws when either is null.
        /// </summary>
        public override string ToString() => $"serviceTypeid:{serviceType.id} serviceTypeextId:{serviceType.extId} mealType.id:{mealType.id} mealtype.extd:{mealType.extId}";
    }



    public class MainTransport
    {
        public MainTransport()
        {
            // Starts empty so services can be added at once; an object initializer may still
            // replace the list.
            services = new List<ServiceTransport>();
        }
        public DateTime date { get; set; }
        public SiteTransport site { get; set; }

        public ICollection<ServiceTransport> services { get; set; }

    }



}
