using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Rules the jobs rest on that need no scene: the localization fallback and text wrapping.
/// </summary>
public class RulesTests
{
    [Fact]
    public void LocalizationAnswersTranslationErrorForAnUnknownId()
    {
        LocalizationManager russian = new LocalizationManager(LocalizationManager.LangType.ru);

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
