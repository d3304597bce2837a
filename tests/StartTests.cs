/*
 * Checks that starting the service alone makes config answers available for application 2.
 */
using Xunit;

namespace Cyvivia.ConfigService.Tests
{
    [Collection("service")]
    public class StartTests
    {
        private readonly ServiceFixture service;

        public StartTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void Start_ListensOnPortAndLoadsPublishTimesAndEnvironments()
        {
            // Nothing but Main.Start has loaded the maps that this answer needs.
            var answer = service.Get("Config/GetConfigs?appid=2&lastUpdateTime=2000-01-01");

            // Code 1 needs the publish times loaded at start; the environment is compared as exact
            // text.
            Assert.Equal(1, (int)answer["Code"]);
            Assert.Equal("PRO", (string)answer["Value"]["Environment"]);
        }
    }
}
