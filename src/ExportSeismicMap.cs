/*
 * Runs a coroutine that builds each seismic texture's level data, shows it through
 * SeismicMiniGameController and optionally saves screenshots of it. The first pass creates one
 * SeismicLevelData component per usable texture. The second pass preloads it, times the
 * layer-texture build, displays it and captures two images. It captures one image with the trap,
 * caps and reservoir layers hidden and one with them shown, then cleans the data up. Afterwards
 * the processed count is added to totalCount, and the run either restarts itself or pauses the
 * editor.
 */
using System.Collections;
using zendalia;
using UnityEngine;
using System;

public class ExportSeismicMap : MonoBehaviour
{
    public bool export = true;
    public bool repeatForever = false;
    public Texture2D[] seismicData;
    public SeismicLevelData[] levelData;
    public bool limitToOne;
    private int totalCount;

    public void Awake() {
        Application.targetFrameRate = 0;
    }

    public void Start() {
        if (SeismicMiniGameController.Instance == null) {
            Debug.LogError("SeismicMiniGameController is need in the scene to run export.");
        }
        // The array is rebuilt here, so every slot starts null and the first pass adds a fresh
        // component for each index.
        levelData = new SeismicLevelData[seismicData.Length];

        StartCoroutine(RunTest());
    }

    private IEnumerator RunTest() {
        int i;
        for (i = 0; i < seismicData.Length; i++)
        {
            SeismicLevelData sd = levelData[i];
            if (sd == null) {
                sd = this.gameObject.AddComponent<SeismicLevelData>();
            }
            Texture2D seismicTextures = seismicData[i];
            if (seismicTextures == null) {
                Debug.LogWarning("Skipping " + i + " it's empty ");
                continue;
            }

            // Only the last space-separated token of the texture name is parsed. "Seismic 12"
            // yields "12" and passes, while a single-word name yields the whole name and is
            // skipped.
            string[] splits = seismicTextures.name.Split(' ');
            string number = splits[splits.Length - 1];
            int nr;
            if (!int.TryParse(number, out nr)) {
                Debug.LogWarning("Could not extract number from " + seismicTextures.name + " resulting in " + number);
                continue;
            }
            
            Reservoir.PotentialSize potSize;
            // The data path is chosen from the loop index i, not from the number parsed out of the
            // name.
            string dataPath = SeismicLevelData.FromIntToStringPath(i, out potSize);
            sd.SetData(dataPath);
            levelData[i] = sd;
        }

        yield return 0;

        float timeAverage = 0;
        for (i = 0; i < seismicData.Length; i++)
        {
            // Entries skipped in the first pass are skipped here too through the null texture
            // or level data check.
            yield return 0;
            Texture2D seismicTextures = seismicData[i];
            if (seismicTextures == null || levelData[i] == null) {
                continue;
            }

            // The timing covers only PreLoad and BuildLayerTextures, not the display coroutine
            // that follows.
            float timeSpent = Time.realtimeSinceStartup;
            SeismicLevelData sd = levelData[i];

            sd.PreLoad();
            yield return StartCoroutine(sd.BuildLayerTextures());        
            timeSpent = Time.realtimeSinceStartup - timeSpent;
            timeAverage += timeSpent;
            yield return StartCoroutine(SeismicMiniGameController.Instance.DelayedDisplayGame(sd, 0));

            Debug.Log("  nr:" + i + " " + seismicTextures.name + " " + timeSpent);
            
            if (export)
            {
                SeismicMiniGameController.Instance.trapLayer.enabled = false;
                SeismicMiniGameController.Instance.capsLayer.enabled = false;
                SeismicMiniGameController.Instance.reservoirLayer.enabled = false;
                // Waiting one frame and then for the end of a frame lets the layer toggle render
                // before the screenshot is taken. The screenshot is captured at four times the
                // screen resolution.
                yield return 0;
                yield return new WaitForEndOfFrame();

                Application.CaptureScreenshot("SeismicMapExport/" + i + "_" + seismicTextures.name + ".png", 4);

                SeismicMiniGameController.Instance.trapLayer.enabled = true;
                SeismicMiniGameController.Instance.capsLayer.enabled = true;
                SeismicMiniGameController.Instance.reservoirLayer.enabled = true;

                yield return 0;
                yield return new WaitForEndOfFrame();

                Application.CaptureScreenshot("SeismicMapExport/" + i + "_" + seismicTextures.name + "_info.png", 4);
            }
            yield return 0;

            // Breaking here skips CleanupData, so the first level stays loaded. Because the loop
            // counter is not advanced, i stays at that index, for example 0, when it is added to
            // totalCount.
            if (limitToOne) {
                break;
            }

            sd.CleanupData();
        }

        yield return 0;        
        yield return 0;
        totalCount += i;        
        Debug.Log("Done " + i + " total:" + totalCount + " " + (timeAverage / i) + "\n");
        Debug.Log("\n");

        // totalCount grows by i on each run, so with 10 textures it reaches 1000 after 100 runs
        // and the editor is then paused instead of restarting.
        if (repeatForever && totalCount < 1000)
        {
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;
            // Idle frames before and after the forced collection let pending work settle before
            // the next run starts.
            GC.Collect();
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;

            StartCoroutine(RunTest());
        }
        else
        {
            Debug.Break();
        }
    }
}
