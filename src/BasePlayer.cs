/*
 * Abstract player base that caches its Rigidbody2D on Awake and parents a separate visual under
 * itself; subclasses supply activation, idle and event-registration behavior.
 */
using UnityEngine;

public abstract class BasePlayer : MonoBehaviour
{
	protected BaseVisualPlayer visual;

	[HideInInspector]
	public Rigidbody2D rb;

	public abstract void ActivatePlayer();

	public abstract void DeactivatePlayer();

	public abstract void EnterIdleState();

	public abstract void ExitIdleState();

	public abstract void RegisterToEvents();

	public abstract void UnregisterToEvents();

	public virtual void OnTap()
	{
	}

	private void Awake()
	{
		rb = GetComponent<Rigidbody2D>();
	}

	public void AttachVisual(BaseVisualPlayer _visual)
	{
		visual = _visual;
		// Passing false keeps the visual's local values rather than its world pose, and the next
		// line then centers it on the player.
		visual.transform.SetParent(transform, false);
		visual.transform.localPosition = Vector2.zero;
	}

	public void DetachVisual()
	{
		if (visual != null)
		{
			// Unparents the visual without destroying it, so it stays in the scene.
			visual.transform.parent = null;
			visual = null;
		}
	}
}
