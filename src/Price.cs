/*
 * Hard and soft currency amounts, plus a per-deploy-type list of them.
 */
using System;

[Serializable]
public class Price {
    public int hardPrice;
    public int softPrice;
}

[Serializable]
public class PriceListPerGameType {
    public GameType PriceForGameType;
    public Price[] Price;
}
