/*
 * Shows each player's marker on a track of seven positions, where each position holds a stack of
 * players. A player's marker and shadow are picked by that player's index in the game's
 * PlayerGuidsSorted list, and only the top marker of a stack keeps its shadow on. ShowPlayerOrder
 * and UpdateData rebuild track from the game's ShipTrack, the first with drop-in animations and
 * the second instantly. MovePlayer then edits track locally, so one of those two must run before
 * it.
 */
using System.Collections.Generic;
using Promises;
using UnityEngine;

using GameData = ddNet.Logic.BVB.Model.Game;


public class PlayerOrderMarkersManager : zfMonoBehaviourSingleton<PlayerOrderMarkersManager>
{



    /// <summary>
    /// One parent transform per track position. Markers are reparented under them and stacked at
    /// local y 0, 1, 2 and so on.
    /// </summary>
    [SerializeField] private Transform[] positions;
    [SerializeField] private GameObject[] markers;
    [SerializeField] private GameObject[] shadows;

    /// <summary>
    /// Seven stacks of player ids, bottom first.
    /// </summary>
    List<System.Guid>[] track; // clones the tracks on server



    /// <summary>
    /// Hides the markers only; shadows are left as they are.
    /// </summary>
    public void Init()
    {

        foreach (var m in markers)
        {
            m.SetActive(false);
        }

    }



    /// <summary>
    /// Drops in every marker, position by position and bottom to top, each one starting 0.75
    /// movement durations after the last. delay is advanced by that much per marker, and the
    /// promise resolves when it is reached. For example, with duration 1, delay 0 and four markers,
    /// the drops start at 0, 0.75, 1.5 and 2.25, and delay returns as 3.
    /// </summary>
    public Promise ShowPlayerOrder(GameData game, ref float delay)
    {


        var def = new Deferred();

        foreach (var m in markers)
        {
            m.SetActive(false);
        }


        track = new List<System.Guid>[7];

        for (int i = 0; i < 7; i++)
        {
            track[i] = new List<System.Guid>();

            for (int j = 0; j < game.ShipTrack[i].Count; j++)
            {
                var id = game.ShipTrack[i][j];
                track[i].Add(id);

                int markerindex = game.PlayerGuidsSorted.IndexOf(id);

                markers[markerindex].transform.SetParent(positions[i]);
                // The marker starts five units above its stack slot j, so the tween in the delayed
                // step drops it into place.
                markers[markerindex].transform.localPosition = new Vector3(0f, (j+5), 0f);

                var targetPosition = new Vector3(0f, j);
                var targetAngles = new Vector3(0, 0f, 40);

                int position = i;
                int index = j;

                Run.After(delay, () => {

                    markers[markerindex].SetActive(true);
                    shadows[markerindex].SetActive(true);
                    // Flattened to zero height first, then stretched before falling. The punch on
                    // the z angle gives the landing a wobble.
                    markers[markerindex].transform.localScale = new Vector3(1f, 0, 1f);

                    Go.to(markers[markerindex].transform, ParameterHolder._.GUIMovementDuration * 0.25f, new GoTweenConfig().scale(new Vector3(1f, 2.4f, 1f)).onComplete(a => {
                        SoundManager.Instance.Play("PlacePlayerToken");
                        Go.to(markers[markerindex].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().localEulerAngles(targetAngles).setEaseType(GoEaseType.Punch));
                        Go.to(markers[markerindex].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().localPosition(targetPosition).setEaseType(GoEaseType.CircIn).onComplete(b => {
                            markers[markerindex].transform.localEulerAngles = Vector3.zero;

                            // Once this marker lands, the shadows of the markers beneath it in the
                            // same stack are switched off, leaving only the top one lit.
                            for (int p = 0; p < index; p++)
                            {
                                var prevId = track[position][p];

                                int prevMarkerIndex = game.PlayerGuidsSorted.IndexOf(prevId);
                                shadows[prevMarkerIndex].SetActive(false);
                            }

                        }));

                    }));

                    
                });

                delay += ParameterHolder._.GUIMovementDuration * 0.75f;
            }
        }



        Run.After(delay, () => {

            def.Resolve();
        });

        return def.Promise();
    }


