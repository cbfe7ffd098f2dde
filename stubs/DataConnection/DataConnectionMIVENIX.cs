// Stand-in for the maker's MIVENIX connection class, which is not to be had: it runs its SQL on
// the same PostgreSQL database as the OCS stand-in.
namespace MIVENIX
{
    public class DataConnectionMIVENIX : OCS.DataConnectionOCS
    {
    }
}
