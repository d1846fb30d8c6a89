using UnityEngine;

/// <summary>
/// Base of every view: shown and hidden through its GameObject, and passes sounds to its
/// controller through OnSoundEmission.
/// </summary>
public abstract class AbstractView : MonoBehaviour, IView
{
    public delegate void ButtonAction(string id);
    public delegate void SoundAction(string clipName);
    public delegate void EventAction();
    public delegate void SliderAction(string id, float value);
    public delegate void IntegerAction(int value);
    public delegate void InputAction(string input);
    public delegate void BinaryAction(string popupType, bool choice);
    public delegate void PlusMinusAction(string id, int value);

    public event SoundAction OnSoundEmission;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Public so that buttons in a view's layout can play a sound too.
    /// </summary>
    public void EmitSound(string clipName)
    {
        if (OnSoundEmission != null) OnSoundEmission(clipName);
    }
}
