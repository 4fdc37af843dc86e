/*
 * Gives a Unity object autonomous steering by turning each enabled behaviour (seek, flee, arrive,
 * pursuit, evade, wander, obstacle and target avoidance, path following, offset pursuit and the
 * three flocking rules) into a force vector, weighting it and adding it up in Calculate. Each
 * behaviour has an Active flag and a settings object; public Activate, Resume, Pause and
 * Deactivate methods flip the flag and fill in the settings. Arrive, ObstacleAvoidance and
 * TargetAvoidance also add to a shared braking magnitude, which Calculate decays each call and
 * turns into a separate backward force read through BreakingForce. The path helpers keep a
 * waypoint index and current waypoint in followPathSettings between calls, so FollowPath relies on
 * Awake or an Activate method having loaded the path first.
 */
using UnityEngine;

public class SteeringBehaviors : MonoBehaviour
{
    /// <summary>
    /// Length of the desired velocity in Seek and Flee, the speed cap in Arrive, part of the
    /// look-ahead divisor in Pursuit and Evade, and the cap on the summed force in Calculate before
    /// mass is applied.
    /// </summary>
    public float MaxSpeed = 35.0f;

    /// <summary>
    /// Each behaviour is gated by one of these flags; Calculate reads them on every call, so
    /// changing a flag takes effect on the next call.
    /// </summary>
    public bool SeekActive = false;
    public SeekSettings seekSettings;

    public bool SeekToPositionActive = false;
    public SeekToPositionSettings seekToPositionSettings;

    public bool FleeActive = false;
    public FleeSettings fleeSettings;

    public bool ArriveActive = false;
    public ArriveSettings arriveSettings;

    public bool PursuitActive = false;
    public PursuitSettings pursuitSettings;

    public bool EvadeActive = false;
    public EvadeSettings evadeSettings;

    public bool MoveForwardActive = false;
    public MoveForwardSettings moveForwardSettings;

    public bool WanderActive = false;
    public WanderSettings wanderSettings;

    public bool ObstacleAvoidanceActive = false;
    public ObstacleAvoidanceSettings obstacleAvoidanceSettings;
    /// <summary>
    /// Scales the braking added by ObstacleAvoidance and TargetAvoidance and also caps the final
    /// braking force, which Calculate measures after multiplying by mass.
    /// </summary>
    public float MaxBreakingPower = 20.0f;
    /// <summary>
    /// Lerp rate per second used by Calculate to fade breakingForceMag; with 5 and a 0.02 s frame
    /// the magnitude loses 10 % each call.
    /// </summary>
    public float BreakCancellationSmooth = 5.0f;

    public bool TargetAvoidanceActive = false;
    public TargetAvoidanceSettings targetAvoidanceSettings;

    public bool FollowPathActive = false;
    public FollowPathSettings followPathSettings;

    public bool OffsetPursueActive = false;
    public OffsetPursueSettings offsetPursueSettings;

    public bool SeparationActive = false;
    public bool AlignmentActive = false;
    public bool CohesionActive = false;
    public GroupBehaviorSettings groupBehaviorSettings;

    //
    // Privates
    //
    private Vector3 wanderTarget;

    /// <summary>
    /// Counts down by Time.deltaTime; the sphere cast runs only when it reaches zero.
    /// </summary>
    private float avoidanceTimer;
    /// <summary>
    /// Last avoidance result, returned unchanged on calls between sphere casts.
    /// </summary>
    private Vector3 avoidanceForce;

    /// <summary>
    /// Braking magnitude that Arrive, ObstacleAvoidance and TargetAvoidance add to and Calculate
    /// decays; it is not reset per call, so contributions build up over frames.
    /// </summary>
    private float breakingForceMag;
    /// <summary>
    /// Braking vector rebuilt at every Calculate call from breakingForceMag, forward and mass.
    /// </summary>
    private Vector3 breakingForce;

    //
    // Initialize
    //
    private void Awake()
    {
        // Only behaviours whose flag is already on get their settings initialised here; a
        // behaviour switched on later gets set up through its Activate method instead.
        if (SeekActive)
        {
            seekSettings.InitializeSeekSettings();
        }
        if (FleeActive)
        {
            fleeSettings.InitializeFleeSettings();
        }
        if (ArriveActive)
        {
            arriveSettings.InitializeArriveSettings();
        }
        if (PursuitActive)
        {
            pursuitSettings.InitializePursuitSettings();
        }
        if (EvadeActive)
        {
            evadeSettings.InitializeEvadeSettings();
        }
        if (TargetAvoidanceActive)
        {
            targetAvoidanceSettings.InitializeTargetAvoidanceSettings();
        }
        if (FollowPathActive)
        {
            followPathSettings.InitializeFollowPathSettings();
            // The closest-waypoint search needs the path that the initialise call just loaded, so
            // it must come after it.
            if (followPathSettings.StartAtClosestWaypoint)
            {
                FollowPath_SetClosestWaypoint();
            }
        }
        if (OffsetPursueActive)
        {
            offsetPursueSettings.InitializeOffsetPursueSettings();
        }
        if (SeparationActive || AlignmentActive || CohesionActive)
        {
            groupBehaviorSettings.InitializeGroupBehaviorSettings();
        }

        // Wander starts with its jitter point straight ahead on the wander sphere; this and the
        // next lines run whatever the flags are.
        wanderTarget = Vector3.forward * wanderSettings.WanderRadius;
        // Starting at the full interval means the first sphere cast happens one interval after
        // Awake, not on the first call.
        avoidanceTimer = obstacleAvoidanceSettings.AvoidanceUpdateInterval;
        avoidanceForce = Vector3.zero;
        breakingForceMag = 0.0f;
        breakingForce = Vector3.zero;
    }

    public Vector3 BreakingForce
    {
        get
        {
            // The braking force is reported only while velocity has a forward component; moving
            // backwards or standing still gives zero.
            if (Vector3.Dot(rigidbody.velocity, transform.forward) > 0.0f)
            {
                return breakingForce;
            }
            return Vector3.zero;
        }
    }

    //
    // Seek
    //
    public Vector3 Seek(Vector3 targetPos)
    {
        // Steering Force
        var seekingForce = Vector3.Normalize(targetPos - transform.position) * MaxSpeed;
        // Desired velocity minus current velocity: target 10 units along x, velocity (5,0,0),
        // MaxSpeed 35 gives (35,0,0) − (5,0,0) = (30,0,0). At the target itself Unity's Normalize
        // yields zero, so the result is just −velocity.
        return seekingForce - rigidbody.velocity;
    }

