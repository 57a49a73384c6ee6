/*
 * Pairs one deploy type with one price for that type.
 */
using System;

[Serializable]
public class PricePerGameType 
{
    public GameType PriceForGameType;
    public Price Price;
}
