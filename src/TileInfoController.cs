/*
 * Shows a panel describing one tile: its localized title and text, its icon, how many of its tile
 * are left in the game's tile pools, and the matching glossary entry. The localization key is the
 * tile color plus a building type, animal type or knowledge type suffix, and ScrollToGlossarButton
 * rebuilds the same key for each glossary button to find the one to scroll to. The panel fades in
 * and out through a canvas group, and during tutorial steps 4 and 5 it hides or advances the
 * tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using ddNet.Logic.BVB.Model;


public class TileInfoController : zfMonoBehaviourSingleton<TileInfoController>
{
    [SerializeField]
    Text Title;
    [SerializeField]
    Text Info;
    [SerializeField]
    Image Icon;
    [SerializeField]
    GameObject knowledgeCharacter;
    [SerializeField]
    GameObject buildingCharacter;
    [SerializeField]
    CanvasGroup canvas;
    [SerializeField]
    Text ressourceText;
    [SerializeField]
    Text blackRessourceText;
    [SerializeField]
    TileInfoButton[] glossar;
    [SerializeField]
    RectTransform GlossarContent;
    [SerializeField]
    CanvasGroup animalInfo;
    [SerializeField]
    AnimalPool[] animalPools;


    /// <summary>
    /// Starts hidden and lets clicks pass through to what lies behind.
    /// </summary>
    public void Init()
    {
        canvas.alpha = 0;
        canvas.blocksRaycasts = false;
        canvas.interactable = false;
    }

    public void ShowTileInfo(int tileID)
    {
        // In tutorial 1 at step 4 or 5 the panel opens even when AllowAnimation is false.
        if (MainGameScreenManager._.Tutorial == 1 && (MainGameScreenManager._.TutorialStep == 4 || MainGameScreenManager._.TutorialStep == 5))
        {
            TutorialManager._.Hide();
        }
        else
        {
            if (!MainGameScreenManager._.AllowAnimation) { return; }
        }

        // Checked after the tutorial hide, so a -1 tile still hides the tutorial there.
        if (tileID == -1) { return; }

        Game game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
        Tile tile = game.AllTiles[tileID];
        string addTypeColor = tile.Color.ToString();
        string addTypeAnimal = string.Empty;

        animalInfo.alpha = 0;

        // Default layout: only the black-pool count, centered.
        ressourceText.transform.parent.gameObject.SetActive(false);
        blackRessourceText.transform.parent.gameObject.SetActive(true);
        blackRessourceText.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -56);

        // Pairs even and odd IDs, e.g. tile 7 gives left 6 and right 7; the left ID is counted in
        // the color pool and the right ID in the black pool.
        int displayIDLeft = tileID % 2 == 0 ? tileID : tileID -1;
        int displayIDRight = tileID % 2 == 0 ? tileID + 1 : tileID;

        // Kept for colors that have no pool count of their own.
        ressourceText.text = "X";

        // BUILDING
        if (tile.Color == FieldColor.Brown)
        {
            ressourceText.transform.parent.gameObject.SetActive(true);
            blackRessourceText.transform.parent.gameObject.SetActive(true);
            ressourceText.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-15, -56);
            blackRessourceText.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(15, -56);

            // Building tiles pair with the tile 8 away, e.g. tile 17 gives left 9 and right 17,
            // and tile 5 gives 5 and 13.
            if (tileID > 13)
            {
                displayIDLeft = tileID - 8;
                displayIDRight = tileID;
            }
            else
            {
                displayIDLeft = tileID;
                displayIDRight = tileID + 8;
            }

            addTypeColor = addTypeColor + "_" + tile.BuildingType;

            int poolCount = 0;
            for (int i = 0; i < game.BuildingTilePool.Count; i++)
            {
                if (game.BuildingTilePool[i] == displayIDLeft)
                {
                    poolCount++;
                }
            }

            ressourceText.text = poolCount.ToString();
        }

        // ANIMAL
        if (tile.Color == FieldColor.Yellow)
        {
            animalInfo.alpha = 1;
            for (int i = 0; i < animalPools.Length; i++)
            {
                animalPools[i].Setup(game);
            }

            // Animal tiles show the animal pools instead of either count.
            ressourceText.transform.parent.gameObject.SetActive(false);
            blackRessourceText.transform.parent.gameObject.SetActive(false);

            // The animal suffix reaches the title and the glossary key but not the info text key.
            addTypeAnimal = "_" + tile.AnimalType.ToString();
        }

        Title.text = ScriptLocalization.Get("TileTitle_" + addTypeColor + addTypeAnimal);

        // KNOWLEDGE
        if (tile.Color == FieldColor.Gray)
        {
            displayIDLeft = tileID;
            displayIDRight = tileID;

            ressourceText.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -56);
            blackRessourceText.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -56);

            // The two lines show exactly one count box, chosen by whether the tile ID is in the
            // listed set.
            ressourceText.transform.parent.gameObject.SetActive(!(tileID == 28 || tileID == 33 || tileID == 35 || tileID == 36 || tileID == 45 || tileID == 46));
            blackRessourceText.transform.parent.gameObject.SetActive(tileID == 28 || tileID == 33 || tileID == 35 || tileID == 36 || tileID == 45 || tileID == 46);

            // Knowledge types 16 to 23 all share the key suffix "_16".
            if (tile.KnowledgeType >= 16 && tile.KnowledgeType < 24)
            {
                addTypeColor += "_16";
            }
            else
            {
                addTypeColor = addTypeColor + "_" + tile.KnowledgeType;
            }

            int poolCount = 0;
            for (int i = 0; i < game.KnowledgeTilePool.Count; i++)
            {
                if (game.KnowledgeTilePool[i] == displayIDLeft)
                {
                    poolCount++;
                }
            }

            ressourceText.text = poolCount.ToString();
        }

        int blackCount = 0;
        for (int i = 0; i < game.BlackTilePool.Count; i++)
        {
            if (game.BlackTilePool[i] == displayIDRight)
            {
                blackCount++;
            }
        }

        blackRessourceText.text = blackCount.ToString();

        ScrollToGlossarButton(addTypeColor + addTypeAnimal, tileID);

        Info.text = ScriptLocalization.Get("TileInfo_" + addTypeColor);
        Icon.sprite = Prefabholder._.Tiles2D[tileID];
        // Tile IDs 22 to 47 show the knowledge character; all other IDs show the building
        // character.
        if (tileID > 21 && tileID < 48)
        {
            knowledgeCharacter.SetActive(true);
            buildingCharacter.SetActive(false);
        }
        else
        {
            knowledgeCharacter.SetActive(false);
            buildingCharacter.SetActive(true);
        }

        // Blocks clicks at once but accepts input only after the fade-in ends.
        canvas.blocksRaycasts = true;
        Go.to(canvas, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().floatProp("alpha", 1).onComplete((tween) => {
            canvas.interactable = true;
        }));

    }

    void ScrollToGlossarButton(string checkIdentifier, int checkId)
    {
        Game game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;

        // Stops at the first matching button and scrolls content to x = -491.5 - 96.5 × i, e.g.
        // button 2 gives -684.5; with no match nothing moves.
        for (int i = 0; i < glossar.Length; i++)
        {
            Tile tile = game.AllTiles[glossar[i].tileID];
            string addTypeColor = tile.Color.ToString();
            string addTypeAnimal = string.Empty;

            // BUILDING
            if (tile.Color == FieldColor.Brown)
            {
                addTypeColor = addTypeColor + "_" + tile.BuildingType;
            }

            // ANIMAL
            if (tile.Color == FieldColor.Yellow)
            {
                addTypeAnimal = "_" + tile.AnimalType.ToString();
            }

            // KNOWLEDGE
            if (tile.Color == FieldColor.Gray)
            {
                if (tile.KnowledgeType >= 16 && tile.KnowledgeType < 24)
                {
                    addTypeColor += "_16";
                    // These types share one key, so only the button for the exact tile ID counts
                    // as a match.
                    if (glossar[i].tileID != checkId) { continue; }
                }
                else
                {
                    addTypeColor = addTypeColor + "_" + tile.KnowledgeType;
                }
            }

            if (checkIdentifier == (addTypeColor + addTypeAnimal))
            {
                Go.to(GlossarContent, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", new Vector2(-491.5f + 1 * -96.5f * i, 0)));
                break;
            }
        }
    }

    /// <summary>
    /// The reverse of showing: input is off at once, and clicks pass through only once the fade-out
    /// ends.
    /// </summary>
    public void Hide()
    {
        canvas.interactable = false;
        Go.to(canvas, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().floatProp("alpha", 0).onComplete((tween) => {
            canvas.blocksRaycasts = false;
        }));

        if (MainGameScreenManager._.Tutorial == 1 && (MainGameScreenManager._.TutorialStep == 4 || MainGameScreenManager._.TutorialStep == 5))
        {
            TutorialManager._.Advance();
            TutorialManager._.AdvanceTutorial(false);
        }
    }
}
