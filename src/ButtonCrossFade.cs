using UnityEngine;

/// <summary>
/// Two looks of one button: the enabled look holds the live button, the disabled look a dimmed
/// copy that takes no taps. Enabled (set every frame) switches between them only when it changes.
/// </summary>
public class ButtonCrossFade : MonoBehaviour
{
	public GameObject enabledLook;
	public GameObject disabledLook;

	private bool isEnabled;
	private bool applied;

	public bool Enabled
	{
		get { return this.isEnabled; }
		set
		{
			if (this.applied && value == this.isEnabled)
				return;
			this.applied = true;
			this.isEnabled = value;
			this.enabledLook.SetActive(value);
			this.disabledLook.SetActive(!value);
		}
	}
}