    /// <summary>
    /// Stores the object directly, so the behaviour can run at once; the string overload below
    /// instead calls the settings' initialise method after setting only the name.
    /// </summary>
    public void SeekActivate(GameObject target, float weight)
    {
        SeekActive = true;

        seekSettings.TargetName = target.name;
        seekSettings.TargetObject = target;
        seekSettings.Weight = weight;
    }

    public void SeekActivate(string targetName, float weight)
    {
        SeekActive = true;

        seekSettings.TargetName = targetName;
        seekSettings.InitializeSeekSettings();
        seekSettings.Weight = weight;
    }

    /// <summary>
    /// Resume re-enables only when a target object is already stored, so a behaviour that was
    /// deactivated stays off.
    /// </summary>
    public void SeekResume()
    {
        if (seekSettings.TargetObject != null)
        {
            SeekActive = true;
        }
    }

    public void SeekResume(float weight)
    {
        if (seekSettings.TargetObject != null)
        {
            SeekActive = true;
            seekSettings.Weight = weight;
        }
    }

    /// <summary>
    /// Pause keeps the target and weight so a later Resume restarts with them; Deactivate below
    /// clears the target as well.
    /// </summary>
    public void SeekPause()
    {
        SeekActive = false;
    }

    public void SeekDeactivate()
    {
        SeekActive = false;

        seekSettings.TargetName = string.Empty;
        seekSettings.TargetObject = null;
    }

    /// <summary>
    /// Moves the goal without touching the flag, so it can be called every frame while the
    /// behaviour is paused or running.
    /// </summary>
    public void SeekToPositionUpdate(Vector3 position)
    {
        seekToPositionSettings.Position = position;
    }

    public void SeekToPositionActivate(Vector3 position, float weight)
    {
        SeekToPositionActive = true;

        seekToPositionSettings.Position = position;
        seekToPositionSettings.Weight = weight;
    }

    /// <summary>
    /// No target check here because the position is a value that is always present.
    /// </summary>
    public void SeekToPositionResume()
    {
        SeekToPositionActive = true;
    }

    public void SeekToPositionPause()
    {
        SeekToPositionActive = false;
    }

    //
    // Flee
    //
    public Vector3 Flee(Vector3 fearPos)
    {
        // Compared as squares to avoid a square root: PanicRange 10 and a threat 12 away gives 144
        // > 100, so no force.
        float fleeRange = fleeSettings.PanicRange * fleeSettings.PanicRange;
        // A PanicRange of zero or less turns the range test off and Flee always pushes away.
        if (fleeSettings.PanicRange > 0.0f && Vector3.SqrMagnitude(fearPos - transform.position) > fleeRange)
        {
            return new Vector3(0.0f, 0.0f, 0.0f);
        }

        // Steering Force
        var fleeForce = Vector3.Normalize(transform.position - fearPos) * MaxSpeed;
        // Same velocity-difference form as Seek with the direction reversed, pointing from the
        // threat to this object.
        return fleeForce - rigidbody.velocity;
    }

    public void FleeActivate(GameObject target, float weight)
    {
        FleeActive = true;

        fleeSettings.TargetName = target.name;
        fleeSettings.TargetObject = target;
        fleeSettings.Weight = weight;
    }

    public void FleeActivate(string targetName, float weight)
    {
        FleeActive = true;

        fleeSettings.TargetName = targetName;
        fleeSettings.InitializeFleeSettings();
        fleeSettings.Weight = weight;
    }

    public void FleeResume()
    {
        if (fleeSettings.TargetObject != null)
        {
            FleeActive = true;
        }
    }

    public void FleeResume(float weight)
    {
        if (fleeSettings.TargetObject != null)
        {
            FleeActive = true;
            fleeSettings.Weight = weight;
        }
    }

    public void FleePause()
    {
        FleeActive = false;
    }

    public void FleeDeactivate()
    {
        FleeActive = false;

        fleeSettings.TargetName = string.Empty;
        fleeSettings.TargetObject = null;
    }

    //
    // Arrive
    //
    public Vector3 Arrive(Vector3 targetPos, ArriveSettings.DecelerationSpeed deceleration)
    {
        // Distance is taken once and reused for the braking test, the speed and the normalisation
        // below.
        Vector3 toTarget = targetPos - transform.position;

        // Calculate Distance to target
        var dist = toTarget.magnitude;

        if (dist > 0)
        {
            // Speed falls linearly with distance: with a deceleration whose integer value is 2,
            // the divisor is 2 × 0.3 = 0.6, so at 6 units the speed is 10; far away Mathf.Min caps
            // it at MaxSpeed.
            float decelerationTension = 0.3f;

            // Braking is added only when the target is ahead of the facing direction and inside
            // BreakDistance.
            if (Vector3.Dot(transform.forward, (toTarget.normalized)) > 0.0f && dist < arriveSettings.BreakDistance)
            {
                float breakingForceStrength = (1.0f - (dist / arriveSettings.BreakDistance));
                // Closer means stronger: BreakDistance 20, distance 5, speed 10 adds (1 − 0.25) ×
                // 9 = 6.75 to breakingForceMag on this call.
                breakingForceMag += breakingForceStrength * (rigidbody.velocity.magnitude * 0.9f);
            }

            // Calculate Speed
            var speed = dist / ((int)deceleration * decelerationTension);

            // Clamp if too fast
            speed = Mathf.Min(speed, MaxSpeed);

            // Normalize to get unit and apply speed
            var arriveForce = toTarget * speed / dist;

            // toTarget × speed / dist is the unit direction scaled to the chosen speed, and
            // subtracting velocity makes this a steering correction like Seek.
            return arriveForce - rigidbody.velocity;
        }
        // At zero distance there is no direction, so no force and no braking.
        return new Vector3(0.0f, 0.0f, 0.0f);
    }

    public void ArriveActivate(GameObject target, ArriveSettings.DecelerationSpeed deceleration, float weight)
    {
        ArriveActive = true;

        arriveSettings.TargetName = target.name;
        arriveSettings.TargetObject = target;
        arriveSettings.Deceleration = deceleration;
        arriveSettings.Weight = weight;
    }

