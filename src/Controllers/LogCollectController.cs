/*
 * Web API endpoints through which log collectors report their progress and their errors. Each call
 * hands the payload to the matching data manager's shared instance and returns true once that
 * write returns.
 */
using System;
using Cyvivia.SOA.Framework.Common;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Web.Http;
using Cyvivia.SOA.Framework.Server;
using Cyvivia.ConfigService.DataProvider;
using Cyvivia.ConfigService.Model;

namespace Cyvivia.ConfigService.Controllers
{
    [SOAResult]
    public class LogCollectController : CyviviaApiController
    {
        public bool Report(LogFileCollectData value)
        {
            LogFileCollectDataManager.GetInstance().Report(value);
            return true;
        }
        public bool Error(LogFileCollectError error)
        {
            // ErrorMessage is checked before ErrorType, so an input missing both fails with the
            // message error and nothing is stored.
            if (string.IsNullOrEmpty(error.ErrorMessage))
            {
                throw new Exception("ErrorMessage不得为空");
            }
            if (string.IsNullOrEmpty(error.ErrorType))
            {
                throw new Exception("Error不得为空");
            }
            LogFileCollectErrorManager.GetInstance().Add(error);
            return true;
        }
    }
}
