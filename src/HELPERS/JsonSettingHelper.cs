using Dravelor.Transport;
using Dravelor.TRANSPORT;
using Newtonsoft.Json;
using System;

namespace Dravelor.HELPERS 
{
    public static class JsonSettingHelper
    {
        /// <summary>
        /// GetSettingsForJsonSerializeWithId is an alias for serialize id of reservation
        /// </summary>
        /// <returns></returns>
        public static JsonSerializerSettings GetSettingsForJsonSerializeWithId()
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();

            //contractResolverAllowSerializationProperty is in charge of menthion property
            // to be serialized
            ContractResolverAllowSerializationProperty contractResolverAllowSerializationProperty = new ContractResolverAllowSerializationProperty();

            // We force specifics properties linked to Type could not be serialized by deserializing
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
        /// GetSettingsForJsonSerializeWithExtId is an alias for serialize extId of reservation
        /// </summary>
        /// <returns></returns>
        public static JsonSerializerSettings GetSettingsForJsonSerializeWithExtId()
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();

            //contractResolverAllowSerializationProperty is in charge of menthion property
            // to be serialized
            ContractResolverAllowSerializationProperty contractResolverAllowSerializationProperty = new ContractResolverAllowSerializationProperty();

            // We force specifics properties linked to Type could not be serialized by deserializing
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
