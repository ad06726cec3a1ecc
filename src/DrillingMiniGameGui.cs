/*
 * Shows and hides a drilling mini-game overlay. Show activates the panel and spawns a fresh
 * DrillGameGUI prefab from Resources, and Hide destroys that copy again. The proceed button is
 * taken from each spawned copy, so OnDrillingGameComplete has to be set after Show. A static
 * knowledge-base flag on DrillGameController is raised by the knowledge-base button and cleared in
 * Update, and it blocks the tutorial video while it is up.
 */
using UnityEngine;

public class DrillingMiniGameGui : MonoBehaviour, IDrillingGameGui
{ 	
	[SerializeField] private UIPanel panel;
	[SerializeField] private GameObject closeGameButton;

	public DrillGameGUI drillGameGUI
	{
		get
		{
			return mDrillGameGUI;
		}
	}	

	[SerializeField] private UIButton knowledgeBaseButton;

	private UIButton buttonProceedClicked;
	private ButtonClickedDelegate onDrillingGameComplete;
	
	private GameObject spawnedGUI;
	private DrillGameGUI mDrillGameGUI;	

	private EventDelegate knowledgeBaseDelegate;
	private EventDelegate tutorialVideoDelegate;

	private void Awake()
	{	
		// Both delegates are built once and reused, so Show and Hide add and remove the same
		// instances.
		knowledgeBaseDelegate = new EventDelegate(KnowledgeBaseButtonPushed);
		tutorialVideoDelegate = new EventDelegate(PlayTutorialVideoButtonPushed);
	}

	private void Start()
	{
		// Starts hidden and inactive; Show undoes each of these three steps.
		panel.enabled = false;
		panel.alpha = 0f;
		gameObject.SetActive(false);
	}
	
	private void Update()
	{
		// Clears the flag once GuiKnowledgeBase no longer reports showing, which lets the tutorial
		// video button play again.
		if(DrillGameController.isShowingKnowledgeBase && !SingletonMonoBehaviour<GuiKnowledgeBase>.Instance.isShowing)
		{
			DrillGameController.isShowingKnowledgeBase = false;
		}
	}
	
	#region IDrillingGameGui Members
	
	public ButtonClickedDelegate OnDrillingGameComplete
	{
		get { return onDrillingGameComplete; }
		set
		{
			onDrillingGameComplete = value;
			// Clearing first keeps a single completion handler; buttonProceedClicked is null until
			// Show has run.
			buttonProceedClicked.onClick.Clear();
			buttonProceedClicked.onClick.Add(new EventDelegate(new EventDelegate.Callback(value)));
		}
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		panel.alpha = 1f;
		panel.enabled = true;
		closeGameButton.SetActive(true);

		//	Create the GUI
		spawnedGUI = NGUITools.AddChild(gameObject, Resources.Load("DrillGameGUI") as GameObject);
		mDrillGameGUI = spawnedGUI.GetComponent<DrillGameGUI>();
		buttonProceedClicked = mDrillGameGUI.minigamePlayerGUI.miniGameEndGUI.acceptResultButton;
		mDrillGameGUI.videoButton.onClick.Add(tutorialVideoDelegate);
		knowledgeBaseButton.onClick.Add(knowledgeBaseDelegate);
	}
	
	public void Hide()
	{
		closeGameButton.SetActive(false);
		gameObject.SetActive(false);
		panel.alpha = 0f;
		panel.enabled = false;

		DestroyImmediate(spawnedGUI);

		if (mDrillGameGUI != null)
		{
			mDrillGameGUI.videoButton.onClick.Remove(tutorialVideoDelegate);
		}

		knowledgeBaseButton.onClick.Remove(knowledgeBaseDelegate);
	}

	#endregion

	public void CloseButtonPushed()
	{
		DrillMiniGameController.get.ForceQuit();
	}

	void PlayTutorialVideoButtonPushed()
	{
		if(!DrillGameController.isShowingKnowledgeBase)
			SingletonInstantiatingMonoBehaviour<VideoPlayer>.Instance.PlayVideo(Local.GetVideo("Drilling"), null);
	}

	void KnowledgeBaseButtonPushed()
	{
		DrillGameController.isShowingKnowledgeBase = true;
	}
}
