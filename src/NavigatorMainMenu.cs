/*
 * Main-menu navigator in which home-screen item n opens screen n and the last item of every other
 * screen acts as Back. The home index last used is kept in homeScreenCurrent so that going back
 * restores it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NavigatorMainMenu : NavigatorBase
{
    protected override void Select()
    {
        base.Select();

        // if we pressed back
        if (currentItemIndex == screens[currentScreen].items.Length - 1 && currentScreen != 0)
        {
            currentScreen = 0;
            currentItemIndex = homeScreenCurrent;
            UpdateCurrentIndex();
        }
        else if (currentScreen == 0 && currentItemIndex != 0)
        {
            homeScreenCurrent = currentItemIndex;
            // Home item n maps directly to screens[n], and item 0 opens nothing, so the screens
            // must be ordered to match the home buttons.
            currentScreen = currentItemIndex;
            currentItemIndex = 0;
            UpdateCurrentIndex();
        }
    }

    protected override void ForceBack()
    {
        if (currentScreen == 0)
            return;

        // Presses the screen's last item, its Back button, so that the button's own handler runs,
        // then restores the home selection.
        ExecuteEvents.Execute(screens[currentScreen].items[screens[currentScreen].items.Length - 1].gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        currentScreen = 0;
        currentItemIndex = homeScreenCurrent;
        UpdateCurrentIndex();
    }

    protected override void DetermineCurrentScreen()
    {
        // Later screens take precedence, and every screen needs at least one item; if none is
        // active, the previous screen and index are kept.
        for (int i = screens.Length - 1; i >= 0; i--)
        {
            if (screens[i].items[0].gameObject.activeInHierarchy)
            {
                currentScreen = i;
                currentItemIndex = 0;
                return;
            }
        }
    }
}
