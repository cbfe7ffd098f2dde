using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravelor.Transport
{
    internal class MappingHelper
    {
        /// <summary>
        /// Never returns null. A failed lookup returns an error object whose extId and Label hold
        /// the message, so it travels to the output instead of stopping the run. The first source
        /// entry only decides which type the error object is.
        /// </summary>
        public static IType GetMappingValue(List<IType> dravelorSourceList, List<IMapping> mappingSourceList, int IdPelmeno)
        {
            IType defaultValue = dravelorSourceList?.FirstOrDefault();

            try
            {
                // If several mappings share the same IdPelmeno, only the first one is used.
                IMapping entryMapping = mappingSourceList.Find(x => x.IdPelmeno == IdPelmeno);

                // no mapping defined for this Pelmeno id
                if (entryMapping == null)
                {
                    return BuildError(defaultValue, $"Mapping Not defined for IdPelmeno {IdPelmeno} RegimeOrPrestation");
                }

                // Looks the mapped id up in the list given, service types or meal types.
                IType dravelorData = dravelorSourceList.Find(y => y.id == entryMapping.Id_Dravelor);

                // the mapped id is not among the service's types
                if (dravelorData == null)
                {
                    return BuildError(defaultValue, $"Mapping Not defined for IdDravelor {entryMapping.Id_Dravelor} ServiceOrMealTypes");
                }

                return dravelorData;
            }
            catch (Exception) { }
            // Reached when a list is null, which the Find calls throw on.
            return BuildError(defaultValue, "Mapping not found");
        }

        // return error mapping object
        public static IType BuildError(IType source, string message)
        {
            // service type or mealtype ?
            if (source is ServiceTypeTransport)
                return new ServiceTypeTransport { extId = message, Label = message };
            else
                return new MealTypeTransport { extId = message, Label = message };
        }

    }
}
