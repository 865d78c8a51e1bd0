using UnityEngine;

/// <summary>
/// A menu item not anchored to a screen edge (a header label); it moves as MenuItemTweener does.
/// </summary>
public class MenuItemTweenerWithoutAnchor : MenuItemTweener
{
}
