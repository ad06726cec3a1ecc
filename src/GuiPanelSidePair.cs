/// <summary>
/// Pairs a panel with a side flag that defaults to false.
/// </summary>
public class GuiPanelSidePair
{
	public IGuiPanel guiPanel;

	public bool leftOrRight;

	public GuiPanelSidePair(IGuiPanel guiPanel, bool leftOrRight = false)
	{
		this.guiPanel = guiPanel;
		this.leftOrRight = leftOrRight;
	}
}
