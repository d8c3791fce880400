/*
 * Runs the start-of-game choice where the player picks a board and a grey field for the castle.
 * Normally there are two boards, A and B; under the one-map rule only board B is offered. Setup
 * builds the boards from their ids and shows one through MapGenerator. SelectMap swaps boards
 * behind an iris transition, SelectField records the castle field, and Confirm places tile 0 there
 * and sends the choice. The animate flag blocks SelectMap and Confirm during transitions, and
 * Active blocks them outside a selection.
 */
using System;
using System.Collections.Generic;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using Promises;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class MapSelectionController : zfMonoBehaviourSingleton<MapSelectionController>
{
	public bool Active { get; private set; }

    [SerializeField]
    zfUGUITweener selectionTween;
    [SerializeField]
    Button mapAButtton;
    [SerializeField]
    Button mapBButtton;
    [SerializeField]
    GameObject confimButton;

    [SerializeField]
    RawImage avatar;
    [SerializeField]
    Image playerColor;
    [SerializeField]
    Sprite[] colorVariants;
    [SerializeField]
    Text playerName;

    ddNet.Logic.BVB.Model.Player player;
    PlayerMap mapA, mapB;

    /// <summary>
    /// True while board A is shown. It starts false under the one-map rule, because only board B is
    /// built then.
    /// </summary>
    bool chooseA;

    /// <summary>
    /// The chosen castle field id, or -1 when none is chosen.
    /// </summary>
    int castlePosition;
    bool animate;
    /// <summary>
    /// Counts Setup calls. The first call reveals the map with ShowMap and later calls use the iris
    /// transition. Complete only switches back to the first local player's map when this count is
    /// above one.
    /// </summary>
    int localSelections;

    public int OptionalBoardId { get; set; }

    public void Init()
    {
        Active = false;
        selectionTween.StartTransition("Exit", null);
        localSelections = 0;
    }

    public void Setup(ddNet.Logic.BVB.Model.Player player, int IdA, int IdB)
    {
        Active = true;
        
        var smallMapGame = GameHolder.Instance.GetCurrentGameData().Data.SetupRule == SetupRule.OneMap;

        this.player = player;

        // The avatar texture is filled in whenever the profile picture request completes.
        ProfilePicsRepo.Instance.GetProfilePic(player.ImageUrl)
            .Done(tuple => avatar.texture = tuple.Item2);

        playerColor.sprite = colorVariants[GameHolder.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.IndexOf(player.Id)];
        playerName.text = player.Name;

		if( !smallMapGame )
            mapA = GameComponentController.CreateMap( IdA );
        mapB = GameComponentController.CreateMap( IdB );


        chooseA = !smallMapGame;
        castlePosition = -1;

        if (!smallMapGame)
        {
            selectionTween.StartTransition("Enter", null);
        }
        else
        {
            selectionTween.StartTransition("EnterSmall", null);
        }

        CallToActionController.Instance.SetCallToAction("C2A_Start");
        SetupButtons();

        confimButton.GetComponent<zfUGUITweener>().StartTransition("Exit", null);

        animate = true;
		PlayerMap maptobuild = mapA;
        if (smallMapGame)
        {
            maptobuild = mapB;
        }
        
        if (localSelections > 0)
        {            
            IrisController.Instance.Activate(() =>
            {
                MapGenerator.Instance.Generate(player, maptobuild);
				HighlightFields(maptobuild);

            }).Done(() =>
            {
                HighlightFields(maptobuild);
                animate = false;
            });
        }
        else
        {
            MapGenerator.Instance.Generate(player, maptobuild);
            // Highlights are applied both before and after the reveal, so they show during it and
            // are correct once it finishes.
            Run.After(0.5f, () =>
            {
                HighlightFields(maptobuild);

                float fade = 0;
                IrisController.Instance.ShowMap(ref fade).Done(() =>
                {
                    HighlightFields(maptobuild);
                    animate = false;
                });
            });

        }

        // Counts the call even when the board shown is the same as before.
        localSelections++;
    }

    /// <summary>
    /// The button for the board already on screen is disabled, so only the other board can be
    /// chosen.
    /// </summary>
    void SetupButtons()
    {
        mapAButtton.interactable = !chooseA;
        mapBButtton.interactable = chooseA;
    }

    /// <summary>
    /// Grey fields are the allowed castle spots. castlePosition is passed as the selected field.
    /// </summary>
    void HighlightFields(PlayerMap map)
    {
        var highlights = new List<int>();
        for (int i = 0; i < map.Fields.Length; i ++)
        {
			if (map.Fields[i] != null && map.Fields[i].FieldColor == FieldColor.Grey)
            {
                highlights.Add(map.Fields[i].Id);
            }            
        }

        MapGenerator.Instance.ActivateFields(highlights, castlePosition);
    }

    public void SelectMap(bool chooseA)
    {
        if (animate || !Active)
            return;

        this.chooseA = chooseA;
        animate = true;

        IrisController.Instance.Activate(() =>
        {
            castlePosition = -1;
            MapGenerator.Instance.Generate(player, chooseA ? mapA : mapB);
            HighlightFields(chooseA ? mapA : mapB);

        }).Done(() =>
        {
            animate = false;
        });

        confimButton.GetComponent<zfUGUITweener>().StartTransition("Exit", null);
        SetupButtons();
    }

    /// <summary>
    /// A non-grey field is ignored and the earlier choice is kept.
    /// </summary>
    public void SelectField(int fieldId)
    {
        if (chooseA && mapA.Fields[fieldId].FieldColor != FieldColor.Grey)
            return;
        if (!chooseA && mapB.Fields[fieldId].FieldColor != FieldColor.Grey)
            return;

        castlePosition = fieldId;
        HighlightFields(chooseA ? mapA : mapB);

        if (fieldId != -1)
        {
            confimButton.GetComponent<zfUGUITweener>().StartTransition("Enter", null);
        }
    }

    /// <summary>
    /// Clears the highlights, then after the panel's exit transition it animates tile 0 onto the
    /// castle field. It then sends the request with !chooseA, which is true when board B was
    /// chosen.
    /// </summary>
    public void Confirm()
    {
        if (animate || !Active)
            return;

        CallToActionController.Instance.SetCallToAction(string.Empty);

        MapGenerator.Instance.ActivateFields(new List<int>(), -1);

        selectionTween.StartTransition("Exit", () =>
        {
            MapGenerator.Instance.PlaceTile(castlePosition, player, 0).Done(() =>
            {
                MessageManager.Instance.RequestMapChoiceAndPlaceCastle(player.Id, !chooseA, castlePosition);
            });
        });
    }

    public void Hide()
    {
        Active = false;
        selectionTween.StartTransition("Exit", null);
    }

    /// <summary>
    /// Always resolves the returned promise. After more than one local selection, it resolves only
    /// after the active player is switched to the first local player and their own map is rebuilt.
    /// </summary>
    public Promise Complete()
    {
        var promise = new Deferred();

        if (Active && localSelections > 1)
        {
            var data = GameHolder.Instance.GetCurrentGameData();
            player = data.Data.Players[data.LocalPlayers[0]];
            Active = false;

            MainGameScreenManager.Instance.SetActiveLocalPlayer(player, false, false).Done(() =>
            {
                IrisController.Instance.Activate(() =>
                {
                    MapGenerator.Instance.Generate(player, player.Map);
                }).Done(() =>
                {
                    promise.Resolve();
                });
            });
        }
        else
        {
            Active = false;
            promise.Resolve();
        }

        return promise.Promise();
    }
}
