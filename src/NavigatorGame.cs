/*
 * In-game navigator: the active screen is the highest-indexed one whose first item is active in
 * the hierarchy, falling back to 0. Accept does nothing on screen 0, and Cancel does nothing
 * anywhere. Other scripts call ForceUpdate after showing a panel so the controller highlight moves
 * onto it.
 */
using UnityEngine;

public class NavigatorGame : NavigatorBase
{
    public static NavigatorGame instance;

    private void Awake()
    {
        instance = this;
    }

    public void ForceUpdate()
    {
        if (!usingController)
            return;

        DetermineCurrentScreen();
        UpdateCurrentIndex();
    }

    protected override void Select()
    {
        if (currentScreen == 0)
            return;

        base.Select();

        // Choosing the last item of a screen returns the selection to screen 0, item 0, without
        // recolouring the items.
        if (currentItemIndex == screens[currentScreen].items.Length - 1)
        {
            currentScreen = 0;
            currentItemIndex = 0;
        }
    }

    protected override void ForceBack()
    {
    }

    protected override void DetermineCurrentScreen()
    {
        // Screens with no items are skipped, so a later empty screen cannot hide an earlier active
        // one.
        for (int i = screens.Length - 1; i >= 0; i--)
        {
            if (screens[i].items.Length == 0)
            {
                continue;
            }
            else if (screens[i].items[0].gameObject.activeInHierarchy)
            {
                currentScreen = i;
                currentItemIndex = 0;
                return;
            }
        }
        currentScreen = 0;
        currentItemIndex = 0;
    }
}
