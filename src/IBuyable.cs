using System;


/// <summary>
/// Interface for something which can be bought and has information for people that it was bought.
/// </summary>
public interface IBuyable
{
    /// <summary>
    /// Call this before buy, because buy works through the ShopWrapper handed over here.
    /// </summary>
    void init(ShopWrapper shopManager);
    /// <summary>
    /// Purchase action. This just actively purchases the given item using the ShopWrapper object witch was given in init.
    /// </summary>
    void buy();
    String getName();
    String getID();
}
