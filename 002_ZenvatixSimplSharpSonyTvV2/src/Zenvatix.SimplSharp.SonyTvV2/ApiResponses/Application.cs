/*
 * Holds one app entry from the TV's list: its title, launch URI and icon.
 */
namespace SonyTv.ApiResponses
{
    public class Application
    {
        public string title { get; set; }
        public string uri { get; set; }
        public string icon { get; set; }
    }
}
