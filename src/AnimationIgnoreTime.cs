/*
 * Keeps the playing default clip moving at real-time speed by adding unscaled minus scaled delta
 * time to its state, then re-sampling the pose.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationIgnoreTime : MonoBehaviour
{
    private Animation anim;

    void Start()
    {
        this.anim = GetComponent<Animation>();
    }

    void Update()
    {
        if(!anim.isPlaying)
            return;

        AnimationState state = this.anim[this.anim.clip.name];
        state.time += Time.unscaledDeltaTime - Time.deltaTime;
        this.anim.Sample();
    }
}
