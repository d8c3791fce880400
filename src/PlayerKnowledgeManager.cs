/*
 * Shows up to six collected knowledge tiles of one player as sprites, one renderer slot per entry
 * in CollectedKnowledge order. Each entry's sprite comes from Prefabholder.Tiles2D at the
 * knowledge id plus 21. UpdateData sets the slots instantly, while ShowKnowledge, AddKnowledge and
 * HideKnowledge animate them with the same resting scale of 6. HighlightKnowledge lifts one slot
 * and returns a promise that resolves when the lift is over.
 */
using UnityEngine;

public class PlayerKnowledgeManager : zfMonoBehaviourSingleton<PlayerKnowledgeManager>
{
    /// <summary>
    /// Needs at least six entries, since every method indexes slots 0 to 5 directly.
    /// </summary>
    [SerializeField]
    private SpriteRenderer[] knowledgeSpriteRenderers;

    /// <summary>
    /// Sets the state with no animation: collected entries at scale 6 and the rest shrunk to zero
    /// and deactivated. Entries past the sixth are ignored.
    /// </summary>
    public void UpdateData(ddNet.Logic.BVB.Model.Player player)
    {
        for (int i = 0; i < 6; ++i)
        {
            if (player.CollectedKnowledge.Count <= i)
            {
                knowledgeSpriteRenderers[i].transform.localScale = Vector3.zero;
                knowledgeSpriteRenderers[i].gameObject.SetActive(false);
            }
            else
            {
                knowledgeSpriteRenderers[i].gameObject.SetActive(true);
                knowledgeSpriteRenderers[i].transform.localScale = Vector3.one * 6;

                // A knowledge id of 3, for example, selects Tiles2D[24], and the same number is
                // passed to the tile button.
                knowledgeSpriteRenderers[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.Tiles2D[player.CollectedKnowledge[i] + 21];

                knowledgeSpriteRenderers[i].GetComponent<TileInfoButton>().Setup(player.CollectedKnowledge[i] + 21);
            }
        }
    }

    /// <summary>
    /// Animates every slot whose entry plus 21 equals tileID, popping it from zero up to 8 and then
    /// settling at 6.
    /// </summary>
    public Promises.Promise AddKnowledge(int tileID, ddNet.Logic.BVB.Model.Player player)
    {
        Promises.Deferred def = new Promises.Deferred();
        for (int i = 0; i < 6; ++i)
        {
            if ((player.CollectedKnowledge.Count > i) && (player.CollectedKnowledge[i] + 21 == tileID))
            {
                SpriteRenderer sprite = knowledgeSpriteRenderers[i];
                sprite.gameObject.SetActive(true);
                sprite.transform.localScale = Vector3.zero;
                sprite.sprite = zfMonoBehaviourSingleton<Prefabholder>._.Tiles2D[tileID];
                sprite.GetComponent<TileInfoButton>().Setup(tileID);
                zfMonoBehaviourSingleton<SoundManager>.Instance.Play("TilePlace");
                Go.to(sprite.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.25f,
                    new GoTweenConfig().scale(8).setEaseType(GoEaseType.CubicInOut).onComplete((tween) =>
                    {

                        Go.to(sprite.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f,
                            new GoTweenConfig().scale(6).setEaseType(GoEaseType.CubicInOut));
                    }));
            }
        }

        // Resolves after half a duration whether or not any slot matched, which is before the pop
        // (a quarter duration) and the settle (half a duration) have both finished.
        Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, () =>
        {
            def.Resolve();
        });

        return def.Promise();
    }

    /// <summary>
    /// Shrinks all six slots, including empty ones, to zero.
    /// </summary>
    public Promises.Promise HideKnowledge()
    {
        Promises.Deferred def = new Promises.Deferred();
        for (int i = 0; i < 6; ++i)
        {
            SpriteRenderer sprite = knowledgeSpriteRenderers[i];
            // Forces every slot to the resting size first, so the shrink starts from scale 6 even
            // for slots that were hidden.
            sprite.transform.localScale = Vector3.one * 6;
            Go.to(sprite.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f,
                new GoTweenConfig().scale(0));
        }

        // Resolves at once, without waiting for the shrink tweens.
        def.Resolve();

        return def.Promise();
    }

