/*
 * Applies fixed values to scene objects found by name: the boss appearance probability becomes
 * 100, and the theme time range becomes 45 to 75. GameObject.Find returns null when a name is
 * absent, so both objects must exist first.
 */
using UnityEngine;

public class GameSettingsValidator {

    public static void SetGameSettings() {
        GameObject gameControllerObject = GameObject.Find("GameController");
        BossManager bossManager = gameControllerObject.GetComponent<BossManager>();
        bossManager.BossAppearanceProbability = 100f;

        GameObject patternSystemManagerObject = GameObject.Find("PatternSystemManager");
        PatternSystem patternSystem = (PatternSystem) patternSystemManagerObject.GetComponent("PatternSystem");
        patternSystem.themeMinTime = 45;
        patternSystem.themeMaxTime = 75;
    }
}