    public void ArriveActivate(string targetName, ArriveSettings.DecelerationSpeed deceleration, float weight)
    {
        ArriveActive = true;

        arriveSettings.TargetName = targetName;
        arriveSettings.InitializeArriveSettings();
        arriveSettings.Deceleration = deceleration;
        arriveSettings.Weight = weight;
    }

    public void ArriveResume()
    {
        if (arriveSettings.TargetObject != null)
        {
            ArriveActive = true;
        }
    }

    public void ArriveResume(float weight)
    {
        if (arriveSettings.TargetObject != null)
        {
            ArriveActive = true;
            arriveSettings.Weight = weight;
        }
    }

    public void ArrivePause()
    {
        ArriveActive = false;
    }

    public void ArriveDeactivate()
    {
        ArriveActive = false;

        // Arrive clears its name to null, while the other Deactivate methods use string.Empty.
        arriveSettings.TargetName = null;
        arriveSettings.TargetObject = null;
    }

    //
    // Pursuit
    //
    public Vector3 Pursuit(GameObject preyObject)
    {
        //
        // NOTE: We predict the place of the pursued thing after t seconds
        //
        if (preyObject != null)
        {
            // toTarget tests whether the prey is ahead; forwardDot compares the two headings.
            Vector3 toTarget = preyObject.transform.position - transform.position;
            float forwardDot = Vector3.Dot(transform.forward, preyObject.transform.forward);

            // Prey ahead and facing almost straight back at us (dot below −0.95, within about 18
            // degrees of head-on) is met by seeking its current position, since prediction adds
            // little.
            if (Vector3.Dot(toTarget, transform.forward) > 0.0f && forwardDot < -0.95f)
            {
                return Seek(preyObject.transform.position);
            }

            // Look-ahead time is distance over the summed speeds: 40 units, MaxSpeed 35, prey
            // speed 5 gives 1 second, so the seek point is the prey's position plus one second of
            // its velocity.
            float lookAheadTime = toTarget.magnitude / (MaxSpeed + preyObject.rigidbody.velocity.magnitude);
            return Seek(preyObject.transform.position + preyObject.rigidbody.velocity * lookAheadTime);
        }
        else
        {
            // With no prey the seek point is one second along our own velocity, which keeps the
            // heading and pushes toward MaxSpeed; at rest the direction is zero and the result is
            // −velocity, also zero.
            return Seek(transform.position + rigidbody.velocity);
        }
    }

    public void PursuitActivate(GameObject targetPrey, float weight)
    {
        PursuitActive = true;

        pursuitSettings.TargetName = targetPrey.name;
        pursuitSettings.TargetObject = targetPrey;
        pursuitSettings.Weight = weight;
    }

    public void PursuitActivate(string targetName, float weight)
    {
        PursuitActive = true;

        pursuitSettings.TargetName = targetName;
        pursuitSettings.InitializePursuitSettings();
        pursuitSettings.Weight = weight;
    }

    public void PursuitResume()
    {
        if (pursuitSettings.TargetObject != null)
        {
            PursuitActive = true;
        }
    }

    public void PursuitResume(float weight)
    {
        if (pursuitSettings.TargetObject != null)
        {
            PursuitActive = true;
            pursuitSettings.Weight = weight;
        }
    }

    public void PursuitPause()
    {
        PursuitActive = false;
    }

    public void PursuitDeactivate()
    {
        PursuitActive = false;

        pursuitSettings.TargetName = string.Empty;
        pursuitSettings.TargetObject = null;
    }

    //
    // Evade
    //
    public Vector3 Evade(GameObject huntingObject)
    {
        if (huntingObject != null)
        {
            Vector3 toHunter = huntingObject.transform.position - transform.position;

            // Same prediction as Pursuit, and the predicted point then goes through Flee, so
            // PanicRange is measured against the predicted position, not the hunter's current one.
            float lookAheadTime = Vector3.Magnitude(toHunter) / (MaxSpeed + huntingObject.rigidbody.velocity.magnitude);

            return Flee(huntingObject.transform.position + huntingObject.rigidbody.velocity * lookAheadTime);
        }
        else
        {
            // With no hunter Flee runs against a point one second ahead on our own path, which
            // pushes against the current velocity unless PanicRange is positive and smaller than
            // our speed.
            return Flee(transform.position + rigidbody.velocity);
        }
    }

    public void EvadeActivate(GameObject targetHunter, float weight)
    {
        EvadeActive = true;

        evadeSettings.TargetName = targetHunter.name;
        evadeSettings.TargetObject = targetHunter;
        evadeSettings.Weight = weight;
    }

    public void EvadeActivate(string targetName, float weight)
    {
        EvadeActive = true;

        evadeSettings.TargetName = targetName;
        evadeSettings.InitializeEvadeSettings();
        evadeSettings.Weight = weight;
    }

    public void EvadeResume()
    {
        if (evadeSettings.TargetObject != null)
        {
            EvadeActive = true;
        }
    }

    public void EvadeResume(float weight)
    {
        if (evadeSettings.TargetObject != null)
        {
            EvadeActive = true;
            evadeSettings.Weight = weight;
        }
    }

    public void EvadePause()
    {
        EvadeActive = false;
    }

    public void EvadeDeactivate()
    {
        EvadeActive = false;

        evadeSettings.TargetName = string.Empty;
        evadeSettings.TargetObject = null;
    }

    //
    // MoveForward
    //
    public Vector3 MoveForward()
    {
        // Unlike Seek this does not subtract the current velocity, so it adds a constant forward
        // push of MaxSpeed.
        var forwardForce = transform.forward * MaxSpeed;
        return forwardForce;
    }

    public void MoveForwardResume()
    {
        MoveForwardActive = true;
    }

    public void MoveForwardPause()
    {
        MoveForwardActive = false;
    }

