/*
 * Limits UI raycast hits on this Image to points that also overlap the Collider2D on the same
 * GameObject, which is looked up on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class VColliderImage : Image
{
	private Collider2D collider_;
    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
	{
		if(collider_ == null)
			collider_ = GetComponent<Collider2D>();

		return base.IsRaycastLocationValid(screenPoint, eventCamera) && collider_.OverlapPoint(screenPoint);
	}
}
