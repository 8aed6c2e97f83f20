/*
 * End-of-game results form. Init localises the labels, adds one cloned ResulElementPanel per entry
 * from GetGameResult, and configures the Play Again button from the current game result. The
 * result subscription decides whether Play Again means next level or retry. On the last level's
 * scene it also listens to the multiplayer connection, hiding the button or turning it into a
 * survival-mode button. The trailing block then either adds the SyranexTrial2 listener at level 2
 * or replaces all listeners with onPlayAgainButton.
 */
using ExampleProject.DTO;
using ExampleProject.UI;
using ExampleProject.Data;
using ExampleProject.Enums;
using ExampleProject.Interfaces;
using ExampleProject.Misc;
using ExampleProject.UIForms.InGameElement;
using System;
using UnityEngine;
using UnityEngine.UI;
using EasyStartPack.HelperClasses;
using ExampleProject.Nodes;
using EasyStartPack.NodeSystem;

namespace ExampleProject.UIForms
{
    public class InGame : Base
	{
        public Button PlayAgainButton;
        public Button MainMenuButton;
		public ResulElementPanel exampleResultElement;
		public Transform buttonPanels;
        public Transform descriptionPanel;

        public Text RewardsText;
        public Text CaptionLabel;
        public Text CountLabel;
        public Text MultiplierLabel;
        public Text TotalLabel;

        private Action onSurvivalModeButton;

        internal void Init(iLocalizator localizator, GameSettings gameSettings, iGameProgressAggregator gameProgressAggregator, ImagesBank imageBank, Action<bool> onPlayAgainButton, Action onMainMenuButton, Action onSurvivalModeButton, Fresh<ConnectState> MultiplayerConnectState)
		{
			localizator.Localize(MainMenuButton, EnumsLocalized.Buttons.MainMenu);

			localizator.Localize(CaptionLabel, EnumsLocalized.Texts.Caption);
			localizator.Localize(CountLabel, EnumsLocalized.Texts.Count);
			localizator.Localize(MultiplierLabel, EnumsLocalized.Texts.Multiplier);
			localizator.Localize(TotalLabel, EnumsLocalized.Texts.Total);
			localizator.Localize(RewardsText, EnumsLocalized.Texts.Rewards);

			MainMenuButton.onClick.AddListener(() =>
			{
				onMainMenuButton();
			});

			// The template is activated so its clones start active; it is hidden again after the
			// loop.
			exampleResultElement.gameObject.SetActive(true);

			#region evaluating game result

			var gameResult = gameProgressAggregator.GetGameResult(gameSettings);

			// The button panel is moved out of the results container while rows are cloned and put
			// back afterwards, which places it after all the rows.
			buttonPanels.transform.SetParent(buttonPanels.transform.parent.parent);

			if (gameResult.Length >= 0)
			{
				for (int i = 0; i < gameResult.Length; i++)
				{
					var newElement = Instantiate(exampleResultElement) as ResulElementPanel;
					newElement.transform.SetParent(exampleResultElement.transform.parent);
					newElement.Init(gameResult[i], localizator, imageBank, gameSettings);
					// Reset after reparenting, since SetParent keeps world scale.
					newElement.transform.localScale =new Vector3(1,1,1);
				}
			}


			buttonPanels.transform.SetParent(exampleResultElement.transform.parent);
			exampleResultElement.gameObject.SetActive(false);
			#region play button

			bool playAgainStartsNextLevel = false;
			bool playAgainStartsSurvival = false;

			gameProgressAggregator.GetCurrentGameResult().Get(PlayAgainButton, (GameResults result) =>
				{
                    // Only LevelCompleted makes Play Again advance; any other result means a
                    // retry.
                    playAgainStartsNextLevel = result == GameResults.LevelCompleted;

                    var gameplayNode = NodesController.GetExistingNode<GamePlayNode>();
                    gameplayNode.SetCurrentGameResults(result);

                    var descriptionText = descriptionPanel.GetComponentInChildren<Text>();
					localizator.Localize(descriptionText, playAgainStartsNextLevel ? EnumsLocalized.Texts.GameDescriptionNextLevel : EnumsLocalized.Texts.GameDescriptionContinue);

					localizator.Localize(PlayAgainButton, playAgainStartsNextLevel? EnumsLocalized.Buttons.PlayAgainNextLevel: EnumsLocalized.Buttons.PlayAgain);
                    // Only a completed level whose loaded scene is the last entry of GameLevels
                    // reaches the connection check.
                    if(playAgainStartsNextLevel && Application.loadedLevelName == gameSettings.GameLevels[gameSettings.GameLevels.Length - 1].SceneName)
                    {
                        MultiplayerConnectState.Get(this, (ConnectState state) => 
                            {
                                if(state == ConnectState.Connected)
                                {
                                    // Connected hides Play Again, while Disconnect relabels it and
                                    // replaces its listeners with survival mode.
                                    PlayAgainButton.gameObject.SetActive(false);
                                }
                                if(state == ConnectState.Disconnect)
                                {
                                    localizator.Localize(PlayAgainButton, EnumsLocalized.Buttons.SurvivalMode);
                                    // The last level has no next one: survival takes the button's place.
                                    playAgainStartsSurvival = true;
                                    // Clears earlier listeners so a click starts survival mode
                                    // alone.
                                    PlayAgainButton.onClick.RemoveAllListeners();
                                    PlayAgainButton.onClick.AddListener(() => 
                                        {
                                            onSurvivalModeButton();
                                        });
                                }
                            });
                    }
				});
			#endregion
            // Reads the flags as the subscription above has left them. At level 2, with a
            // completed level and both SyranexTrial2 checks failing, TriLast is added alongside
            // existing listeners. Otherwise, unless survival was set, all listeners are replaced.
            if(NodesController.GetExistingNode<GamePlayNode>().LevelNumber == 2 &&   playAgainStartsNextLevel && !SyranexTrial2.instance.CheckIsPaid() && !SyranexTrial2.instance.CheckIsMember())
            {
                PlayAgainButton.onClick.AddListener(() =>
                    {
                        SyranexTrial2.instance.TriLast(false, false);
                    });
            }
            else if (!playAgainStartsSurvival)
            {
                PlayAgainButton.onClick.RemoveAllListeners();
                PlayAgainButton.onClick.AddListener(() =>
                    {
                        // The lambda captures the variable, so the value passed is the flag as it
                        // stands at click time.
                        onPlayAgainButton(playAgainStartsNextLevel);
                    });
            }
			#endregion
		}

        void OnDestroy()
        {
            
        }
        
	}
}
