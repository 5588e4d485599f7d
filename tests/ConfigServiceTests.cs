/*
 * Checks ConfigService on a small JSON form in which each entry names its entity type by Key.
 * Loading reads typed design variables and keeps the given hash. One unknown Key makes the whole
 * Load throw. Patch replaces whatever the same category patched earlier, while the loaded data
 * stays and Hash becomes the newest one.
 */
using System.Collections.Generic;
using System.Text;
using FullMetalMonsters.Configs;
using Xunit;

namespace Game.Tests
{
    public class ConfigServiceTests
    {
        private const string Json = @"{
  ""Design"": [
    { ""Key"": ""DesignVariableConfigData"", ""Value"": { ""Id"": ""RespawnTime"", ""Value"": ""5.5"" } },
    { ""Key"": ""DesignVariableConfigData"", ""Value"": { ""Id"": ""MaxBots"", ""Value"": ""7"" } }
  ]
}";

        [Fact]
        public void LoadsEntitiesFromTheJsonFormByTheirTypeKey()
        {
            var service = new ConfigService();
            service.Load(Encoding.UTF8.GetBytes(Json), "hash1");

            Assert.Equal("hash1", service.Hash);
            // The string values are converted on read: "5.5" becomes 5.5f and "7" becomes 7.
            Assert.Equal(5.5f, service.GetDesignFloat("RespawnTime", 0));
            Assert.Equal(7, service.GetDesignInt("MaxBots", 0));
            Assert.Equal(2, service.GetAll<DesignVariableConfigData>().Count);
        }

        [Fact]
        public void AnUnknownTypeKeyFailsTheWholeLoad()
        {
            var service = new ConfigService();
            // The first Replace renames MaxBots to X. That lets the second Replace pick out that
            // entry alone and change its Key to NoSuchConfig. The RespawnTime entry stays valid,
            // yet the load must still throw.
            var bad = Json.Replace("\"MaxBots\"", "\"X\"").Replace("DesignVariableConfigData\", \"Value\": { \"Id\": \"X\"", "NoSuchConfig\", \"Value\": { \"Id\": \"X\"");

            Assert.ThrowsAny<System.Exception>(() => service.Load(Encoding.UTF8.GetBytes(bad), "h"));
        }

        [Fact]
        public void APatchReplacesWhatTheSameCategoryPatchedBefore()
        {
            var service = new ConfigService();
            service.Load(Encoding.UTF8.GetBytes(Json), "hash1");

            // Both patches use the Offers category. The second drops OfferA from the first, while
            // MaxBots from the loaded JSON stays and Hash becomes hash3.
            service.Patch("Offers", new List<EntityWithId> { new DesignVariableConfigData { Id = "OfferA", Value = "1" } }, "hash2");
            service.Patch("Offers", new List<EntityWithId> { new DesignVariableConfigData { Id = "OfferB", Value = "2" } }, "hash3");

            Assert.Equal("hash3", service.Hash);
            Assert.Null(service.Get("OfferA"));
            Assert.Equal(2, service.GetDesignInt("OfferB", 0));
            Assert.Equal(7, service.GetDesignInt("MaxBots", 0));
        }
    }
}