    //
    // Wander
    //
    public Vector3 Wander()
    {
        // Each axis gets an independent uniform offset in [−WanderJitter, WanderJitter].
        Vector3 wanderJitter = new Vector3(
            Random.Range(-wanderSettings.WanderJitter, wanderSettings.WanderJitter),
            Random.Range(-wanderSettings.WanderJitter, wanderSettings.WanderJitter),
            Random.Range(-wanderSettings.WanderJitter, wanderSettings.WanderJitter));

        // wanderTarget persists between calls, so the point drifts a little each frame;
        // normalising and rescaling puts it back on the sphere of radius WanderRadius in local
        // space.
        wanderTarget += wanderJitter;
        wanderTarget.Normalize();
        wanderTarget *= wanderSettings.WanderRadius;

        // The sphere is moved WanderDistance ahead along local forward before it is converted to
        // world space.
        Vector3 wanderTargetPoint = wanderTarget + Vector3.forward * wanderSettings.WanderDistance;
        Vector3 targetInWorld = transform.TransformPoint(wanderTargetPoint);

        // Returns the offset to the wander point rather than a velocity difference, so its size
        // depends on radius, distance and the transform's scale.
        return targetInWorld - transform.position;
    }

    public void WanderActivate(float wanderRadius, float wanderDistance, float wanderJitter, float weight)
    {
        WanderActive = true;

        wanderSettings.WanderRadius = wanderRadius;
        wanderSettings.WanderDistance = wanderDistance;
        wanderSettings.WanderJitter = wanderJitter;
        wanderSettings.Weight = weight;
    }

    public void WanderResume()
    {
        WanderActive = true;
    }

    public void WanderResume(float weight)
    {
        WanderActive = true;
        wanderSettings.Weight = weight;
    }

    public void WanderPause()
    {
        WanderActive = false;
    }

    //
    // ObstacleAvoidance
    //
    public Vector3 ObstacleAvoidance()
    {
        // Between casts the timer only counts down and the cached avoidanceForce is returned.
        avoidanceTimer = avoidanceTimer - Time.deltaTime;
        if (avoidanceTimer <= 0.0f)
        {
            avoidanceTimer = obstacleAvoidanceSettings.AvoidanceUpdateInterval;

            // Raycast test
            RaycastHit hit;
            hit = new RaycastHit();
            // The probe length grows with speed; at rest it is zero and the cast reaches nothing.
            float avoidanceLength = rigidbody.velocity.magnitude * obstacleAvoidanceSettings.AvoidanceLengthScalar;
            if (Physics.SphereCast(transform.position, obstacleAvoidanceSettings.AvoidanceRadius, transform.forward, out hit, avoidanceLength))
            {
                bool validHit = false;

                // A hit counts only if the object's tag matches one of AvoidTagNames; any other
                // hit clears the avoidance force.
                foreach (var avoidTagName in obstacleAvoidanceSettings.AvoidTagNames)
                {
                    if (hit.transform.gameObject.tag == avoidTagName)
                    {
                        validHit = true;
                        break;
                    }
                }

                if (validHit)
                {
                    Vector3 avoidanceForceVec = Vector3.zero;

                    // The hit point in local space, where z is the distance along forward and x,y
                    // are the sideways offset.
                    Vector3 localVecToHit = transform.InverseTransformPoint(hit.point);
                    // Near hits weigh more: probe 10, radius 2, hit at 3 gives 1 − 3/12 = 0.75,
                    // which adds 0.75 × MaxBreakingPower to the braking.
                    float distanceImportance = 1.0f - (hit.distance / (avoidanceLength + obstacleAvoidanceSettings.AvoidanceRadius));

                    // Dropping z leaves only the sideways offset of the hit from the forward axis.
                    localVecToHit.z = 0;
                    // A hit on the axis gives 1 and one at the sphere's edge gives 0; radius 2 and
                    // offset 0.5 give 0.75.
                    float offsetImportance = (obstacleAvoidanceSettings.AvoidanceRadius - localVecToHit.magnitude) / obstacleAvoidanceSettings.AvoidanceRadius;
                    // Negating points the push away from the side the obstacle is on; a hit
                    // exactly on the axis normalises to zero and gives no sideways push.
                    localVecToHit *= -1;
                    avoidanceForceVec = localVecToHit.normalized * offsetImportance * obstacleAvoidanceSettings.AvoidancePowerMax;

                    // Converted back to world space and cached, so it keeps acting until the next
                    // cast replaces it.
                    avoidanceForce = transform.TransformDirection(avoidanceForceVec);

                    // Add Breaking Force
                    breakingForceMag += distanceImportance * MaxBreakingPower;
                }
                else // no valid hit
                {
                    avoidanceForce = Vector3.zero;
                }
            }
            else // no hit
            {
                avoidanceForce = Vector3.zero;
            }
        }

        // Braking from a hit is added only on cast frames, while the sideways force is returned on
        // every call.
        return avoidanceForce;
    }

    //
    // TargetAvoidance
    //
    public Vector3 TargetAvoidance(GameObject target)
    {
        if (target != null)
        {
            // Working in local space makes forward the z axis for the sector test and the
            // projection below.
            Vector3 localVecToTarget = transform.InverseTransformPoint(target.transform.position);
            // Only when UnityTool.IsInSphereSector accepts the local position, given forward,
            // MaxAvoidanceDistance and ViewHalfArcDegrees, is any force made.
            if (UnityTool.IsInSphereSector(Vector3.forward, targetAvoidanceSettings.MaxAvoidanceDistance, targetAvoidanceSettings.ViewHalfArcDegrees, localVecToTarget))
            {
                // Strength falls linearly with distance: MaxAvoidanceDistance 10, target at 4,
                // AvoidancePowerMax 30 gives 0.6 × 30 = 18.
                var avoidanceForceMagnitude = (1.0f - localVecToTarget.magnitude / targetAvoidanceSettings.MaxAvoidanceDistance) * targetAvoidanceSettings.AvoidancePowerMax;
                // Projecting on the plane normal to forward keeps only the sideways part; negating
                // then points away from the target.
                Vector3 avoidanceForceVec = Vector3.ProjectOnPlane(localVecToTarget, Vector3.forward);
                avoidanceForceVec *= -1;

                var avoidanceForceWorlVec = transform.TransformDirection(avoidanceForceVec);

                // Add Breaking Force
                breakingForceMag += (1.0f - localVecToTarget.magnitude / targetAvoidanceSettings.MaxAvoidanceDistance) * MaxBreakingPower;

                // Only the direction of the sideways vector is used, so a target exactly straight
                // ahead gives no push, though the braking above is still added.
                return avoidanceForceWorlVec.normalized * avoidanceForceMagnitude;
            }
        }
        return Vector3.zero;
    }

