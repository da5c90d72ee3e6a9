/*
 * Plain holder pairing an untyped object result list with an integer id.
 */
using System.Collections.Generic;

namespace SonyTv.ApiResponses
{
    public class TerminateAppsResponse
    {
        public List<object> result;
        public int id;
    }
}
