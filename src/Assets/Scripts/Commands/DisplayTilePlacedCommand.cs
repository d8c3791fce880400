/*
 * Animates a player placing a tile from their storage onto their map. The chain switches to the
 * player, uses the die, plays the place-tile indicator, removes the tile from its storage slot and
 * places it at the target map position. The target field's colour then decides the ending: a
 * TanToQuestion field also adds knowledge for that tile id before the promise resolves, and any
 * other field resolves straight away. Each step waits on the previous promise, so Execute's
 * promise covers the full sequence.
 */
using ddNet.Logic.BVB.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayTilePlacedCommand : ICommand
    {
        public DisplayTilePlacedCommand(Guid playerId,int tileId,int tilestorageindex, int targetpos, int dieIndex)
        {
            PlayerId = playerId;
            TileId = tileId;
            Tilestorageindex = tilestorageindex;
            Targetpos = targetpos;
            DieIndex = dieIndex;
        }

        Guid PlayerId { get; set; }

        int TileId { get; set; }

        int Tilestorageindex { get; set; }

        int Targetpos { get; set; }

        int DieIndex { get; set; }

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

        private void DoExecute(Promises.Deferred<Exception> def)
        {
            // currentGame is captured once and read again inside the inner callbacks, including
            // after PlaceTile has finished.
            Game currentGame = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;

            PlayerInfoController._.SwitchToPlayer(PlayerId, currentGame).Done(delegate
             {
                 Player3DSpaceDataManager._.UseDice(DieIndex).Done(delegate
                                        {
                                            ActionIndicationController._.PlayAction(InteractionState.PlaceTile).Done(delegate
                                                              {
                                                                  // The tile leaves storage before it appears on the
                                                                  // map, and both happen after the die and indicator
                                                                  // animations.
                                                                  PlayerTileStorageManager._.RemoveTile(Tilestorageindex).Done(delegate
                                                                 {
                                                                     // The player object is looked up in the game by
                                                                     // PlayerId and passed to PlaceTile together with the
                                                                     // target position and the tile id.
                                                                     MapGenerator._.PlaceTile(Targetpos, currentGame.Players[PlayerId], TileId).Done(delegate
                                                                                              {
                                                                                                  // The field is read after PlaceTile completes, from
                                                                                                  // the same player's map at Targetpos; only
                                                                                                  // TanToQuestion triggers the extra step.
                                                                                                  if(currentGame.Players[PlayerId].Map.Fields[Targetpos].FieldColor == FieldColor.TanToQuestion)
                                                                                                  {
                                                                                                      // On this branch the resolve waits for the knowledge
                                                                                                      // animation; with any other colour the else branch
                                                                                                      // resolves at once.
                                                                                                      PlayerKnowledgeManager._.AddKnowledge(TileId, currentGame.Players[PlayerId]).Done(delegate
                                                                                                                                                       {
                                                                                                                                                           def.Resolve();
                                                                                                                                                       });
                                                                                                  }
                                                                                                  else
                                                                                                  {
                                                                                                       def.Resolve();
                                                                                                  }
                                                                                              });
                                                                 });
                                                              });
                                        });
             });
        }


        public string MessageAsString()
        {
            return string.Empty;
        }
    }
} 
