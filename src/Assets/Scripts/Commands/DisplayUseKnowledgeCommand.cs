/*
 * Highlights a knowledge item that a player uses. The view switches to the player, the knowledge
 * manager then highlights the given knowledge id for that player, and Execute's promise resolves
 * when the highlight's promise completes.
 */
using ddNet.Logic.BVB.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayUseKnowledgeCommand : ICommand
    {
        public DisplayUseKnowledgeCommand(Guid playerId, int knowledgeId)
        {
            PlayerId = playerId;
            KnowledgeId = knowledgeId;
        }

        Guid PlayerId { get; set; }
        int KnowledgeId { get; set; }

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
            Game currentGame = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
            PlayerInfoController._.SwitchToPlayer(PlayerId, currentGame).Done(delegate
                  {
                      // Both the knowledge id and PlayerId go to HighlightKnowledge; no die or
                      // action indicator is involved.
                      PlayerKnowledgeManager._.HighlightKnowledge(KnowledgeId, PlayerId).Done(delegate
                                             {
                                                 def.Resolve();
                                             });
                  });
        }


        public string MessageAsString()
        {
            return string.Empty;
        }
    }
} 
