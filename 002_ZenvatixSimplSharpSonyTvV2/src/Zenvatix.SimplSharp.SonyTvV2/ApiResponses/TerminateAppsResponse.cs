using System.Collections.Generic;

namespace SonyTV.ApiResponses
{
    public class TerminateAppsResponse
    {
        public List<object> result;
        public int id;
    }
}
