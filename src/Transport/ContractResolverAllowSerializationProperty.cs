using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Dravelor.Transport
{
    // AllowedSerializationProperties :  inject objectType with property to be serialized.
    // if no tuple object type/property are injected then no serialize is done
    // https://stackoverflow.com/questions/17861086/how-can-i-dynamically-exclude-or-include-properties-during-serialization
    public class ContractResolverAllowSerializationProperty : DefaultContractResolver
    {
        public ContractResolverAllowSerializationProperty()
        {
            // Starts empty, so by default no ignored property is brought back.
            AllowedSerializationProperties = new List<Tuple<Type, PropertyInfo>>();
        }
        public List<Tuple<Type, PropertyInfo>> AllowedSerializationProperties { get; set; }
        /// <summary>
        /// Runs after the base resolver, so any property of the given type whose name matches an
        /// entry, ignoring case, is serialized again even if it carries JsonIgnore.
        /// </summary>
        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            IList<JsonProperty> properties = base.CreateProperties(type, memberSerialization);

            foreach (JsonProperty prop in properties)
            {
                // apply serialization for all property linked to type
                if (AllowedSerializationProperties.Find(x=> string.Equals(x.Item2.Name, prop.PropertyName,StringComparison.OrdinalIgnoreCase) && x.Item1 == type) != null)
                {
                    prop.Ignored = false;
                    // The JSON name is reset to the CLR name, so a JsonProperty name on an allowed
                    // property is not used.
                    prop.PropertyName = prop.UnderlyingName;
                }
            }

            return properties;
        }
    }
}