    /// <summary>
    /// Moves playerId's marker from whatever stack holds it to the top of newPos, tweening every
    /// marker to its slot over one movement duration and resolving after that time. Markers above
    /// the moved one in its old stack shift down by one. If newPos is the current position, no
    /// stack changes and markers are tweened to the places they already hold.
    /// </summary>
    public Promise MovePlayer(System.Guid playerId, int newPos)
    {
        var def = new Deferred();

        var curGame = GameHolder._.GetCurrentGameData().Data;

        for (int i = 0; i < 7; i++)
        {
            int adj = 0;

            for (int j = 0; j < track[i].Count; j++)
            {
                var id = track[i][j];

                int markerIndex = curGame.PlayerGuidsSorted.IndexOf(id);
                markers[markerIndex].SetActive(true);

                if (id == playerId && i != newPos)
                {
                    // Appending here, before the outer loop reaches newPos, means a higher newPos
                    // is animated later in this same loop through the else branch, as the last of
                    // its stack. For example, moving from position 2 to 4 with one marker already
                    // at 4 leaves the moved marker at local y 1 with its shadow on.
                    track[newPos].Add(id);

                    // adj -1 marks that the moved marker has left this stack, so every later
                    // marker here drops one slot and plays the token sound.
                    adj = -1;

                    // When the moved marker was on top and another marker is below it, that lower
                    // marker becomes the top and gets its shadow back.
                    if (j == track[i].Count-1 && j != 0)
                    {
                        shadows[curGame.PlayerGuidsSorted.IndexOf(track[i][j - 1])].SetActive(true);
                    }

                    // A lower position was passed already: the marker goes onto its top here, and
                    // the old top there loses its shadow.
                    if (newPos < i)
                    {
                        SoundManager.Instance.Play("TileShuffle");
                        markers[markerIndex].transform.SetParent(positions[newPos]);
                        Go.to(markers[markerIndex].transform, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().localPosition(new Vector3(0f, track[newPos].Count - 1)));
                        shadows[markerIndex].SetActive(true);
                        if (track[newPos].Count > 1)
                            shadows[curGame.PlayerGuidsSorted.IndexOf(track[newPos][track[newPos].Count - 2])].SetActive(false);
                    }
                }
                else
                {
                    if (id == playerId)
                    {
                        SoundManager.Instance.Play("TileShuffle");
                    }

                    markers[markerIndex].transform.SetParent(positions[i]);


                    if (adj == -1)
                    {
                        SoundManager.Instance.Play("PlacePlayerToken");
                    }

                    Go.to(markers[markerIndex].transform, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().localPosition(new Vector3(0f, j + adj)));
                    shadows[markerIndex].SetActive(j == (track[i].Count - 1));
                }
            }

            if (adj == -1)
            {
                // Removal waits until the stack has been walked, so the indices j used above still
                // match the old order.
                track[i].Remove(playerId);
            }

        }

        Run.After(ParameterHolder._.GUIMovementDuration, () => {

            def.Resolve();
        });

        return def.Promise();
    }



    public void UpdateData(GameData game)
    {

        foreach (var m in markers)
        {
            m.SetActive(false);
        }


        track = new List<System.Guid>[7];

        for (int i = 0; i < 7; i++)
        {
            track[i] = new List<System.Guid>();

            for (int j = 0; j < game.ShipTrack[i].Count; j++)
            {
                var id = game.ShipTrack[i][j];
                track[i].Add(id);

                int markerIndex = game.PlayerGuidsSorted.IndexOf(id);
                markers[markerIndex].SetActive(true);

                markers[markerIndex].transform.SetParent(positions[i]);
                markers[markerIndex].transform.localPosition = new Vector3(0f, j);

                shadows[markerIndex].SetActive(j == (game.ShipTrack[i].Count - 1));

            }
        }
    }


}
