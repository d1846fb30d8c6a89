/*
 * Turns the four swipe events of a GestureComponent into one SWIPE_GESTURE message whose payload
 * is the Swipe direction. ENABLE_GESTURES and DISABLE_GESTURES messages switch gesture input on
 * and off.
 */
using System;
using UnityEngine;
using static Gestures;

public class GestureController : AbstractMessenger
{
    protected GestureComponent _gestureComponent;

    public GestureController(MessageManager messageManager, GestureComponent gestureComponent) : base(messageManager)
    {
        _gestureComponent = gestureComponent;

        // The event handlers are attached once here and are not detached by this class, so they
        // stay in place while the GameObject is inactive.
        AddEventListeners();
        AddMessageSubscriptions();
    }

    protected void AddEventListeners()
    {
        _gestureComponent.OnSwipeRight += new GestureComponent.GestureAction(OnSwipeRightHandler);
        _gestureComponent.OnSwipeLeft += new GestureComponent.GestureAction(OnSwipeLeftHandler);
        _gestureComponent.OnSwipeUp += new GestureComponent.GestureAction(OnSwipeUpHandler);
        _gestureComponent.OnSwipeDown += new GestureComponent.GestureAction(OnSwipeDownHandler);
    }
    
    protected void AddMessageSubscriptions()
    {
        Subscribe(GameMessageConfig.ENABLE_GESTURES, new MessageHandler(OnEnableGestures));
        Subscribe(GameMessageConfig.DISABLE_GESTURES, new MessageHandler(OnDisableGestures));
    }


    protected void OnSwipeRightHandler()
    {
        SendMessage(GameMessageConfig.SWIPE_GESTURE, Swipe.RIGHT);
    }

    protected void OnSwipeLeftHandler()
    {
        SendMessage(GameMessageConfig.SWIPE_GESTURE, Swipe.LEFT);
    }

    protected void OnSwipeUpHandler()
    {
        SendMessage(GameMessageConfig.SWIPE_GESTURE, Swipe.UP);
    }

    protected void OnSwipeDownHandler()
    {
        SendMessage(GameMessageConfig.SWIPE_GESTURE, Swipe.DOWN);
    }

    protected void OnEnableGestures(System.Object data)
    {
        // This activates the component's whole GameObject, not just the component. The data
        // payload is ignored.
        _gestureComponent.gameObject.SetActive(true);
    }

    protected void OnDisableGestures(System.Object data)
    {
        _gestureComponent.gameObject.SetActive(false);
    }
}
