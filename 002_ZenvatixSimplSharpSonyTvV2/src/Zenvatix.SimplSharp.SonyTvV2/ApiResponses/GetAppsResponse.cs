/*
 * Holds the app-list reply, with its nested app lists and the echoed request id.
 */
using System.Collections.Generic;

namespace SonyTv.ApiResponses
{
    public class GetAppsResponse
    {
        public List<List<Application>> result { get; set; }
        public int id { get; set; }
    }
}
