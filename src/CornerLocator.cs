/*
 * Projects four corner transforms seen by an AR camera onto a video feed quad and reports each
 * corner as a UV position of the feed. Init records the quad mesh's UV extents and local bounds.
 * Each frame, Update reprojects every corner through the video camera onto the quad's plane, maps
 * local X/Y linearly into UV with V inverted, and can rotate the result 180 degrees about the UV
 * centre. While mapping, it tracks whether each corner lies within the quad's bounds and raises an
 * event when that changes. Init must run before Update, because it creates corners and the range
 * fields.
 */
using UnityEngine;

// Provides Corner UV coordinates in a 0-to-1 range,
// with (0, 0) at the upper-left of the corresponding feed texture,
// and (1, 1) at the lower-right.
public sealed class CornerLocator : MonoBehaviour
{
    public delegate void HandleCornerVisibilityChanged(CornerID cornerID, bool isVisible);
    public event HandleCornerVisibilityChanged OnCornerVisibilityChanged;

    private Transform _feedContainer;
    private Camera    _arCamera, _videoCamera;

    [SerializeField] private Transform[] _cornerTransforms;
    private Vector2[] 		   _cornerScreenPoints;
    private Vector2    				_minUV;                
    private Vector2					_maxUV;
    private Vector2					_centerUV;
    private float					_uvRangeX;
    private float					_uvRangeY;
    private Vector3					_localMin;
    private Vector3					_localMax;
    private Vector3					_localCenter;
    private float					_localRangeX;
    private float					_localRangeY;
    
    private GameObject 			     _feedObject;
    private bool                     _flip;
    /// <summary>
    /// Every entry starts as true, so the first visibility event for a corner is raised when it
    /// leaves the quad's bounds.
    /// </summary>
    private bool[]        _cornerVisibleState = new bool[4];
    private Vector3    _eulerRotation180z    = new Vector3(0, 0, 180);

    public Vector2[] corners { get; private set; }

    public void Init(MeshFilter videoMeshFilter, Camera feedCamera, Camera arCamera, bool flip = false)
    {
        _flip               = flip;

        _arCamera           = arCamera;
        
        _feedContainer      = videoMeshFilter.gameObject.transform;

        _videoCamera        = feedCamera;

        if (corners == null)  
			corners = new Vector2[4];
		
		//---------------------
		// Detect video planar dimensions -
		
		Mesh vidMesh        	       = videoMeshFilter.mesh;
        Vector2[] vidUVArray   	       = vidMesh.uv;
        _minUV                           = new Vector2(999999, 999999);
        _maxUV                           = new Vector2(-999999, -999999);
        
        // Scans all mesh UVs for their minimum and maximum; the ±999999 seeds are replaced by the
        // first UV.
        foreach (Vector2 uv in vidUVArray) //  Get extents
        {
            if (uv.x < _minUV.x)         _minUV.x = uv.x;
            if (uv.y < _minUV.y)        _minUV.y = uv.y;
            if (uv.x > _maxUV.x)        _maxUV.x = uv.x;
            if (uv.y > _maxUV.y)	    _maxUV.y = uv.y;
        }
        
        _uvRangeX                  = _maxUV.x - _minUV.x;
        _uvRangeY                  = _maxUV.y - _minUV.y;
        // The centre of the corners' UV range, whose V runs from the top (1 - V).
        _centerUV                  = new Vector2(_minUV.x + _uvRangeX * 0.5f, 1.0f - _minUV.y - _uvRangeY * 0.5f);

        
        //  Assuming for now there is no rotation on the local planar mesh,
        //  this should provide us with the local bounds of the planar video object.
        vidMesh.RecalculateBounds();
        Bounds bounds              = vidMesh.bounds;
        _localMin                  = bounds.min;
        _localMax                  = bounds.max;
        _localCenter               = bounds.center;
        _localRangeX               = bounds.size.x;
        _localRangeY               = bounds.size.y;
        
        ResetVisibilityState();
        
        enabled = true;
    }

