/*
 * Declares one call that hands a world-space move target to a GUI element.
 */
using UnityEngine;
public interface IGuiUnitToLocation
{
    void SetLocation(Vector3 movePosition);
}
