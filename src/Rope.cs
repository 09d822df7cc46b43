/*
 * Rope sprite stretched from this transform toward a pin. CalculateForPin measures the planar
 * distance and rotates the sprite toward the pin. On the first connection it tweens the height and
 * tells the pin when done; otherwise it sets the height at once. Hide stops the tween and
 * collapses the height to zero, and the shadow copies the size and follows just below every frame.
 */
using System.Collections;
using GarnoNo;
using UnityEngine;

public class Rope : GarnoNo.RGMonoBehaviour
{
	[SerializeField] private SpriteRenderer ropeShadow;
	private float animatedHeight;
	private Pin pinToConnect;

	public void CalculateForPin(Pin pinToConnect, bool isFirst)
	{
		this.pinToConnect = pinToConnect;

		var pinPosition = pinToConnect.transform.position;

		var newSize = transform.position - pinPosition;
		// Only x and y count, so a depth difference does not lengthen the rope.
		var height = Mathf.Sqrt((newSize.x * newSize.x) + (newSize.y * newSize.y));

		if (isFirst)
		{
			AnimateToPin(height);
		}
		else
		{
			UpdateHeight(height);
		}

		var angle = Helper.AngleBetweenVector2(transform.position, pinPosition);
		transform.rotation = Quaternion.Euler(0, 0, angle - 90);
	}

	public void Hide()
	{
		AnimateToCar();
	}

	public void AnimateToPin(float height)
	{
		animatedHeight = height;

		iTween.StopByName(gameObject, "RopeSizeAnimation");
		// iTween finds UpdateHeight and OnPinAttached by name, so renaming either stops the tween
		// from resizing or notifying the pin.
		iTween.ValueTo(gameObject, new Hashtable
		{
			{"name", "RopeSizeAnimation"},
			{"from", spriteRenderer.size.y},
			{"to", height},
			{"time", 0.08f},
			{"easetype", iTween.EaseType.easeOutSine},
			{"onUpdate", "UpdateHeight"},
			{"oncomplete", "OnPinAttached"}
		});
	}

	private void Update()
	{
		ropeShadow.transform.position = transform.position + Vector3.down * 0.09f;
	}

	public void OnPinAttached()
	{
		pinToConnect.RopeConnected();
	}

	public void AnimateToCar()
	{
		iTween.StopByName(gameObject, "RopeSizeAnimation");
		UpdateHeight(0);
	}


	public void UpdateHeight(float height)
	{
		spriteRenderer.size = new Vector2(spriteRenderer.size.x, height);

		ropeShadow.size = spriteRenderer.size;
	}

	public void ChangeSortingLayer(string sortingLayer)
	{
		spriteRenderer.sortingLayerName = sortingLayer;
		ropeShadow.sortingLayerName = sortingLayer;
	}
}
