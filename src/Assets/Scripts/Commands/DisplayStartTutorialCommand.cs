/*
 * Sets up and starts a local tutorial game against two computer players. StartTutorial creates
 * fresh ids and builds a tutorial-type game through GameLogicController. It then registers that
 * game as current, fills in avatars, and swaps the menu for the main game screen. Once the game
 * screen has initialised, the start transition, HUD update and start animation run in turn. Only
 * then is the game started, the first tutorial step shown and the deferred resolved, so Execute's
 * promise covers the whole start-up sequence.
 */
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.MatchMaking;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class DisplayStartTutorialCommand : ICommand
    {
        public DisplayStartTutorialCommand(int tutorialIndex)
        {
            TutorialIndex = tutorialIndex;
        }


        int TutorialIndex { get; set; }
        
        public Promises.Promise<Exception> Execute()
        {
            var def = new Promises.Deferred<Exception>();
            try
            {
                DoExecute(def);
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }
        
        /// <summary>
        /// The deferred is resolved by StartTutorial once the game has started after the start
        /// animations, or rejected when the setup throws.
        /// </summary>
        private void DoExecute(Promises.Deferred<Exception> def)
        {
            try
            {
                StartTutorial(TutorialIndex, def);
            }
            catch (Exception ex)
            {
                def.Reject(ex); 
            }
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        private void StartTutorial(int Index,Promises.Deferred<Exception> def)
        {
            // Each run makes a new game id and new ids for all three players, so a restarted
            // tutorial writes a new entry in Games rather than overwriting an earlier one.
            var gameId = Guid.NewGuid();
            var localPlayerId = Guid.NewGuid();
            var aiPlayerId = Guid.NewGuid();
            var aiPlayerId2 = Guid.NewGuid();

            // GetString returns an empty string when the key is missing, so both a missing and an
            // empty profile name fall back to the localized local player name.
            var playername = PlayerPrefs.GetString("ProfileName");
            if (playername == string.Empty)
            {
                playername = ScriptLocalization.Get("Local Player");
            }

            // The list order is the local player first, then the two computer players.
            var playersIdName = new List<PlayerIdNamePic>() { new PlayerIdNamePic() { Id = localPlayerId, Name = playername },
                                                                            new PlayerIdNamePic(){ Id = aiPlayerId, Name = ScriptLocalization.Get("TutorialNameA") },
                                                                            new PlayerIdNamePic(){ Id = aiPlayerId2, Name = ScriptLocalization.Get("TutorialNameB") }};
            // For the last argument, tutorials 0 and 1 pass 10 and every higher index passes 25;
            // for example, Index 2 gives 25.
            GameHolderBase<Game, Player, Statistics>.Instance.Games[gameId] = new GameData<Game, Player, Statistics>()
            {
                Data = GameLogicController.CreateNewGame(GameType.TUTORIAL, gameId, 900 * 1000, playersIdName, SetupRule.STD, Index < 2 ? 10 : 25),
                IsLocal = true,
                AiPlayers = new System.Collections.Generic.List<System.Guid>(),
                LocalPlayers = new System.Collections.Generic.List<System.Guid>()
            };

            AIHolder.Instance.SelectedAIIndex[1] = 0;

            // Both lists start empty in the initializer and are filled here with one local player
            // and two computer players.
            GameHolderBase<Game, Player, Statistics>.Instance.Games[gameId].LocalPlayers.Add(localPlayerId);
            GameHolderBase<Game, Player, Statistics>.Instance.Games[gameId].AiPlayers.Add(aiPlayerId);
            GameHolderBase<Game, Player, Statistics>.Instance.Games[gameId].AiPlayers.Add(aiPlayerId2);

            Game currentGameData = GameHolderBase<Game, Player, Statistics>.Instance.Games[gameId].Data;
            currentGameData.CurrentPlayer = localPlayerId;

            // NetworkGameInfos is created, carrying the current bundle version, only when
            // CreateNewGame left it null; an existing value is kept.
            if (GameHolderBase<Game, Player, Statistics>.Instance.Games[gameId].Data.NetworkGameInfos == null)
            {
                GameHolderBase<Game, Player, Statistics>.Instance.Games[gameId].Data.NetworkGameInfos = new NetworkGameInfos()
                {
                    Version = LPManager._.CurrentBundleVersion
                };
            }

            GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid = gameId;

            currentGameData.Players[aiPlayerId].ImageUrl = "bvb_tut_1";
            currentGameData.Players[aiPlayerId2].ImageUrl = "bvb_tut_2";
            // The local avatar comes from the saved profile image, or from the game prefix
            // followed by _STD when none is saved.
            currentGameData.Players[localPlayerId].ImageUrl = PlayerPrefs.GetString("ProfileImage", ddNetIdentityManager._.GamePrefix + "_STD");

            // The extra backgrounds are hidden only when the MenuManager has them; the menu itself
            // is then deactivated and the game screen activated.
            if (((MenuManager)MenuScreenManagerBase<Game, Player, Statistics>.Instance).AdditionalBackgrounds != null)
                ((MenuManager)MenuScreenManagerBase<Game, Player, Statistics>.Instance).AdditionalBackgrounds.SetActive(false);
            MenuScreenManagerBase<Game, Player, Statistics>.Instance.gameObject.SetActive(false);
            MainGameScreenManager.Instance.gameObject.SetActive(true);

            MainGameScreenManager._.Tutorial = Index;
            MainGameScreenManager._.TutorialStep = 0;

            MainGameScreenManager.Instance.InitGameScreen(false, true, gameId).Done(delegate
            {
                zfTransitionQueueManager.Instance.Play("PlayStart", delegate
                {
                    // VersusAnimation is started without waiting on it, so the HUD update runs
                    // alongside it.
                    VersusAnimation._.Play();
                    MainGameScreenManager.Instance.UpdateHUDInfos(true).Done(delegate
                    {
                        // When no seating order exists, a fallback is built from the first and
                        // last keys of Players, so it holds two entries.
                        if (currentGameData.PlayerGuidsSorted == null || currentGameData.PlayerGuidsSorted.Count == 0)
                        {
                            currentGameData.PlayerGuidsSorted = new List<Guid>();
                            currentGameData.PlayerGuidsSorted.Add(currentGameData.Players.First().Key);
                            currentGameData.PlayerGuidsSorted.Add(currentGameData.Players.Last().Key);
                        }

                        // The start animation receives the players in seating order.
                        var list = new List<IBasePlayerBase>();
                        foreach (var item in currentGameData.PlayerGuidsSorted)
                        {
                            list.Add(currentGameData.Players[item]);
                        }

                        GameOverlaysManager.Instance.DoStartAnimation(list).Done(delegate
                        {
                            // The computer seats are made here, on the main thread, before their
                            // first move asks for them on a worker thread.
                            foreach (var ai in GameHolderBase<Game, Player, Statistics>.Instance.Games[gameId].AiPlayers) AIHolder.Instance.SelectedAI(currentGameData.PlayerGuidsSorted.IndexOf(ai));
                            // The game starts only after the start animation's promise completes;
                            // reloading is then cleared and the tutorial advanced before the
                            // deferred resolves.
                            Assets.Scripts.Bridges.GameControllerBridge.StartGame(currentGameData, MessageManager.Instance);
                            MainGameScreenManager._.Reloading = false;
                            MainGameScreenManager._.AdvanceTutorial();
                            def.Resolve();
                        });
                    });
                });
            });
        }
    }



}
