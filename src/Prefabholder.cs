/*
 * A singleton that holds sprite and prefab arrays. Its lookups index them directly by enum value,
 * die number or index, and an out-of-range value throws.
 */
using ddNet.Logic.BVB.Model;
using UnityEngine;

public class Prefabholder : zfMonoBehaviourSingleton<Prefabholder>
{
	public Sprite[] Tiles2D;
	public Sprite[] DepletedTiles2D;
	public Sprite[] Dice2D;

    public GameObject[] Fields;
    public GameObject[] DiceSpritePrefabs;
    public GameObject[] Tiles3D;
	public GameObject[] KnowledgeTiles;
	public GameObject[] KnowledgeBlackTiles;

	public Sprite[] TradeGoods2D;
	public Sprite[] MiniMapFull;
	public Sprite[] MiniMapEmpty;

	public GameObject GetFieldObj(FieldColor fieldColor)
	{
		return Fields[(int)fieldColor];
	}

	public GameObject GetDiceObj(int dieNumber)
	{
		return DiceSpritePrefabs[dieNumber];
	}

	public GameObject GetTile(int index)
	{
		return Tiles3D[index];
	}

	public GameObject GetKnowledgeTile(int index, int tileId)
	{
		// The six listed tile ids take the black knowledge-tile variant.
		bool knowledgeOnColoredField = tileId == 28 || tileId == 33 || tileId == 35 || tileId == 36 || tileId == 45 || tileId == 46;
		// Index is clamped to 0..5, so index 7 returns element 5; both arrays need at least six
		// entries.
		return knowledgeOnColoredField ? KnowledgeBlackTiles[Mathf.Clamp(index, 0, 5)] : KnowledgeTiles[Mathf.Clamp(index, 0, 5)];
	}

}
