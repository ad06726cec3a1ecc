/*
 * Declares the seismic minigame screen: eight button callbacks, each registered by its own setter,
 * showing and hiding with a title and expected reservoir size, data display, advice and tooltip
 * text, the found reservoir and the clicked strata layer. The render area is given both as width
 * and height and as a Rect.
 */
using UnityEngine;
public interface ISeismicGameGui
{
    /// <summary>
    /// Lowercase, get-only ints, unlike the PascalCase members elsewhere.
    /// </summary>
    int width { get; }
    int height { get; }
    void SetOnButtonOnButtonLoadData(ButtonClickedDelegate callbackDelegate);
    void SetOnButtonAdviceClicked(ButtonClickedDelegate callbackDelegate);
    void SetOnButtonCloseClicked(ButtonClickedDelegate callbackDelegate);
    void SetOnButtonResetClicked(ButtonClickedDelegate callbackDelegate);
    void SetOnButtonProceedClicked(ButtonClickedDelegate callbackDelegate);
    void SetOnButtonPlusClicked(ButtonClickedDelegate callbackDelegate);
    void SetOnButtonMinusClicked(ButtonClickedDelegate callbackDelegate);
    void SetOnButtonAnalyzeClicked(ButtonClickedDelegate callbackDelegate);
    Rect RenderTextureDimensions();
    void Show(string title, Reservoir.ExpectedSize expectedSize);
    void Hide();
    void ShowData();
    void SetCanPurchaseAnalyze(bool analyze);
    void SetAdviceButtonsState(bool state, string msg);
    /// <summary>
    /// The headline, text and TooltipIcon setters match the same pair on IGuiTycoonHud.
    /// </summary>
    void SetTooltip(string strataHeadline, string tooltip);
    void SetTooltipIcon(TooltipIcon icon);
    void SetAdviceText(string adviceStart);
    void SetAdviceTextLevel(string adviceLevel);
    void SetButtonTextAdvice(string advice);
    void SetReservoirFound(Reservoir currentReservoir);
    void PlayRangeBarAnimation();
    /// <summary>
    /// Receives the clicked SeismicLevelData.StrataLayer rather than a screen position.
    /// </summary>
    void OnMapClicked(SeismicLevelData.StrataLayer strataLayer);
}
