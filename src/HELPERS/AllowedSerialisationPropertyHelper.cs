using System;
using System.Reflection;

namespace Dravelor.HELPERS 
{
    public static class AllowedSerialisationPropertyHelper
    {
        // Names a property of the object's type for ContractResolverAllowSerializationProperty,
        // which serializes it even though the type marks it JsonIgnore.
        public static  Tuple<Type, PropertyInfo> GetTupleObjectProperty(object obj, string propertyName)
        {
            // A missing property name gives a null PropertyInfo, and the resolver then throws when
            // it reads its Name.
            return new Tuple<Type, PropertyInfo>(obj.GetType(), obj.GetType().GetProperty(propertyName));
        }

    }
}
