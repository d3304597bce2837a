/*
 * Maps a path such as Config/GetConfigs to controller Config and action GetConfigs, with
 * parameters left to the query string.
 */
using System.Web.Http;
using Cyvivia.SOA.Framework.Server;

namespace Cyvivia.ConfigService
{
    /// <summary>
    /// 路由注册
    /// </summary>
    public class MapArea
    {
        public static void RegisterMapArea()
        {
            WebApp.Configuration.Routes.MapHttpRoute("DefaultApi", "{controller}/{action}");
        }
    }
}
