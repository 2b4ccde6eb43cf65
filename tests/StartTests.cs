/*
 * Checks that start-up through the Chainloader finished: the plug-in instance is registered, the
 * biome data exists, and every Harmony patch class in the assembly has at least one method applied
 * under the plug-in's id.
 */
using System.Linq;
using BepInEx.Bootstrap;
using HarmonyLib;
using Xunit;

namespace BiomesJungle.Tests;

[Collection("Game")]
public class StartTests
{
    [Fact]
    public void Chainloader_RunsAwakeToItsEnd_AndEveryPatchClassIsApplied()
    {
        var plugin = Chainloader.PluginInfos["quaririx.BiomesJungle"].Instance;
        Assert.IsType<BiomesJunglePlugin>(plugin);
        Assert.Same(plugin, BiomeManager.BiomeManager._host);
        Assert.Equal("SagaLand", BiomeManager.BiomeManager.BiomeData[(Heightmap.Biome)1024].Name);

        // Collects the declaring class of every prefix, postfix and finalizer that the plug-in's
        // Harmony id owns.
        var applied = Harmony.GetAllPatchedMethods().Select(Harmony.GetPatchInfo)
            .SelectMany(info => info.Prefixes.Concat(info.Postfixes).Concat(info.Finalizers))
            .Where(patch => patch.owner == "quaririx.BiomesJungle")
            .Select(patch => patch.PatchMethod.DeclaringType).ToList();
        var patchClasses = typeof(BiomesJunglePlugin).Assembly.GetTypes()
            .Where(t => t.GetCustomAttributes(typeof(HarmonyPatch), false).Any()).ToList();
        Assert.True(patchClasses.Count >= 20);
        Assert.All(patchClasses, t => Assert.Contains(t, applied));
        // Patch_TryParseBiome must add exactly two patch methods.
        Assert.Equal(2, applied.Count(t => t.Name == "Patch_TryParseBiome"));
    }
}
