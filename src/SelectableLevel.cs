/*
 * Represents one pickable location on the globe, attached to a marker GUI window by LevelSelector.
 * Each frame it shows or hides that window depending on whether the point faces the camera. When
 * the window's toggle turns on, it rotates, tilts and zooms the globe to the location and plays
 * its sound, voice and advisor text. After LevelHasBeenSelected, the window is hidden and Update
 * no longer acts.
 */
using UnityEngine;

public class SelectableLevel : MonoBehaviour {

    public LevelNames LevelName;
    public int LevelId;
    public float globeRotation;
    public float globeTilt;
    public RotateGlobeHorizontal GlobeHorizontalRotate;
    public RotateGlobeVertical GlobeVerticalRotate;
    public ZoomGlobe ZoomGlobeCamera;
    public RoomSettings settings;
    public IGuiLocationMarker LocationWindow;
    private IGuiLevelSelectGlobe guiGlobe;

    public AudioClip selectLocationSound;

    bool IsInteractive;

    bool visibleLastFrame;

    void Start() {
        IsInteractive = true;
        // Forward now points at the world origin, which UpdateButtonVisibility compares with the
        // camera's forward.
        transform.LookAt(Vector3.zero);
        guiGlobe = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiInGlobe;
        if( renderer != null )
        {
            // The object only marks a position, so its own mesh is hidden.
            renderer.enabled = false;
        }
    }

    void Update() {
        if (!IsInteractive) return;
        if (LocationWindow != null)
        {
            bool visible = UpdateButtonVisibility();
            // Hiding takes effect on the first frame that does not face the camera, while showing
            // waits for a second facing frame; the window is also shown only if it is selected.
            if (visibleLastFrame)
            {
                LocationWindow.CanBeVisible(visible && LocationWindow.IsSelected);
            }

            visibleLastFrame = visible;
        }
    }

    void OnMouseDown()
    {
        if (!IsInteractive) return;
    }

    private void OnToggleChanged(bool state)
    {
        // Only a toggle turning on acts here; turning it off changes nothing.
        if (state == true)
        {
            GlobeHorizontalRotate.GoToLocation(globeRotation);
            GlobeVerticalRotate.GoToLocation(globeTilt);
            ZoomGlobeCamera.AnimateToLocation();

            SingletonInstantiatingMonoBehaviour<SoundController>.Instance.menuSource.PlayOneShot(selectLocationSound);

            if( settings.location == Location.NorthSea )
            {
                AudioVoiceController.PlayVoice( VoiceMessages.LevelSelectNortSea );
                guiGlobe.SetAdvisorText( GUIString.LevelSelectAdvisorNorthSea );
            }
            else if( settings.location == Location.Qatar )
            {
                AudioVoiceController.PlayVoice( VoiceMessages.LevelSelectQatar );
                guiGlobe.SetAdvisorText( GUIString.LevelSelectAdvisorQatar );
            }
            else if( settings.location == Location.GulfOfMexico )
            {
                // Gulf of Mexico, West Africa and the fifth location set advisor text without a
                // voice line.
                guiGlobe.SetAdvisorText( GUIString.LevelSelectAdvisorGulfOfMexico );
            }
            else if( settings.location == Location.WestAfrica )
            {
                guiGlobe.SetAdvisorText( GUIString.LevelSelectAdvisorWestAfrica );
            }
            else if( settings.location == Location.FifthLocation )
            {
                guiGlobe.SetAdvisorText( GUIString.LevelSelectAdvisorFifthLocation);
            }
            else
            {
                Debug.LogWarning( "Missing AudioVoiceController for settings.location:" + settings.location );
            }
        }
    }

    bool UpdateButtonVisibility()
    {
        // determine angle between our forward vector and the camera's forward vector
        Debug.DrawLine(transform.position, transform.position + (transform.forward * 50), Color.white, 1);
        Vector3 camForward = Camera.main.transform.forward;
        Vector3 toNorthSeaForward = transform.forward;
        // Both vectors are unit length, so the dot product is the cosine; above 0.25 means the
        // angle is under about 75.5 degrees.
        float angle = Vector3.Dot(camForward, toNorthSeaForward);
        const float cosAngleSouthEastAsiaHeight = 0.25f;
        return angle > cosAngleSouthEastAsiaHeight;
    }


    public void SetLocationWindow(IGuiLocationMarker rasBtn)
    {
        LocationWindow = rasBtn;
        // Registering OnToggleChanged here links the window's toggle to the globe animation.
        LocationWindow.SetOnToggleChanged(OnToggleChanged);
    }

    public void LevelHasBeenSelected()
    {
        if (LocationWindow != null)
        {
            LocationWindow.CanBeVisible(false);
        }
        // Update now returns early, so the window stays hidden while loading.
        IsInteractive = false;
    }
}
