/*
 * Three levels each for a job's difficulty and rarity, in declared order.
 */
namespace Mechanic
{
    public enum Difficulties
    {
        Easy, Medium, Hard
    }

    public enum Rarity
    {
        Common, Uncommon, Rare
    }
}