    private void Update()
    {
        for (int i = 0; i < 4; i++)
        {
            // Writes into the array in place, so callers holding the corners array see new values
            // without reassigning it.
            ref Vector2 corner = ref corners[i];
            corner = GetCornerUVLocation((CornerID)i);
        }
    }

    public Vector2 GetCornerUVLocation(CornerID cornerID)
    {
        Transform trans          = _cornerTransforms[(byte) cornerID];
        
        // The plane passes through the feed's position and faces along its local -Z, so the ray
        // finds where the corner appears on the video surface.
        Plane		        arRaycastPlane     = new Plane(_feedContainer.TransformVector(new Vector3(0, 0, -1)), _feedContainer.position);
        Vector3		        position           = trans.position;
        
        // The AR camera's viewport point is reused with the video camera, so the corner is placed
        // where that camera would see it at the same normalised screen position.
        Vector3 	       screenPoint       = _arCamera.WorldToViewportPoint(position);
        Ray 		          ray           = _videoCamera.ViewportPointToRay(screenPoint);
		
        arRaycastPlane.Raycast(ray, out float distance);                                 //  World space now
        
        Vector3 	     worldPoint      = ray.GetPoint(distance);

        Vector3 localCoord           = _feedContainer.InverseTransformPoint(worldPoint);
		CheckCornerBounds(localCoord, cornerID);
		
        //  Converting back to UV space
        Vector2 		       resultant  = new Vector2((localCoord.x - _localMin.x) * (_uvRangeX / _localRangeX) + _minUV.x, 1.0f - (localCoord.y - _localMin.y) * (_uvRangeY / _localRangeY) - _minUV.y);
        if (_flip)
            resultant = RotatePointAroundPivot(resultant, _centerUV, _eulerRotation180z);

        return resultant;
    }

    public Vector3 GetWorldScreenCenterInCornersPlane()
    {
        // The centre of the camera's normalised viewport rect, used as a viewport point for the
        // ray.
        Vector2 screenCenter = _arCamera.rect.center;
        
        Transform cornerzero = _cornerTransforms[0];
        
        Ray		   arRay = _arCamera.ViewportPointToRay(new Vector3(screenCenter.x, screenCenter.y));
        // The plane passes through the first corner's position and faces along that corner's local
        // -Z.
        var arRaycastPlane   = new Plane(cornerzero.TransformVector(new Vector3(0, 0, -1)), cornerzero.position);
        
        arRaycastPlane.Raycast(arRay, out float distance);
        return arRay.GetPoint(distance);
    }

    private void CheckCornerBounds(Vector3 localCoord, CornerID cornerID)
    {
        // With no subscriber, states are not updated, so a later subscriber starts from whatever
        // states were stored.
        if (OnCornerVisibilityChanged == null) return;

        // Only X and Y are compared with the mesh bounds; depth along the plane normal is ignored.
        bool isVisible = !(localCoord.x < _localMin.x || localCoord.y < _localMin.y || localCoord.x > _localMax.x || localCoord.y > _localMax.y);
        if (_cornerVisibleState[(byte) cornerID] != isVisible)
        {
	        _cornerVisibleState[(byte) cornerID] = isVisible;
	        OnCornerVisibilityChanged(cornerID, isVisible);
        }
    }

    public void ResetVisibilityState()
    {
        for (int i = 0; i < _cornerVisibleState.Length; i++)
        {
            _cornerVisibleState[i] = true;
        }
    }
    
    /// <summary>
    /// The Vector2 arguments widen to Vector3 with z = 0, and a rotation about Z keeps the result
    /// in the plane before it narrows back to Vector2.
    /// </summary>
    private Vector2 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
		 Vector3 dir = point - pivot;
		 dir = Quaternion.Euler(angles) * dir;
		 point = dir + pivot;
		 return point;
	}
}
