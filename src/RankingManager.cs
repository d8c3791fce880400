/*
 * Fills two fixed arrays of ranking rows, one from the top-10 list and one from the entries around
 * the user, and highlights the entry whose account matches ownID. BackClicked returns to the
 * profile menu.
 */
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using UnityEngine;

public class RankingManager : zfMonoBehaviourSingleton<RankingManager>
{
    public RankData[] Top10Ranks;
    public RankData[] CloseRanks;

    public void BackClicked()
    {
        zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.MenuToProfile(null);
    }

    /// <summary>
    /// Init only overwrites as many rows as there are entries, so Clear is needed to blank rows
    /// left over from an earlier list.
    /// </summary>
    public void Clear()
    {
        foreach (var rankData in Top10Ranks)
        {
            rankData.Clear();
        }
        foreach (var closeRank in CloseRanks)
        {
            closeRank.Clear();
        }
    }

    public void Init(List<RankingEntry> top10, List<RankingEntry> mySegment, Guid ownID)
    {
        for (int i = 0; i < Top10Ranks.Length; i++)
        {
            // A shorter list leaves the remaining rows untouched; for example, 3 entries fill rows
            // 0 to 2 and rows 3 to 9 keep their content.
            if (top10.Count <= i)
                break;
            var entry = top10[i];
            Top10Ranks[i].Init(entry.Rank, entry.EloScore, entry.DisplayName, entry.AccountId, entry.AccountId == ownID);
        }
        
        for (int i = 0; i < CloseRanks.Length; i++)
        {
            if (mySegment.Count <= i)
                break;
            var entry = mySegment[i];
            CloseRanks[i].Init(entry.Rank, entry.EloScore, entry.DisplayName, entry.AccountId, entry.AccountId == ownID);
        }
    }
}
