/*
 * Base class for keyboard and gamepad navigation of UI screens. Each screen lists Image items
 * whose original colours are saved at start, and the selected item is tinted with
 * highlightedColor. The static usingController flag switches modes. While it is off, Update waits
 * for stick or button input to turn controller mode on. While it is on, Update moves the selection
 * with the axes, acts on Accept and Cancel, and turns controller mode off on mouse movement or a
 * click. Subclasses decide which screen is active and what Back does.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class NavigatorBase : MonoBehaviour
{
    [Serializable]
    public struct NavigationScreen
    {
        public string name;
        public Image[] items;
        [HideInInspector]
        public Color[] defaults;

        public void StoreDefaults()
        {
            // defaults[i] pairs with items[i]; this must run before any recolouring, or a
            // highlight would be saved as a default colour.
            defaults = new Color[items.Length];
            for (int i = 0; i < defaults.Length; i++)
            {
                defaults[i] = items[i].color;
            }
        }
    }

    [SerializeField]
    protected NavigationScreen[] screens;
    [SerializeField]
    private Color highlightedColor;

    protected int currentScreen;
    protected int currentItemIndex;
    protected int homeScreenCurrent;
    private bool waitingForReset;

    /// <summary>
    /// Static, so the mode is shared by every navigator and carries over between scenes.
    /// </summary>
    public static bool usingController = false;

    protected virtual void Start()
    {
        for (int i = 0; i < screens.Length; i++)
        {
            screens[i].StoreDefaults();
        }
        if (usingController)
        {
            DetermineCurrentScreen();
            UpdateCurrentIndex();
        }
    }

    protected virtual void Update()
    {
        if (!usingController)
        {
            CheckGamepadInput();
            return;
        }

        AxisInput();

        CheckMouseInput();
    }

    protected abstract void ForceBack();

    protected virtual void Select()
    {
        // Simulates a pointer press on the highlighted item's GameObject, triggering whatever
        // pointer-down handler that item has.
        ExecuteEvents.Execute(screens[currentScreen].items[currentItemIndex].gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
    }

    protected virtual void AxisInput()
    {
        Vector2 axes = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

        // After a move, the stick must return inside 0.25 on both axes before the next move, so
        // holding it steps one item rather than one per frame; the gap between 0.25 and 0.5 stops
        // jitter from repeating moves.
        if (waitingForReset)
        {
            if (Mathf.Abs(axes.x) < 0.25f && Mathf.Abs(axes.y) < 0.25f)
            {
                waitingForReset = false;
            }
        }
        else if (Mathf.Abs(axes.x) > 0.5f)
        {
            // Mathf.Repeat wraps the index: with 4 items, moving right from 3 gives 4, which
            // becomes 0, and moving left from 0 gives -1, which becomes 3. Horizontal is checked
            // first, so a diagonal push counts as horizontal.
            currentItemIndex = (int)Mathf.Repeat(currentItemIndex + Mathf.Sign(axes.x), screens[currentScreen].items.Length);
            UpdateCurrentIndex();
            waitingForReset = true;
        }
        else if (Mathf.Abs(axes.y) > 0.5f)
        {
            // The y value is negated so that pushing up, which is positive y, moves to the
            // previous item and pushing down moves to the next.
            currentItemIndex = (int)Mathf.Repeat(currentItemIndex + Mathf.Sign(-axes.y), screens[currentScreen].items.Length);
            UpdateCurrentIndex();
            waitingForReset = true;
        }

        // Check the buttons
        if (Input.GetButtonDown("Accept"))
        {
            Select();
        }
        else if (Input.GetButtonDown("Cancel"))
        {
            ForceBack();
        }
    }

    protected abstract void DetermineCurrentScreen();

    protected virtual void UpdateCurrentIndex()
    {
        for (int j = 0; j < screens[currentScreen].items.Length; j++)
        {
            // Every item on the current screen is restored first so that at most one stays
            // highlighted; an empty screen is left with none highlighted.
            screens[currentScreen].items[j].color = screens[currentScreen].defaults[j];
        }
        if (screens[currentScreen].items.Length == 0)
            return;

        screens[currentScreen].items[currentItemIndex].color = highlightedColor;
    }

    protected virtual void CheckGamepadInput()
    {
        Vector2 axes = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

        if (Mathf.Abs(axes.x) > 0.25f || Mathf.Abs(axes.y) > 0.25f)
        {
            usingController = true;
            // Sets waitingForReset so the stick push that switched modes does not also move the
            // selection.
            waitingForReset = true;
            DetermineCurrentScreen();
            UpdateCurrentIndex();
        }

        if (Input.GetButtonDown("Accept") || Input.GetButtonDown("Cancel") || Input.GetButtonDown("Pause"))
        {
            usingController = true;
            DetermineCurrentScreen();
            UpdateCurrentIndex();
        }
    }

    protected virtual void CheckMouseInput()
    {
        Vector2 axes = new Vector2(Input.GetAxisRaw("MouseX"), Input.GetAxisRaw("MouseY"));

        if (Mathf.Abs(axes.x) > 0.25f || Mathf.Abs(axes.y) > 0.25f)
        {
            usingController = false;
            ResetNavigation();
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            usingController = false;
            ResetNavigation();
            return;
        }
    }

    /// <summary>
    /// Restores the colours on every screen, not just the current one, and sets the index back to
    /// 0; currentScreen is left unchanged.
    /// </summary>
    protected virtual void ResetNavigation()
    {
        currentItemIndex = 0;
        for (int i = 0; i < screens.Length; i++)
        {
            for (int j = 0; j < screens[i].items.Length; j++)
            {
                screens[i].items[j].color = screens[i].defaults[j];
            }
        }
    }
}
