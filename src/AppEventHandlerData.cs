using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[CreateAssetMenu(fileName = "AppEventHandlerData", menuName = "Template/AppEventHandlerData", order = 1)]
[ExecuteInEditMode]
public class AppEventHandlerData : ScriptableObject
{
    private static AppEventHandlerData instance = null;
    public static AppEventHandlerData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load("AppEventHandlerData") as AppEventHandlerData;
                if(instance == null)
                {
                    instance = CreateInstance<AppEventHandlerData>();
                }
            }
            return instance;
        }
    }

    private AppEventHandlerData()
    {
    }

    public int bundleVersionCodeAndroid;
    public enum PrizeType
    {
        Free,
        Coins,
        Euros,
    }
    public Account accountiOS = Account.Wellanor;
    public Account accountAndroid = Account.Wellanor;

    public enum Account
    {
        None = 0,
        AlleTro = 1,
        Wellanor = 2,
        Dradarel = 3,
        JalviTra = 4,
    }

    public Account account { get { return accountAndroid; } }

    public string BundleVersion { get { return bundleVersionAndroid; } }
    public string BundleId { get { return bundleIdAndroid; } }
    public string GameName { get { return gameNameAndroid; } }
    public string CompanyName { get { return companyNameAndroid; } }
    public string LeaderboardId { get { return leaderboardIdAndroid; } }

    public string bundleVersionFree = "1.0.0";
    public string bundleVersionFull = "1.0.0";
    public string bundleVersionAndroid = "1.0.0";
    public string bundleIdFree = "com.Car.Speed.Racing.CSR";
    public string bundleIdFull = "com.Car.Speed.Racing.CSR";
    public string bundleIdAndroid = "com.Car.Speed.Racing.CSR";
    public string gameNameFree = "Car Speed Racing";
    public string gameNameFull = "Car Speed Racing";
    public string gameNameAndroid = "Car Speed Racing";
    public string companyNameiOS = "Sample Studio S.L";
    public string companyNameAndroid = "Wellanor Games";
    public string codeGame = "D030";
    public string base64 = string.Empty;
    public string leaderboardIdFree = "gc.topspeedrunnerfree.wellanorgames.com";
    public string leaderboardIdFull = "gc.topspeedrunnerfree.wellanorgames.com";
    public string leaderboardIdAndroid = "gc.topspeedrunnerfree.wellanorgames.com";
}
