/*
 * Checks that ConfigAsset.LoadFile, reading a copy of the shipped ConfigAsset.txt found through
 * the GAME_RESOURCES variable, maps an unknown backend name to DEV while still reading the
 * environment as LIVE. The assembly attribute runs every test in the assembly one at a time,
 * because the variable and GameRun's static server and engine state are shared by the whole
 * process.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConfigAssetTests
{
    [Fact]
    public void AnUnknownBackendNameFallsBackToDev()
    {
        string folder = Path.Combine(Path.GetTempPath(), "config-test-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        string text = File.ReadAllText(Path.Combine(Resources.Folder, "ConfigAsset.txt"));
        File.WriteAllText(Path.Combine(folder, "ConfigAsset.txt"), text.Replace("\"backend\":\"DEV\"", "\"backend\":\"XYZ\"").Replace("\"environment\":\"DEV\"", "\"environment\":\"LIVE\""));
        Environment.SetEnvironmentVariable("GAME_RESOURCES", folder);
        try
        {
            ConfigAsset config = ScriptableObject.CreateInstance<ConfigAsset>();
            config.LoadFile();
            Assert.Equal(GamedoniaBackend_t.DEV, config.Backend);
            Assert.Equal(GamedoniaEnvironment_t.LIVE, config.Environment);
        }
        finally { Environment.SetEnvironmentVariable("GAME_RESOURCES", null); }
    }
}
