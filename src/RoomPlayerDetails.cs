/*
 * One slot in a network room lobby. It shows a player or AI name, colour, ready toggle and crown,
 * and lets the user cycle the slot through AI difficulties. Each cycle step is reported to
 * NetworkRoom. ReceiveNetworkUpdateAi and UpdateColorButton pull state back from the slot's
 * PlayerContainer, and ClearFields returns the slot to its empty look and drops that container.
 */
using System.Diagnostics;
using UnityEngine;

public class RoomPlayerDetails : MonoBehaviour {
	private const string EmptySlotBackgroundSpriteName = "mainmenu_btn_bg_medium";
	private const string NonEmptySlotBackgroundSpriteName = "mainmenu_btn_bg_medium_teamcolor_sd";

	private static readonly Color32 EmptySlotTextColour = new Color32(0, 77, 113, 255);

	internal bool isAi = false;
	public AiPlayer.Difficulty aiDifficulty;
	public PlayerContainer playerholder;
	public string playerName;

	public int buttonIndex;
	public UIButton button;
	public UILabel label;
	public UIToggle readyToggle;
	public UISprite crownSprite;
	[SerializeField] private Color color;
	[SerializeField]
	private UISprite playerColourSprite;

	private void Awake() {
	}

	public void CycleAiDifficulty() {
		string aiName = AiPlayer.GetName(buttonIndex);
		// The uid comes from the AI name without difficulty, so adding and removing the AI in this
		// slot use the same id.
		int aiUid = NetworkConnect.GetUid(aiName);

		UnityEngine.Debug.Log("CycleAiDifficulty isAi:'" + isAi + "' buttonIndex:'" + buttonIndex + "' aiName:'" + aiName + "' aiUid:'" + aiUid + "'");

		if (isAi) {

			int newItem = (int)aiDifficulty;
			newItem++;

			// Example: integer value 1 becomes 2 and stays an AI. Value 2 becomes 3, fails this
			// check, and the AI is removed and the slot cleared.
			if (newItem < 3) {
				newItem = newItem % 3;
				aiDifficulty = (AiPlayer.Difficulty)newItem;
				playerName = AiPlayer.GetName(buttonIndex, aiDifficulty);
				label.text = playerName;
				label.color = Color.white;
				SingletonMonoBehaviour<NetworkRoom>.Instance.OnAiPlayerChangedDifficulty(playerholder.index, aiDifficulty);
			} else {
				aiDifficulty = AiPlayer.Difficulty.None;
				SingletonMonoBehaviour<NetworkRoom>.Instance.RemoveAiPlayer(buttonIndex, aiUid);
				ClearFields();
			}
		} else {
			// A slot not yet marked as AI becomes an easy AI with a colour from GuiColorPicker and
			// is announced to NetworkRoom.
			aiDifficulty = AiPlayer.Difficulty.DifficultyEasy;
			playerName = AiPlayer.GetName(buttonIndex, aiDifficulty);
			label.text = playerName;
			label.color = Color.white;
			isAi = true;
			int randomColor = SingletonInstantiatingMonoBehaviour<GuiColorPicker>.Instance.GetRandomAvailableColor(false, true);

			SingletonMonoBehaviour<NetworkRoom>.Instance.AddAi(buttonIndex, aiUid, randomColor, aiDifficulty);
		}
		UnityEngine.Debug.Log(" " + aiDifficulty + " " + label.text);
	}

	public void ReceiveNetworkUpdateAi() {
		// Needs playerholder to be set; isAi follows from the difficulty, so None means the slot
		// is not an AI.
		aiDifficulty = playerholder.aiDifficulty;
		label.text = AiPlayer.GetName(buttonIndex, aiDifficulty);
		label.color = Color.white;
        isAi = playerholder.aiDifficulty != AiPlayer.Difficulty.None;
	}

	public void UpdateColorButton() {
		// playerColorIndex must be a valid index into the controller's availableColors.
		color = SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance.availableColors[playerholder.playerColorIndex].primaryColor;
		playerColourSprite.alpha = 1;
		playerColourSprite.color = color;
		playerColourSprite.spriteName = NonEmptySlotBackgroundSpriteName;
	}

	public void ClearFields() {
		playerName = string.Empty;
		label.text = GUIString.PlayerOrAISlot;
		label.color = EmptySlotTextColour;

		// Without a ready toggle, only the name and label are reset; the AI state, sprite and
		// container stay as they are.
		if (readyToggle == null) {
			return;
		}

		readyToggle.collider.enabled = false;
		// Listeners are removed before the value is set, so switching it off reaches none of the
		// old handlers.
		readyToggle.onChange.Clear();
		readyToggle.value = false;

		playerColourSprite.color = Color.white;
		playerColourSprite.spriteName = EmptySlotBackgroundSpriteName;

		crownSprite.enabled = false;
		aiDifficulty = AiPlayer.Difficulty.None;
		isAi = false;
		playerholder = null;
	}

	public override string ToString() {
		string s = base.ToString();
		s += playerName + ", ";
		s += label.text + ", ";
		s += readyToggle.value + ", ";
		s += color + ", ";
		s += playerColourSprite.color + ", ";
		s += playerholder + ".";
		return s;
	}
}
