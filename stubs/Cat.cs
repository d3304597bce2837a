// Stand-in for Cyvivia.Performance.Cat, the maker's monitoring client, whose server can't be had here: errors
// that the service hands it are written to the log when monitoring is enabled.
using System;
using Cyvivia.Common;

namespace Cyvivia.Performance.Cat
{
    /// <summary>
    /// Marks a method that the monitoring client watches.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CoreCatAttribute : Attribute
    {
    }

    public static class CatConfig
    {
        internal static string Domain;
        internal static bool Enabled;

        public static void Init(string domain, bool enabled, string servers, int maxQueueSize, int threads)
        {
            Domain = domain;
            Enabled = enabled;
            LogInfoWriter.GetInstance("Cat").Info("domain " + domain + ", enabled " + enabled + ", servers " + servers);
        }
    }

    public static class Cat
    {
        private static readonly CatProducer producer = new CatProducer();

        public static CatProducer GetProducer()
        {
            return producer;
        }
    }

    public class CatProducer
    {
        public void LogError(Exception ex)
        {
            if (CatConfig.Enabled)
            {
                LogInfoWriter.GetInstance("Cat " + CatConfig.Domain).Error(ex);
            }
        }
    }
}
