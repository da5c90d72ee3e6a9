/*
 * Plain holder for a result list of untyped objects and an integer id.
 */
using Crestron.SimplSharp;
using Crestron.SimplSharp.Net;
using Crestron.SimplSharp.Net.Http;
using System.Collections.Generic;

namespace SonyTv.ApiResponses
{
    public class SetActiveAppResponse
    {
        public List<object> result;
        public int id;
    }
}
