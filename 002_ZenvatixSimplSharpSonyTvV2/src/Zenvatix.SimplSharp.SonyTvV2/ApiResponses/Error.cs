/*
 * Holds a numeric error code together with its description text.
 */
namespace SonyTv.ApiResponses
{
    public class Error
    {
        public int ErrCode { get; set; }
        public string ErrDesc { get; set; }
    }
}
