// Stand-in for the maker's service management library (SolneDor.Dna.ServiceMgmt): the error codes
// the administration tool compares.
namespace SolneDor.Dna.ServiceMgmt
{
    public enum SvcError
    {
        SDDM_Authenticate_Unauthorized = 4001,
        UserManager_Password_Changed = 4002,
        User_Password_Shortterm_Expired = 4003
    }
}
