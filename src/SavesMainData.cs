/*
 * Summary of saved progress: level, coins, stars and a linked-account reason.
 */
using GS.Models;

public struct SavesMainData
{
    public int level;
    public int coins;
    public int stars;
    public LinkedParam reason;
}
