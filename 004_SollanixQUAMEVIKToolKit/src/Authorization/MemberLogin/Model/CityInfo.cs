/*
 * Pairs a city name with the PID value that ties it to a province entry.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model
{
    public class CityInfo
    {
        public string CityName { get; set; }
        public string PID { get; set; }
    }
}
