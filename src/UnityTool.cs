/*
 * Static helpers for gameplay scripts: component lookup, layer masks, screen coordinates centred
 * on the ship camera, shot prediction, view-cone and sector tests, nearest-target search and
 * recursive component toggling. The screen helpers take camera and screen centre from
 * ShipInput.Instance, and the clamp and on-screen tests work in that same centred space.
 */
using UnityEngine;

internal static class UnityTool
{
    public static T MakeComponentReferance<T>(GameObject gameObject) where T : Component
    {
        var comp = gameObject.GetComponent<T>();

        if (comp == null)
        {
            comp = gameObject.AddComponent<T>();
        }

        return comp;
    }

    public static int LayerMaskSelect(string LayerName)
    {
        return LayerMask.GetMask(LayerName);
    }

    /// <summary>
    /// Sets the bits of the named layer plus UI, Water and AimAssist, then inverts them, so a cast
    /// with this mask hits every other layer.
    /// </summary>
    public static int LayerMaskSelectAllBut(string LayerName)
    {
        string[] layerNames = { LayerName ,"UI", "Water", "AimAssist"};

        return ~(LayerMask.GetMask(layerNames));
    }

    public static float Sqr(float val)
    {
        return (val*val);
    }

    public static Vector3 GetScreenCoord(GameObject gameObj)
    {
        // Subtracting the screen centre makes (0,0) the middle of the screen, the space
        // SnapToScreen and IsOnScreen expect.
        return ShipInput.Instance.m_Camera.WorldToScreenPoint(gameObj.transform.position) -
               ShipInput.Instance.ScreenCenter;
    }

    /// <summary>
    /// Returns zero when there is no ShipInput instance, unlike the overload above.
    /// </summary>
    public static Vector3 GetScreenCoord(Vector3 Position)
    {
        Vector3 returnVector = Vector3.zero;
        if (ShipInput.Instance != null)
        {
            returnVector = ShipInput.Instance.m_Camera.WorldToScreenPoint(Position) - ShipInput.Instance.ScreenCenter;
        }

        return returnVector;
    }

    /// <summary>
    /// Predicts an aim point for a bullet of bulletSpeed fired from the owner, assuming the target
    /// keeps its current velocity v. It solves |D + v t| = bulletSpeed t, with D running from owner
    /// to target, as A t² + B t + C = 0, then moves the target by v t.
    /// </summary>
    public static Vector3 GetWorldCoordShootPrediction(GameObject gameObjOwner, GameObject gameObjTarget, float bulletSpeed)
    {
        var rigBody = gameObjTarget.GetComponent<Rigidbody>();

        if (!rigBody)
        {
            Debug.Log("HOLLLY COW HE HAS NO RIGID BODY.");
            Debug.Break();
        }

        Vector3 returnVector = Vector3.zero;
        Vector3 targetPos = rigBody.transform.position;
        Vector3 ownerPos = gameObjOwner.transform.position;

        float Distance = (targetPos - ownerPos).magnitude;

        // k is the cosine between the target's velocity and the direction back to the owner, so B
        // works out to -2 times the dot of D and v.
        float k = Vector3.Dot((ownerPos - targetPos).normalized, rigBody.velocity.normalized);

        float A = Sqr(bulletSpeed) - Sqr(rigBody.velocity.magnitude);
        float B = 2*Distance * rigBody.velocity.magnitude * k;
        float C = -Sqr(Distance);

        // Example: target 100 away moving directly away at 10, bullet 50. A = 2400, B = -2000, C =
        // -10000, the root term is 10000, so t1 = 2.5 and t2 ≈ -1.67; the target is then 125 away,
        // which the bullet covers in 2.5 seconds.
        float t1 = (-B + Mathf.Sqrt(( Sqr(B) - (4 * A * C)))) / (2 * A);
        float t2 = (-B - Mathf.Sqrt(( Sqr(B) - (4 * A * C)))) / (2 * A);

        float time = 0;

        // The smallest positive root is used. If neither root is positive, or there is none (the
        // target outruns the bullet), time stays 0 and the target's current position is returned.
        if (t1 < 0 && t2 < 0)
        {
            Debug.Log("both times are less than zero.");
        }
        else if (t1 > 0)
        {
            time = t1;
            if (t2 > 0 && t2 < t1)
            {
                time = t2;
            }
        }
        else if (t2 > 0)
        {
            time = t2;
        }

        // A stationary target has zero velocity, so the offset is zero and its current position
        // comes back.
        Vector3 DV = new Vector3(time * rigBody.velocity.x, time * rigBody.velocity.y, time * rigBody.velocity.z);


        returnVector = rigBody.transform.position + DV;

        Debug.DrawRay(rigBody.transform.position, DV);

        return returnVector;
    }

