/*
 * Keeps a GameObject attached to a named slot of a Spine skeleton, in the editor as well as at
 * runtime. Every LateUpdate it copies the slot bone's position, rotation and scale, and optionally
 * the slot color into a material. Reset caches the transforms and the renderer's validity; while
 * invalid, each LateUpdate only retries Reset. The slot is looked up by name once and cached until
 * Reset clears it. Directly under the skeleton, bone values are written as local values; elsewhere
 * they are converted through the skeleton transform into world space.
 */
using UnityEngine;
using Spine;

[ExecuteInEditMode]
[AddComponentMenu("Spine/SlotAttachment")]
public class SlotAttachment : MonoBehaviour {
	[System.NonSerialized] public bool valid;
    public SkeletonRenderer skeletonRenderer;
    public Slot slot;
    public Material material;
    public string slotName;

    protected Transform cachedTransform;
    protected Transform skeletonTransform;

    public bool followZPosition = true;
	public bool followBoneRotation = true;
	public bool followBoneScale = true;
	public bool followSlotColorR = true;
	public bool followSlotColorG = true;
	public bool followSlotColorB = true;
	public bool followSlotColorA = true;

	/// <summary>
	/// Scale the object had at Reset; the bone scale multiplies it rather than replacing it.
	/// </summary>
	private Vector3 customScale = Vector3.one;
	
    public SkeletonRenderer SkeletonRenderer {
		get { return skeletonRenderer; }
		set {
			skeletonRenderer = value;
			// Reset clears the cached slot, so it is looked up again on the new renderer.
			Reset();
		}
	}

	public void Reset () {
		slot = null;
		cachedTransform = transform;
		valid = skeletonRenderer != null && skeletonRenderer.valid;
		if (!valid) return;
		skeletonTransform = skeletonRenderer.transform;
		customScale = transform.localScale;
	}

    public void Awake () {
		Reset();
	}

	public void LateUpdate () {
		if (!valid) {
			Reset();
			return;
		}

		if (slot == null) {
			if (slotName == null || slotName.Length == 0) return;
			slot = skeletonRenderer.skeleton.FindSlot(slotName);
			if (slot == null) {
				Debug.LogError("Slot not found: " + slotName, this);
				return;
			}
		}

		Skeleton skeleton = skeletonRenderer.skeleton;
		// Flipping exactly one axis mirrors the skeleton and reverses rotation direction; flipping
		// both cancels out, giving 1.
		float flip = skeleton.flipX != skeleton.flipY ? -1f : 1f;

		if (material != null) material.color = new Color(
			followSlotColorR ? slot.R : material.color.r,
			followSlotColorG ? slot.G : material.color.g,
			followSlotColorB ? slot.B : material.color.b,
			followSlotColorA ? slot.A : material.color.a
		);

		if (cachedTransform.parent == skeletonTransform) {
			cachedTransform.localPosition = new Vector3(slot.bone.worldX, slot.bone.worldY, followZPosition ? 0f : cachedTransform.localPosition.z);
			if (followBoneRotation) {
				Vector3 rotation = cachedTransform.localRotation.eulerAngles;
				cachedTransform.localRotation = Quaternion.Euler(rotation.x, rotation.y, slot.bone.worldRotation * flip);
			}
			// Scale follows the bone only in play mode; in the editor localScale is left as set.
			if (Application.isPlaying && followBoneScale)
				transform.localScale = Vector3.Scale(customScale, new Vector3(slot.bone.WorldScaleX, slot.bone.WorldScaleY, 1));
		} else {
			Vector3 pos = skeletonTransform.TransformPoint(new Vector3(slot.bone.worldX, slot.bone.worldY, 0));
			if (!followZPosition) pos.z = cachedTransform.position.z;
			cachedTransform.position = pos;

			if (followBoneRotation) {
				Vector3 rotation = skeletonTransform.rotation.eulerAngles;
				cachedTransform.rotation = Quaternion.Euler(rotation.x, rotation.y, skeletonTransform.rotation.eulerAngles.z + slot.bone.worldRotation * flip);
			}
			
			// Outside the skeleton hierarchy the skeleton's lossyScale is folded in, e.g. lossy 2,
			// custom 1 and bone scale 0.5 give a local scale of 1.
			if (Application.isPlaying && followBoneScale)
				transform.localScale = Vector3.Scale(skeletonTransform.lossyScale, Vector3.Scale(customScale, new Vector3(slot.bone.WorldScaleX, slot.bone.WorldScaleY, 1)));
		}
	}
}