    //
    // FollowPath
    //
    public Vector3 FollowPath()
    {
        // A path that could not be loaded gives no force.
        if (followPathSettings.Path == null)
        {
            return Vector3.zero;
        }

        // Reaching a waypoint is judged against CurrentWaypoint, which may already include a
        // variation offset.
        if (Vector3.Distance(followPathSettings.CurrentWaypoint, transform.position) < followPathSettings.AcceptableDistance)
        {
            Vector3 reachedWaypoint = followPathSettings.CurrentWaypoint;
            FollowPath_SetNextWaypoint();

            // Only a newly picked waypoint is varied, so the end of a standard path holds still.
            if (followPathSettings.UseWaypointVariation && followPathSettings.CurrentWaypoint != reachedWaypoint)
            {
                // Each axis is drawn from [0, 1], so the offset always leans toward positive x, y
                // and z.
                var waypointVariation = new Vector3(Random.Range(0, 1.0f), Random.Range(0, 1.0f), Random.Range(0, 1.0f));
                // Clamping to length 1 and scaling keeps the shift within
                // WaypointVariationDistance.
                waypointVariation = Vector3.ClampMagnitude(waypointVariation, 1.0f);
                waypointVariation *= followPathSettings.WaypointVariationDistance;
                waypointVariation += followPathSettings.CurrentWaypoint;
                followPathSettings.CurrentWaypoint = waypointVariation;
            }
        }

        if (followPathSettings.ShowDebugRayToNextWaypoint)
        {
            Debug.DrawRay(transform.position, followPathSettings.CurrentWaypoint - transform.position, Color.red);
        }

        // FollowPath_IsFinished returns true for every path type other than Standard, so those
        // paths always steer with Arrive; only a Standard path seeks until its end.
        if (FollowPath_IsFinished() == false)
        {
            return Seek(followPathSettings.CurrentWaypoint);
        }
        else
        {
            // Arrive slows the object onto the final or current waypoint and also adds braking as
            // it gets close.
            return Arrive(followPathSettings.CurrentWaypoint, ArriveSettings.DecelerationSpeed.Normal);
        }
    }

    public void FollowPathActivate(string pathRootName, float acceptableDistance, float weight)
    {
        FollowPathActive = true;

        followPathSettings.PathRootName = pathRootName;
        followPathSettings.AcceptableDistance = acceptableDistance;
        // This overload turns off the closest-waypoint start and waypoint variation.
        followPathSettings.StartAtClosestWaypoint = false;
        followPathSettings.UseWaypointVariation = false;
        followPathSettings.Weight = weight;

        followPathSettings.InitializeFollowPathSettings();

        if (followPathSettings.StartAtClosestWaypoint)
        {
            FollowPath_SetClosestWaypoint();
        }
    }

    public void FollowPathActivate(string pathRootName, float acceptableDistance, bool startAtClosestWaypoint, bool useWaypointVariation, float waypointVariationDistance, float weight)
    {
        FollowPathActive = true;

        followPathSettings.PathRootName = pathRootName;
        followPathSettings.AcceptableDistance = acceptableDistance;
        followPathSettings.StartAtClosestWaypoint = startAtClosestWaypoint;
        followPathSettings.UseWaypointVariation = useWaypointVariation;
        followPathSettings.WaypointVariationDistance = waypointVariationDistance;
        followPathSettings.Weight = weight;

        followPathSettings.InitializeFollowPathSettings();

        if (followPathSettings.StartAtClosestWaypoint)
        {
            FollowPath_SetClosestWaypoint();
        }
    }

    /// <summary>
    /// Only the path root changes; acceptable distance, flags and weight keep their earlier values.
    /// </summary>
    public void FollowPathActivatePrevSettings(string pathRootName)
    {
        FollowPathActive = true;

        followPathSettings.PathRootName = pathRootName;

        followPathSettings.InitializeFollowPathSettings();

        if (followPathSettings.StartAtClosestWaypoint)
        {
            FollowPath_SetClosestWaypoint();
        }
    }

    public void FollowPathResume()
    {
        // A path needs at least two points to be resumed.
        if (followPathSettings.Path != null && followPathSettings.Path.Count > 1)
        {
            FollowPathActive = true;
        }
    }

    public void FollowPathResume(float weight)
    {
        if (followPathSettings.Path != null && followPathSettings.Path.Count > 1)
        {
            FollowPathActive = true;
            followPathSettings.Weight = weight;
        }
    }

    public void FollowPathPause()
    {
        FollowPathActive = false;
    }

    //
    // OffsetPursue
    //
    public Vector3 OffsetPursue(GameObject leader, Vector3 localOffset, ArriveSettings.DecelerationSpeed deceleration)
    {
        if (leader != null)
        {
            // TransformDirection rotates the offset by the leader's orientation without applying
            // its scale.
            Vector3 worldOffset = leader.transform.position + leader.transform.TransformDirection(localOffset);
            Vector3 toOffset = worldOffset - transform.position;

            // Divides by the summed speeds of both bodies; with both at rest there is nothing to
            // look ahead for.
            float summedSpeed = transform.rigidbody.velocity.magnitude + leader.rigidbody.velocity.magnitude;
            float lookAheadTime = summedSpeed > 0 ? toOffset.magnitude / summedSpeed : 0f;

            // Only the leader's velocity moves the target: offset 12 away, own speed 4, leader
            // speed 2 gives 2 seconds, so two seconds of the leader's velocity are added.
            Vector3 predictedTarget = worldOffset + leader.rigidbody.velocity * lookAheadTime;

            Debug.DrawRay(transform.position, predictedTarget - transform.position, Color.green);
            Debug.DrawRay(leader.transform.position, predictedTarget - leader.transform.position, Color.cyan);

            // Seek keeps full speed toward the predicted point; Arrive slows as it closes in and
            // adds braking.
            if (offsetPursueSettings.UseSeekNotArrive)
            {
                return Seek(predictedTarget);
            }
            else
            {
                return Arrive(predictedTarget, deceleration);
            }
        }
        else
        {
            return Vector3.zero;
        }
    }

    public void OffsetPursueActivate(string leaderName, Vector3 localOffset, ArriveSettings.DecelerationSpeed deceleration, float weight)
    {
        OffsetPursueActive = true;

        offsetPursueSettings.LeaderName = leaderName;
        offsetPursueSettings.LocalOffset = localOffset;
        offsetPursueSettings.Deceleration = deceleration;
        offsetPursueSettings.Weight = weight;

        offsetPursueSettings.InitializeOffsetPursueSettings();
    }

