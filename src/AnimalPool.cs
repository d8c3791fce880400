/*
 * Shows how many tiles of each variant remain for the one animal type set in the inspector. The
 * type is mapped to five tile ids, three for the pasture pool and two for the black pool. Each
 * pool is scanned linearly, and the five counts are written to the matching text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimalPool : MonoBehaviour
{
    [SerializeField]
    private ddNet.Logic.BVB.Model.AnimalType type;

    [SerializeField]
    private Text pool2;
    [SerializeField]
    private Text pool3;
    [SerializeField]
    private Text blackPool3;
    [SerializeField]
    private Text pool4;
    [SerializeField]
    private Text blackPool4;

    public void Setup(ddNet.Logic.BVB.Model.Game game)
    {  
        // An animal type without a case leaves every id at -1. Its counts are then zero unless a
        // pool holds -1.
        int type2 = -1;
        int type3 = -1;
        int type3Black = -1;
        int type4 = -1;
        int type4Black = -1;
        switch (this.type)
        {
            case ddNet.Logic.BVB.Model.AnimalType.Goat:
                type2 = 54;
                type3 = 55;
                type4 = 56;
                type3Black = 64;
                type4Black = 65;
                break;
            case ddNet.Logic.BVB.Model.AnimalType.Cow:
                type2 = 57;
                type3 = 58;
                type4 = 59;
                type3Black = 66;
                type4Black = 67;
                break;
            case ddNet.Logic.BVB.Model.AnimalType.Sheep:
                type2 = 51;
                type3 = 52;
                type4 = 53;
                type3Black = 62;
                type4Black = 63;
                break;
            case ddNet.Logic.BVB.Model.AnimalType.Wild_Boar:
                type2 = 48;
                type3 = 49;
                type4 = 50;
                type3Black = 60;
                type4Black = 61;
                break;
        }

        int counted2 = 0;
        int counted3 = 0;
        int countedBlack3 = 0;
        int counted4 = 0;
        int countedBlack4 = 0;
        
        // Each entry is compared with all three ids, and repeated ids count every time. For Goat,
        // a pasture pool of [54, 54, 56] gives 2, 0 and 1.
        for (int i = 0; i < game.PastureTilePool.Count; i++)
        {                    
            if (game.PastureTilePool[i] == type2)
                counted2++;
            if (game.PastureTilePool[i] == type3)
                counted3++;
            if (game.PastureTilePool[i] == type4)
                counted4++;
        }

        // The black pool only has a three and a four variant, so it has no counterpart to pool2.
        for (int i = 0; i < game.BlackTilePool.Count; i++)
        {
            if (game.BlackTilePool[i] == type3Black)
                countedBlack3++;
            if (game.BlackTilePool[i] == type4Black)
                countedBlack4++;
        }

        pool2.text = counted2.ToString();
        pool3.text = counted3.ToString();
        pool4.text = counted4.ToString();
        blackPool3.text = countedBlack3.ToString();
        blackPool4.text = countedBlack4.ToString();
    }
}
