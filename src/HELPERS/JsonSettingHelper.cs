using Dravelor.Transport;
using Dravelor.TRANSPORT;
using Newtonsoft.Json;
using System;

namespace Dravelor.HELPERS 
{
    public static class JsonSettingHelper
    {
        /// <summary>
        /// Settings that write service and meal types by their id.
        /// </summary>
        /// <returns></returns>
        public static JsonSerializerSettings GetSettingsForJsonSerializeWithId()
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();

            // contractResolverAllowSerializationProperty names the properties to be serialized
            ContractResolverAllowSerializationProperty contractResolverAllowSerializationProperty = new ContractResolverAllowSerializationProperty();

            // Brings back the chosen property of each type, which JsonIgnore otherwise leaves out
            contractResolverAllowSerializationProperty.AllowedSerializationProperties.Add(
                AllowedSerialisationPropertyHelper.GetTupleObjectProperty(new ServiceTypeTransport(), "id")
                );
            contractResolverAllowSerializationProperty.AllowedSerializationProperties.Add(
               AllowedSerialisationPropertyHelper.GetTupleObjectProperty(new MealTypeTransport(), "id")
               );

            jsonSerializerSettings.ContractResolver = contractResolverAllowSerializationProperty;
            jsonSerializerSettings.Formatting = Formatting.None;
            jsonSerializerSettings.Converters.Add(new CustomDateTimeConverter());

            return jsonSerializerSettings;
        }


        /// <summary>
        /// Settings that write service and meal types by their extId.
        /// </summary>
        /// <returns></returns>
        public static JsonSerializerSettings GetSettingsForJsonSerializeWithExtId()
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();

            // contractResolverAllowSerializationProperty names the properties to be serialized
            ContractResolverAllowSerializationProperty contractResolverAllowSerializationProperty = new ContractResolverAllowSerializationProperty();

            // Brings back the chosen property of each type, which JsonIgnore otherwise leaves out
            contractResolverAllowSerializationProperty.AllowedSerializationProperties.Add(
                AllowedSerialisationPropertyHelper.GetTupleObjectProperty(new ServiceTypeTransport(), "extId")
                );
            contractResolverAllowSerializationProperty.AllowedSerializationProperties.Add(
               AllowedSerialisationPropertyHelper.GetTupleObjectProperty(new MealTypeTransport(), "extId")
               );

            jsonSerializerSettings.ContractResolver = contractResolverAllowSerializationProperty;
            jsonSerializerSettings.Formatting = Formatting.None;
            jsonSerializerSettings.Converters.Add(new CustomDateTimeConverter());
            return jsonSerializerSettings;
        }
    }
}
