using System.Collections.Generic;
using Newtonsoft.Json;
using ddNet.Logic.BVB.BaseData;

namespace ddNet.Logic.BVB.Model
{
    /// <summary>
    /// A player's home board: a 7 x 7 grid (index = row * 7 + column) of which the hexagon of 37
    /// fields is used; the other entries of Fields are null. Row r is shifted half a field against
    /// row r - 1, so a field borders (r, c +- 1), (r +- 1, c) and (r + 1, c + 1), (r - 1, c - 1).
    /// </summary>
    public class PlayerMap
    {
        public const int Width = 7;

        public int Id { get; set; }
        public Field[] Fields { get; set; }
        public Dictionary<int, Region> Regions { get; set; }

        /// <summary>
        /// Empty fields that border a field holding a tile: where a tile may be placed.
        /// </summary>
        [JsonIgnore]
        public List<int> ReachableFieldIds
        {
            get
            {
                var reachable = new List<int>();
                foreach (var field in Fields)
                {
                    if (field == null || field.TileId != -1)
                        continue;
                    foreach (var n in Neighbours(field.Id))
                    {
                        if (Fields[n].TileId != -1)
                        {
                            reachable.Add(field.Id);
                            break;
                        }
                    }
                }
                return reachable;
            }
        }

        public PlayerMap() { }

        /// <summary>
        /// The map with this id from BoardData, all fields empty.
        /// </summary>
        public PlayerMap(int mapId)
        {
            Id = mapId;
            Fields = BoardData.CreateFields(mapId);
            Regions = new Dictionary<int, Region>();
            foreach (var field in Fields)
            {
                if (field == null || Regions.ContainsKey(field.RegionId))
                    continue;
                var region = new Region { Id = field.RegionId, Color = field.FieldColor };
                foreach (var other in Fields)
                {
                    if (other != null && other.RegionId == field.RegionId)
                        region.FieldIds.Add(other.Id);
                }
                Regions[region.Id] = region;
            }
        }

        public PlayerMap(PlayerMap other)
        {
            Id = other.Id;
            Fields = new Field[other.Fields.Length];
            for (int i = 0; i < Fields.Length; i++)
                Fields[i] = other.Fields[i] == null ? null : new Field(other.Fields[i]);
            Regions = new Dictionary<int, Region>();
            foreach (var pair in other.Regions)
                Regions[pair.Key] = new Region(pair.Value);
        }

        public List<int> Neighbours(int fieldId)
        {
            var result = new List<int>();
            int r = fieldId / Width, c = fieldId % Width;
            int[,] steps = { { 0, 1 }, { 0, -1 }, { 1, 0 }, { -1, 0 }, { 1, 1 }, { -1, -1 } };
            for (int i = 0; i < 6; i++)
            {
                int nr = r + steps[i, 0], nc = c + steps[i, 1];
                if (nr < 0 || nr >= Width || nc < 0 || nc >= Width)
                    continue;
                int n = nr * Width + nc;
                if (n < Fields.Length && Fields[n] != null)
                    result.Add(n);
            }
            return result;
        }

        /// <summary>
        /// Puts the tile on the field and counts it in its region; returns the region.
        /// </summary>
        public Region PlaceTile(int fieldId, int tileId, int roundIndex)
        {
            var field = Fields[fieldId];
            field.TileId = tileId;
            field.PlacedRoundIndex = roundIndex;
            var region = Regions[field.RegionId];
            int count = 0;
            foreach (var id in region.FieldIds)
            {
                if (Fields[id].TileId != -1)
                    count++;
            }
            region.NumberCompleted = count;
            return region;
        }
    }
}
