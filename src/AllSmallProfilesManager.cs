/*
 * Fills the row of small player profile widgets from the current game data, using the wide-screen
 * set or the normal set. Players take widgets in the enumeration order of the Players dictionary,
 * and unused widgets are hidden. In a normal game each widget is filled later, once the local
 * account's friend list arrives. In the AI tutorial or the tutorial it is filled at once with
 * friend buttons off.
 */
using UnityEngine;

public class AllSmallProfilesManager : zfMonoBehaviourSingleton<AllSmallProfilesManager>
{

    public SmallProfileIndependent[] SmallProfiles;
    public SmallProfileIndependent[] WideScreenSmallProfiles;



    public void UpdateData()
    {
        var gameData = GameHolder._.GetCurrentGameData();
        
        int profileIndex = 0;

        SmallProfileIndependent[] profiles = WideScreenScaleController._.IsWideScreen ? WideScreenSmallProfiles : SmallProfiles;
        
        foreach (var player in gameData.Data.Players.Values)
        {
            // If there are more players than widgets, the extra players are dropped. Returning
            // here skips the hide loop below, but every widget is in use by then.
            if (profileIndex >= profiles.Length)
                return;
            profiles[profileIndex].gameObject.SetActive(true);

            var playerId = player.Id;
            bool isOwn = gameData.LocalPlayers.Contains(playerId);

            if (gameData.Data.MetaGameInfos.GameType != ddNet.BaseLogic.BaseModel.GameType.KI_TUTORIAL 
                && !zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial)
            {
                // The callback needs its own copy of the index, because profileIndex has moved on
                // by the time Friends resolves.
                int index = profileIndex;
                ProfileRepo.Instance.Friends(AccountInformationHolder.Instance.Id)
                       .Done((infos) =>
                       {
                           //get the state
                           ddNet.BaseLogic.Profile.FriendInfo info;
                           infos.TryGetValue(player.Id, out info);

                           // With no friend entry for another player, the add button shows. With
                           // an entry not yet accepted by the local user (AcceptedSelf false),
                           // showAdd is false and showRequest is true.
                           bool showAdd = (info == null && player.Id != ProfileManagerBase.Instance.myID);
                           bool showRequest = !showAdd && info != null && !info.AcceptedSelf;

                           //init the profile
                           profiles[index].Init(false, false,
                               player.Id,
                               player.Name,
                               player.ImageUrl,
                               isOwn, showAdd, showRequest);
                       });
            }
            else
            {
                // The first flag marks AI-controlled players. Every profile here is treated as own
                // and shows no friend buttons.
                profiles[profileIndex].Init(gameData.AiPlayers.Contains(playerId), true,
                    player.Id,
                    player.Name,
                    player.ImageUrl,
                    true, false, false);
            }

            profileIndex++;
        }
        for (; profileIndex < profiles.Length; profileIndex++)
        {
            profiles[profileIndex].gameObject.SetActive(false);
        }
    }
}
