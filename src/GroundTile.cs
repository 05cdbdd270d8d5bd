/*
 * Finds the tile's child polygon collider and caches it on first use, exposes its bounds, and
 * swaps the shared materials of the body and top renderers.
 */
using UnityEngine;

public class GroundTile : MonoBehaviour
{
	public MeshRenderer TileMeshRenderer;
	public MeshRenderer TopMeshRenderer;

	private PolygonCollider2D tileCollider;

	public PolygonCollider2D TileCollider {
		get {
			if (!(tileCollider))
				tileCollider = GetComponentInChildren<PolygonCollider2D>();
			return tileCollider;
		}
	}

	public Bounds Bounds {
		get { return TileCollider.bounds; }
	}
	
	public void ChangeMaterial(Material tileMaterial, Material topMaterial)
	{
		TileMeshRenderer.sharedMaterial = tileMaterial;
		TopMeshRenderer.sharedMaterial = topMaterial;
	}
}
