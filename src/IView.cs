/*
 * Describes a view backed by a Unity GameObject that can be shown and hidden.
 */
using UnityEngine;

public interface IView
{
	GameObject gameObject { get; }

	void Show();

	void Hide();
}
