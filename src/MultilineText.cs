using UnityEngine;
using System;

public class MultilineText : MonoBehaviour
{
    // Количество символов в самой длинной строке текста
    public int MaxLength;

    void Start()
    {
        AlignText();
    }

    public void AlignText()
    {
        TextMesh InputTextMesh = this.GetComponent<TextMesh>();
        string AlignedTest = ResolveTextSize(InputTextMesh.text, MaxLength);
        InputTextMesh.text = AlignedTest;
    }

    /// <summary>
    /// Greedy word wrap: a word moves to a new line when adding it would exceed lineLength.
    /// </summary>
    String ResolveTextSize(String input, int lineLength)
    {
        // Split string by " "   
        String[] words = input.Split(" "[0]);

        String result = String.Empty;
        String TemporyString = String.Empty;
        // Iterate the words
        foreach (String s in words)
        {
            // temp always starts with a space, so each line's first word carries a leading space.
            String temp = TemporyString + " " + s;

            // chek the length of the line
            if (temp.Length > lineLength)
            {
                // line lendth maximum reached
                // adding line break 
                result = result + TemporyString + "\n";
                // A word longer than lineLength still sits alone on its own line.
                TemporyString = s;
            }
            else
            {
                TemporyString = temp;
            }

        }
        result += TemporyString;
        // Drops the leading space from the first line; with maxLength 5, "ab cd ef" gives "ab cd\n
        // ef", later lines keeping theirs.
        return result.Substring(1, result.Length - 1);
    }
}