    /// <summary>
    /// Sets the leader directly, with no initialise call and no null check on its name.
    /// </summary>
    public void OffsetPursueResume(GameObject leaderObject, Vector3 localOffset)
    {
        OffsetPursueActive = true;
        offsetPursueSettings.LeaderObject = leaderObject;
        offsetPursueSettings.LocalOffset = localOffset;
        offsetPursueSettings.LeaderName = leaderObject.name;
    }

    /// <summary>
    /// No target check here; a null LeaderObject simply makes OffsetPursue return zero.
    /// </summary>
    public void OffsetPursueResume()
    {
        OffsetPursueActive = true;
    }

    public void OffsetPursuePause()
    {
        OffsetPursueActive = false;
    }

    //
    // GroupBehavior: Separation, Alignment, Cohesion
    //
    public Vector3 Separation()
    {
        Vector3 toOthers = new Vector3(0.0f, 0.0f, 0.0f);

        foreach (var groupNeighbor in groupBehaviorSettings.Group)
        {
            // FindNeighbors can put this object in its own group, so it is skipped here and in
            // Alignment and Cohesion.
            if (groupNeighbor != gameObject)
            {
                Vector3 fromNeighbor = transform.position - groupNeighbor.transform.position;
                // Normalizing and dividing by distance gives a push of 1/distance, so a neighbour
                // at 0.5 pushes twice as hard as one at 1. A neighbour at exactly our position
                // has no direction and gives no push.
                if (fromNeighbor != Vector3.zero)
                {
                    toOthers += (fromNeighbor.normalized / fromNeighbor.magnitude);
                }
            }
        }

        return toOthers;
    }

    public Vector3 Alignment()
    {
        Vector3 averageHeading = new Vector3(0.0f, 0.0f, 0.0f);
        int neighborCount = 0;

        foreach (var groupNeighbor in groupBehaviorSettings.Group)
        {
            if (groupNeighbor != gameObject)
            {
                averageHeading += groupNeighbor.transform.forward;
                neighborCount++;
            }
        }

        // Group contains this object too (FindNeighbors does not skip it), so the average divides
        // by the neighbours summed, not by the group's count.
        if (neighborCount > 0)
        {
            averageHeading /= neighborCount;
            // The result is how far our heading is from the average: neighbours facing (1,0,0) and
            // ours (0,0,1) give (1,0,−1).
            averageHeading -= transform.forward;
        }

        return averageHeading;
    }

    public Vector3 Cohesion()
    {
        Vector3 centerOfMassVector = new Vector3(0.0f, 0.0f, 0.0f);
        Vector3 steeringForce = new Vector3(0.0f, 0.0f, 0.0f);
        int neighborCount = 0;

        foreach (var groupNeighbor in groupBehaviorSettings.Group)
        {
            if (groupNeighbor != gameObject)
            {
                centerOfMassVector += groupNeighbor.transform.position;
                neighborCount++;
            }
        }

        // The centre of mass of the neighbours summed, as in Alignment.
        if (neighborCount > 0)
        {
            centerOfMassVector /= neighborCount;
            // Seeking the neighbours' centre reuses Seek, so the pull has the same MaxSpeed-based
            // size.
            steeringForce = Seek((centerOfMassVector));
        }

        return steeringForce;
    }

    /// <summary>
    /// Sets the three flags and all group settings together; the group list itself is rebuilt by
    /// FindNeighbors in every Calculate call.
    /// </summary>
    public void GroupBehaviorsActivate(bool separationActive, bool alignmentActive, bool cohesionActive,
        string tagName, string groupName, float neighborhoodRadius, 
        float separationWeight, float alignmentWeight, float cohesionWeight)
    {
        SeparationActive = separationActive;
        AlignmentActive   = alignmentActive;
        CohesionActive    = cohesionActive;

        groupBehaviorSettings.TagName = tagName;
        groupBehaviorSettings.GroupName = groupName;
        groupBehaviorSettings.NeighborhoodRadius   = neighborhoodRadius;
        groupBehaviorSettings.SeparationWeight     = separationWeight;
        groupBehaviorSettings.AlignmentWeight       = alignmentWeight;
        groupBehaviorSettings.CohesionWeight        = cohesionWeight;
    }

    /// <summary>
    /// Takes the three flags as given, so passing false switches that rule off.
    /// </summary>
    public void GroupBehaviorsResume(bool separationResume, bool alignmentResume, bool cohesionResume)
    {
        SeparationActive  = separationResume;
        AlignmentActive   = alignmentResume;
        CohesionActive    = cohesionResume;
    }

    public void GroupBehaviorsResume(bool separationResume, float separationWeight, bool alignmentResume, float alignmentWeight, bool cohesionResume, float cohesionWeight)
    {
        SeparationActive = separationResume;
        AlignmentActive = alignmentResume;
        CohesionActive = cohesionResume;

        groupBehaviorSettings.SeparationWeight = separationWeight;
        groupBehaviorSettings.AlignmentWeight = alignmentWeight;
        groupBehaviorSettings.CohesionWeight = cohesionWeight;
    }

    public void GroupBehaviorsPause()
    {
        SeparationActive = false;
        AlignmentActive = false;
        CohesionActive = false;
    }

