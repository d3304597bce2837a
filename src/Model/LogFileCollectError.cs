/*
 * Error record from a log collector, carrying the same location and position fields as the
 * progress record plus an error type and message, both required non-empty by LogCollectController.
 */
using Cyvivia.Common;
using System;

namespace Cyvivia.ConfigService.Model
{
     public class LogFileCollectError
    {
        public long Id { get; set; } = 0;
        public int ApplicationId { get; set; } = 0;
        public int ServerId { get; set; } = 0;
        public string LogFolder { get; set; } = "";
        public string LastCollectFile { get; set; } = "";
        public long LastCollectIndex { get; set; } = 0;
        public string ErrorType { get; set; } = "";
        public string ErrorMessage { get; set; } = "";
        public DateTime CreationTime { get; set; } = DateTime.Now;
    }
}