    /// <summary>
    /// Treats FirstPointForward as unit length; a longer vector widens the accepted cone.
    /// </summary>
    public static bool IsInFrontOfPoint(Vector3 FirstPoint, Vector3 FirstPointForward,Vector3 SecondPoint)
    {
        Vector3 localPosToTarget = SecondPoint - FirstPoint;
        // Fixed 30 degree half-angle, so this cone is 60 degrees wide.
        float cosViewConeAngle = Mathf.Cos(30 * Mathf.Deg2Rad);
        localPosToTarget.Normalize();
        float dotTargetForward = Vector3.Dot(FirstPointForward, localPosToTarget);

        if (dotTargetForward > cosViewConeAngle)
        {
            return true;
        }

        return false;

    }

    public static bool IsInFrontOfPoint(Vector3 FirstPoint, Vector3 FirstPointForward, Vector3 SecondPoint, float ViewConeAngle)
    {
        Vector3 localPosToTarget = SecondPoint - FirstPoint;
        // Here ViewConeAngle is the full width and is halved: 90 accepts points within 45 degrees
        // of forward.
        float cosViewConeAngle = Mathf.Cos(ViewConeAngle * Mathf.Deg2Rad / 2);
        localPosToTarget.Normalize();
        float dotTargetForward = Vector3.Dot(FirstPointForward, localPosToTarget);

        if (dotTargetForward > cosViewConeAngle)
        {
            return true;
        }

        return false;

    }

    /// <summary>
    /// Fixed 45 degree half-angle, a cone 90 degrees wide.
    /// </summary>
    public static bool PointInFrontOfTransform(Transform transform, Vector3 point)
    {
        Vector3 localPosToTarget = point - transform.position;
        float cosViewConeAngle = Mathf.Cos(45 * Mathf.Deg2Rad);
        localPosToTarget.Normalize();
        float dotTargetForward = Vector3.Dot(transform.forward, localPosToTarget);

        if (dotTargetForward > cosViewConeAngle)
        {
            return true;
        }

        return false;

    }

    /// <summary>
    /// Unlike IsInFrontOfPoint, ViewConeAngle is used as a half-angle here, so 90 accepts points
    /// anywhere in front of the transform; a null transform gives false.
    /// </summary>
    public static bool PointInFrontOfTransform(Transform transform, Vector3 point, float ViewConeAngle)
    {
        if (transform != null)
        {
            Vector3 localPosToTarget = point - transform.position;
            float cosViewConeAngle = Mathf.Cos(ViewConeAngle * Mathf.Deg2Rad);
            localPosToTarget.Normalize();
            float dotTargetForward = Vector3.Dot(transform.forward, localPosToTarget);

            if (dotTargetForward > cosViewConeAngle)
            {
                return true;
            }

            return false;

        }
        return false;

    }

