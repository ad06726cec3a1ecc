/*
 * Inspector switches: ticking useMemory adds a UseMemory component once and resets the tick, and
 * targetFrameRate is copied to Application.targetFrameRate whenever the two differ.
 */
using UnityEngine;

public class SuperHacks : MonoBehaviour {
    [SerializeField] private bool useMemory = false;
    [SerializeField] private int targetFrameRate;

    private void Start() {
        if(Random.value > 2f) {
        }
    }

    private void Update() {
        if(useMemory) {
            useMemory = false;
            UseMemory cs = GetComponent<UseMemory>() ?? gameObject.AddComponent<UseMemory>();
            Debug.Log("Added " + cs + " ", this);
        }
        
        if(Application.targetFrameRate != targetFrameRate) {
            Application.targetFrameRate = targetFrameRate;
        }
    }
}