    //
    // Master Calculate Method
    //
    public Vector3 Calculate()
    {
        Vector3 netForce = new Vector3(0.0f, 0.0f, 0.0f);
        // Rebuilt from scratch each call so an old braking vector never carries over.
        breakingForce = Vector3.zero;

        // Decay happens before this call's behaviours add their braking, so new contributions
        // count at full strength this call; values under 0.00001 snap to zero.
        if (breakingForceMag > 0.00001f)
        {
            // Mathf.Lerp clamps its factor, so once BreakCancellationSmooth × deltaTime reaches 1
            // the magnitude drops to zero in a single call.
            breakingForceMag = Mathf.Lerp(breakingForceMag, 0.0f, BreakCancellationSmooth * Time.deltaTime);
        }
        else
        {
            breakingForceMag = 0.0f;
        }

        // Seek
        if (SeekActive && seekSettings.TargetObject != null)
        {
            // Seek, Flee and Arrive are skipped when their target object is null, while Pursuit
            // and Evade below run anyway and use their own-velocity fallbacks.
            netForce += Seek(seekSettings.TargetObject.transform.position) * seekSettings.Weight;
        }

        // SeekToPosition
        if (SeekToPositionActive)
        {
            netForce += Seek(seekToPositionSettings.Position) * seekToPositionSettings.Weight;
        }

        // Flee
        if (FleeActive && fleeSettings.TargetObject != null)
        {
            netForce += Flee(fleeSettings.TargetObject.transform.position) * fleeSettings.Weight;
        }

        // Arrive
        if (ArriveActive && arriveSettings.TargetObject != null)
        {
            netForce += Arrive(arriveSettings.TargetObject.transform.position, arriveSettings.Deceleration) * arriveSettings.Weight;
        }

        // Pursuit
        if (PursuitActive)
        {
            // Each term is multiplied by its weight before summing, so a weight of 0 silences a
            // behaviour that is still active.
            netForce += Pursuit(pursuitSettings.TargetObject) * pursuitSettings.Weight;
        }

        // Evade
        if (EvadeActive)
        {
            netForce += Evade(evadeSettings.TargetObject) * evadeSettings.Weight;
        }

        // MoveForward
        if (MoveForwardActive)
        {
            netForce += MoveForward() * moveForwardSettings.Weight;
        }

        // Wander
        if (WanderActive)
        {
            netForce += Wander() * wanderSettings.Weight;
        }

        // ObstacleAvoidance
        if (ObstacleAvoidanceActive)
        {
            netForce += ObstacleAvoidance() * obstacleAvoidanceSettings.Weight;
        }

        // TargetAvoidance
        if (TargetAvoidanceActive)
        {
            netForce += TargetAvoidance(targetAvoidanceSettings.TargetObject) * targetAvoidanceSettings.Weight;
        }

        // FollowPath
        if (FollowPathActive)
        {
            netForce += FollowPath() * followPathSettings.Weight;
        }

        // OffsetPursue
        if (OffsetPursueActive)
        {
            netForce += OffsetPursue(offsetPursueSettings.LeaderObject, offsetPursueSettings.LocalOffset, offsetPursueSettings.Deceleration) * offsetPursueSettings.Weight;
        }

        // GroupBehavior: Separation, Alignment, Cohesion
        if (SeparationActive || AlignmentActive || CohesionActive)
        {
            // The neighbour list is rebuilt once per call before any of the three rules reads it.
            FindNeighbors();
        }

        if (SeparationActive)
        {
            netForce += Separation() * groupBehaviorSettings.SeparationWeight;
        }

        if (AlignmentActive)
        {
            netForce += Alignment() * groupBehaviorSettings.AlignmentWeight;
        }

        if( CohesionActive)
        {
            netForce += Cohesion() * groupBehaviorSettings.CohesionWeight;
        }

        // BreakingForce
        if (breakingForceMag > 0)
        {
            // Braking always acts straight back along forward, scaled by mass; it is kept apart
            // from netForce and read through BreakingForce.
            breakingForce = -transform.forward * breakingForceMag * rigidbody.mass;
            // The cap is applied after mass, so MaxBreakingPower bounds the final force, not the
            // acceleration.
            if (breakingForce.sqrMagnitude > MaxBreakingPower * MaxBreakingPower)
            {
                breakingForce = Vector3.ClampMagnitude(breakingForce, MaxBreakingPower);
            }
        }

        // Clamp
        if (netForce.sqrMagnitude > MaxSpeed * MaxSpeed)
        {
            // This cap is applied before mass: with mass 2 a sum of length 50 is cut to 35 and
            // returned as 70.
            netForce = Vector3.ClampMagnitude(netForce, MaxSpeed);
        }

        // The result is a force scaled by mass.
        return netForce * rigidbody.mass;
    }

    //
    // Group Behavior: Common
    //
    public void FindNeighbors()
    {
        // Searches every object with the tag on each call, then filters the list below.
        GameObject[] groupMates = GameObject.FindGameObjectsWithTag(groupBehaviorSettings.TagName);

        // Cleared first so objects that left the radius or group drop out.
        groupBehaviorSettings.Group.Clear();

        foreach (var groupMate in groupMates)
        {
            var groupMateSteeringBehavior = groupMate.transform.GetComponent<SteeringBehaviors>();
            if (groupMateSteeringBehavior != null)
            {
                // A mate must carry a SteeringBehaviors with the same GroupName and be strictly
                // inside NeighborhoodRadius; this object passes too at distance zero when the
                // radius is positive.
                if (groupMateSteeringBehavior.groupBehaviorSettings.GroupName == groupBehaviorSettings.GroupName &&
                    Vector3.SqrMagnitude(groupMate.transform.position - transform.position) < groupBehaviorSettings.NeighborhoodRadius * groupBehaviorSettings.NeighborhoodRadius)
                {
                    groupBehaviorSettings.Group.Add(groupMate);
                }
            }
        }
    }

    //
    // PauseAll: used to call when we lose control
    //
    public void PauseAll()
    {
        // Only flags are cleared; targets, weights and path state remain, so the Resume methods
        // can restart behaviours later.
        SeekActive = false;
        SeekToPositionActive = false;
        FleeActive = false;
        ArriveActive = false;
        PursuitActive = false;
        EvadeActive = false;
        MoveForwardActive = false;
        WanderActive = false;
        ObstacleAvoidanceActive = false;
        TargetAvoidanceActive = false;
        FollowPathActive = false;
        OffsetPursueActive = false;

        SeparationActive = false;
        AlignmentActive = false;
        CohesionActive = false;
    }

