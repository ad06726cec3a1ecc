using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The two-stage loading screen: LoadingController's scene hops fill the first half of Loadingbar,
/// ReadyGame's progress the second; at 1 the controller and the bar's canvas go.
/// </summary>
public class LoadingTests
{
    [Fact]
    public void MatchLoadFillsTheBarInTwoStagesAndTearsItDownWhenReady()
    {
        World.Fresh();
        World.Match();
        ReadyGame ready = null;
        bool loadingScene = false;
        EngineHost.RegisterScene(LevelNames.LoadingLevel.ToString(), () => loadingScene = true);
        EngineHost.RegisterScene(LevelNames.MainGame.ToString(), () => ready = World.MainGameScene());

        // As the globe's start does: the bar first, then the load of the match with two stages.
        Loadingbar bar = SingletonInstantiatingMonoBehaviour<Loadingbar>.Instance;
        UISlider slider = Host.Build.Get<UISlider>(bar, "progressSlider");
        SingletonInstantiatingMonoBehaviour<LoadingController>.Instance.LoadLevel(LevelNames.MainGame, true, false, 2);
        Assert.Equal(0f, slider.value);

        EngineHost.Run(3f);
        Assert.True(loadingScene);
        Assert.Equal(LevelNames.MainGame.ToString(), Application.loadedLevelName);
        Assert.Equal(0.5f, slider.value, 3);

        // Half the terrain is 0.1 of the match's own progress: 0.55 on the bar.
        ready.TerrainLoadProgress(0.5f);
        EngineHost.Run(0.5f);
        Assert.Equal(0.55f, slider.value, 3);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(LoadingController)));

        // The start completes the match's progress: the bar is full, then it and its controller go.
        ready.StopAllCoroutines();
        ReadyGame.progress = 0.75f;
        ready.AllReadyStartGame(DateTime.UtcNow.Ticks);
        EngineHost.Step();
        Assert.Equal(1f, slider.value);
        EngineHost.Run(1.5f);
        Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(LoadingController)));
        Assert.True(bar == null);
        Assert.Null(GameObject.Find("Loadingbar UIRoot"));
    }
}
