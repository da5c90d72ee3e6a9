/*
 * Holds a reply's untyped error array, which is read by position as code, then description.
 */
using System.Collections.Generic;

namespace SonyTv.ApiResponses
{
    public class ErrorResponse
    {
        public List<object> error { get; set; }
    }
}
