using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Rules the jobs rest on that need no scene: the localization lookup and text wrapping.
/// </summary>
public class RulesTests
{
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
