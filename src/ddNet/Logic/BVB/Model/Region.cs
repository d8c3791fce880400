/*
 * Describes one region of a player map by the ids of its fields. Its size and completion are left
 * out of JSON and are worked out again from FieldIds and NumberCompleted.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ddNet.Logic.BVB.Model
{
    /// <summary>
    /// Connected fields of one colour; NumberCompleted counts those holding a tile.
    /// </summary>
    public class Region
    {
        public int Id { get; set; }
        public FieldColor Color { get; set; }
        public List<int> FieldIds { get; set; } = new List<int>();
        public int NumberCompleted { get; set; }

        [JsonIgnore]
        public int RegionSize { get { return FieldIds.Count; } }

        /// <summary>
        /// A region with no field ids counts as completed at once, because 0 &gt;= 0.
        /// </summary>
        [JsonIgnore]
        public bool Completed { get { return NumberCompleted >= RegionSize; } }

        public Region() { }

        public Region(Region other)
        {
            Id = other.Id;
            Color = other.Color;
            FieldIds = new List<int>(other.FieldIds);
            NumberCompleted = other.NumberCompleted;
        }
    }
}
