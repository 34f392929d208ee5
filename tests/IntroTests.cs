/*
 * Runs the intro scene for ten simulated seconds and checks that it ends in the MainLobby level
 * with stage data, the country code, background music and the in-app products registered in both
 * the cross-platform and the iOS settings.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class IntroTests : TestBase
{
    [Fact]
    public void StartReachesMainLobbyWithDataLoadedAndProductsRegistered()
    {
        IntroScene.Build();

        EngineLoop.Run(10f);

        Assert.Equal("MainLobby", Application.loadedLevelName);
        Assert.Equal(4, GameDataBase.GetInstance().stageDatase.Count);
        Assert.Equal("US", Common.mainUserInfo.countryCode);
        // The shop row with item id "none" is left out; the bear package is non-consumable.
        Assert.Equal(new[] { "com.example.football.dia10", "com.example.football.dia60", "com.example.football.bearpackage", "com.example.football.starterpack" },
            UltimateMobileSettings.Instance.InAppProducts.Select(p => p.id));
        Assert.Equal(new[] { UM_InAppType.Consumable, UM_InAppType.Consumable, UM_InAppType.NonConsumable, UM_InAppType.Consumable },
            UltimateMobileSettings.Instance.InAppProducts.Select(p => p.Type));
        // Index 2 is the bear package, the one non-consumable product in the expected list.
        Assert.Equal(ISN_InAppType.NonConsumable, IOSNativeSettings.Instance.InAppProducts[2].ProductType);
        Assert.True(SoundManager.Instance.IsPlayBGM());
    }
}
