/*
 * Lists the animal kinds, with None first as the default value 0.
 */
namespace ddNet.Logic.BVB.Model
{
    public enum AnimalType
    {
        None,
        Goat,
        Cow,
        Sheep,
        Wild_Boar,
        Chicken,
        Pig
    }
}
