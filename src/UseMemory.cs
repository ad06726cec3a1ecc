using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug helper added by SuperHacks: holds on to extra memory to try the game under memory
/// pressure. It takes megabytesPerSecond more each second up to maxMegabytes, and frees it all when
/// removed.
/// </summary>
public class UseMemory : MonoBehaviour
{
    public int megabytesPerSecond = 10;
    public int maxMegabytes = 200;

    private const int Megabyte = 1024 * 1024;
    private readonly List<byte[]> blocks = new List<byte[]>();
    private float owed;

    private void Update()
    {
        if (blocks.Count >= maxMegabytes)
        {
            return;
        }
        owed += megabytesPerSecond * Time.unscaledDeltaTime;
        while (owed >= 1f && blocks.Count < maxMegabytes)
        {
            owed -= 1f;
            byte[] block = new byte[Megabyte];
            // Touch every page so the memory is really taken.
            for (int i = 0; i < block.Length; i += 4096)
            {
                block[i] = 1;
            }
            blocks.Add(block);
            if (blocks.Count % 10 == 0)
            {
                Debug.Log("UseMemory: holding " + blocks.Count + " MB");
            }
        }
    }

    private void OnDestroy()
    {
        blocks.Clear();
        System.GC.Collect();
    }
}
