/*
 * Globe screen for level selection. Awake removes any GuiLevelSelection objects under it,
 * registers itself with GuiLocator and queues GuiStarted for the next frame.
 * InitiateLevelSelection then builds one GuiLocationMarker per level from
 * LevelSelector.Instance.level. Each marker is labelled by location with a target oil objective
 * and a fixed difficulty, anchored to the level transform, and given its loop index as id. The
 * advisor setters only write labels, and OnMainMenuClicked leaves the network session and loads
 * the main menu.
 */
using UnityEngine;
using System;

namespace NGUI
{
    public class GuiLevelSelectGlobe : MonoBehaviour, IGuiLevelSelectGlobe
    {
        [SerializeField]
        private GuiLevelSelection levelSelectionPrefab;

        [SerializeField]
        private GuiLocationMarker locationMarkerPrefab;

        [SerializeField]
        private GameObject locationMarkers;

        [SerializeField]
        private UILabel labelAdvisorHeadline;
        [SerializeField]
        private UILabel labelAdvisorTitle;
        [SerializeField]
        private UILabel labelAdvisorText;


        private void Awake()
        {
            // By default GetComponentsInChildren includes this object and skips inactive children;
            // Destroy takes effect at the end of the frame.
            GuiLevelSelection[] levelSelections = GetComponentsInChildren<GuiLevelSelection>();
            foreach (var levelSelection in levelSelections)
            {
                Destroy(levelSelection.gameObject);
            }

            // Registration comes before the event is queued, so code reacting to GuiStarted can
            // already reach this globe through GuiLocator.
            GuiLocator.Provide(this);

            SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEventNextFrame(EventManager.Event.GuiStarted);
        }

        private void Start()
        {
            
        }

        private void Update()
        {

        }

        public IGuiLocationMarker[] InitiateLevelSelection(uint count)
        {
            Debug.Log("InitiateLevelSelection " + count);
            // count must not exceed the length of LevelSelector.Instance.level, because the loop
            // indexes it directly.
            IGuiLocationMarker[] markers = new IGuiLocationMarker[count];

            for (int i = 0; i < count; ++i)
            {
                SelectableLevel level = LevelSelector.Instance.level[i];
                GuiLocationMarker newMarker = NGUITools.AddChild(locationMarkers, locationMarkerPrefab.gameObject).GetComponent<GuiLocationMarker>();

                // The difficulty is fixed per location: NorthSea and Qatar are medium, WestAfrica
                // and GulfOfMexico hard, FifthLocation easy. In the objective, @AMOUNT@ becomes
                // the converted targetOilAmount. Any other location keeps the prefab's labels.
                switch (level.settings.location)
                {
                    case Location.NorthSea:
                        newMarker.SetLocationText(GUIString.NorthSea);
                        newMarker.SetObjectiveAndDifficultyText(
                            GUIString.TargetOilObjectiveDescription.Replace("@AMOUNT@",
                                LannevoIntToStringConverter.IntToString(level.settings.targetOilAmount)),
                            GUIString.LevelDifficultyMedium);
                        break;
                    case Location.Qatar:
                        newMarker.SetLocationText(GUIString.Qatar);
                        newMarker.SetObjectiveAndDifficultyText(
                            GUIString.TargetOilObjectiveDescription.Replace("@AMOUNT@",
                                LannevoIntToStringConverter.IntToString(level.settings.targetOilAmount)),
                            GUIString.LevelDifficultyMedium);
                        break;
                    case Location.WestAfrica:
                        newMarker.SetLocationText(GUIString.WestAfrica);
                        newMarker.SetObjectiveAndDifficultyText(
                            GUIString.TargetOilObjectiveDescription.Replace("@AMOUNT@",
                                LannevoIntToStringConverter.IntToString(level.settings.targetOilAmount)),
                            GUIString.LevelDifficultyHard);
                        break;
                    case Location.GulfOfMexico:
                        newMarker.SetLocationText(GUIString.GulfOfMexico);
                        newMarker.SetObjectiveAndDifficultyText(
                            GUIString.TargetOilObjectiveDescription.Replace("@AMOUNT@",
                                LannevoIntToStringConverter.IntToString(level.settings.targetOilAmount)),
                            GUIString.LevelDifficultyHard);
                        break;
                    case Location.FifthLocation:
                        newMarker.SetLocationText(GUIString.FifthLocation);
                        newMarker.SetObjectiveAndDifficultyText(
                            GUIString.TargetOilObjectiveDescription.Replace("@AMOUNT@", 
                                LannevoIntToStringConverter.IntToString(level.settings.targetOilAmount)), 
                            GUIString.LevelDifficultyEasy);
                        break;
                }

                newMarker.SetLocationWorldTransform(level.transform);
                // The id equals the index in both the returned array and the level array, and the
                // start callback receives this value.
                newMarker.id = i;

                markers[i] = newMarker;
            }

            return markers;
        }

        public void SetAdvisorText(string text)
        {
            labelAdvisorText.text = text;
        }

        public void SetAdvisorHeadline(string headline)
        {
            labelAdvisorHeadline.text = headline;
        }

        public void SetAdvisorTitle(string title)
        {
            labelAdvisorTitle.text = title;
        }

        public void DestroyGUI()
        {
        }

        public void OnMainMenuClicked()
        {
            // Disconnects from Photon before loading the main menu.
            PhotonNetwork.Disconnect();
            SingletonInstantiatingMonoBehaviour<LoadingController>.Instance.LoadLevel(LevelNames.MainMenu, false, true, 1);
        }

    }
}
