/*
 * Turns taps, drags and long presses on the minimap texture into world actions by casting a ray
 * through the minimap camera. A tap made while a unit is selected and shift is held sends that
 * unit to the hit point; any other gesture moves the tycoon camera there. Input is ignored until
 * GameStarted fires and while the drill mini game is in its lost-try-again state. Only one move
 * marker is shown at a time.
 */
using UnityEngine;

[RequireComponent(typeof(DragRecognizer))]
[RequireComponent(typeof(LongPressRecognizer))]
[RequireComponent(typeof(TapRecognizer))]
public class MiniMap : MonoBehaviour
{
    public enum Type
    {
        Overview = 1,
        Heatmap = 2
    }
    public UITexture minimapTexture;
    [SerializeField] UIWidget minimapWidget;
	[SerializeField] MiniMapUnitMoveMarker unitMoveToPrefab;
    public LayerMask colliderLayer;
    public RenderTexture miniMapRenderTexture;
    /// <summary>
    /// Set in Awake to the most recent instance rather than looked up.
    /// </summary>
    public static MiniMap instance;
    bool locked;
    Camera miniMapCamera;
    TycoonMovementController tycoonViewController;
    internal bool visible = true;
    bool gameStarted;
    private MiniMapUnitMoveMarker lastUnitMoveMarker;

    public float MapScreenBorderX = 11f;
    public float MapScreenBorderY = 10f;

    private void Awake()
    {
        instance = this;
    }

	void Start()
	{
		lastUnitMoveMarker = null;
        miniMapCamera = GameObject.FindGameObjectWithTag("MiniMapCamera").camera;
        EventManager.Instance.SubscribeTo(EventManager.Event.GameStarted, OnGameStarted);
        tycoonViewController = TycoonMovementController.Instance;
		DrillMiniGameController.get.GameEvent += MiniGameStateChanged;
		locked = false;
	}
	
    public void OnGameStarted()
    {
        gameStarted = true;
    }
    
    void OnDestroy()
    {
        if (EventManager.Present)
        {
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GameStarted, OnGameStarted);
        }
    }

    void OnTap(TapGesture gesture)
    {
        DoMinimapLogic(gesture.Position, false);
    }

    void OnDrag(DragGesture gesture)
    {
        DoMinimapLogic(gesture.Position, true);
    }

    void OnLongPress(LongPressGesture gesture)
    {
        DoMinimapLogic(gesture.Position, true);
    }    

    void DoMinimapLogic(Vector3 touchPosition, bool isDragging)
    {
        // Acts only when the hovered UI object is named "MapTexture".
        if ((locked == false) && (UICamera.hoveredObject != null) && (UICamera.hoveredObject.name == "MapTexture") && gameStarted)
        {
            // Converts NGUI units to screen pixels. The drawn width and height come from
            // drawingDimensions, while the origin is replaced by the fixed border offsets.
            float cs = 1f / minimapTexture.root.GetPixelSizeAdjustment(Screen.height);
            Vector4 regSize = minimapTexture.drawingDimensions * cs;
            regSize.x = MapScreenBorderX * cs;
            regSize.y = MapScreenBorderY * cs;


            // Gives viewport coordinates for the minimap camera. For example, with a scale of 1, a
            // touch 110 pixels past the border with a z of 200 maps to x 0.55.
            Vector2 pixelSize = new Vector2((touchPosition.x - regSize.x) / regSize.z,
                                            (touchPosition.y - regSize.y) / regSize.w);

            var ray = miniMapCamera.ViewportPointToRay(pixelSize);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 10000, colliderLayer.value))
            {
                // Only a tap, not a drag or a long press, can order a selected unit.
                if (LocalPlayer.Instance.unitController != null &&
                    LocalPlayer.Instance.unitController.selectedUnit != null &&
                    !isDragging)
                {
                    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                    {
                        // The unit keeps its own height and takes x and z from the hit.
                        LocalPlayer.Instance.unitController.selectedUnit.onTap(new Vector3(hit.point.x, LocalPlayer.Instance.unitController.selectedUnit.transform.position.y, hit.point.z));
                    }
                    else
                    {
						LocalPlayer.Instance.unitController.StopEffects();
                        tycoonViewController.SetTargetPosition(new Vector3(hit.point.x, 0, hit.point.z), isDragging);
                    }
                }
                else
                {
					if (LocalPlayer.Instance.unitController != null)
						LocalPlayer.Instance.unitController.StopEffects();
                    tycoonViewController.SetTargetPosition(new Vector3(hit.point.x, 0, hit.point.z), isDragging);
                }
            }
        }
    }

    /// <summary>
    /// The previous marker is told to remove itself before a new one is added. The position is
    /// relativeMapPos times the widget size, so (0.5, 0.25) on a 200 by 200 widget lands at (100,
    /// 50).
    /// </summary>
    public void SpawnUnitMoveMarker(Vector2 relativeMapPos)
    {
        if(lastUnitMoveMarker != null)
        {
            lastUnitMoveMarker.RemoveNow();
        }

        GameObject go = NGUITools.AddChild(minimapWidget.gameObject, unitMoveToPrefab.gameObject);
        lastUnitMoveMarker = go.GetComponent<MiniMapUnitMoveMarker>();

        go.transform.localPosition = new Vector3(minimapWidget.localSize.x * relativeMapPos.x, minimapWidget.localSize.y * relativeMapPos.y);
    }

	void MiniGameStateChanged (DrillMiniGameController.GameStateChange newGameState)
	{
		// Any state other than lost-try-again unlocks the minimap.
		if(newGameState == DrillMiniGameController.GameStateChange.GAME_LOST_TRY_AGAIN) {
			locked = true;
		}
		else {
			locked = false;
		}
	}
}
