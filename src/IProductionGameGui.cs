/*
 * Declares the production minigame window: slider, start, completion and close callbacks, show and
 * hide, barrel labels, a RenderTexture display, its window Rect and a float result.
 */
using UnityEngine;
public interface IProductionGameGui
{
    /// <summary>
    /// Slider positions arrive as a double through SliderMovedDelegate, while GetGameResult returns
    /// a float.
    /// </summary>
    SliderMovedDelegate OnSliderMoved { get; set; }
    ButtonClickedDelegate OnSliderUp { get; set; }
    ButtonClickedDelegate GameStarted { get; set; }
    ButtonClickedDelegate OnClose { get; set; }
    void SetGameCompleted(ButtonClickedDelegate value);
    void Show();
    void Hide();
    float GetGameResult();
    void SetGameHelp(string value);
    void SetBarrelsPrDay(string value);
    void SetBarrelsTotal(string value);
    void SetBarrelsPrDayVal(string value);
    void SetBarrelsTotalVal(string value);
    Rect GetGameWindowPosition();
    void SetTexture(RenderTexture rt);
}
