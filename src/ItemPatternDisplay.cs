/*
 * Keeps the last four distinct item pattern indexes seen from PatternSystem, oldest first, and
 * shows the first two as an on-screen label near the bottom.
 */
using UnityEngine;

public class ItemPatternDisplay : MonoBehaviour
{
    /// <summary>
    /// -2 marks an empty slot, and Awake sets all four slots to it.
    /// </summary>
    private int[] patternIndexes;

    void Awake()
    {
        patternIndexes = new int[4];
        for (int i = 0; i < patternIndexes.Length; i++)
        {
            patternIndexes[i] = -2;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (PatternSystem.instance.GetLoadingComplete())
        {
            for (int i = 0; i < patternIndexes.Length; i++)
            {
                if (patternIndexes[i] == -2)
                {
                    // A slot fills only after the one before it holds a different index, so
                    // consecutive repeats are skipped: current 5 fills slot 0, and slot 1 waits
                    // until the index becomes, say, 7.
                    if (i == 0 ||
                        (patternIndexes[i - 1] != -2 && patternIndexes[i - 1] != PatternSystem.instance.CurrentItemPatternIndex))
                    {
                        patternIndexes[i] = PatternSystem.instance.CurrentItemPatternIndex;
                    }
                }
            }

            // Once all slots are full, a new index shifts everything left and goes last: [5,7,9,3]
            // with current 8 becomes [7,9,3,8].
            if (patternIndexes[patternIndexes.Length - 1] != -2 &&
                patternIndexes[patternIndexes.Length - 1] != PatternSystem.instance.CurrentItemPatternIndex)
            {
                for (int i = 0; i < patternIndexes.Length - 1; i++)
                {
                    patternIndexes[i] = patternIndexes[i + 1];
                }
                patternIndexes[patternIndexes.Length - 1] = PatternSystem.instance.CurrentItemPatternIndex;
            }
        }
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, h - h * 4 / 100, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;

        // An unfilled slot shows as -2.
        string text = string.Format("Current Pattern: {0:0.}\n" +
                                    "NextPattern: {1:0.}",
                                   patternIndexes[0], patternIndexes[1]);
        GUI.Label(rect, text, style);
    }
}
