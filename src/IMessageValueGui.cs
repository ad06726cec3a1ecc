/*
 * Declares a label-and-value readout whose value color is given as a uint.
 */
using UnityEngine;
public interface IMessageValueGui
{
    void SetText(string value);
    void SetValue(string value);
    void SetValueColor(uint value);
}
