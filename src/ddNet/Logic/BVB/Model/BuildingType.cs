/*
 * Lists the building kinds, with None first as the default value 0.
 */
namespace ddNet.Logic.BVB.Model
{
    public enum BuildingType
    {
        None,
        Warehouse,
        Carpenter,
        Church,
        Market,
        Bank,
        BoardingHouse,
        CityHall,
        Tower
    }
}