    /// <summary>
    /// Direction and test point are both relative to the sector's origin; the point must be
    /// strictly inside the radius and strictly within arcHalfDegrees of localSectorDir.
    /// </summary>
    public static bool IsInSphereSector(Vector3 localSectorDir, float radius, float arcHalfDegrees, Vector3 localTestPoint)
    {
        if (localTestPoint.sqrMagnitude < Sqr(radius))
        {
            if (Vector3.Angle(localSectorDir, localTestPoint) < arcHalfDegrees)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Scans every object carrying the tag and returns the nearest one inside the view distance
    /// and the view cone. Returns null when none qualifies.
    /// </summary>
    public static GameObject CheckForNewTarget(string targetTag, Transform self, float viewDistance, float viewHalfArc)
    {
        GameObject returnObject = null;
        float viewDistSqr = viewDistance * viewDistance;
        // The nearest find so far; each closer one in view replaces it.
        float nearestDistSqr = viewDistSqr * 2;
        float viewCosAngle = Mathf.Cos(viewHalfArc * Mathf.Deg2Rad);

        GameObject[] EnemyList = GameObject.FindGameObjectsWithTag(targetTag);

        foreach (var enemy in EnemyList)
        {

            var dirVec = enemy.transform.position - self.position;
            var dirVecSqrMag = Vector3.SqrMagnitude(dirVec);

            // Squared lengths avoid a square root. Every object within viewDistance beats the
            // starting value of twice the squared view distance, and of equal distances the first
            // found is kept.
            if (dirVecSqrMag < viewDistSqr)
            {
                var dotVecToHeading = Vector3.Dot(dirVec.normalized, self.forward);
                if (dotVecToHeading > viewCosAngle)
                {
                    if (dirVecSqrMag < nearestDistSqr)
                    {
                        returnObject = enemy;
                        nearestDistSqr = dirVecSqrMag;
                    }
                }
            }
        }
        return returnObject;
    }

    public static GameObject InstantiateFromPrefab(string Name) 
    {
        // Loads the named asset from a Resources folder and returns a fresh instance; the cast
        // requires the asset to be a GameObject.
        return (GameObject)Object.Instantiate(Resources.Load(Name));
    }

    public static Vector3 SnapToScreen(Vector3 LocalVector, float buffer)
    {
        // Clamps x and y to the centred screen rectangle shrunk by buffer on every side, and z
        // comes back 0: on a 1920 wide screen with buffer 20, x stays between -940 and 940.
        Vector3 retVec = new Vector3()
        {
            x = Mathf.Clamp(LocalVector.x, -Screen.width/2f + buffer, Screen.width/2f - buffer),
            y = Mathf.Clamp(LocalVector.y, -Screen.height/2f + buffer, Screen.height/2f - buffer)
        };

        return retVec;
    }

    /// <summary>
    /// Uses the same centred coordinates; points exactly on the shrunk border count as on screen.
    /// </summary>
    public static bool  IsOnScreen(Vector3 ScreenPoint, float buffer = 0)
    {
        if (ScreenPoint.x > Screen.width / 2f - buffer)
        {
            return false;
        }
        if (ScreenPoint.x < -Screen.width / 2f + buffer)
        {
            return false;
        }
        if (ScreenPoint.y > Screen.height / 2f - buffer)
        {
            return false;
        }
        if (ScreenPoint.y < -Screen.height / 2f + buffer)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Walks the hierarchy depth first, handling each descendant's children before the descendant
    /// itself. The root object is left unchanged, and only the first component of type T on each
    /// object is touched.
    /// </summary>
    public static void SetComponentEnableInHierarchy<T>(GameObject ObjectHierarchy, bool Enable) where T : MonoBehaviour
    {
        foreach(Transform child in ObjectHierarchy.transform)
        {
            var child_obj = child.gameObject;
            SetComponentEnableInHierarchy<T>(child_obj, Enable);

            var component = child_obj.GetComponent<T>();

            if (component)
            {
                component.enabled = Enable;
            }

        }
    }

    public delegate void VoidPredicate<T>(T obj);

    public static void SetComponentEnableInHierarchy<T>(GameObject ObjectHierarchy, bool Enable, VoidPredicate<T> CallOnObj) where T : MonoBehaviour
    {
        foreach (Transform child in ObjectHierarchy.transform)
        {
            var child_obj = child.gameObject;
            SetComponentEnableInHierarchy<T>(child_obj, Enable, CallOnObj);

            var component = child_obj.GetComponent<T>();

            if (component)
            {
                component.enabled = Enable;
                CallOnObj(component);
            }

        }
    }

    /// <summary>
    /// Same walk as above, calling CallOnObj on each descendant's component without changing
    /// whether it is enabled.
    /// </summary>
    public static void CallOnComponentInHierarchy<T>(GameObject ObjectHierarchy, VoidPredicate<T> CallOnObj) where T : MonoBehaviour
    {
        foreach (Transform child in ObjectHierarchy.transform)
        {
            var child_obj = child.gameObject;
            CallOnComponentInHierarchy<T>(child_obj, CallOnObj);

            var component = child_obj.GetComponent<T>();

            if (component)
            {
                CallOnObj(component);
            }

        }
    }
}
