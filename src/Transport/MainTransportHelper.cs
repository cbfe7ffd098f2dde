/*
 * Returns a fixed sample: one MainTransport for one site with one service; date is never set, so
 * it stays DateTime.MinValue.
 */
using System.Collections.Generic;

namespace Dravelor.Transport
{
    internal class MainTransportHelper
    {
        public static ICollection<MainTransport> GetSample()
        {

            return new List<MainTransport>() {
              new MainTransport(){
              site = new SiteTransport("0750705J"),
             services = new List<ServiceTransport>(){
                 new ServiceTransport(){
                     // Service and meal types carry only extId, so only the extId serializer
                     // settings write them with content.
                     extId="0750705J_DEJ_DP2",
                     label ="DP ticket – tranche 2",
                    price = 3 ,
                    plannedQty =100,
                    realQty =50,
                    category = new CategoryTransport(1),
                    serviceType = new ServiceTypeTransport("DP2"),
                    mealType = new MealTypeTransport("DJ")
                 }
             }
          }
          };
        }
    }
}
