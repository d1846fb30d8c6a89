using UnityEngine;

/// <summary>
/// Keyboard object that can be initialised and moved under a new parent.
/// </summary>
public interface IKeyboardObject
{
    void Init();

    void SetNewParent(GameObject newParent);
}