    /// <summary>
    /// Same pop as AddKnowledge, but for every collected entry; uncollected slots are deactivated
    /// without animation.
    /// </summary>
    public Promises.Promise ShowKnowledge(ddNet.Logic.BVB.Model.Player player)
    {
        Promises.Deferred def = new Promises.Deferred();
        for (int i = 0; i < 6; ++i)
        {
            SpriteRenderer sprite = knowledgeSpriteRenderers[i];
            if (player.CollectedKnowledge.Count <= i)
            {
                sprite.gameObject.SetActive(false);
            }
            else
            {
                sprite.gameObject.SetActive(true);
                sprite.transform.localScale = Vector3.zero;
                sprite.sprite = zfMonoBehaviourSingleton<Prefabholder>._.Tiles2D[player.CollectedKnowledge[i] + 21];
                sprite.GetComponent<TileInfoButton>().Setup(player.CollectedKnowledge[i] + 21);

                Go.to(sprite.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.25f,
                    new GoTweenConfig().scale(8).setEaseType(GoEaseType.CubicInOut).onComplete((tween) =>
                    {

                        Go.to(sprite.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f,
                                new GoTweenConfig().scale(6).setEaseType(GoEaseType.CubicInOut));
                    }));
            }
        }

        Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, () =>
        {
            def.Resolve();
        });

        return def.Promise();
    }

    /// <summary>
    /// Reads the player from the current game data, not from PlayerInfoController's cache. Over one
    /// duration the slot rises 4 units and grows to 1.5 times its scale, then it returns over half
    /// a duration.
    /// </summary>
    public Promises.Promise HighlightKnowledge(int knowledgeId, System.Guid playerId)
    {
        Promises.Deferred def = new Promises.Deferred();

        var gameData = zfMonoBehaviourSingleton<GameHolderBase<ddNet.Logic.BVB.Model.Game, ddNet.Logic.BVB.Model.Player, ddNet.Logic.BVB.Model.Statistics>>._.GetCurrentGameData().Data;

        bool foundMatch = false;
        // The index is used directly as the renderer slot, so only the six shown entries are searched.
        for (int i = 0; i < gameData.Players[playerId].CollectedKnowledge.Count && i < 6; ++i)
        {
            if (gameData.Players[playerId].CollectedKnowledge[i] == knowledgeId)
            {
                foundMatch = true;
                var knowledgeTrans = knowledgeSpriteRenderers[i].transform;
                Vector3 startPos = knowledgeTrans.localPosition;
                Vector3 targetPos = startPos + Vector3.up * 4;
                float startScale = knowledgeTrans.localScale.x;

                zfMonoBehaviourSingleton<SoundManager>.Instance.Play("BannerVersus");

                Go.to(knowledgeTrans, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration, new GoTweenConfig().localPosition(targetPos).scale(startScale * 1.5f).setEaseType(GoEaseType.CubicInOut).onComplete((a) =>
                {
                    Go.to(knowledgeTrans, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().localPosition(startPos).scale(startScale).setEaseType(GoEaseType.CubicInOut).onComplete((b) =>
                    {
                        // Writes the exact start values after the return tween.
                        knowledgeTrans.localPosition = startPos;
                        knowledgeTrans.localScale = Vector3.one * startScale;

                        def.Resolve();
                    }));
                }));
                // Only the first matching slot is highlighted.
                break;
            }
        }

        // Resolves at once when no shown entry is that knowledge, so callers never wait.
        if (!foundMatch)
        {
            def.Resolve();
        }

        return def.Promise();
    }
}
