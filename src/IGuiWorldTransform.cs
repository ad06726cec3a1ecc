/*
 * Declares setup for GUI tied to a world Transform, with separate world and GUI offsets.
 */
using UnityEngine;
public interface IGuiWorldTransform
{
    void Setup(Transform worldTransform, Vector3 worldOffset, Vector3 guiOffset);
}
