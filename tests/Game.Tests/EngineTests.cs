using System.Collections;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine stand-in as the game's own singletons and coroutines rest on it.
/// </summary>
public class EngineTests
{
    private class WaitProbe : MonoBehaviour
    {
        public int frames = -1;

        private IEnumerator Start()
        {
            int started = Time.frameCount;
            yield return StartCoroutine(this.WaitInRealTime(0.5f));
            frames = Time.frameCount - started;
        }
    }

    [Fact]
    public void SingletonIsInstantiatedFromResourcesAndKeptAcrossASceneLoad()
    {
        EngineHost.Reset();
        EngineHost.RegisterPrefab("Instantiate/EventManager", () => new GameObject("EventManager", typeof(EventManager)));
        EngineHost.RegisterScene("MainMenu", () => new GameObject("menuObject"));
        EngineHost.RegisterScene("LevelSelect", () => new GameObject("globeObject"));
        Application.LoadLevel("MainMenu");

        EventManager manager = EventManager.Instance;
        Assert.NotNull(manager);
        Assert.NotNull(GameObject.Find("menuObject"));

        // A second copy destroys itself in its Awake, before any frame runs.
        GameObject duplicate = new GameObject("duplicate", typeof(EventManager));
        EngineHost.Step();
        Assert.True(duplicate == null);

        Application.LoadLevel("LevelSelect");
        EngineHost.Step();
        Assert.Equal("LevelSelect", Application.loadedLevelName);
        Assert.Null(GameObject.Find("menuObject"));
        Assert.NotNull(GameObject.Find("globeObject"));
        Assert.Same(manager, EventManager.Instance);
        Assert.True(manager != null);
    }

    [Fact]
    public void WaitInRealTimeEndsAfterTheFramesItsTimeTakes()
    {
        EngineHost.Reset();
        WaitProbe probe = new GameObject("probe").AddComponent<WaitProbe>();
        Time.timeScale = 0f;
        EngineHost.Run(1f);
        Time.timeScale = 1f;
        // 0.5 s at 30 frames a second, whatever the time scale.
        Assert.InRange(probe.frames, 15, 16);
    }
}
