/*
 * Queues camera and fog animations for the map onto the shared AnimationQueue. Each method creates
 * a GameObject under the given container, adds queueable animation components configured through a
 * parameter dictionary, and adds them to the queue, so they play in the order they were added. The
 * created objects are not destroyed here.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZoneUnlocker : MonoBehaviour
{
    /// <summary>
    /// Queues two animations on one object: the camera moves to cameraPosition at zoom 0.6 over 0.5
    /// seconds, then the fog fades out over 0.5 seconds.
    /// </summary>
    public static void AddUnlockedZoneToQueue(tk2dCamera cameraToMove, FogController fogToAnimate, Transform animationContainer, Vector3 cameraPosition)
    {
        GameObject fogDissapearAnimObj = new GameObject();
        fogDissapearAnimObj.name = "fogAnimation";
        fogDissapearAnimObj.transform.parent = animationContainer;

        //Agrega Mueve Camara
        CameraAnimation cameraAnimation = fogDissapearAnimObj.AddComponent<CameraAnimation>();
		Dictionary<string, object> cameraAnimationData = new Dictionary<string, object>() {
			{CameraAnimation.CAMERA,cameraToMove},
			{CameraAnimation.TARGET_POSITON,cameraPosition},
            {CameraAnimation.TARGET_ZOOM,0.6f}, 
			{QueueableAnimation.ANIMATION_DURATION,0.5f}
		};

        cameraAnimation.SetParameters(cameraAnimationData);

        // The camera move is queued before the fog fade, so the camera reaches the zone before its
        // fog clears.
        AnimationQueue.AddAnimation(cameraAnimation);

        //Agrega Fog Animation---->
        FogFadeOutAnimation fogAnim = fogDissapearAnimObj.AddComponent<FogFadeOutAnimation>();
        Dictionary<string, object> fogAnimData = new Dictionary<string, object>() {
            {FogFadeOutAnimation.FOG_CONTROLLER,fogToAnimate},
            {QueueableAnimation.ANIMATION_DURATION,0.5f}
        };

        fogAnim.SetParameters(fogAnimData);

        AnimationQueue.AddAnimation(fogAnim);
    }

    /// <summary>
    /// Position and zoom are read when this is queued, not when it plays, so after earlier queued
    /// moves the camera returns to where it was at queuing time.
    /// </summary>
    public static void AddGoBackAnimToQueue(tk2dCamera cameraToMove, Transform animationContainer)
    {
        GameObject goBackAnimationObj = new GameObject();
        goBackAnimationObj.name = "goBackAnimation";
        goBackAnimationObj.transform.parent = animationContainer;

        CameraAnimation cameraAnimation = goBackAnimationObj.AddComponent<CameraAnimation>();
        Dictionary<string, object> cameraAnimationData = new Dictionary<string, object>() {
            {CameraAnimation.CAMERA,cameraToMove},
            {CameraAnimation.TARGET_POSITON, cameraToMove.transform.position},
            {CameraAnimation.TARGET_ZOOM, cameraToMove.ZoomFactor},
            {QueueableAnimation.ANIMATION_DURATION,0.5f}
        };

        cameraAnimation.SetParameters(cameraAnimationData);

        AnimationQueue.AddAnimation(cameraAnimation);
    }

    /// <summary>
    /// Uses a CameraZoom with the zoom factor read at queuing time and no target position, so only
    /// the zoom animates.
    /// </summary>
    public static void AddZoomInToQueue(tk2dCamera cameraToMove, Transform animationContainer)
    {
        GameObject zoomInObject = new GameObject();
        zoomInObject.name = "goBackAnimation";
        zoomInObject.transform.parent = animationContainer;
        
        CameraZoom cameraAnimation = zoomInObject.AddComponent<CameraZoom>();
        Dictionary<string, object> cameraAnimationData = new Dictionary<string, object>() {
            {CameraAnimation.CAMERA,cameraToMove},
            {CameraAnimation.TARGET_ZOOM, cameraToMove.ZoomFactor},
            {QueueableAnimation.ANIMATION_DURATION,0.5f}
        };
        
        cameraAnimation.SetParameters(cameraAnimationData);
        
        AnimationQueue.AddAnimation(cameraAnimation);

    }

}
