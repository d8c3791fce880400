using System.Collections.Generic;

namespace ddNet.Logic.BVB.Model.Actions
{
    /// <summary>
    /// A pending bonus action: its kind, the tile colours it allows and the depot it is limited to
    /// (-1 for none).
    /// </summary>
    public class GameAction
    {
        public ActionType Type { get; set; }
        public List<FieldColor> AllowedColors { get; set; } = new List<FieldColor>();
        public int Depot { get; set; } = -1;

        public GameAction() { }

        public GameAction(ActionType type)
        {
            Type = type;
        }

        public GameAction(GameAction other)
        {
            Type = other.Type;
            AllowedColors = other.AllowedColors == null ? null : new List<FieldColor>(other.AllowedColors);
            Depot = other.Depot;
        }
    }
}
