using UnityEngine;

/// <summary>
/// A menu item (side panel, button row) moved in and out as MenuPopupTweener moves a panel.
/// </summary>
public class MenuItemTweener : MenuPopupTweener
{
}
