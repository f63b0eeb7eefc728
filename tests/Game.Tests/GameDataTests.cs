using System.IO;
using UnityEngine;
using Xunit;

public class GameDataTests
{
    static GameAttribute FreshRace()
    {
        EngineLoop.Reset();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName() + ".json");
        var go = new GameObject("GameSingleton");
        return go.AddComponent<GameAttribute>();
    }

    [Fact]
    public void SaveRaceBanksCoinsAndKeepsTheHigherScore()
    {
        var race = FreshRace();
        PlayerPrefs.SetInt("Coin", 100);
        PlayerPrefs.SetInt("Highscore", 500);
        race.coin = 25;
        race.distance = 400;
        GameData.SaveRace();
        Assert.Equal(125, GameData.LoadCoin());
        Assert.Equal(500, GameData.LoadHighScore());

        race.coin = 0;
        race.distance = 1234.9f;
        GameData.SaveRace();
        Assert.Equal(125, GameData.LoadCoin());
        Assert.Equal(1234, GameData.LoadHighScore());
    }
}
