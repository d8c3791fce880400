using Newtonsoft.Json;
using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.Shared;

namespace ddNet.Logic.BVB.Model
{
    /// <summary>
    /// Tile slots of one depot; -1 marks an empty slot.
    /// </summary>
    public class TileDepot
    {
        public int[] TileIDs { get; set; }

        /// <summary>
        /// Indexed by (int)FieldColor: whether a tile of that colour lies in the depot.
        /// </summary>
        [JsonIgnore]
        public bool[] HasColor
        {
            get
            {
                var has = new bool[GameSize.Colors];
                foreach (var id in TileIDs)
                {
                    if (id != -1)
                        has[(int)BoardData.Tiles[id].Color] = true;
                }
                return has;
            }
        }

        public TileDepot() { }

        public TileDepot(int slots)
        {
            TileIDs = new int[slots];
            for (int i = 0; i < slots; i++)
                TileIDs[i] = -1;
        }

        public TileDepot(TileDepot other)
        {
            TileIDs = (int[])other.TileIDs.Clone();
        }
    }
}
