using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine, empty prefs and an English, US device.</summary>
public abstract class TestBase : IDisposable
{
    protected TestBase()
    {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        SetDevice("en-US");
    }

    public void Dispose()
    {
        EngineLoop.Reset();
    }

    protected static void SetDevice(string cultureName)
    {
        CultureInfo.CurrentCulture = new CultureInfo(cultureName);
    }

    /// <summary>Loads the shipped game data and a fresh main player, as the intro does.</summary>
    protected static void LoadGame()
    {
        GameDataBase.GetInstance().Initialize();
        GameDataBase.GetInstance().LoadData();
        Common.mainUserInfo = new UserInfo();
        Common.mainUserInfo.LoadData();
    }

    protected static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    protected static T[] Many<T>(GameObject parent, string name, int count) where T : Component
    {
        return Enumerable.Range(0, count).Select(i => Child(parent, name + i).AddComponent<T>()).ToArray();
    }
}