    //
    // Follow Path methods
    //
    private void FollowPath_SetNextWaypoint()
    {
        // Standard and Looped share the forward step, which handles their difference at the end of
        // the list.
        switch (followPathSettings.TypeOfPath)
        {
            case PathType.PathTypes.Standard:
            case PathType.PathTypes.Looped:
                FollowPath_SetNextForwardWaypoint();
                break;
            case PathType.PathTypes.Patrol:
                // Patrol direction is kept in PatrolForward and flipped by the forward and reverse
                // helpers at each end.
                if (followPathSettings.PatrolForward)
                {
                    FollowPath_SetNextForwardWaypoint();
                }
                else
                {
                    FollowPath_SetNextReverseWaypoint();
                }
                break;
            case PathType.PathTypes.Random:
                FollowPath_SetNextRandomWaypoint();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The index is allowed to reach Path.Count, one past the last waypoint; for a Standard path
    /// that value marks the end and is what FollowPath_IsFinished checks.
    /// </summary>
    private void FollowPath_SetNextForwardWaypoint()
    {
        // cap waypoint at size
        if (followPathSettings.CurrentWaypointIndex < followPathSettings.Path.Count)
        {
            followPathSettings.CurrentWaypointIndex++;
        }

        // if we hit the end of the list
        if (followPathSettings.CurrentWaypointIndex >= followPathSettings.Path.Count)
        {
            // Reached only once the index has run past the last waypoint.
            switch (followPathSettings.TypeOfPath)
            {
                case PathType.PathTypes.Standard:
                {
                    // Standard leaves CurrentWaypoint on the last point and the index at
                    // Path.Count, so later calls change nothing.
                    break;
                }
                case PathType.PathTypes.Looped:
                {
                    // A looped path wraps to its first waypoint.
                    followPathSettings.CurrentWaypointIndex = 0;
                    followPathSettings.CurrentWaypoint = followPathSettings.Path[0];
                    break;
                }
                case PathType.PathTypes.Patrol:
                {
                    followPathSettings.PatrolForward = false;
                    if (followPathSettings.Path.Count >= 2)
                    {
                        // Patrol turns back to the second-last waypoint: with 4 points, reaching
                        // index 3 goes to 4 and then to 2.
                        followPathSettings.CurrentWaypointIndex = followPathSettings.Path.Count - 2;
                        followPathSettings.CurrentWaypoint = followPathSettings.Path[followPathSettings.CurrentWaypointIndex];
                    }
                    else
                    {
                        Debug.Log("FollowPath_SetNextForwardWaypoint: Path is too small (size < 2).");
                    }
                    break;
                }
            }
        }
        else
        {
            followPathSettings.CurrentWaypoint = followPathSettings.Path[followPathSettings.CurrentWaypointIndex];
        }
    }

    /// <summary>
    /// Mirror of the forward step: leaving index 0 gives −1, which turns the patrol forward again
    /// at index 1.
    /// </summary>
    private void FollowPath_SetNextReverseWaypoint()
    {
        // cap waypoint at size
        if (followPathSettings.CurrentWaypointIndex >= 0)
        {
            followPathSettings.CurrentWaypointIndex--;
        }

        // if we hit the end or the beginning of the list
        if (followPathSettings.CurrentWaypointIndex < 0)
        {
            followPathSettings.PatrolForward = true;
            if (followPathSettings.Path.Count >= 2)
            {
                followPathSettings.CurrentWaypointIndex = 1;
                followPathSettings.CurrentWaypoint = followPathSettings.Path[1];
            }
            else
            {
                Debug.Log("FollowPath_SetNextReverseWaypoint: Path is too small (size < 2).");
            }
        }
        else
        {
            followPathSettings.CurrentWaypoint = followPathSettings.Path[followPathSettings.CurrentWaypointIndex];
        }
    }

    private void FollowPath_SetNextRandomWaypoint()
    {
        // With one waypoint the loop below could never pick a different index, so it is not run.
        if (followPathSettings.Path.Count > 1)
        {
            int newWaypointIndex;
            // Random.Range with ints excludes the upper bound, so indices run 0 to Count − 1,
            // redrawn until different from the current one.
            do
            {
                newWaypointIndex = Random.Range(0, followPathSettings.Path.Count);
            }
            while (newWaypointIndex == followPathSettings.CurrentWaypointIndex);

            followPathSettings.CurrentWaypointIndex = newWaypointIndex;
            followPathSettings.CurrentWaypoint = followPathSettings.Path[followPathSettings.CurrentWaypointIndex];
        }
    }

    private bool FollowPath_IsFinished()
    {
        // Only a Standard path can finish; the end state is the index sitting at Path.Count.
        if (followPathSettings.TypeOfPath == PathType.PathTypes.Standard)
        {
            // if standard and we are at the last waypoint:
            if (followPathSettings.CurrentWaypointIndex == followPathSettings.Path.Count)
            {
                // PathFinished makes the PathFinishedEvent go out once, not on each call after the
                // end.
                if (followPathSettings.PathFinished == false)
                {
                    followPathSettings.PathFinished = true;

                    PathFinishedEventArg eventArg = new PathFinishedEventArg();
                    eventArg.FinalWaypointPos = followPathSettings.CurrentWaypoint;
                    // Dispatch PathFinishedEvent (Send Eventer an event: EventString, EventArg)
                    GetComponent<Eventer>().Dispatch("PathFinishedEvent", eventArg);
                }
                return true;
            }
            return false;
        }
        else // is not standard
        {
            // Looped, Patrol and Random paths count as finished on every call, which is why
            // FollowPath uses Arrive for them.
            return true;
        }
    }

    private void FollowPath_SetClosestWaypoint()
    {
        if (followPathSettings.Path == null)
        {
            return;
        }
        // Starting at float.MaxValue lets the first qualifying waypoint win.
        int bestWaypoint = 0;
        float shortestDist = float.MaxValue;
        // ClosestWaypointViewArc is in degrees. Waypoints outside that forward cone are ignored,
        // and if none qualify index 0 is used.
        float cosViewArc = Mathf.Cos(followPathSettings.ClosestWaypointViewArc * Mathf.Deg2Rad);
        for (int i = 0; i < followPathSettings.Path.Count; i++)
        {
            var dist = Vector3.Distance(followPathSettings.Path[i], transform.position);
            Vector3 dirToWaypoint = followPathSettings.Path[i] - transform.position;
            // The dot with the normalised direction is the cosine of the angle from forward: an
            // arc of 60 gives 0.5, so only waypoints within 60 degrees count. A waypoint at our
            // own position has dot 0 and qualifies only with an arc over 90.
            if (dist < shortestDist && Vector3.Dot(transform.forward, dirToWaypoint.normalized) > cosViewArc)
            {
                shortestDist = dist;
                bestWaypoint = i;
            }
        }
        // Sets both the index and the point, which the stepping helpers and FollowPath_IsFinished
        // read later.
        followPathSettings.CurrentWaypointIndex = bestWaypoint;
        followPathSettings.CurrentWaypoint = followPathSettings.Path[bestWaypoint];
    }
}
