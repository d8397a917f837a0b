using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Rules the jobs rest on that need no scene: progress files, level files, localization and text wrapping.
/// </summary>
public class RulesTests
{
    static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    [Fact]
    public void DefaultProgressSurvivesSaveAndLoad()
    {
        Application.persistentDataPath = NewDataFolder();
        ResourcesCache.CurrentGameProgress = new GameProgress();
        ResourcesCache.SetDefaultProgress();
        ResourcesCache.CurrentGameProgress = null;

        ResourcesCache.LoadProgress();

        Assert.Equal(6, ResourcesCache.CurrentGameProgress.Progress.Count);
        foreach (PackProgress pack in ResourcesCache.CurrentGameProgress.Progress)
        {
            Assert.Equal(24, pack.Pack.Count);
            Assert.Equal(0, pack.Pack[0]);
            Assert.Equal(23, pack.Pack.FindAll(state => state == 1).Count);
        }
    }

    [Fact]
    public void ShippedLevelLoadsFromResources()
    {
        IEnumerator load = ResourcesCache.LoadLevel("Pack0/Level0");
        while (load.MoveNext()) { }

        Level level = ResourcesCache.CachedLevel;
        Assert.Equal("Pack0/Level0", ResourcesCache.LoadedLevelName);
        Assert.True(level.BlueCoddy);
        Assert.Equal(0, level.Map[level.BlueCoddyPosition.i, level.BlueCoddyPosition.j, level.BlueCoddyPosition.k]);
    }

    [Fact]
    public void LocalizationFindsEachLanguageAndFallsBack()
    {
        LocalizationManager english = new LocalizationManager(LocalizationManager.LangType.en);
        string play = english.GetLocTest("UI", "Play");
        LocalizationManager russian = new LocalizationManager(LocalizationManager.LangType.ru);

        Assert.NotEqual("Translation Error", play);
        Assert.NotEqual(play, russian.GetLocTest("UI", "Play"));
        Assert.Equal("Translation Error", russian.GetLocTest("UI", "NoSuchText"));
    }

    [Fact]
    public void MultilineTextWrapsWordsAtMaxLength()
    {
        GameObject label = new GameObject("Label");
        TextMesh text = label.AddComponent<TextMesh>();
        MultilineText wrap = label.AddComponent<MultilineText>();
        text.text = "ab cd ef";
        wrap.MaxLength = 5;

        wrap.AlignText();

        Assert.Equal("ab\ncd ef", text.text);
    }
}
