// Stand-in for TCoreService, the front end's connection service. It holds the one quote API
// instance, which the host creates.
using TCQuoteWrapperAPILib;

namespace TCoreService
{
    public static class ConnectChecker
    {
        public static TCQuoteAPIEx QuoteAPI { get; set; }
    }
}

namespace TCoreService.Define
{
    public enum FILE_ID { File_Symbol }
}
