/*
 * Tank with front and top armor pieces that DestroyArmor hides. Removing the top armor puts
 * planeColliderTop on the ENEMY layer, and OnEnable shows both pieces and restores that layer.
 */
using UnityEngine;

public class EnemyBuldozer : EnemyTank {


	public Transform frontArmorParent;
	public Transform topArmorParent;

	public Collider2D planeColliderTop;
	private int planeColliderTopLayer;


	protected override void Awake()
	{
		base.Awake();
		planeColliderTopLayer = planeColliderTop.gameObject.layer;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		frontArmorParent.gameObject.SetActive(true);
		topArmorParent.gameObject.SetActive(true);
		planeColliderTop.gameObject.layer = planeColliderTopLayer;
	}

	public void DestroyArmor (Rigidbody2D armorBody) {
		// The body is matched by its transform. A body that belongs to neither parent changes
		// nothing.
		if (frontArmorParent == armorBody.transform)
			frontArmorParent.gameObject.SetActive(false);
		if (topArmorParent == armorBody.transform) {
			topArmorParent.gameObject.SetActive(false);
			planeColliderTop.gameObject.layer = LayerMask.NameToLayer ("ENEMY");
		}
	}
}
