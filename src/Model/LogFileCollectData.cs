/*
 * Progress record for one log folder on one server of an application, holding the last collected
 * file and index; defaults make most unset fields zero or empty.
 */
using Cyvivia.Common;
using System;

namespace Cyvivia.ConfigService.Model
{
     public class LogFileCollectData
    {
         public int Id { get; set; } = 0;
        public int ApplicationId { get; set; } = 0;
        public int ServerId { get; set; } = 0;
        public string LogFolder { get; set; } = "";
        public string LastCollectFile { get; set; } = "";
        public long LastCollectIndex { get; set; } = 0;
        public DateTime? LastCollectTime { get; set; }
        public DateTime UpdateTime { get; set; } =DateTime.Now;
        public DateTime CreationTime { get; set; } = DateTime.Now;
    }
}
