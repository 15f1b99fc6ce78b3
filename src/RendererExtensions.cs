/*
 * Tests whether a renderer's world bounding box intersects a camera's view frustum; blocking
 * objects are ignored.
 */
using UnityEngine;
public static class RendererExtensions
{
	public static bool IsVisibleFrom(this Renderer renderer, Camera camera)
	{
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
		return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
	}
}
